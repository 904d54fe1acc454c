using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Tutorial;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Scout screen of an enemy base: whose base it is, the loot it holds, how much of it the
    /// player's storage can take, and the troops ready to attack. The battle info providers fill
    /// it; Attack starts the battle and Return goes back to the map through the GameStateSignal it
    /// was built with (the tutorial's copy gets one that only warns).
    /// </summary>
    [Binding]
    public class EnemyBaseViewModel : ViewModel
    {
        private readonly GameStateSignal _gameStateSignal;
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly IPlayerInventory _playerInventory;
        private readonly IUniversityProvider _universityProvider;
        private readonly ICountLerpController _countLerpController;
        private readonly IDialogService _dialogService;
        private readonly LoadingScreenViewModel _loadingScreenViewModel;
        private readonly ITutorialService _tutorialService;

        private string _enemyUsername;
        private ObservableList<ResourceCellViewModel> _availableResources = new ObservableList<ResourceCellViewModel>();
        private ObservableList<ResourceCellViewModel> _wonResources = new ObservableList<ResourceCellViewModel>();
        private ObservableList<PreparedTroopViewModel> _preparedTroops = new ObservableList<PreparedTroopViewModel>();
        private int _availableGold;
        private int _availableWood;
        private int _woodAmount;
        private float _woodPercent;
        private int _stoneAmount;
        private float _stonePercent;
        private bool _hasResearchedStone;
        private string _troopsReadyText;
        private Color _fadeColor = new Color(0, 0, 0, 0);
        private bool _isStartingBattle;

        [Inject]
        public EnemyBaseViewModel(
            GameStateSignal gameStateSignal,
            BaseViewStateSignal baseViewStateSignal,
            IPlayerInventory playerInventory,
            IUniversityProvider universityProvider,
            ICountLerpController countLerpController,
            IDialogService dialogService,
            LoadingScreenViewModel loadingScreenViewModel,
            ITutorialService tutorialService)
        {
            _gameStateSignal = gameStateSignal;
            _baseViewStateSignal = baseViewStateSignal;
            _playerInventory = playerInventory;
            _universityProvider = universityProvider;
            _countLerpController = countLerpController;
            _dialogService = dialogService;
            _loadingScreenViewModel = loadingScreenViewModel;
            _tutorialService = tutorialService;
        }

        [Binding]
        public string EnemyUsername
        {
            get => _enemyUsername;
            set
            {
                _enemyUsername = value;
                OnPropertyChanged(nameof(EnemyUsername));
            }
        }

        /// <summary>
        /// The loot the scouted base holds. Setting it also refreshes the gold and wood totals and
        /// the player's own storage, which bounds what can be carried off.
        /// </summary>
        [Binding]
        public ObservableList<ResourceCellViewModel> AvailableResources
        {
            get => _availableResources;
            set
            {
                _availableResources = value;
                OnPropertyChanged(nameof(AvailableResources));
                AvailableGold = _availableResources.Where(r => r.ResourceType == ItemTypeEnum.Gold).Sum(r => r.Quantity);
                AvailableWood = _availableResources.Where(r => r.ResourceType == ItemTypeEnum.Wood).Sum(r => r.Quantity);
                UpdateStorage();
            }
        }

        [Binding]
        public ObservableList<ResourceCellViewModel> WonResources
        {
            get => _wonResources;
            set
            {
                _wonResources = value;
                OnPropertyChanged(nameof(WonResources));
            }
        }

        /// <summary>
        /// The same list the battle HUD shows; setting it rewrites TroopsReadyText.
        /// </summary>
        [Binding]
        public ObservableList<PreparedTroopViewModel> PreparedTroops
        {
            get => _preparedTroops;
            set
            {
                _preparedTroops = value;
                OnPropertyChanged(nameof(PreparedTroops));
                int troopCount = _preparedTroops.Sum(pt => pt.Count);
                TroopsReadyText = troopCount == 1 ? "1 troop ready" : $"{troopCount} troops ready";
            }
        }

        [Binding]
        public int AvailableGold
        {
            get => _availableGold;
            set
            {
                _availableGold = value;
                OnPropertyChanged(nameof(AvailableGold));
            }
        }

        [Binding]
        public int AvailableWood
        {
            get => _availableWood;
            set
            {
                _availableWood = value;
                OnPropertyChanged(nameof(AvailableWood));
            }
        }

        /// <summary>
        /// Wood the player holds; WoodPercent is its share of the storage capacity, 0 to 1.
        /// </summary>
        [Binding]
        public int WoodAmount
        {
            get => _woodAmount;
            set
            {
                _woodAmount = value;
                OnPropertyChanged(nameof(WoodAmount));
            }
        }

        [Binding]
        public float WoodPercent
        {
            get => _woodPercent;
            set
            {
                _woodPercent = value;
                OnPropertyChanged(nameof(WoodPercent));
            }
        }

        /// <summary>
        /// Stone the player holds; shown only once stone has been discovered at the university.
        /// </summary>
        [Binding]
        public int StoneAmount
        {
            get => _stoneAmount;
            set
            {
                _stoneAmount = value;
                OnPropertyChanged(nameof(StoneAmount));
            }
        }

        [Binding]
        public float StonePercent
        {
            get => _stonePercent;
            set
            {
                _stonePercent = value;
                OnPropertyChanged(nameof(StonePercent));
            }
        }

        [Binding]
        public bool HasResearchedStone
        {
            get => _hasResearchedStone;
            set
            {
                _hasResearchedStone = value;
                OnPropertyChanged(nameof(HasResearchedStone));
            }
        }

        [Binding]
        public string TroopsReadyText
        {
            get => _troopsReadyText;
            set
            {
                _troopsReadyText = value;
                OnPropertyChanged(nameof(TroopsReadyText));
            }
        }

        /// <summary>
        /// Overlay colour; transparent while scouting, faded to black when the attack starts.
        /// </summary>
        [Binding]
        public Color FadeColor
        {
            get => _fadeColor;
            set
            {
                _fadeColor = value;
                OnPropertyChanged(nameof(FadeColor));
            }
        }

        /// <summary>
        /// Needs at least one ready troop. The screen fades to black over half a second, then the
        /// base view enters Battle, or in the tutorial its scripted raid on the barbarians; presses
        /// during the fade are ignored.
        /// </summary>
        [Binding]
        public void OnAttackButtonPressed()
        {
            if (_isStartingBattle)
            {
                return;
            }

            if (PreparedTroops.Sum(pt => pt.Count) <= 0)
            {
                _dialogService.ShowText("No troops ready! Recruit some in the barracks.", 2f, Color.red);
                return;
            }

            _isStartingBattle = true;
            _countLerpController.CountTo(alpha => FadeColor = new Color(0, 0, 0, (float)alpha), 0m, 1m, 0.5f)
                .Done(() =>
                {
                    _isStartingBattle = false;
                    _baseViewStateSignal.Fire(_tutorialService.IsInTutorial ? BaseViewState.TutorialBarbarianRetaliationBattle : BaseViewState.Battle);
                });
        }

        [Binding]
        public void OnReturnButtonPressed()
        {
            _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.MapView;
            _gameStateSignal.Fire(GameState.MappingView);
        }

        private void UpdateStorage()
        {
            _playerInventory.GetInventoryItem(ItemTypeEnum.Wood).Done(wood =>
            {
                WoodAmount = wood.ResourceValue;
                WoodPercent = wood.ResourceMaxCapacity > 0 ? Mathf.Clamp01((float)wood.ResourceValue / wood.ResourceMaxCapacity) : 0f;
            });
            _universityProvider.HasResearched(ResearchTypeEnum.DiscoverStone).Done(hasResearched =>
            {
                HasResearchedStone = hasResearched;
                if (hasResearched)
                {
                    _playerInventory.GetInventoryItem(ItemTypeEnum.Stone).Done(stone =>
                    {
                        StoneAmount = stone.ResourceValue;
                        StonePercent = stone.ResourceMaxCapacity > 0 ? Mathf.Clamp01((float)stone.ResourceValue / stone.ResourceMaxCapacity) : 0f;
                    });
                }
            });
        }
    }
}
