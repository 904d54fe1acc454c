/*
 * Backs a popup that lists battle entries and closes itself when its return button is pressed. The
 * notification popup host comes in through the constructor. Closing means asking that host to
 * remove this view model from its views. The entry list starts empty, so a binding can attach to
 * it before any rows are added.
 */
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    [Binding]
    public class BattleResultViewModel : ViewModel
    {
        /// <summary>
        /// It starts as an empty list, so bound views never read null unless a caller assigns null
        /// through the setter.
        /// </summary>
        private UnityWeld.Binding.ObservableList<BattleEntryViewModel> _battleRaidEntrys = new UnityWeld.Binding.ObservableList<BattleEntryViewModel>();
        private readonly NotificationPopupMainViewModel _notificationPopupMainViewModel;
        
        [Inject]
        public BattleResultViewModel(NotificationPopupMainViewModel notificationPopupMainViewModel)
        {
            _notificationPopupMainViewModel = notificationPopupMainViewModel;
        }
        
        [Binding]
        public ObservableList<BattleEntryViewModel> BattleRaidEntrys
        {
            get
            {
                return _battleRaidEntrys;
            }
            set
            {
                // Replacing the list swaps the whole instance and raises a notification. Adding or
                // removing rows goes through the list's own change notifications instead.
                _battleRaidEntrys = value;
                OnPropertyChanged("BattleRaidEntrys");
            }
        }

        [Binding]
        public void OnReturnButtonClicked()
        {
            // The popup host removes this view, which is how the popup closes.
            _notificationPopupMainViewModel.RemoveView(this);
        }
    }
}
