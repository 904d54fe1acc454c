/*
 * Registers the map screen's dependencies with the Zenject container: signals, factories that
 * spawn map buildings and UI view models from prefabs, scene objects assigned in the inspector,
 * and singleton services. Unnamed bindings serve the live map. A parallel set of bindings under
 * ids such as "Tutorial" supplies substitute providers, land claimer and view models for the map
 * tutorial. The tutorial view models and the daily loot crate come from methods that build each
 * object once on first resolve, caching it in a field and returning it on every later resolve. The
 * tutorial objects are wired to their substitutes, or to a signal that relays into the real one.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using System;
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Mobile.Signals;
    using Ixnovio.Mobile.StateMachine;
    using UnityEngine;
    using Zenject;

    /// <summary>
    /// The serialized fields are set in the inspector; the scene objects are bound as ready
    /// instances and the prefabs are what the factories below clone when Create is called.
    /// </summary>
    public class MappingInstaller : MonoInstaller
    {
        //Assignments
        [SerializeField] private Mapper mapper;
        [SerializeField] private MapCamera mapCamera;
        [SerializeField] private TiledLandClaimer _landClaimer;
        [SerializeField] private MapPlayer _mapPlayer;
        [SerializeField] private MappingStateMachine MappingStateMachineBase;

        /// <summary>
        /// A prefab left null here fails only when its factory first instantiates it, not when the
        /// bindings are installed.
        /// </summary>
        [SerializeField] [Header("Prefabs")] private GameObject _resourceCollectionBubblePrefab = null;
        [SerializeField] private GameObject _outpostLoadingBarPrefab = null;
        [SerializeField] private GameObject _baseBuilding = null;
        [SerializeField] private GameObject _tutorialBaseBuilding = null;
        [SerializeField] private GameObject _outpost = null;
        [SerializeField] private GameObject _lootcrate = null;
        [SerializeField] private GameObject _mapCardDealer = null;
        [SerializeField] private DailyLootCrate _dailyLootCratePrefab = null;
        /// <summary>
        /// Caches filled lazily by the tutorial FromMethod callbacks so each tutorial view model
        /// exists only once per installer.
        /// </summary>
        private LandClaimViewModel _tutorialLandClaimViewModel;
        private LandClaimButtonViewModel _tutorialLandClaimButtonViewModel;

        public override void InstallBindings()
        {
            // Signals
            Container.DeclareSignal<DragPlayerSignal>();
            Container.DeclareSignal<MappingStateSignal>();
            Container.DeclareSignal<UpdateDailyLootCratesSignal>();
            Container.DeclareSignal<OnNextTapSignal>();
            Container.DeclareSignal<SelectNodeSignal>();
            Container.DeclareSignal<BuildingWasRenderedSignal>();

            // Lootcrate
            Container.BindFactory<MapEntity, LootCrate, LootCrate.Factory>().FromFactory<LootCrate.FactoryHandler>();
            // Several GameObject bindings coexist, so each is limited with WhenInjectedInto; each
            // FactoryHandler then receives only its own prefab. Without the condition, resolving
            // GameObject would be ambiguous.
            Container.Bind<GameObject>().FromInstance(_lootcrate).WhenInjectedInto<LootCrate.FactoryHandler>();

            // BaseBuilding
            Container.BindFactory<MapEntity, BaseBuilding, BaseBuilding.Factory>().FromFactory<BaseBuilding.FactoryHandler>();
            Container.Bind<GameObject>().FromInstance(_baseBuilding).WhenInjectedInto<BaseBuilding.FactoryHandler>();

            Container.BindFactory<MapEntity, TutorialBaseBuilding, TutorialBaseBuilding.Factory>().FromFactory<TutorialBaseBuilding.FactoryHandler>();
            Container.Bind<GameObject>().FromInstance(_tutorialBaseBuilding).WhenInjectedInto<TutorialBaseBuilding.FactoryHandler>();

            // Card dealer
            Container.BindFactory<MapEntity, MapCardDealer, MapCardDealer.Factory>().FromFactory<MapCardDealer.FactoryHandler>();
            Container.Bind<GameObject>().FromInstance(_mapCardDealer).WhenInjectedInto<MapCardDealer.FactoryHandler>();

            // Outpost
            Container.BindFactory<MapEntity, Outpost, Outpost.Factory>().FromComponentInNewPrefab(_outpost);

            // Land claim view
            Container.BindFactory<ParcelPriceViewModel, ParcelPriceViewModel.Factory>().FromComponentInNewPrefab(_landClaimer.nodeSelectorPrefab);

            // Map tiles
            Container.BindFactory<Vector2, IMapTile, MapTileFactory>().To<CIMapTile>();

            // Resource collection system
            Container.BindFactory<MapBuilding, ResourceCollectionBubbleViewModel, ResourceCollectionBubbleViewModel.Factory>().FromComponentInNewPrefab(_resourceCollectionBubblePrefab);
            // The loading bar factory takes an Outpost and two DateTime arguments, passed to the
            // component on the new prefab instance.
            Container.BindFactory<Outpost, DateTime, DateTime, OutpostLoadingBarViewModel, OutpostLoadingBarViewModel.Factory>().FromComponentInNewPrefab(_outpostLoadingBarPrefab);
            // These factories have no From clause, so they construct the view model type directly
            // instead of cloning a prefab.
            Container.BindFactory<TaskListEntryViewModel, TaskListEntryViewModel.Factory>();
            Container.BindFactory<CreditsEntryViewModel, CreditsEntryViewModel.Factory>();
            Container.BindFactory<CreditsEntryNamesViewModel, CreditsEntryNamesViewModel.Factory>();
            Container.BindFactory<MapTutorialViewModel, MapTutorialViewModel.Factory>();

            // Rank list entries are built by a custom handler that receives the entry type as its
            // Create argument.
            Container.BindFactory<RankListViewModelFactoryHandler.RankListEntryType, RankListEntryViewModel, RankListViewModelFactory>().FromFactory<RankListViewModelFactoryHandler>();

            Container.BindFactory<DailyChestViewModel, DailyChestViewModel.Factory>().FromFactory<DailyChestViewModel.FactoryHandler>();

            Container.Bind<ILocationService>().To<LocationManagerPromise>().AsSingle();
            Container.BindInstance(mapCamera);
            Container.Bind<IMapper>().FromInstance(mapper);
            Container.Bind<ILandClaimer>().FromInstance(_landClaimer);
            Container.Bind<ITileEntityProvider>().To<TowerProviderBridge>().AsSingle();
            // The state machine is handed as IStateMachineBase only to IMapper implementations and
            // FakeMainStateMachine; other consumers must ask for the concrete MappingStateMachine
            // bound below.
            Container.Bind<IStateMachineBase>().FromInstance(MappingStateMachineBase).WhenInjectedInto<IMapper>();
            Container.Bind<IStateMachineBase>().FromInstance(MappingStateMachineBase).WhenInjectedInto<FakeMainStateMachine>();
            Container.Bind<MappingStateMachine>().FromInstance(MappingStateMachineBase);
            Container.Bind<MapPlayer>().FromInstance(_mapPlayer);
            Container.Bind<ILootCrateProvider>().To<LootCrateBridge>().AsSingle();
            Container.Bind<IMapBuildingProvider>().To<MapBuildingProvider>().AsSingle();
            Container.Bind<IMapVisualizer>().To<CIMapVisualizer>().AsSingle();
            Container.Bind<IMapConfigurationProvider>().To<AssetBundleMapConfigurationProvider>().AsSingle();
            Container.Bind<ISlowDownService>().To<DelayedSlowDownService>().AsSingle();
            Container.Bind<LootLeagueViewModel>().AsSingle();
            Container.Bind<LootCrateViewModel>().AsSingle();
            Container.Bind<UserSettingsViewModel>().AsSingle();
            // NonLazy makes the container create the profile view model at startup even if nothing
            // requests it yet.
            Container.Bind<UserProfileViewModel>().AsSingle().NonLazy();
            Container.Bind<CreditsViewModel>().AsSingle();
            Container.Bind<EnemyOutpostViewModel>().AsSingle();
            Container.Bind<PlayerOutpostViewModel>().AsSingle();
            Container.Bind<LandClaimViewModel>().AsSingle();
            Container.Bind<LandClaimButtonViewModel>().AsSingle();
            Container.Bind<NearbyButtonViewModel>().AsSingle();
            Container.Bind<UserProfileButtonViewModel>().AsSingle();
            Container.Bind<BaseViewButtonViewModel>().AsSingle();
            Container.Bind<OutpostCollectionAlertViewModel>().AsSingle();
            Container.Bind<MatchmakingViewModel>().AsSingle();
            Container.Bind<NewLandClaimViewModel>().AsSingle();
            // FromMethod calls GetDailyLootCrate on every resolve, so single-instance behaviour
            // depends on that method's cache.
            Container.Bind<DailyLootCrate>().FromMethod(GetDailyLootCrate);

            // Exposes the singleton PlayerOutpostViewModel as ITickable so the container's tick
            // loop updates it each frame.
            Container.Bind<ITickable>().To<PlayerOutpostViewModel>().AsSingle();

            // Tutorial variants carry ids and sit beside the unnamed live bindings; a consumer
            // picks one by injecting with the id. TutorialTowerEntityProvider itself receives the
            // unnamed ITileEntityProvider, i.e. the live TowerProviderBridge, to delegate to.
            Container.Bind<ITileEntityProvider>().WithId("Tutorial").To<TutorialTowerEntityProvider>().AsSingle();
            Container.Bind<ILootCrateProvider>().WithId("Tutorial").To<TutorialLootCrateBridge>().AsSingle();
            // The id keeps this GameStateSignal separate from any unnamed GameStateSignal.
            Container.DeclareSignal<GameStateSignal>().WithId("MappingTutorial");
            Container.Bind<LandClaimButtonViewModel>().WithId("Tutorial").FromMethod(GetTutorialLandClaimButtonViewModel);
            // A second MappingStateSignal under its own id, so the tutorial land claim button
            // fires into it instead of the real map state signal.
            Container.DeclareSignal<MappingStateSignal>().WithId("TutorialLandClaimButtonViewModel");
            // The id is the one GetTutorialLandClaimViewModel resolves to find the tutorial land
            // claimer.
            Container.Bind<ILandClaimer>().WithId("TutorialLandClaimViewModel").To<TutorialLandClaimer>().AsSingle();
            Container.Bind<LandClaimViewModel>().WithId("Tutorial").FromMethod(GetTutorialLandClaimViewModel);
        }

        /// <summary>
        /// Builds the tutorial land claim view model once, injecting the tutorial land claimer as
        /// an extra argument.
        /// </summary>
        private LandClaimViewModel GetTutorialLandClaimViewModel(InjectContext injectContext)
        {
            if (_tutorialLandClaimViewModel == null)
            {
                var signal = injectContext.Container.ResolveId<ILandClaimer>("TutorialLandClaimViewModel");
                // The extra argument takes precedence over the unnamed ILandClaimer binding, so
                // this instance talks to TutorialLandClaimer rather than the scene's land claimer.
                _tutorialLandClaimViewModel = injectContext.Container.Instantiate<LandClaimViewModel>(new object[] { signal });
            }
            return _tutorialLandClaimViewModel;
        }

        private LandClaimButtonViewModel GetTutorialLandClaimButtonViewModel(InjectContext injectContext)
        {
            // Builds the tutorial land claim button once; its own signal is relayed into the real
            // state signal as shown below.
            if (_tutorialLandClaimButtonViewModel == null)
            {
                var tutorialMappingStateSignal = injectContext.Container.ResolveId<MappingStateSignal>("TutorialLandClaimButtonViewModel");
                var realMappingStateSiganl = injectContext.Container.Resolve<MappingStateSignal>();
                // When the button fires LandClaim on its private signal, the handler fires
                // TutorialLandClaimUIAppearsClickedLandClaimButton on the real signal instead. For
                // example, a tap produces that tutorial state rather than starting a real land
                // claim. Any other state fired by the button is not forwarded.
                tutorialMappingStateSignal += mappingState =>
                {
                    if (mappingState == MappingState.LandClaim)
                    {
                        realMappingStateSiganl.Fire(MappingState.TutorialLandClaimUIAppearsClickedLandClaimButton);
                    }
                };
                // Passing the tutorial signal as an extra argument makes the view model use it in
                // place of the unnamed MappingStateSignal.
                _tutorialLandClaimButtonViewModel = injectContext.Container.Instantiate<LandClaimButtonViewModel>(new object[] { tutorialMappingStateSignal });
                // Forced active and ready so the button can be tapped during the tutorial without
                // waiting on a real tile.
                _tutorialLandClaimButtonViewModel.LandClaimButtonActive = true;
                _tutorialLandClaimButtonViewModel.TileReady = true;
            }
            return _tutorialLandClaimButtonViewModel;
        }

        /// <summary>
        /// Cache for the single daily loot crate created by GetDailyLootCrate.
        /// </summary>
        private DailyLootCrate _dailyLootCrate;

        /// <summary>
        /// Built once from the prefab with a CommonLootCrate entity as its extra argument, and then
        /// cached.
        /// </summary>
        private DailyLootCrate GetDailyLootCrate(InjectContext injectContext)
        {
            if (_dailyLootCrate == null)
            {
                var mapEntity = new MapEntity()
                {
                    BuildingType = BuildingTypeEnum.CommonLootCrate
                };
                // The MapEntity is supplied as an extra injection argument to the component on the
                // new prefab instance.
                _dailyLootCrate = injectContext.Container.InstantiatePrefabForComponent<DailyLootCrate>(_dailyLootCratePrefab, new object[] { mapEntity });
            }
            return _dailyLootCrate;
        }

    }
}
