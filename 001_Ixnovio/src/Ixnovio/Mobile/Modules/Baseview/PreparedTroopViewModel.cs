using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using Ixnovio.Tutorial;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// One troop type ready for battle: how many are left and whether it is the type placed next.
    /// The battle info providers fill it; pressing it selects the type.
    /// </summary>
    [Binding]
    public class PreparedTroopViewModel : ViewModel
    {
        private readonly IBattleInfoProvider _battleInfoProvider;
        private readonly IBattleInfoProvider _tutorialBattleInfoProvider;
        private readonly ITutorialService _tutorialService;
        private TroopTypeEnum _troopType;
        private int _count;
        private bool _isSelected;

        [Inject]
        public PreparedTroopViewModel(
            IBattleInfoProvider battleInfoProvider,
            [Inject(Id = "Tutorial")] IBattleInfoProvider tutorialBattleInfoProvider,
            ITutorialService tutorialService)
        {
            _battleInfoProvider = battleInfoProvider;
            _tutorialBattleInfoProvider = tutorialBattleInfoProvider;
            _tutorialService = tutorialService;
        }

        [Binding]
        public TroopTypeEnum TroopType
        {
            get => _troopType;
            set
            {
                _troopType = value;
                OnPropertyChanged(nameof(TroopType));
            }
        }

        [Binding]
        public int Count
        {
            get => _count;
            set
            {
                _count = value;
                OnPropertyChanged(nameof(Count));
            }
        }

        [Binding]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The provider's setter moves the highlight to this entry. The tutorial battle has its own
        /// provider.
        /// </summary>
        [Binding]
        public void OnTroopPressed()
        {
            var provider = _tutorialService.IsInTutorial ? _tutorialBattleInfoProvider : _battleInfoProvider;
            provider.SelectedTroop = TroopType;
        }

        public class Factory : Factory<PreparedTroopViewModel> { }
    }
}
