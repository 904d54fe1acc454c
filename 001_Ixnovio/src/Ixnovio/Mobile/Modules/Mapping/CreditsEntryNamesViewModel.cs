/*
 * Binding view model holding one name line of a credits entry. Setting Name notifies bound views,
 * and the nested factory lets other view models create instances.
 */
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class CreditsEntryNamesViewModel : ViewModel
    {
        private string _name;

        #region Public Properties

        [Binding]
        public string Name
        {
            get { return _name; }

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }


        #endregion

        public class Factory : Factory<CreditsEntryNamesViewModel>
        {
        }
    }
}
