/*
 * Serves as the base for child view models and raises PropertyChanged by name, doing nothing when
 * no listener is subscribed.
 */
using System.ComponentModel;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.UI
{
	public abstract class ViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
