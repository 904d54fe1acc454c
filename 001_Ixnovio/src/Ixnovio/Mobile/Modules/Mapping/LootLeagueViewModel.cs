/*
 * Exposes a bindable rank list and an exit command for a league screen. The constructor fills the
 * list through the injected factory, so it already holds seven entries when the view binds. The
 * exit command fires MappingState.Default on the mapping state signal.
 */
using UnityWeld.Binding;
using Ixnovio.Mobile.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class LootLeagueViewModel : ViewModel
    {
        private RankListViewModelFactory _rankListViewModelFactory;
        /// <summary>
        /// Created at field initialisation, so it is non-null before SetupFakeList adds entries in
        /// the constructor.
        /// </summary>
        private ObservableList<RankListEntryViewModel> _rankList = new ObservableList<RankListEntryViewModel>();
        private MappingStateSignal _mappingStateSignal;

        [Inject]
        public LootLeagueViewModel(RankListViewModelFactory rankListViewModelFactory, MappingStateSignal mappingStateSignal)
        {
            _rankListViewModelFactory = rankListViewModelFactory;
            _mappingStateSignal = mappingStateSignal;

            // Runs after both dependencies are stored, because the list setup uses the factory.
            SetupFakeList();
        }

        [Binding]
        public ObservableList<RankListEntryViewModel> RankList
        {
            get { return _rankList; }
            // Replacing the collection raises RankList; additions made through Add go to the
            // current collection and do not pass through this setter.
            set
            {
                _rankList = value;
                OnPropertyChanged("RankList");
            }
        }

        /// <summary>
        /// Adds entries in a fixed order of Gold, Silver, Bronze, then four Default entries. Only
        /// the concrete type and the IsPlayer flag are set; Rank, Username and StarsCollected keep
        /// their default values.
        /// </summary>
        private void SetupFakeList()
        {
            var listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Gold);
            RankList.Add(listEntryViewModel);

            listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Silver);
            RankList.Add(listEntryViewModel);

            listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Bronze);
            RankList.Add(listEntryViewModel);

            listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Default);
            // Only the first Default entry, the fourth row overall, is marked as the player.
            listEntryViewModel.IsPlayer = true;
            RankList.Add(listEntryViewModel);

            listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Default);
            RankList.Add(listEntryViewModel);

            listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Default);
            RankList.Add(listEntryViewModel);

            listEntryViewModel = _rankListViewModelFactory.Create(RankListViewModelFactoryHandler.RankListEntryType.Default);
            RankList.Add(listEntryViewModel);
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            // Fires MappingState.Default on the mapping state signal.
            _mappingStateSignal.Fire(MappingState.Default);
        }
    }
}
