namespace UnityWeld.Binding
{
    using System.Collections.Specialized;
    using System;

    /// <summary>
    /// Similar to <see cref="System.Collections.Specialized.INotifyCollectionChanged"/> to 
    /// allow collection/list types (e.g. ObservableCollection<object>), to notify UI components 
    /// about changes to the collection/list.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// Occurs when an item is added, removed, changed, moved, or the entire list is refreshed.
        /// </summary>
        event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged;
    }
}
