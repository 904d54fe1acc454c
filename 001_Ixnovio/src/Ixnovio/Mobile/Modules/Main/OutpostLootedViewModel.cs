/*
 * Backs a popup that lists looting entries and closes itself when its return button is pressed.
 * The constructor receives the notification popup host. Closing asks that host to remove this view
 * model. The entry list starts empty, so bound views have a list to attach to before any rows
 * arrive.
 */
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    [Binding]
    public class OutpostLootedViewModel : ViewModel
    {
        /// <summary>
        /// It starts empty rather than null, so a bound view can read it before it is filled.
        /// </summary>
        private UnityWeld.Binding.ObservableList<LootedEntryViewModel> _lootedEntrys = new UnityWeld.Binding.ObservableList<LootedEntryViewModel>();
        private readonly NotificationPopupMainViewModel _notificationPopupMainViewModel;

        [Inject]
        public OutpostLootedViewModel(NotificationPopupMainViewModel notificationPopupMainViewModel)
        {
            _notificationPopupMainViewModel = notificationPopupMainViewModel;
        }
        
        [Binding]
        public ObservableList<LootedEntryViewModel> LootedEntrys
        {
            get
            {
                return _lootedEntrys;
            }
            set
            {
                // The setter swaps the whole list instance and notifies. Adding or removing rows
                // relies on the list's own change events.
                _lootedEntrys = value;
                OnPropertyChanged("LootedEntrys");
            }
        }

        [Binding]
        public void OnReturnButtonClicked()
        {
            // Removing itself from the host is how the popup closes.
            _notificationPopupMainViewModel.RemoveView(this);
        }
    }
}
