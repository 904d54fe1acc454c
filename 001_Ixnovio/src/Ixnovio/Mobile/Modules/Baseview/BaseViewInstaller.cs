/*
 * Wires the base-view scene into a Zenject container. InstallBindings declares the signals its
 * classes exchange and binds inspector-assigned scene objects and assets as instances. It also
 * maps service interfaces to concrete classes, registers tickable, disposable and initializable
 * services, and sets up factories for list entries, battle units, projectiles, destructables and
 * effects. Several interfaces have a default binding plus id-tagged tutorial variants, which
 * consumers pick by injection id. The tutorial enemy base view model is built lazily by
 * GetTutorialEnemyBaseViewModel and kept in a field, so every resolution of that id yields one
 * shared instance.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class BaseViewInstaller : MonoInstaller {
        /// <summary>
        /// Scene objects and assets set in the inspector; InstallBindings hands them to the
        /// container through FromInstance bindings or passes them as constructor arguments, so they
        /// are shared rather than created by the container.
        /// </summary>
        [Header("Instances")]
        public BaseViewer baseView;
        public BaseViewCamera baseViewCamera;
        public ScriptableObjectBaseProvider fakeBaseProvider;
        public EditArrowsViewModel editArrowsViewModel;
        public EditCancelConfirmViewModel editCancelConfirmViewModel;
        /// <summary>
        /// Passed by WithArguments to both CitizenCollectionBubbleViewModel bindings, the tickable
        /// one and the concrete one, so the view model receives this object as an extra constructor
        /// argument.
        /// </summary>
        public GameObject CitizenCollectionBubble;
        public ProjectileOptions _projectileOptions;
      
        public BuildingWithRadiusControllerOptions _buildingWithRadiusControllerOptions;
        public BattleCrosshairEffect _battleCrosshairEffectPrefab;
        public BattleOutlineEffect _battleOutlineEffectPrefab;
        public BaseViewPlatform _baseViewPlatform;

        /// <summary>
        /// Prefabs from which the loading-bar and health-bar factories clone a fresh copy on each
        /// Create call and take the view model component from it.
        /// </summary>
        [Header("Factory Prefabs")]
        public GameObject BuildingLoadingBarViewPrefab;
        public GameObject HealthBarViewPrefab;
        /// <summary>
        /// Handed to every BuildingDestructable through the FromInstance binding below, so all
        /// buildings share one set of dust, collapse-time and shake settings.
        /// </summary>
        [Header("Destruction")]
        [SerializeField] BuildingDestructableOptions _buildingDestructableOptions;

        /// <summary>
        /// Cache filled on the first call of GetTutorialEnemyBaseViewModel; null until then.
        /// </summary>
        private EnemyBaseViewModel _tutorialEnemyBaseViewModel;
        

        /// <summary>
        /// Exposed as IStateMachineBase only to IBaseViewer implementations and
        /// FakeMainStateMachine, through the conditional bindings in InstallBindings.
        /// </summary>
        public BaseViewStateMachine BaseViewMainStateMachine;
        public override void InstallBindings() {
            // Declared in this container so the bound classes can subscribe to and fire these
            // signals.
            Container.DeclareSignal<UpdateBaseSignal>();
            Container.DeclareSignal<OnBaseNodeClicked>();
            Container.DeclareSignal<BaseViewStateSignal>();
            Container.DeclareSignal<OnHoverOverNodeSignal>();
            Container.DeclareSignal<SoldierInfoViewModelUpdateSignal>();
            Container.DeclareSignal<UpdateBuildMenuEntrySignal>();
            Container.DeclareSignal<OutpostPurchasedSignal>();
            Container.DeclareSignal<UpdateResearchInfoSignal>();
            Container.DeclareSignal<UpdateOutpostInfoSignal>();
            Container.DeclareSignal<UndoUpdateBuildEntrySignal>();
            Container.DeclareSignal<StartResearchSignal>();
            Container.DeclareSignal<UpgradeSignal>();
            Container.DeclareSignal<TrainingCardSelectedSignal>();
            Container.DeclareSignal<RecalculateWallsSignal>();
            Container.DeclareSignal<OnBaseNodePointerDownSignal>();
            Container.DeclareSignal<OnBuildingDamagedSignal>();

            // The scene's BaseViewer is the one IBaseViewer; the container does not build a new
            // one.
            Container.Bind<IBaseViewer>().FromInstance(this.baseView);

            // The unnamed binding serves plain injections, while the Tutorial id selects the
            // tutorial barbarian provider; each is a single instance within this container.
            Container.Bind<IBaseProvider>().To<BaseProviderBridge>().AsSingle();
            Container.Bind<IBaseProvider>().WithId("Tutorial").To<TutorialBarbarianBaseProvider>().AsSingle();

            Container.Bind<IBuildingTypeProvider>().To<BuildingTypeProviderBridge>().AsSingle();

            Container.Bind<IMapBuildingProvider>().To<MapBuildingProvider>().AsSingle();
            Container.Bind<IEditingBase>().To<BuildingControllerEditingBase>().AsSingle();
            Container.Bind<BaseViewCamera>().FromInstance(this.baseViewCamera);

            // Three battle handlers: the default one, and two tutorial variants reachable only
            // through the TutorialAttack and TutorialDefense ids.
            Container.Bind<IBattleHandler>().To<SimpleBattleHandler>().AsSingle();
            Container.Bind<IBattleHandler>().WithId("TutorialAttack").To<TutorialAttackBattleHandler>().AsSingle();
            Container.Bind<IBattleHandler>().WithId("TutorialDefense").To<TutorialDefenseBattleHandler>().AsSingle();

            // WhenInjectedInto restricts this state machine to IBaseViewer implementations and
            // FakeMainStateMachine; other classes asking for IStateMachineBase do not get it
            // through these bindings.
            Container.Bind<Mobile.StateMachine.IStateMachineBase>().FromInstance(this.BaseViewMainStateMachine).WhenInjectedInto<IBaseViewer>();
            Container.Bind<Mobile.StateMachine.IStateMachineBase>().FromInstance(this.BaseViewMainStateMachine).WhenInjectedInto<StateMachine.FakeMainStateMachine>();
            Container.Bind<IBattleInfoProvider>().To<DefaultBattleInfoProvider>().AsSingle();
            Container.Bind<IBattleInfoProvider>().WithId("Tutorial").To<TutorialBattleInfoProvider>().AsSingle();

            Container.Bind<BuildingDestructableOptions>().FromInstance(_buildingDestructableOptions);
            Container.Bind<ProjectileOptions>().FromInstance(_projectileOptions);
            Container.Bind<IOutpostListProvider>().To<OutpostListProviderBridge>().AsSingle();
            Container.Bind<IUpgradeProvider>().To<UpgradeProviderBridge>().AsSingle();
            // Bound concretely here and again as ITickable below; AsSingle gives one instance per
            // concrete type, so the object that is injected is also the one that gets ticked.
            Container.Bind<ResourceCollectionTimer>().AsSingle();
            Container.Bind<OutpostCompletionTimer>().AsSingle();
            Container.Bind<BaseViewerCreator>().AsSingle();

            // Transient: each resolution builds a new destructable rather than sharing one.
            Container.Bind<IBuildingDestructable>().To<BuildingDestructable>().AsTransient();
            Container.Bind<ICharacterDestructable>().To<CharacterGhostDestructable>().AsTransient();

            Container.Bind<IBattlePositioner>().To<SimpleBattlePositioner>().AsSingle();
            // Transient, so each resolution or factory use gets its own WallCreator.
            Container.Bind<WallCreator>().AsTransient();
            Container.Bind<BuildingWithRadiusControllerOptions>().FromInstance(_buildingWithRadiusControllerOptions);
            Container.Bind<BaseViewPlatform>().FromInstance(_baseViewPlatform);
            
            // Each battle handler is also registered for per-frame Tick and for Dispose when the
            // container is torn down; AsSingle keeps these the same objects as the IBattleHandler
            // bindings above.
            Container.Bind<ITickable>().To<SimpleBattleHandler>().AsSingle();
            Container.Bind<IDisposable>().To<SimpleBattleHandler>().AsSingle();
            Container.Bind<ITickable>().To<TutorialAttackBattleHandler>().AsSingle();
            Container.Bind<IDisposable>().To<TutorialAttackBattleHandler>().AsSingle();
            Container.Bind<ITickable>().To<TutorialDefenseBattleHandler>().AsSingle();
            Container.Bind<IDisposable>().To<TutorialDefenseBattleHandler>().AsSingle();

            // Timers and view models that need per-frame updates; they share instances with their
            // concrete bindings further down.
            Container.Bind<ITickable>().To<ResourceCollectionTimer>().AsSingle();
            Container.Bind<ITickable>().To<OutpostCompletionTimer>().AsSingle();
            Container.Bind<ITickable>().To<BarracksViewModel>().AsSingle();
            Container.Bind<ITickable>().To<TimerViewModel>().AsSingle();
            // Carries the same bubble argument as the concrete CitizenCollectionBubbleViewModel
            // binding, so whichever binding builds the shared instance supplies it.
            Container.Bind<ITickable>().To<CitizenCollectionBubbleViewModel>().AsSingle().WithArguments(this.CitizenCollectionBubble);

            Container.Bind<EditArrowsViewModel>().FromInstance(this.editArrowsViewModel);
            Container.Bind<EditCancelConfirmViewModel>().FromInstance(this.editCancelConfirmViewModel);
            Container.Bind<CitizenCollectionBubbleViewModel>().AsSingle().WithArguments(this.CitizenCollectionBubble);
            Container.Bind<BarracksViewModel>().AsSingle();
            // BarracksViewModel and UniversityViewModel also get Initialize called once after the
            // container is built.
            Container.Bind<IInitializable>().To<BarracksViewModel>().AsSingle();
            Container.Bind<TrainingGroundViewModel>().AsSingle();
            Container.Bind<GreatHallAlertViewModel>().AsSingle();
            Container.Bind<CitizenCollectionViewModel>().AsSingle();
            Container.Bind<SoldierInfoViewModel>().AsSingle();
            Container.Bind<TroopUpgradingViewModel>().AsSingle();
            Container.Bind<BarracksButtonViewModel>().AsSingle();
            Container.Bind<WorldButtonViewModel>().AsSingle();
            Container.Bind<OutpostsButtonViewModel>().AsSingle();
            Container.Bind<BuildButtonViewModel>().AsSingle();
            Container.Bind<BuildMenuViewModel>().AsSingle();
            Container.Bind<EditBuildingViewModel>().AsSingle();
            Container.Bind<BattleViewModel>().AsSingle();
            Container.Bind<VictoryViewModel>().AsSingle();
            Container.Bind<EnemyBaseViewModel>().AsSingle();
            Container.Bind<UniversityViewModel>().AsSingle();
            Container.Bind<IInitializable>().To<UniversityViewModel>().AsSingle();
            Container.Bind<OutpostsViewModel>().AsSingle();
            Container.Bind<TownHallViewModel>().AsSingle();
            Container.Bind<UpgradeViewModel>().AsSingle();
            Container.Bind<ResearchInfoViewModel>().AsSingle();
            Container.Bind<TimerViewModel>().AsSingle();
            Container.Bind<TaxCollectionAlertViewModel>().AsSingle();

            // Each BindFactory lists the Create parameters first and the product last; for
            // example, BuildListEntryViewModel.Factory.Create takes a building type entry and two
            // ints.
            Container.BindFactory<Api.Poco.ParcelBuildingTypeEntry, int, int, BuildListEntryViewModel, BuildListEntryViewModel.Factory>();
            Container.BindFactory<Communication.Protobuf.TroopTypeEnum, RecruitListEntryViewModel, RecruitListEntryViewModel.Factory>();
            Container.BindFactory<Api.Poco.BarrackUnit, ArmyListEntryViewModel, ArmyListEntryViewModel.Factory>();
            Container.BindFactory<Api.Poco.BarrackUnit, NowRecruitingListEntryViewModel, NowRecruitingListEntryViewModel.Factory>();
            Container.BindFactory<Communication.Protobuf.BuildingTypeEnum, DateTime, DateTime, DateTime, OutpostsEntryViewModel, OutpostsEntryViewModel.Factory>();
            Container.BindFactory<ResearchLevelViewModel, ResearchLevelViewModel.Factory>();
            Container.BindFactory<ResearchNodeViewModel, ResearchNodeViewModel.Factory>();
            // These factories clone the prefab on every Create and return its view model
            // component, with the given values injected into it.
            Container.BindFactory<DateTime, DateTime, BuildingLoadingBarViewModel, BuildingLoadingBarViewModel.Factory>().FromComponentInNewPrefab(this.BuildingLoadingBarViewPrefab);
            Container.BindFactory<Battle.IBattleHasHealth, HealthBarViewModel, HealthBarViewModel.Factory>().FromComponentInNewPrefab(this.HealthBarViewPrefab);
            Container.BindFactory<int, ScholarEntryViewModel, ScholarEntryViewModel.Factory>();

            // Custom handler classes do the creation here; the factory type only fixes the
            // parameter list, for example a GameObject in and a destructable out.
            Container.BindFactory<UnityEngine.GameObject, IBuildingDestructable, BuildingDestructableFactory>().FromFactory<DestructableFactory<IBuildingDestructable>>();
            Container.BindFactory<UnityEngine.GameObject, ICharacterDestructable, CharacterDestructableFactory>().FromFactory<DestructableFactory<ICharacterDestructable>>();
            Container.BindFactory<Battle.IBattleUnit, Communication.Protobuf.TroopTypeEnum, BattleUnit, BattleUnitFactory>().FromFactory<BattleUnitFactoryHandler>();
            Container.BindFactory<ProjectileType, IProjectile, ProjectileFactory>().FromFactory<ProjectileFactoryHandler>();

            Container.BindFactory<ResourceCellViewModel, ResourceCellViewModel.Factory>();
            Container.BindFactory<GainedResourceBarViewModel, GainedResourceBarViewModel.Factory>();
            Container.BindFactory<PreparedTroopViewModel, PreparedTroopViewModel.Factory>();
            Container.BindFactory<DefenseDetailsViewModel, DefenseDetailsViewModel.Factory>();
            Container.BindFactory<UniversityDetailsViewModel, UniversityDetailsViewModel.Factory>();
            Container.BindFactory<SentryDetailsViewModel, SentryDetailsViewModel.Factory>();
            Container.BindFactory<UpgradeRequirementViewModel, UpgradeRequirementViewModel.Factory>();
            Container.BindFactory<UpgradeStatsViewModel, UpgradeStatsViewModel.Factory>();
            Container.BindFactory<UpgradeStarViewModel, UpgradeStarViewModel.Factory>();
            Container.BindFactory<UpgradeIconViewModel, UpgradeIconViewModel.Factory>();
            Container.BindFactory<UnlockedUpgradeBuildingViewModel, UnlockedUpgradeBuildingViewModel.Factory>();
            // Same pattern with three inputs: a GameObject, a base building controller and a
            // battle building produce a BattleBuildingController through its handler.
            Container.BindFactory<UnityEngine.GameObject, IBaseBuildingController, Battle.IBattleBuilding, BattleBuildingController, BattleBuildingControllerFactory>().FromFactory<BattleBuildingControllerFactoryHandler>();
            Container.BindFactory<TrainingListEntryViewModel, TrainingListEntryViewModel.Factory>();
            Container.BindFactory<UnityEngine.GameObject, GridPosition, int, WallCreator, WallCreatorFactory>().FromFactory<WallCreatorCustomFactory>();
            Container.BindFactory<Api.Poco.ParcelBuilding, IBaseBuildingController, BaseBuildingControllerFactory>().FromFactory<BaseBuildingControllerFactoryHandler>();

            // Effect prefabs cloned per Create, in the same way as the bar prefabs above.
            Container.BindFactory<BattleCrosshairEffect, BattleCrosshairEffect.Factory>().FromComponentInNewPrefab(this._battleCrosshairEffectPrefab);
            Container.BindFactory<BattleOutlineEffect, BattleOutlineEffect.Factory>().FromComponentInNewPrefab(this._battleOutlineEffectPrefab);

            // Signal declared under an id reserved for the tutorial enemy base view model;
            // GetTutorialEnemyBaseViewModel resolves it by that id.
            Container.DeclareSignal<GameStateSignal>().WithId("TutorialEnemyBaseViewModel");
            // FromMethod runs GetTutorialEnemyBaseViewModel on each resolution of the Tutorial id;
            // the method's cache makes every call return one object.
            Container.Bind<EnemyBaseViewModel>().WithId("Tutorial").FromMethod(GetTutorialEnemyBaseViewModel);
        }

        /// <summary>
        /// Builds the tutorial enemy base view model on first use and returns the cached one
        /// afterwards. The first call resolves the id-tagged game-state signal. It adds a handler
        /// that shows a red two-second text whenever the signalled state is MappingView, and passes
        /// that signal as an extra constructor argument to the new view model.
        /// </summary>
        private EnemyBaseViewModel GetTutorialEnemyBaseViewModel(InjectContext injectContext) {
            if (_tutorialEnemyBaseViewModel == null) {
                var abortBattleSignal = Container.ResolveId<GameStateSignal>("TutorialEnemyBaseViewModel");
                IDialogService dialogService = this.Container.Resolve<IDialogService>();
                abortBattleSignal += (g) => {
                    if (g == Mobile.StateMachine.GameState.MappingView) {
                        dialogService.ShowText("Attack the barbarians before returning to map", 2f, Color.red, false);
                    }
                };
                // Created through the requesting context's container, so all other dependencies
                // come from there; only the signal is supplied explicitly.
                _tutorialEnemyBaseViewModel = injectContext.Container.Instantiate<EnemyBaseViewModel>(new object[] { abortBattleSignal });
            }
            return _tutorialEnemyBaseViewModel;
        }
    }
}
