using System;
using System.Collections.Generic;
using System.Linq;
using MonsterLove.StateMachine;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using Ixnovio.Tutorial;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Drives the map screen through its states; MonsterLove calls the StateName_Enter and
    /// StateName_Exit methods by naming convention. Each state puts its views on the main UI; the
    /// views and map buildings move it on through MappingStateSignal. During the tutorial the map
    /// rests in TutorialDynamic and goes to the sub-state each tutorial stage asks for.
    /// </summary>
    public class MappingStateMachine : MonoBehaviour, IStateMachine<MappingState, MappingStateSignal>
    {
        private IMapper _mapper;
        private ILocationService _locationService;
        private MapCamera _mapCamera;
        private ILandClaimer _landClaimer;
        private IMapBuildingProvider _mapBuildingProvider;
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        private IAlertIconService _alertIconService;
        private GameStateSignal _gameStateSignal;
        private ISoundProvider _soundProvider;
        private ISoundService _soundService;
        private MainUIViewModel _mainUIViewModel;

        // Map views
        private ResourceBarsViewModel _resourceBarsViewModel;
        private LandClaimButtonViewModel _landClaimButtonViewModel;
        private NearbyButtonViewModel _nearbyButtonViewModel;
        private UserProfileButtonViewModel _userProfileButtonViewModel;
        private BaseViewButtonViewModel _baseViewButtonViewModel;
        private LandClaimViewModel _landClaimViewModel;
        private OutpostBuildMenuViewModel _outpostBuildMenuViewModel;
        private MatchmakingViewModel _matchmakingViewModel;
        private PlayerOutpostViewModel _playerOutpostViewModel;
        private EnemyOutpostViewModel _enemyOutpostViewModel;
        private OutpostUpgradeViewModel _outpostUpgradeViewModel;
        private IOutpostUpgradeProvider _outpostUpgradeProvider;
        private OutpostCollectionAlertViewModel _outpostCollectionAlertViewModel;
        private LootCrateViewModel _lootCrateViewModel;
        private UserProfileViewModel _userProfileViewModel;
        private UserSettingsViewModel _userSettingsViewModel;
        private AvatarSelectionViewModel _avatarSelectionViewModel;
        private CreditsViewModel _creditsViewModel;
        private LootLeagueViewModel _lootLeagueViewModel;
        private InAppPurchaseShopViewModel _inAppPurchaseShopViewModel;
        private NewLandClaimViewModel _newLandClaimViewModel;

        // Tutorial
        private ITutorialService _tutorialService;
        private ITileEntityProvider _tutorialTileEntityProvider;
        private ILandClaimer _tutorialLandClaimer;
        private LandClaimViewModel _tutorialLandClaimViewModel;
        private LandClaimButtonViewModel _tutorialLandClaimButtonViewModel;
        private BuildingWasRenderedSignal _buildingWasRenderedSignal;
        private MapTutorialViewModel _mapTutorialViewModel;
        private TutorialWantSubStateWatcher _tutorialWantSubStateWatcher;
        private bool _wantedSubStateReached;
        private MapBuilding _tutorialDiscoveredBuilding;
        /// <summary>
        /// Map views the tutorial has brought in so far, shown in every tutorial state.
        /// </summary>
        private readonly List<ViewModel> _tutorialViews = new List<ViewModel>();

        private bool _hasCheckedOutpostCollection;

        public StateMachine<MappingState> StateMachine { get; private set; }
        public MappingStateSignal ChangeGameStateSignal { get; private set; }

        [Inject]
        void Inject(MappingStateSignal mappingStateSignal,
            IMapper mapper,
            ILocationService locationService,
            MapCamera mapCamera,
            ILandClaimer landClaimer,
            IMapBuildingProvider mapBuildingProvider,
            IPlayerBuildingsProvider playerBuildingsProvider,
            IAlertIconService alertIconService,
            GameStateSignal gameStateSignal,
            ISoundProvider soundProvider,
            ISoundService soundService,
            MainUIViewModel mainUIViewModel)
        {
            InjectSignal(mappingStateSignal);
            _mapper = mapper;
            _locationService = locationService;
            _mapCamera = mapCamera;
            _landClaimer = landClaimer;
            _mapBuildingProvider = mapBuildingProvider;
            _playerBuildingsProvider = playerBuildingsProvider;
            _alertIconService = alertIconService;
            _gameStateSignal = gameStateSignal;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _mainUIViewModel = mainUIViewModel;
        }

        [Inject]
        void InjectViewModels(ResourceBarsViewModel resourceBarsViewModel,
            LandClaimButtonViewModel landClaimButtonViewModel,
            NearbyButtonViewModel nearbyButtonViewModel,
            UserProfileButtonViewModel userProfileButtonViewModel,
            BaseViewButtonViewModel baseViewButtonViewModel,
            LandClaimViewModel landClaimViewModel,
            OutpostBuildMenuViewModel outpostBuildMenuViewModel,
            MatchmakingViewModel matchmakingViewModel,
            PlayerOutpostViewModel playerOutpostViewModel,
            EnemyOutpostViewModel enemyOutpostViewModel,
            OutpostUpgradeViewModel outpostUpgradeViewModel,
            IOutpostUpgradeProvider outpostUpgradeProvider,
            OutpostCollectionAlertViewModel outpostCollectionAlertViewModel,
            LootCrateViewModel lootCrateViewModel,
            UserProfileViewModel userProfileViewModel,
            UserSettingsViewModel userSettingsViewModel,
            AvatarSelectionViewModel avatarSelectionViewModel,
            CreditsViewModel creditsViewModel,
            LootLeagueViewModel lootLeagueViewModel,
            InAppPurchaseShopViewModel inAppPurchaseShopViewModel,
            NewLandClaimViewModel newLandClaimViewModel)
        {
            _resourceBarsViewModel = resourceBarsViewModel;
            _landClaimButtonViewModel = landClaimButtonViewModel;
            _nearbyButtonViewModel = nearbyButtonViewModel;
            _userProfileButtonViewModel = userProfileButtonViewModel;
            _baseViewButtonViewModel = baseViewButtonViewModel;
            _landClaimViewModel = landClaimViewModel;
            _outpostBuildMenuViewModel = outpostBuildMenuViewModel;
            _matchmakingViewModel = matchmakingViewModel;
            _playerOutpostViewModel = playerOutpostViewModel;
            _enemyOutpostViewModel = enemyOutpostViewModel;
            _outpostUpgradeViewModel = outpostUpgradeViewModel;
            _outpostUpgradeProvider = outpostUpgradeProvider;
            _outpostCollectionAlertViewModel = outpostCollectionAlertViewModel;
            _lootCrateViewModel = lootCrateViewModel;
            _userProfileViewModel = userProfileViewModel;
            _userSettingsViewModel = userSettingsViewModel;
            _avatarSelectionViewModel = avatarSelectionViewModel;
            _creditsViewModel = creditsViewModel;
            _lootLeagueViewModel = lootLeagueViewModel;
            _inAppPurchaseShopViewModel = inAppPurchaseShopViewModel;
            _newLandClaimViewModel = newLandClaimViewModel;
        }

        [Inject]
        void InjectTutorial(ITutorialService tutorialService,
            [Inject(Id = "Tutorial")] ITileEntityProvider tutorialTileEntityProvider,
            [Inject(Id = "TutorialLandClaimViewModel")] ILandClaimer tutorialLandClaimer,
            [Inject(Id = "Tutorial")] LandClaimViewModel tutorialLandClaimViewModel,
            [Inject(Id = "Tutorial")] LandClaimButtonViewModel tutorialLandClaimButtonViewModel,
            BuildingWasRenderedSignal buildingWasRenderedSignal,
            MapTutorialViewModel.Factory mapTutorialViewModelFactory)
        {
            _tutorialService = tutorialService;
            _tutorialTileEntityProvider = tutorialTileEntityProvider;
            _tutorialLandClaimer = tutorialLandClaimer;
            _tutorialLandClaimViewModel = tutorialLandClaimViewModel;
            _tutorialLandClaimButtonViewModel = tutorialLandClaimButtonViewModel;
            _buildingWasRenderedSignal = buildingWasRenderedSignal;
            _mapTutorialViewModel = mapTutorialViewModelFactory.Create();

            _tutorialService.OnTutorialWantsSubState += TutorialService_OnTutorialWantsSubState;
        }

        public void InjectSignal(MappingStateSignal changeGameStateSignal)
        {
            ChangeGameStateSignal = changeGameStateSignal;
        }

        public void BindSignals()
        {
            // Needs StateMachine to exist, so it is only called from Awake after Initialize.
            ChangeGameStateSignal += StateMachine.ChangeState;
            ChangeGameStateSignal += NoteWantedSubState;
        }

        public void SetToInit()
        {
            StateMachine.ChangeState(MappingState.Init, StateTransition.Overwrite);
        }

        public void SetToNone()
        {
            StateMachine.ChangeState(MappingState.None, StateTransition.Overwrite);
        }

        void Awake()
        {
            StateMachine = StateMachine<MappingState>.Initialize(this, MappingState.None);
            BindSignals();
        }

        void OnDestroy()
        {
            ChangeGameStateSignal -= StateMachine.ChangeState;
            ChangeGameStateSignal -= NoteWantedSubState;
            _tutorialService.OnTutorialWantsSubState -= TutorialService_OnTutorialWantsSubState;
        }

        #region Init and None

        /// <summary>
        /// Runs each time the map is entered: the mapper sets the scene up (its loading screen
        /// ends once the tile under the player stands), the map music starts, and the map goes to
        /// its default state, or waits for the tutorial.
        /// </summary>
        void Init_Enter()
        {
            Log.Trace("Init_Enter", "Mapping State Machine");
            RenderSettings.fog = true;
            BindViewModelEvents();
            _mapper.Initialize();

            _soundProvider.SoundsMusic.Done(
                soundsMusic => _soundService.SetMusic(soundsMusic.MapMusic),
                ex => Log.Exception(ex.Message, "MappingStateMachine.Init_Enter"));

            ChangeGameStateSignal.Fire(_tutorialService.IsInTutorial ? MappingState.TutorialDynamic : MappingState.Default);
        }

        /// <summary>
        /// The map is left: view handlers are removed and all views are hidden.
        /// </summary>
        void None_Enter()
        {
            Log.Trace("None_Enter", "Mapping State Machine");
            UnbindViewModelEvents();
            _mainUIViewModel.RemoveAllViews();
            _mapCamera.DismissViewTarget();
        }

        #endregion

        #region Default

        void Default_Enter()
        {
            Log.Trace("Default_Enter", "Mapping State Machine");
            _mapCamera.DismissViewTarget();

            if (_tutorialService.IsInTutorial)
            {
                // The map itself stays hidden. A land claim leaves through here too: the buffer
                // waits for its purchase to be confirmed, and if none comes the tutorial goes on.
                ChangeGameStateSignal.Fire(StateMachine.LastState == MappingState.TutorialLandClaim
                    ? MappingState.TutorialLandClaimFailedBuffer
                    : MappingState.TutorialDynamic);
                return;
            }

            ShowMapViews();
            CheckNewLandClaim();
            CheckOutpostCollection();
        }

        private void ShowMapViews(params ViewModel[] extraViews)
        {
            _mainUIViewModel.SetActiveViews(new ViewModel[]
            {
                _resourceBarsViewModel,
                _landClaimButtonViewModel,
                _nearbyButtonViewModel,
                _userProfileButtonViewModel,
                _baseViewButtonViewModel
            }.Concat(extraViews).ToArray());
        }

        /// <summary>
        /// New land claims earned (the great hall went up) are introduced once, until the new land
        /// view dismisses their alert.
        /// </summary>
        private void CheckNewLandClaim()
        {
            _alertIconService.CheckActiveAlertIcons(new[] { AlertTypeEnum.LandClaimUnlocked })
                .Done(activeAlerts =>
                {
                    if (activeAlerts > 0 && StateMachine.State == MappingState.Default)
                    {
                        ChangeGameStateSignal.Fire(MappingState.NewLandClaim);
                    }
                }, ex => Log.Exception(ex.Message, "MappingStateMachine.CheckNewLandClaim"));
        }

        /// <summary>
        /// Once a session, on the map: when an outpost is full, the alert offers to collect from
        /// all of them. The player's buildings are read again first: the server places a new
        /// player's base and first outposts when the map first asks for a tile, after sign-in.
        /// </summary>
        private void CheckOutpostCollection()
        {
            if (_hasCheckedOutpostCollection)
            {
                return;
            }

            _hasCheckedOutpostCollection = true;
            _playerBuildingsProvider.Setup()
                .Then(() => _playerBuildingsProvider.GetPlayerOutposts())
                .Done(outposts =>
                {
                    var allOutposts = outposts.ToList();
                    var anyFull = allOutposts.Any(outpost => outpost.BuildingResource != null
                                                             && outpost.BuildingResource.ResourceMaxCapacity > 0
                                                             && outpost.BuildingResource.ResourceValue >= outpost.BuildingResource.ResourceMaxCapacity);
                    if (anyFull && StateMachine.State == MappingState.Default)
                    {
                        _outpostCollectionAlertViewModel.Setup(allOutposts);
                        ChangeGameStateSignal.Fire(MappingState.ShowOutpostCollectAlert);
                    }
                }, ex => Log.Exception(ex.Message, "MappingStateMachine.CheckOutpostCollection"));
        }

        void NewLandClaim_Enter()
        {
            Log.Trace("NewLandClaim_Enter", "Mapping State Machine");
            // The button stays off while the new land view plays; its controller moves on.
            _landClaimButtonViewModel.ShowingNewLandClaimTutorial = true;
            ShowMapViews(_newLandClaimViewModel);
        }

        void NewLandClaim_Exit()
        {
            _landClaimButtonViewModel.ShowingNewLandClaimTutorial = false;
        }

        void ShowOutpostCollectAlert_Enter()
        {
            Log.Trace("ShowOutpostCollectAlert_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_outpostCollectionAlertViewModel, _resourceBarsViewModel);
        }

        #endregion

        #region Land claim and building

        void BeforeLandClaim_Enter()
        {
            Log.Trace("BeforeLandClaim_Enter", "Mapping State Machine");
            // Only the bars stay while the claim is confirmed.
            _mainUIViewModel.SetActiveViews(_resourceBarsViewModel);
        }

        void MapBuildMenu_Enter()
        {
            Log.Trace("MapBuildMenu_Enter", "Mapping State Machine");
            // Subscribed only while this state is active, so a purchase is handled once.
            _outpostBuildMenuViewModel.OnEntryPurchaseButtonPressed += OnOutpostPurchasePressed;
            _outpostBuildMenuViewModel.OnEntryInfoButtonPressed += _mapBuildingProvider.BuildingTypeInfo;
            _outpostBuildMenuViewModel.OnExitButtonPressedEvent += OnOutpostBuildMenuExitPressed;
            _mainUIViewModel.SetActiveViews(_outpostBuildMenuViewModel, _resourceBarsViewModel);
        }

        void MapBuildMenu_Exit()
        {
            _outpostBuildMenuViewModel.OnEntryPurchaseButtonPressed -= OnOutpostPurchasePressed;
            _outpostBuildMenuViewModel.OnEntryInfoButtonPressed -= _mapBuildingProvider.BuildingTypeInfo;
            _outpostBuildMenuViewModel.OnExitButtonPressedEvent -= OnOutpostBuildMenuExitPressed;
        }

        /// <summary>
        /// The outpost chosen is built on the parcel the player claims next.
        /// </summary>
        private void OnOutpostPurchasePressed(BuildingTypeEntry buildingTypeEntry)
        {
            _landClaimer.OutpostToBuild = buildingTypeEntry;
            ChangeGameStateSignal.Fire(MappingState.LandClaim);
        }

        private void OnOutpostBuildMenuExitPressed()
        {
            ChangeGameStateSignal.Fire(MappingState.Default);
        }

        /// <summary>
        /// The free parcels around the player are shown; the land claim view confirms the one
        /// tapped.
        /// </summary>
        void LandClaim_Enter()
        {
            Log.Trace("LandClaim_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_landClaimViewModel, _resourceBarsViewModel);
            _landClaimer.CreateGridSelections();
        }

        void LandClaim_Exit()
        {
            _landClaimer.RemoveAllNodeSelectors();
            _mapCamera.DismissViewTarget();
        }

        #endregion

        #region Nearby, outposts and buildings

        void Nearby_Enter()
        {
            Log.Trace("Nearby_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_matchmakingViewModel, _resourceBarsViewModel);
        }

        void PlayerOutpost_Enter()
        {
            Log.Trace("PlayerOutpost_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_playerOutpostViewModel, _resourceBarsViewModel);
        }

        /// <summary>
        /// Another player's outpost.
        /// </summary>
        void Outposts_Enter()
        {
            Log.Trace("Outposts_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_enemyOutpostViewModel, _resourceBarsViewModel);
        }

        void OutpostUpgrade_Enter()
        {
            Log.Trace("OutpostUpgrade_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_outpostUpgradeViewModel, _resourceBarsViewModel);
        }

        void OutpostUpgrade_Exit()
        {
            // Cleared so a callback set for one outpost cannot fire for the next one opened.
            _outpostUpgradeViewModel.OnUpgradeCallback = null;
        }

        /// <summary>
        /// From the build menu the panel already holds the type's info; from the player's outpost
        /// it is filled with that outpost.
        /// </summary>
        void OutpostInfo_Enter()
        {
            Log.Trace("OutpostInfo_Enter", "Mapping State Machine");
            if (StateMachine.LastState == MappingState.PlayerOutpost && _playerOutpostViewModel.PlayerOutpost != null)
            {
                _outpostUpgradeViewModel.IsUpgrading = false;
                _outpostUpgradeViewModel.OnUpgradeCallback = null;
                _outpostUpgradeProvider.Setup(_playerOutpostViewModel.PlayerOutpost);
            }
            _mainUIViewModel.SetActiveViews(_outpostUpgradeViewModel, _resourceBarsViewModel);
        }

        private void OnPlayerOutpostExitPressed()
        {
            ChangeGameStateSignal.Fire(MappingState.Default);
        }

        private void OnEnemyOutpostExitPressed()
        {
            ChangeGameStateSignal.Fire(MappingState.Default);
        }

        /// <summary>
        /// The outpost panel goes back to where it was opened from.
        /// </summary>
        private void OnOutpostUpgradeExitPressed()
        {
            if (StateMachine.State == MappingState.OutpostUpgrade)
            {
                ChangeGameStateSignal.Fire(MappingState.PlayerOutpost);
            }
            else if (StateMachine.State == MappingState.OutpostInfo)
            {
                ChangeGameStateSignal.Fire(StateMachine.LastState);
            }
        }

        /// <summary>
        /// A tapped card dealer has the camera close in, then the dealer's own screen opens.
        /// </summary>
        void CardDealerSelection_Enter()
        {
            Log.Trace("CardDealerSelection_Enter", "Mapping State Machine");
            _mainUIViewModel.RemoveAllViews();

            var zoomTimer = new PromiseTimer().Run();
            zoomTimer.WaitFor(1f)
                .Then(() => zoomTimer.Stop())
                .Done(() =>
                {
                    if (StateMachine.State == MappingState.CardDealerSelection)
                    {
                        _gameStateSignal.Fire(GameState.CardDealerView);
                    }
                });
        }

        void LootCrate_Enter()
        {
            Log.Trace("LootCrate_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_lootCrateViewModel);
        }

        void InAppPurchaseShop_Enter()
        {
            Log.Trace("InAppPurchaseShop_Enter", "Mapping State Machine");
            // Subscribed on enter and removed on exit, so each visit holds one handler.
            _inAppPurchaseShopViewModel.OnExitButtonPressedEvent += OnInAppPurchaseShopExitPressed;
            _mainUIViewModel.SetActiveViews(_inAppPurchaseShopViewModel);
        }

        void InAppPurchaseShop_Exit()
        {
            _inAppPurchaseShopViewModel.OnExitButtonPressedEvent -= OnInAppPurchaseShopExitPressed;
        }

        private void OnInAppPurchaseShopExitPressed()
        {
            // Returns to whichever state opened the shop.
            ChangeGameStateSignal.Fire(StateMachine.LastState);
        }

        private void OnRuneIconClicked()
        {
            ChangeGameStateSignal.Fire(MappingState.InAppPurchaseShop);
        }

        #endregion

        #region User profile

        void UserProfile_Enter()
        {
            Log.Trace("UserProfile_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_userProfileViewModel, _resourceBarsViewModel);
            _userProfileViewModel.SetScrollPosition();
        }

        void UserSettings_Enter()
        {
            Log.Trace("UserSettings_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_userSettingsViewModel);
        }

        void UserAvatarSelection_Enter()
        {
            Log.Trace("UserAvatarSelection_Enter", "Mapping State Machine");
            _avatarSelectionViewModel.ContinueEvent += OnAvatarSelectionContinue;
            _mainUIViewModel.SetActiveViews(_avatarSelectionViewModel);
            _avatarSelectionViewModel.SetScrollPosition();
        }

        void UserAvatarSelection_Exit()
        {
            _avatarSelectionViewModel.ContinueEvent -= OnAvatarSelectionContinue;
        }

        private void OnAvatarSelectionContinue()
        {
            ChangeGameStateSignal.Fire(MappingState.UserProfile);
        }

        void Credits_Enter()
        {
            Log.Trace("Credits_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_creditsViewModel);
        }

        void LootLeague_Enter()
        {
            Log.Trace("LootLeague_Enter", "Mapping State Machine");
            _mainUIViewModel.SetActiveViews(_lootLeagueViewModel);
        }

        #endregion

        #region Tutorial

        /// <summary>
        /// Only reacts while the current tutorial stage belongs to the map; other modules receive
        /// the same event and handle it themselves.
        /// </summary>
        private void TutorialService_OnTutorialWantsSubState(TutorialWantSubStateWatcher tutorialWantSubStateWatcher)
        {
            if (_tutorialService.CurrentStage?.MainGameState != GameState.MappingView)
            {
                return;
            }

            _tutorialWantSubStateWatcher = tutorialWantSubStateWatcher;
            _wantedSubStateReached = false;

            var stop = new PromiseTimer().Run();
            // Waits for the map to rest in TutorialDynamic, then asks for the wanted sub-state.
            // The tutorial hands over a raw number, cast straight to a mapping state.
            stop.WaitUntil(timeData => StateMachine != null && StateMachine.State == MappingState.TutorialDynamic && !StateMachine.IsInTransition)
                .Then(() => stop.Stop())
                .Done(() =>
                {
                    var wantedSubState = (MappingState)_tutorialService.WantedSubState();
                    if (wantedSubState == MappingState.TutorialDynamic)
                    {
                        // Already there: the stage is done.
                        _tutorialWantSubStateWatcher = null;
                        tutorialWantSubStateWatcher.Finish();
                        return;
                    }
                    ChangeGameStateSignal.Fire(wantedSubState);
                });
        }

        private void NoteWantedSubState(MappingState state)
        {
            if (_tutorialWantSubStateWatcher != null && (uint)state == _tutorialWantSubStateWatcher.WantedSubState)
            {
                _wantedSubStateReached = true;
            }
        }

        /// <summary>
        /// Where the map rests between tutorial stages: back here from a wanted sub-state, that
        /// stage is done. When the tutorial ends, the map goes to its default state.
        /// </summary>
        void TutorialDynamic_Enter()
        {
            Log.Trace("TutorialDynamic_Enter", "Mapping State Machine");
            ShowTutorialViews();

            if (_tutorialWantSubStateWatcher != null && _wantedSubStateReached)
            {
                var watcher = _tutorialWantSubStateWatcher;
                _tutorialWantSubStateWatcher = null;
                watcher.Finish();
            }

            var endTimer = new PromiseTimer().Run();
            endTimer.WaitUntil(timeData => !_tutorialService.IsInTutorial || StateMachine.State != MappingState.TutorialDynamic)
                .Then(() => endTimer.Stop())
                .Done(() =>
                {
                    if (StateMachine.State == MappingState.TutorialDynamic)
                    {
                        ChangeGameStateSignal.Fire(MappingState.Default);
                    }
                });
        }

        private void ShowTutorialViews()
        {
            _mainUIViewModel.SetActiveViews(new ViewModel[] { _mapTutorialViewModel }.Concat(_tutorialViews).ToArray());
        }

        /// <summary>
        /// Back to TutorialDynamic once the current transition is over, at least one update later.
        /// </summary>
        private void ReturnToTutorialDynamic(float delay = 0f)
        {
            var state = StateMachine.State;
            var timer = new PromiseTimer().Run();
            timer.WaitUntil(timeData => timeData.elapsedUpdates >= 1 && timeData.elapsedTime >= delay)
                .Then(() => timer.Stop())
                .Done(() =>
                {
                    if (StateMachine.State == state)
                    {
                        ChangeGameStateSignal.Fire(MappingState.TutorialDynamic);
                    }
                });
        }

        private void RevealTutorialView(ViewModel viewModel)
        {
            if (!_tutorialViews.Contains(viewModel))
            {
                _tutorialViews.Add(viewModel);
            }
            ShowTutorialViews();
        }

        void TutorialLandClaimUIAppears_Enter()
        {
            // Stays until the tutorial's land claim button is pressed.
            RevealTutorialView(_tutorialLandClaimButtonViewModel);
        }

        void TutorialLandClaimUIAppearsClickedLandClaimButton_Enter()
        {
            ReturnToTutorialDynamic();
        }

        void TutorialNearbyButtonUIAppears_Enter()
        {
            RevealTutorialView(_nearbyButtonViewModel);
            ReturnToTutorialDynamic(1f);
        }

        void TutorialBaseButtonUIAppears_Enter()
        {
            RevealTutorialView(_baseViewButtonViewModel);
            ReturnToTutorialDynamic(1f);
        }

        void TutorialUserProfileButtonUIAppears_Enter()
        {
            RevealTutorialView(_userProfileButtonViewModel);
            ReturnToTutorialDynamic(1f);
        }

        void TutorialResourceBarsAppear_Enter()
        {
            RevealTutorialView(_resourceBarsViewModel);
            ReturnToTutorialDynamic(1f);
        }

        void TutorialLootCrateDiscover_Enter()
        {
            DiscoverTutorialBuilding(BuildingTypeEnum.CommonLootCrate);
        }

        void TutorialBarbarianBaseDiscover_Enter()
        {
            DiscoverTutorialBuilding(BuildingTypeEnum.Base);
        }

        void TutorialCardDealerDiscover_Enter()
        {
            DiscoverTutorialBuilding(BuildingTypeEnum.CardDealer);
        }

        /// <summary>
        /// A tutorial building goes up a few nodes from the player, the camera looks at it, and the
        /// stage is done a moment after it is first seen (or a few seconds after it went up). It
        /// stays until its disappear state.
        /// </summary>
        private void DiscoverTutorialBuilding(BuildingTypeEnum buildingType)
        {
            ShowTutorialViews();
            // The map just entered may still be placing the player and loading the tile under them.
            var tileTimer = new PromiseTimer().Run();
            tileTimer.WaitUntil(timeData => TutorialTile() != null || timeData.elapsedTime >= 30f)
                .Then(() => tileTimer.Stop())
                .Done(() => PlaceTutorialBuilding(buildingType));
        }

        private IMapTile TutorialTile()
        {
            var tileCoordinates = CIGM.MetersToTile(CIGM.LatLonToMeters(_locationService.PlayerCoordinates.x, _locationService.PlayerCoordinates.y), _locationService.Zoom);
            IMapTile tile;
            return _mapper.TryGetTile(tileCoordinates, out tile) && tile.TileGrid != null && tile.TileGrid.grid != null ? tile : null;
        }

        private void PlaceTutorialBuilding(BuildingTypeEnum buildingType)
        {
            var playerPosition = CIGPSEncoder.GPSToUCS(_locationService.PlayerCoordinates);
            var tileCoordinates = CIGM.MetersToTile(CIGM.LatLonToMeters(_locationService.PlayerCoordinates.x, _locationService.PlayerCoordinates.y), _locationService.Zoom);
            var tile = TutorialTile();
            if (tile == null)
            {
                Log.Exception($"No tile under the player for the tutorial's {buildingType}", "MappingStateMachine.DiscoverTutorialBuilding");
                ReturnToTutorialDynamic();
                return;
            }

            var node = FindTutorialNode(tile.TileGrid, tile.TileGrid.FindNodeFromPosition(playerPosition));
            node.isUsable = false;
            _buildingWasRenderedSignal += OnTutorialBuildingRendered;
            _tutorialTileEntityProvider.CreateBuilding(tile.TileGrid, (int)tileCoordinates.x, (int)tileCoordinates.y, node.Cell, buildingType, 0, tile.GameObject.transform)
                .Done(mapBuilding =>
                {
                    _tutorialDiscoveredBuilding = mapBuilding;
                    _mapCamera.SetViewTargetProperties(buildingType, false);
                    _mapCamera.viewTarget = mapBuilding.transform;
                    // Buildings that never report being rendered (loot crates) end the stage
                    // after a while.
                    ReturnToTutorialDynamic(3f);
                }, ex =>
                {
                    Log.Exception(ex.Message, "MappingStateMachine.DiscoverTutorialBuilding");
                    _buildingWasRenderedSignal -= OnTutorialBuildingRendered;
                    ReturnToTutorialDynamic();
                });
        }

        /// <summary>
        /// The first usable node on a ring three nodes out from the player's, else the player's.
        /// </summary>
        private static Node FindTutorialNode(TileGrid tileGrid, Node playerNode)
        {
            const int distance = 3;
            var width = tileGrid.grid.GetLength(0);
            var height = tileGrid.grid.GetLength(1);
            for (var x = -distance; x <= distance; x++)
            {
                for (var y = -distance; y <= distance; y++)
                {
                    var gridX = playerNode.gridSpot.X + x;
                    var gridY = playerNode.gridSpot.Y + y;
                    if ((Mathf.Abs(x) == distance || Mathf.Abs(y) == distance)
                        && gridX >= 0 && gridX < width && gridY >= 0 && gridY < height
                        && tileGrid.grid[gridX, gridY].isUsable)
                    {
                        return tileGrid.grid[gridX, gridY];
                    }
                }
            }
            return playerNode;
        }

        private void OnTutorialBuildingRendered(MapBuilding mapBuilding)
        {
            if (_tutorialDiscoveredBuilding != null && mapBuilding != _tutorialDiscoveredBuilding)
            {
                return;
            }

            _buildingWasRenderedSignal -= OnTutorialBuildingRendered;
            ReturnToTutorialDynamic(1.5f);
        }

        void TutorialWaitForBarbarianClick_Enter()
        {
            // The tutorial's barbarian base, when tapped, sends the map back to TutorialDynamic.
            ShowTutorialViews();
        }

        void TutorialBarbarianBaseDissapear_Enter()
        {
            // The tutorial tile entity provider removes the building of each of these states and
            // then sends the map back to TutorialDynamic.
            _mapCamera.DismissViewTarget();
        }

        void TutorialCardDealerDissapear_Enter()
        {
            _mapCamera.DismissViewTarget();
        }

        void TutorialLootCrateDissapear_Enter()
        {
            _mapCamera.DismissViewTarget();
        }

        void TutorialStandby_Enter()
        {
            ShowTutorialViews();
            ReturnToTutorialDynamic();
        }

        void TutorialBlank_Enter()
        {
            _mainUIViewModel.RemoveAllViews();
            ReturnToTutorialDynamic();
        }

        /// <summary>
        /// The tutorial's land claim: as LandClaim, through the tutorial's claimer and view, with
        /// the first outpost of the build list when none has been chosen.
        /// </summary>
        void TutorialLandClaim_Enter()
        {
            _mainUIViewModel.SetActiveViews(_tutorialLandClaimViewModel, _resourceBarsViewModel);
            if (_tutorialLandClaimer.OutpostToBuild != null)
            {
                _tutorialLandClaimer.CreateGridSelections();
                return;
            }

            _playerBuildingsProvider.GetMapBuildingList().Done(buildingTypes =>
            {
                _tutorialLandClaimer.OutpostToBuild = buildingTypes.FirstOrDefault();
                if (StateMachine.State == MappingState.TutorialLandClaim)
                {
                    _tutorialLandClaimer.CreateGridSelections();
                }
            }, ex => Log.Exception(ex.Message, "MappingStateMachine.TutorialLandClaim_Enter"));
        }

        void TutorialLandClaim_Exit()
        {
            _tutorialLandClaimer.RemoveAllNodeSelectors();
            _mapCamera.DismissViewTarget();
        }

        void TutorialLandClaimWantsToClaimLand_Enter()
        {
            ReturnToTutorialDynamic();
        }

        /// <summary>
        /// After the tutorial's land claim: a confirmed purchase moves on at once
        /// (TutorialLandClaimWantsToClaimLand); a claim that failed moves on after a pause.
        /// </summary>
        void TutorialLandClaimFailedBuffer_Enter()
        {
            ShowTutorialViews();
            ReturnToTutorialDynamic(1f);
        }

        void TutorialEndTutorial_Enter()
        {
            _tutorialViews.Clear();
            ShowMapViews();
            ReturnToTutorialDynamic();
        }

        #endregion

        /// <summary>
        /// These handlers route view presses into state changes. They are bound only while the map
        /// is loaded.
        /// </summary>
        private void BindViewModelEvents()
        {
            UnbindViewModelEvents();
            _resourceBarsViewModel.OnRuneIconPressedAction += OnRuneIconClicked;
            _playerOutpostViewModel.ExitEvent += OnPlayerOutpostExitPressed;
            _enemyOutpostViewModel.ExitEvent += OnEnemyOutpostExitPressed;
            // The panel's tabs: back to the outpost's details, and to the loot it added.
            _enemyOutpostViewModel.OnNextTapEvent += _enemyOutpostViewModel.ReturnDetails;
            _enemyOutpostViewModel.LootAddedEvent += _enemyOutpostViewModel.RemoveResourceBar;
            _outpostUpgradeViewModel.ExitEvent += OnOutpostUpgradeExitPressed;
        }

        private void UnbindViewModelEvents()
        {
            _resourceBarsViewModel.OnRuneIconPressedAction -= OnRuneIconClicked;
            _playerOutpostViewModel.ExitEvent -= OnPlayerOutpostExitPressed;
            _enemyOutpostViewModel.ExitEvent -= OnEnemyOutpostExitPressed;
            _enemyOutpostViewModel.OnNextTapEvent -= _enemyOutpostViewModel.ReturnDetails;
            _enemyOutpostViewModel.LootAddedEvent -= _enemyOutpostViewModel.RemoveResourceBar;
            _outpostUpgradeViewModel.ExitEvent -= OnOutpostUpgradeExitPressed;
        }
    }
}
