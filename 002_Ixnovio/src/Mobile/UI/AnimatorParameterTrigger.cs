using System.ComponentModel;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.UI
{
	/// <summary>
	/// A bindable trigger for an animator parameter: Set raises Value to true. With
	/// setToDefaultDirectly the value falls back to false straight after, so each Set fires the
	/// parameter once; otherwise it stays set.
	/// </summary>
	[Binding]
	public class AnimatorParameterTrigger : INotifyPropertyChanged
	{
		private readonly bool _setToDefaultDirectly;

		public event PropertyChangedEventHandler PropertyChanged;

		public AnimatorParameterTrigger(bool setToDefaultDirectly = true)
		{
			_setToDefaultDirectly = setToDefaultDirectly;
		}

		[Binding]
		public bool Value { get; private set; }

		public void Set()
		{
			Value = true;
			OnPropertyChanged();
			if (_setToDefaultDirectly)
			{
				Value = false;
				OnPropertyChanged();
			}
		}

		private void OnPropertyChanged()
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(Value)));
		}
	}
}
