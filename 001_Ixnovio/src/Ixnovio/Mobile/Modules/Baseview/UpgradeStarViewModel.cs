/*
 * Bindable view model holding one star's Active flag; setting it raises OnPropertyChanged so bound
 * UI updates, and Factory lets Zenject create instances.
 */
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class UpgradeStarViewModel : ViewModel
    {
        private bool _active;

        [Binding]
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                OnPropertyChanged("Active");
            }
        }

        public class Factory : Factory<UpgradeStarViewModel> { }
    }
}
