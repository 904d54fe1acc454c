// Stand-in for UnityWeld (UnityWeld.Binding.Internal): PropertyWatcher, which calls back when a view model property changes.
using System;
using System.ComponentModel;

namespace UnityWeld.Binding.Internal
{
    /// <summary>
    /// Subscribes to the owner's PropertyChanged (when it implements INotifyPropertyChanged) and
    /// calls the action when the named property changes, or when a change names no property
    /// (null or empty: everything changed). Dispose unsubscribes.
    /// </summary>
    public class PropertyWatcher : IDisposable
    {
        private readonly INotifyPropertyChanged _owner;
        private readonly string _propertyName;
        private readonly Action _action;

        public PropertyWatcher(object owner, string propertyName, Action action)
        {
            _owner = owner as INotifyPropertyChanged;
            _propertyName = propertyName;
            _action = action;
            if (_owner != null)
            {
                _owner.PropertyChanged += OnPropertyChanged;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _propertyName)
            {
                _action();
            }
        }

        public void Dispose()
        {
            if (_owner != null)
            {
                _owner.PropertyChanged -= OnPropertyChanged;
            }
        }
    }
}
