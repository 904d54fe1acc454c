/*
 * Drives the base screen (the player's own base, another player's base, battles and the tutorial)
 * through a MonsterLove state machine keyed by BaseViewState. The library finds each state's
 * behaviour in methods named State_Enter and State_Exit, which swap the main UI's active view
 * models, set music and call the base, battle, alert and sound providers. Callers request a state
 * change by firing BaseViewStateSignal. Normally that reaches ChangeState directly, but some
 * tutorial states route it through a filter that can refuse the request. Init_Enter loads the base
 * viewer and picks the first real state, depending on whose base is loaded and whether the
 * tutorial is running. Tutorial substates are requested by the tutorial service: the request waits
 * until the machine is idle in TutorialDynamic or TutorialBlank. The substate then does its work,
 * usually falls back to one of those two states one timer update later, and calls Finish on the
 * stored watcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MonsterLove.StateMachine;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.UI.LoadingScreen;
using Ixnovio.Tutorial;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BaseViewStateMachine : MonoBehaviour,
        IStateMachine<BaseViewState, BaseViewStateSignal>
    {
        /// <summary>
        /// Created in Awake with None as its start state. Every state method below runs through
        /// this instance, and its LastState is used to return to the previous screen.
        /// </summary>
        public StateMachine<BaseViewState> baseViewStateMachine;

        private IEditingBase editingBase;
        private IBattleHandler battleHandler;
        /// <summary>
        /// Named binding "TutorialDefense". It is used only by the scripted defence battle in
        /// TutorialBarbarianAttackScene_Enter and TutorialBaseHeal_Enter.
        /// </summary>
        private IBattleHandler _tutorialDefenseBattleHandler;
        /// <summary>
        /// Named binding "TutorialAttack". It is used only by
        /// TutorialBarbarianRetaliationBattle_Enter, in place of battleHandler.
        /// </summary>
        private IBattleHandler _tutorialAttackBattleHandler;
        private GameStateSignal _gameStateSignal;
        private BaseViewStateSignal baseViewStateSignal;
        private IBaseViewer baseViewer;
        private BaseViewerCreator _baseViewerCreator;
        private BaseViewCamera baseViewCamera;
        private BaseViewPlatform _baseViewPlatform;
        private IOutpostListProvider _outpostListProvider;
        private IMapBuildingProvider _mapBuildingProvider;
        private IUpgradeProvider _upgradeProvider;
        private IBattleInfoProvider _battleInfoProvider;
        /// <summary>
        /// Named binding "Tutorial". TutorialBarbarianRetaliationScout_Enter uses it instead of
        /// _battleInfoProvider to load troops and scout data for the scripted enemy base.
        /// </summary>
        private IBattleInfoProvider _tutorialBattleInfoProvider;
        private IGreatHallProvider _greatHallProvider;
        private IBaseProvider _baseProvider;

        private IDialogService _dialogService;
        private ITextProvider _textProvider;
        private ILoadingScreenService _loadingScreenService;
        private ITutorialService _tutorialService;
        private IPlayerInventory _playerInventory;
        private IPlayerBaseAttackedPopupNotificationHandler _playerBaseAttackedPopupNotificationHandler;
        private IAlertIconService _alertIconService;

        private ISoundService _soundService;
        private ISoundProvider _soundProvider;

        /// <summary>
        /// The watcher passed with the most recent substate request. Tutorial states call Finish on
        /// it once their step is done. The null-conditional calls cover the case where no request
        /// has arrived yet.
        /// </summary>
        private TutorialWantSubStateWatcher _tutorialWantSubstateWatcher;
        private MainUIViewModel _mainUIViewModel;
        private WorldButtonViewModel _worldButtonViewModel;
        private OutpostsButtonViewModel _outpostsButtonViewModel;
        private BarracksButtonViewModel _barracksButtonViewModel;
        private BuildButtonViewModel _buildButtonViewModel;
        private EditBuildingViewModel _editBuildingViewModel;
        private EnemyBaseViewModel _enemyBaseViewModel;
        private BattleViewModel _battleViewModel;
        private BuildMenuViewModel _buildMenuViewModel;
        private BarracksViewModel _barracksViewModel;
        private SoldierInfoViewModel _soldierInfoViewModel;
        private OutpostsViewModel _outpostsViewModel;
        private UniversityViewModel _universityViewModel;
        private TownHallViewModel _townHallViewModel;
        private UpgradeViewModel _upgradeViewModel;
        private VictoryViewModel _victoryViewModel;
        private ResearchInfoViewModel _researchInfoViewModel;
        private TrainingGroundViewModel _trainingGroundViewModel;
        private GreatHallAlertViewModel _greatHallAlertViewModel;
        private CitizenCollectionViewModel _citizenCollectionViewModel;
        private TroopUpgradingViewModel _troopUpgradingViewModel;

        private ResourceBarsViewModel _resourceBarsViewModel;
        private OutpostUpgradeViewModel _outpostUpgradeViewModel;
        private InAppPurchaseShopViewModel _inAppPurchaseShopViewModel;
        private OutpostBuildMenuViewModel _outpostBuildMenuViewModel;
        private TimerViewModel _timerViewModel;
        private TaxCollectionAlertViewModel _taxCollectionAlertViewModel;
        private NotificationPopupMainViewModel _notificationPopupMainViewModel;
        private RateGameViewModel _rateGameViewModel;
        private LoadingScreenViewModel _loadingScreenViewModel;
        /// <summary>
        /// Named binding "Tutorial". TutorialBarbarianRetaliationScout_Enter fills it by copying
        /// fields from _enemyBaseViewModel before showing it.
        /// </summary>
        private EnemyBaseViewModel _tutorialEnemyBaseViewModel;

        /// <summary>
        /// Set to true on the first PlayerBaseView entry and never reset by this class. The tax
        /// reserve is therefore checked at most once for the life of this component.
        /// </summary>
        private bool _hasShownTaxCollectionAlert = false;
        /// <summary>
        /// Set by the alert check in Init_Enter and cleared when the dialog is shown. It only has
        /// an effect if that check has resolved before CheckFirstDialogs reads it.
        /// </summary>
        private bool _showFirstCitizenDialog;
        private bool _showFirstOutpostDialog;

        /// <summary>
        /// Exposes the machine so other code can read State, LastState and IsInTransition.
        /// </summary>
        public StateMachine<BaseViewState> StateMachine
        {
            get { return baseViewStateMachine; }
        }

        /// <summary>
        /// Firing on this signal reaches whichever handler is subscribed at that moment. That is
        /// normally ChangeState, but during the tutorial it can be one of the filtering handlers,
        /// so a fire can be refused.
        /// </summary>
        public BaseViewStateSignal ChangeGameStateSignal => baseViewStateSignal;

        /// <summary>
        /// Zenject calls this to inject the providers and services. Parameters marked with an Id
        /// receive the named tutorial bindings instead of the default ones.
        /// </summary>
        [Inject]
        private void Inject(
            IEditingBase editingBase,
            IBattleHandler battleHandler,
            IBattleInfoProvider battleInfoProvider,
            [Inject(Id = "Tutorial")] IBattleInfoProvider tutorialBattleInfoProvider,
            IUpgradeProvider upgradeProvider,
            IBaseViewer baseView,
            BaseViewCamera baseViewCamera,
            BaseViewStateSignal baseViewStateSignal,
            IOutpostListProvider outpostListProvider,
            IMapBuildingProvider mapBuildingProvider,
            ISoundService soundService,
            ISoundProvider soundProvider,
            IGreatHallProvider greatHallProvider,
            IBaseProvider baseProvider,
            IDialogService dialogService,
            ITextProvider textProvider,
            MainUIViewModel mainUIViewModel,
            ILoadingScreenService loadingScreenService,
            ITutorialService tutorialService,
            [Inject(Id = "TutorialDefense")] IBattleHandler tutorialDefenseBattleHandler,
            [Inject(Id = "TutorialAttack")] IBattleHandler tutorialAttackBattleHandler,
            IPlayerInventory playerInventory,
            BaseViewerCreator baseViewerCreator,
            BaseViewPlatform baseViewPlatform,
            IPlayerBaseAttackedPopupNotificationHandler playerBaseAttackedPopupNotificationHandler,
            IAlertIconService alertIconService,
            GameStateSignal gameStateSignal
        )
        {
            this.editingBase = editingBase;
            _mainUIViewModel = mainUIViewModel;
            this.battleHandler = battleHandler;
            _tutorialDefenseBattleHandler = tutorialDefenseBattleHandler;
            _tutorialAttackBattleHandler = tutorialAttackBattleHandler;
            _tutorialBattleInfoProvider = tutorialBattleInfoProvider;
            baseViewer = baseView;
            this.baseViewCamera = baseViewCamera;
            _outpostListProvider = outpostListProvider;
            _mapBuildingProvider = mapBuildingProvider;
            _battleInfoProvider = battleInfoProvider;
            _upgradeProvider = upgradeProvider;
            _soundService = soundService;
            _soundProvider = soundProvider;
            _greatHallProvider = greatHallProvider;
            _baseProvider = baseProvider;
            _dialogService = dialogService;
            _textProvider = textProvider;
            _loadingScreenService = loadingScreenService;
            _playerInventory = playerInventory;
            _tutorialService = tutorialService;
            _baseViewerCreator = baseViewerCreator;
            _baseViewPlatform = baseViewPlatform;
            _playerBaseAttackedPopupNotificationHandler = playerBaseAttackedPopupNotificationHandler;
            _alertIconService = alertIconService;
            _gameStateSignal = gameStateSignal;

            // Tutorial substate requests arrive through this subscription for the lifetime of the
            // component.
            _tutorialService.OnTutorialWantsSubState += TutorialService_OnTutorialWantsSubState;

            // Awake's BindSignals subscribes on this field, so the signal must be injected before
            // then.
            InjectSignal(baseViewStateSignal);
        }

        /// <summary>
        /// A second injection method, used only to store the view models that the state methods
        /// show and hide.
        /// </summary>
        [Inject]
        private void InjectViewModels(
            WorldButtonViewModel worldButtonViewModel,
            BarracksButtonViewModel barracksButtonViewModel,
            BuildButtonViewModel buildButtonViewModel,
            OutpostsButtonViewModel outpostsButtonViewModel,
            EditBuildingViewModel editBuildingViewModel,
            EnemyBaseViewModel enemyBaseViewModel,
            BattleViewModel battleViewModel,
            BuildMenuViewModel buildMenuViewModel,
            BarracksViewModel barracksViewModel,
            SoldierInfoViewModel soldierInfoViewModel,
            OutpostsViewModel outpostsViewModel,
            UniversityViewModel universityViewModel,
            TimerViewModel timerViewModel,
            TownHallViewModel townHallViewModel,
            UpgradeViewModel upgradeViewModel,
            VictoryViewModel victoryViewModel,
            ResearchInfoViewModel researchInfoViewModel,
            TrainingGroundViewModel trainingGroundViewModel,
            GreatHallAlertViewModel greatHallAlertViewModel,
            CitizenCollectionViewModel citizenCollectionViewModel,
            TroopUpgradingViewModel troopUpgradingViewModel,
            ResourceBarsViewModel resourceBarsViewModel,
            OutpostUpgradeViewModel outpostUpgradeViewModel,
            InAppPurchaseShopViewModel inAppPurchaseShopViewModel,
            OutpostBuildMenuViewModel outpostBuildMenuViewModel,
            [Inject(Id = "Tutorial")] EnemyBaseViewModel tutorialEnemyBaseViewModel,
            TaxCollectionAlertViewModel taxCollectionAlertViewModel,
            NotificationPopupMainViewModel notificationPopupMainViewModel,
            RateGameViewModel rateGameViewModel,
            LoadingScreenViewModel loadingScreenViewModel
        )
        {
            _worldButtonViewModel = worldButtonViewModel;
            _barracksButtonViewModel = barracksButtonViewModel;
            _buildButtonViewModel = buildButtonViewModel;
            _outpostsButtonViewModel = outpostsButtonViewModel;
            _editBuildingViewModel = editBuildingViewModel;
            _enemyBaseViewModel = enemyBaseViewModel;
            _battleViewModel = battleViewModel;
            _buildMenuViewModel = buildMenuViewModel;
            _barracksViewModel = barracksViewModel;
            _soldierInfoViewModel = soldierInfoViewModel;
            _outpostsViewModel = outpostsViewModel;
            _universityViewModel = universityViewModel;
            _townHallViewModel = townHallViewModel;
            _upgradeViewModel = upgradeViewModel;
            _victoryViewModel = victoryViewModel;
            _researchInfoViewModel = researchInfoViewModel;
            _trainingGroundViewModel = trainingGroundViewModel;
            _greatHallAlertViewModel = greatHallAlertViewModel;
            _citizenCollectionViewModel = citizenCollectionViewModel;
            _troopUpgradingViewModel = troopUpgradingViewModel;
            _resourceBarsViewModel = resourceBarsViewModel;
            _outpostUpgradeViewModel = outpostUpgradeViewModel;
            _inAppPurchaseShopViewModel = inAppPurchaseShopViewModel;
            _outpostBuildMenuViewModel = outpostBuildMenuViewModel;
            _timerViewModel = timerViewModel;
            _tutorialEnemyBaseViewModel = tutorialEnemyBaseViewModel;
            _taxCollectionAlertViewModel = taxCollectionAlertViewModel;
            _notificationPopupMainViewModel = notificationPopupMainViewModel;
            _rateGameViewModel = rateGameViewModel;
            _loadingScreenViewModel = loadingScreenViewModel;
        }

        /// <summary>
        /// Only stores the signal. Subscribing to it happens separately, in BindSignals.
        /// </summary>
        public void InjectSignal(BaseViewStateSignal baseViewStateSignal)
        {
            this.baseViewStateSignal = baseViewStateSignal;
        }

        /// <summary>
        /// Every state fired on the signal is passed to ChangeState with the library's default
        /// transition. This is the routing that the tutorial states temporarily replace and later
        /// restore.
        /// </summary>
        public void BindSignals()
        {
            baseViewStateSignal += baseViewStateMachine.ChangeState;
        }

        void Awake()
        {
            // Passing this component lets the library bind the State_Enter and State_Exit methods
            // declared below by their names.
            baseViewStateMachine = StateMachine<BaseViewState>.Initialize(this, BaseViewState.None);
            BindSignals();
        }

        /// <summary>
        /// Removes the routing added in BindSignals. Any exception from the removal is discarded so
        /// destruction continues.
        /// </summary>
        private void OnDestroy()
        {
            try
            {
                baseViewStateSignal -= baseViewStateMachine.ChangeState;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Takes a substate request from the tutorial service. The request is ignored when the
        /// current stage belongs to a different main game state; a null stage lets it through. The
        /// wanted substate is read only after the machine is idle, so it reflects the stage at that
        /// moment.
        /// </summary>
        private void TutorialService_OnTutorialWantsSubState(TutorialWantSubStateWatcher tutorialWantSubStateWatcher)
        {
            var currentStage = _tutorialService.CurrentStage;
            // GameState and MainGameState are compared as unsigned numbers, so their numeric
            // values must correspond.
            if (currentStage != null && (uint) currentStage.MainGameState != (uint) GameState.BaseView)
            {
                return;
            }

            // Stored before waiting so that the substate entered later can call Finish on this
            // watcher.
            _tutorialWantSubstateWatcher = tutorialWantSubStateWatcher;

            RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();

            // Polled on each timer tick. It passes only when the machine sits in one of the two
            // idle tutorial states and is not in the middle of a transition, so the new substate
            // never interrupts another Enter or Exit.
            promiseTimer.WaitUntil(timeData => (StateMachine.State == BaseViewState.TutorialDynamic ||
                                                StateMachine.State == BaseViewState.TutorialBlank) &&
                                               !StateMachine.IsInTransition)
                .Then(() => { promiseTimer.Stop(); })
                .Then(() => { return RSG.Promise<uint>.Resolved(_tutorialService.WantedSubState()); })
                .Done((wantedSubState) => { ChangeGameStateSignal.Fire((BaseViewState) (int) wantedSubState); });
        }

        /// <summary>
        /// The Safe transition lets any transition already under way finish before Init is entered.
        /// </summary>
        public void SetToInit()
        {
            baseViewStateMachine.ChangeState(BaseViewState.Init,
                StateTransition.Safe);
        }

        /// <summary>
        /// The Safe transition lets a running transition finish first; entering None tears down the
        /// base view in None_Enter.
        /// </summary>
        public void SetToNone()
        {
            baseViewStateMachine.ChangeState(BaseViewState.None,
                StateTransition.Safe);
        }


        /// <summary>
        /// Loads the base viewer behind the "LoadingBaseView" loading screen, sets the camera and
        /// ground, then chooses the first state. The choices are TutorialDynamic, AskToRateGame or
        /// PlayerBaseView for the player's own base, and TutorialDynamic or EnemyBaseView for any
        /// other base.
        /// </summary>
        void Init_Enter()
        {
            RenderSettings.fog = false;
            Log.Trace($"Init_Enter", "BaseView State Machine");
            _loadingScreenService.Create("LoadingBaseView");

            baseViewer.Initialize()
                .Progress(initializeProgress =>
                {
                    // Initialization fills only 0 to 0.9 of the bar; for example, 0.5 shows as
                    // 0.45. The last tenth is reported by the branches below or by
                    // EnemyBaseView_Enter.
                    _loadingScreenService.ReportProgress("LoadingBaseView", initializeProgress * 0.9f);
                })
                .Done(() =>
                    {
                        // The camera and ground are set to a fixed starting pose once the viewer
                        // is ready and before any view state is fired.
                        baseViewCamera.transform.position = new Vector3(0, 90, 0);
                        baseViewCamera.transform.rotation = Quaternion.Euler(0, 0, 0);

                        baseViewer.Ground.rotation = Quaternion.Euler(0, -45, 0);
                        baseViewer.Ground.position = new Vector3(0, 0, 0);

                        // These handlers stay bound until None_Enter unbinds them, so each Init
                        // entry is expected to be paired with a later None entry.
                        BindPlayerViewModelEvents();

                        // Whether the loaded base is the player's own decides the music, the alert
                        // handling and the first state.
                        if (_baseProvider.LoadedBase.IsPlayers)
                        {
                            // Citizen-available alerts are dismissed now and whenever they
                            // activate while the base is open. None_Enter removes the
                            // registration.
                            _alertIconService.AddToDismissOnActivation(new List<AlertTypeEnum>()
                            {
                                AlertTypeEnum.CitizenAvailable
                            });
                            _alertIconService.DismissAlertIcons(new List<AlertTypeEnum>
                            {
                                AlertTypeEnum.CitizenAvailable
                            });

                            // This check and the next resolve asynchronously. The dialog flags
                            // they set are read later by CheckFirstDialogs, after PlayerBaseView
                            // is entered.
                            _alertIconService
                                .CheckActiveAlertIcons(new List<AlertTypeEnum>
                                {
                                    AlertTypeEnum.FirstOutpostBuilt,
                                })
                                .Done(activeIcons =>
                                {
                                    _showFirstOutpostDialog = activeIcons > 0;
                                });

                            _alertIconService
                                .CheckActiveAlertIcons(new List<AlertTypeEnum>
                                {
                                    AlertTypeEnum.FirstCitizenAvailable,
                                })
                                .Done(activeIcons =>
                                {
                                    _showFirstCitizenDialog = activeIcons > 0;
                                });

                            _outpostListProvider.Setup();

                            _soundProvider.SoundsMusic.Done(soundsMusic => { _soundService.SetMusic(soundsMusic.PlayerBaseMusic, 0); });

                            // In the tutorial the loading bar reaches 0.9 at once and 1 after half
                            // a second. TutorialDynamic_Enter empties the UI, and the tutorial
                            // service then drives the substates.
                            if (_tutorialService.IsInTutorial)
                            {
                                baseViewStateSignal.Fire(BaseViewState.TutorialDynamic);
                                _loadingScreenService.ReportProgress("LoadingBaseView", 0.9f);
                                RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
                                promiseTimer.WaitFor(0.5f)
                                    .Then(() => { promiseTimer.Stop(); })
                                    .Done(() =>
                                    {
                                        _loadingScreenService.ReportProgress("LoadingBaseView", 1f);
                                    });
                            }
                            else
                            {
                                // The rate prompt is due once its stored time is earlier than the
                                // current UTC time. AskToRateGame_Enter moves that time seven days
                                // ahead.
                                if (PlayerSettings.RateGameAtTime < IxnovioTime.UtcNow)
                                {
                                    try
                                    {
                                        // A failure while entering the state is logged and does
                                        // not stop the loading bar from completing below.
                                        baseViewStateSignal.Fire(BaseViewState.AskToRateGame);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Exception(e.ToString(),
                                            $"BaseViewStateMachine.Init_Enter() - Failed to enter PlayerVaseView");
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Exception(e.ToString(),
                                            $"BaseViewStateMachine.Init_Enter() - Failed to enter PlayerVaseView");
                                    }
                                }

                                // Reported after the state has been fired, so the loading screen
                                // closes once the first state has been requested.
                                _loadingScreenService.ReportProgress("LoadingBaseView", 1f);

                                // Runs on every non-tutorial load of the player's own base, after
                                // the first state has been requested.
                                _playerBaseAttackedPopupNotificationHandler.ShowPopup();
                            }
                        }
                        else
                        {
                            // Any base other than the player's uses the scout music.
                            _soundProvider.SoundsMusic.Done(soundsMusic => { _soundService.SetMusic(soundsMusic.ScoutMusic, 0); });

                            if (_tutorialService.IsInTutorial)
                            {
                                baseViewStateSignal.Fire(BaseViewState.TutorialDynamic);
                                _loadingScreenService.ReportProgress("LoadingBaseView", 1f);
                            }
                            else
                            {
                                // The loading bar is left at 0.9 here; EnemyBaseView_Enter reports
                                // the rest while scout info loads.
                                baseViewStateSignal.Fire(BaseViewState.EnemyBaseView);
                            }
                        }
                    },
                    (ex) =>
                    {
                        // If the viewer fails to initialize, the error is logged, the loading
                        // screen is completed so it can close, and the whole game returns to the
                        // authentication view.
                        Log.Exception(ex.Message, "BaseViewStateMachine.Init_Enter");
                        _loadingScreenService.ReportProgress("LoadingBaseView", 1f);
                        _gameStateSignal.Fire(GameState.AuthenticationView);
                    }
                );
        }

        /// <summary>
        /// Leaving Init starts the camera's entry zoom, whichever state comes next.
        /// </summary>
        void Init_Exit()
        {
            Log.Trace($"Init_Exit", "BaseView State Machine");
            baseViewCamera.EntryZoom();
        }

        /// <summary>
        /// If the loading screen is still up, the view setup waits until it closes, so the alerts
        /// and dialogs triggered by PlayerBaseView_EnterLogic are not shown behind it.
        /// </summary>
        void PlayerBaseView_Enter()
        {
            Log.Trace($"PlayerBaseView_Enter", "BaseView State Machine");
            if (_loadingScreenViewModel.IsActive)
            {
                RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => !_loadingScreenViewModel.IsActive)
                    .Then(() => { promiseTimer.Stop(); })
                    .Done(() => { PlayerBaseView_EnterLogic(); });
            }
            else
            {
                PlayerBaseView_EnterLogic();
            }
        }

        /// <summary>
        /// Shows the base's main buttons and resource bars. On the first entry only, it checks the
        /// tax reserve: a positive amount, such as 120, is handed to the tax alert and
        /// ShowTaxCollectionAlert is fired. A reserve of 0 goes straight to the one-time dialogs.
        /// </summary>
        void PlayerBaseView_EnterLogic()
        {
            _mainUIViewModel.SetActiveViews
            (
                _worldButtonViewModel,
                _barracksButtonViewModel,
                _buildButtonViewModel,
                _outpostsButtonViewModel,
                _resourceBarsViewModel
            );

            if (!_hasShownTaxCollectionAlert)
            {
                // Set before the reserve request resolves, so entering again while it is pending
                // does not ask a second time.
                _hasShownTaxCollectionAlert = true;

                _greatHallProvider.GetTaxReserve().Done(
                    taxes =>
                    {
                        if (taxes > 0)
                        {
                            _taxCollectionAlertViewModel.GoldAmount = taxes;
                            ChangeGameStateSignal.Fire(BaseViewState.ShowTaxCollectionAlert);
                        }
                        else
                        {
                            // The tax alert and the first-time dialogs are never both started from
                            // one entry; the dialogs wait for a later entry.
                            CheckFirstDialogs();
                        }
                    }
                );
            }
            else
            {
                CheckFirstDialogs();
            }
        }

        /// <summary>
        /// Does nothing while the tutorial runs. At most one dialog is shown per call, with the
        /// citizen dialog first. If both flags are set, the outpost dialog stays pending until the
        /// next PlayerBaseView entry.
        /// </summary>
        private void CheckFirstDialogs()
        {
            if (_tutorialService.IsInTutorial)
            {
                return;
            }
            
            if (_showFirstCitizenDialog)
            {
                ShowFirstCitizenDialog();
            }
            else if (_showFirstOutpostDialog)
            {
                ShowFirstOutpostDialog();
            }
        }

        /// <summary>
        /// Clears its flag first so the dialog is shown only once. The matching alert is dismissed
        /// only after the dialog's promise resolves.
        /// </summary>
        private void ShowFirstCitizenDialog()
        {
            _showFirstCitizenDialog = false;

            List<CharacterTextPage> pages = new List<CharacterTextPage>
            {
                new CharacterTextPage
                {
                    FullScreenPress = true,
                    LeftCharacterActive = true,
                    LeftCharacterPortrait = CharacterPortraitEnum.ElderTreeDefault,
                    Position = 0,
                    RightCharacterActive = false,
                    RightCharacterSpeaking = false,
                    Text = "As word of your empire spreads, <color=orange>citizens will appear</color> at your base. These citizens <color=orange>pay taxes</color> and generate you gold!"
                }
            };

            _dialogService.ShowCharacterText(pages.ToArray())
                .Done(()=>{
                    _alertIconService.DismissAlertIcons(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.FirstCitizenAvailable
                    }); 
                });
        }

        /// <summary>
        /// Same pattern as ShowFirstCitizenDialog, but for the first-outpost alert.
        /// </summary>
        private void ShowFirstOutpostDialog()
        {
            _showFirstOutpostDialog = false;

            List<CharacterTextPage> pages = new List<CharacterTextPage>
            {
                new CharacterTextPage
                {
                    FullScreenPress = true,
                    LeftCharacterActive = true,
                    LeftCharacterPortrait = CharacterPortraitEnum.ElderTreeDefault,
                    Position = 0,
                    RightCharacterActive = false,
                    RightCharacterSpeaking = false,
                    Text = "Congrats on your first outpost. You can <color=orange>visit your outposts</color> on the map or in the <color=orange>outposts menu</color>."
                }
            };

            _dialogService.ShowCharacterText(pages.ToArray())
                .Done(()=>{
                    _alertIconService.DismissAlertIcons(new List<AlertTypeEnum>
                    {
                       AlertTypeEnum.FirstOutpostBuilt
                    });
                });
        }

        void PlayerBaseView_Exit()
        {
            Log.Trace($"PlayerBaseView_Exit", "BaseView State Machine");
        }


        /// <summary>
        /// Outside the tutorial, this makes sure some building is being edited, then shows the edit
        /// UI. When it is entered from EnemyBaseView or Battle, editing is ended immediately and
        /// the machine returns to that state, so base editing is not used from those screens.
        /// </summary>
        void EditingBase_Enter()
        {
            Log.Trace($"EditingBase_Enter", "BaseView State Machine");

            if (!_tutorialService.IsInTutorial)
            {
                var editingBuilding = editingBase.GetEditingBuilding();
                if (editingBuilding == null)
                {
                    // With nothing selected, the editor falls back to the building edited
                    // previously.
                    editingBase.EditPreviousBuilding();
                }

                if (baseViewStateMachine.LastState.Equals(BaseViewState.EnemyBaseView) ||
                    baseViewStateMachine.LastState.Equals(BaseViewState.Battle))
                {
                    editingBase.EndEditing();

                    // The Safe transition queues the return until this Enter has finished.
                    baseViewStateMachine.ChangeState(baseViewStateMachine.LastState,
                        StateTransition.Safe);
                }
                else
                {
                    _mainUIViewModel.SetActiveViews
                    (
                        _editBuildingViewModel,
                        _resourceBarsViewModel
                    );
                }
            }
        }

        /// <summary>
        /// Outside the tutorial, leaving discards a new building that is still at level 0, ends
        /// editing and lets the camera move again.
        /// </summary>
        void EditingBase_Exit()
        {
            Log.Trace($"EditingBase_Exit", "BaseView State Machine");

            if (!_tutorialService.IsInTutorial)
            {
                var editingBuilding = editingBase.GetEditingBuilding();
                if (editingBuilding != null && editingBuilding.ParcelBuilding.BuildingLevel == 0)
                {
                    // A building at level 0 has not been built yet; it is ended as a new building
                    // with false before the general EndEditing.
                    editingBase.EndEditingNewBuilding(false);
                }

                editingBase.EndEditing();
                baseViewCamera.CanMove = true;
            }
        }


        /// <summary>
        /// Starts loading scout information for the viewed base and shows the enemy base UI
        /// straight away.
        /// </summary>
        void EnemyBaseView_Enter()
        {
            // The fade colour is made fully transparent when the screen is entered.
            _enemyBaseViewModel.FadeColor = new Color(0, 0, 0, 0);
            Log.Trace($"EnemyBaseView_Enter", "BaseView State Machine");

            _battleInfoProvider.GetReadyTroops();
            _battleInfoProvider.SetupScoutInfo().Progress(newProgress =>
                    {
                        // Scout loading fills the last tenth left by Init_Enter; for example, 0.5
                        // shows as 0.95.
                        _loadingScreenService.ReportProgress("LoadingBaseView", 0.9f + newProgress * 0.1f);
                    })
                .Finally(() => { _loadingScreenService.ReportProgress("LoadingBaseView", 1f); })
                .Catch(ex =>
                {
                    Log.Exception(ex.Message,
                        $"BaseViewStateMachine.EnemyBaseView_Enter() _battleInfoProvider.SetupScoutInfo()");
                });

            _mainUIViewModel.SetActiveViews(_enemyBaseViewModel);
        }

        /// <summary>
        /// Removes only the enemy base view, leaving any other active views in place.
        /// </summary>
        void EnemyBaseView_Exit()
        {
            _mainUIViewModel.RemoveView(_enemyBaseViewModel);
        }

        /// <summary>
        /// Returns IEnumerator, so the state machine runs it as a coroutine. Outside the tutorial
        /// it shows the battle UI, picks a random battle track and waits frame by frame for the
        /// battle handler to initialize. If initialization fails, it goes back to the previous
        /// state and shows a localized alert.
        /// </summary>
        IEnumerator Battle_Enter()
        {
            Log.Trace($"Battle_Enter", "BaseView State Machine");
            if (!_tutorialService.IsInTutorial)
            {
                _mainUIViewModel.SetActiveViews
                (
                    _battleViewModel
                );

                _soundProvider.SoundsMusic.Done(soundsMusic =>
                {
                    // Random.Range with integers excludes the upper bound; for example, with 3
                    // tracks the index is 0, 1 or 2.
                    var song = soundsMusic.BattleMusic[
                        UnityEngine.Random.Range(0, soundsMusic.BattleMusic.Length)];
                    _soundService.SetMusic(song, 0);
                });

                bool hasFinished = false;
                bool hasError = false;
                SimpleBattle newBattle = new SimpleBattle(120f);
                battleHandler.Initialize(newBattle).Done(
                    () => { hasFinished = true; },
                    (ex) =>
                    {
                        hasError = true;
                        // The error path also sets hasFinished, otherwise the loop below would
                        // never end.
                        hasFinished = true;
                    }
                );

                while (!hasFinished)
                {
                    // Waits one frame between checks of the flags set by the promise callbacks.
                    yield return null;
                }

                if (hasError)
                {
                    // The Safe transition waits for this Enter coroutine to end before returning
                    // to LastState.
                    baseViewStateMachine.ChangeState(baseViewStateMachine.LastState,
                        StateTransition.Safe);

                    // All resolves once both texts are loaded, and keeps the order they were
                    // passed in: title first, then message.
                    Promise<string>.All(
                        _textProvider.GetText("Battle_Enter.Fail.Title"),
                        _textProvider.GetText("Battle_Enter.Fail.Message")
                    ).Done(texts =>
                    {
                        var textArray = texts.ToArray();
                        _dialogService.DisplayAlert(textArray[0], textArray[1], false);
                    });
                }
            }
        }

        void Battle_Exit()
        {
        }

        /// <summary>
        /// Shows the build menu with resource bars. UpdateTab runs after the views are set.
        /// </summary>
        void BuildMenu_Enter()
        {
            Log.Trace($"BuildMenu_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _buildMenuViewModel,
                _resourceBarsViewModel
            );

            _buildMenuViewModel.UpdateTab();
        }

        /// <summary>
        /// Removes the alert types of the defence, resource and base tab icons from the
        /// dismiss-on-activation list when the build menu closes.
        /// </summary>
        void BuildMenu_Exit()
        {
            Log.Trace($"BuildMenu_Exit", "BaseView State Machine");

            _alertIconService.RemoveFromDismissOnActivation(_buildMenuViewModel.DefenseTabAlertIcon.AlertTypes);
            _alertIconService.RemoveFromDismissOnActivation(_buildMenuViewModel.ResourceTabAlertIcon.AlertTypes);
            _alertIconService.RemoveFromDismissOnActivation(_buildMenuViewModel.BaseTabAlertIcon.AlertTypes);
        }

        /// <summary>
        /// Coming back from SoldierInfo keeps the barracks as it was. Any other entry reinitializes
        /// it and opens the recruit tab.
        /// </summary>
        void Barracks_Enter()
        {
            Log.Trace($"Barracks_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _barracksViewModel,
                _resourceBarsViewModel
            );

            if (StateMachine.LastState != BaseViewState.SoldierInfo)
            {
                _barracksViewModel.Initialize();
                _barracksViewModel.RecruitTabPressed();
            }

            // Soldier info opened from the barracks hides the upgrade option; TrainingGround_Enter
            // turns it on.
            _soldierInfoViewModel.ShowUpgrade = false;
        }

        /// <summary>
        /// Coming back from ResearchInfo keeps the scroll positions and tab; any other entry resets
        /// them.
        /// </summary>
        void University_Enter()
        {
            Log.Trace($"University_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _universityViewModel,
                _resourceBarsViewModel
            );

            if (StateMachine.LastState == BaseViewState.ResearchInfo) return;

            _universityViewModel.ResetScrollPositions();
            _universityViewModel.ResetActiveTab();
        }

        /// <summary>
        /// Stacks research info over the university views. Its Exit removes only this view, so the
        /// screen underneath stays.
        /// </summary>
        void ResearchInfo_Enter()
        {
            Log.Trace($"ResearchInfo_Enter", "BaseView State Machine");
            StackOnViews(_researchInfoViewModel);
        }

        void ResearchInfo_Exit()
        {
            Log.Trace($"ResearchInfo_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_researchInfoViewModel);
        }

        /// <summary>
        /// IsUpgrading false marks the shared upgrade view as plain building info; Upgrade_Enter
        /// sets it to true.
        /// </summary>
        void BuildingInfo_Enter()
        {
            Log.Trace($"BuildingInfo_Enter", "BaseView State Machine");
            _upgradeViewModel.IsUpgrading = false;
            StackOnViews(_upgradeViewModel);
        }

        void BuildingInfo_Exit()
        {
            Log.Trace($"BuildingInfo_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Adds soldier info over the current views and tells it which state to go back to.
        /// </summary>
        void SoldierInfo_Enter()
        {
            Log.Trace($"SoldierInfo_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_soldierInfoViewModel);
            _soldierInfoViewModel.LastState = baseViewStateMachine.LastState;
        }

        void SoldierInfo_Exit()
        {
            Log.Trace($"SoldierInfo_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_soldierInfoViewModel);
        }

        /// <summary>
        /// Uses the same soldier info view as SoldierInfo, with LastState recorded the same way.
        /// </summary>
        void TroopUpgrade_Enter()
        {
            Log.Trace($"TroopUpgrade_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_soldierInfoViewModel);
            _soldierInfoViewModel.LastState = baseViewStateMachine.LastState;
        }

        void TroopUpgrade_Exit()
        {
            Log.Trace($"TroopUpgrade_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_soldierInfoViewModel);
        }

        /// <summary>
        /// Shows the outpost list. IsUpgrading true makes an exit from the outpost upgrade view
        /// return here; see OnUpgradeOutpostExitPressed.
        /// </summary>
        void Outposts_Enter()
        {
            Log.Trace($"Outposts_Enter", "BaseView State Machine");
            _outpostUpgradeViewModel.IsUpgrading = true;
            _mainUIViewModel.SetActiveViews
            (
                _outpostsViewModel,
                _resourceBarsViewModel
            );
            // Outpost construction alerts are dismissed at once and while this screen is open.
            // Outposts_Exit undoes the registration.
            _alertIconService.AddToDismissOnActivation(new List<AlertTypeEnum>
            {
                AlertTypeEnum.OutpostConstructionComplete
            });
            _alertIconService.DismissAlertIcons(new List<AlertTypeEnum>
            {
                AlertTypeEnum.OutpostConstructionComplete
            });
        }

        /// <summary>
        /// Undoes the dismiss-on-activation registration made in Outposts_Enter.
        /// </summary>
        void Outposts_Exit()
        {
            Log.Trace($"Outposts_Exit", "BaseView State Machine");
            _alertIconService.RemoveFromDismissOnActivation(new List<AlertTypeEnum>
            {
                AlertTypeEnum.OutpostConstructionComplete
            });
        }

        /// <summary>
        /// While the outpost build menu is open, a purchase press creates the building through the
        /// map building provider; the Exit method removes that handler. IsUpgrading false makes an
        /// exit from the outpost upgrade view return to this menu.
        /// </summary>
        void OutpostsBuildMenu_Enter()
        {
            Log.Trace($"OutpostsBuildMenu_Enter", "BaseView State Machine");

            _outpostBuildMenuViewModel.OnEntryPurchaseButtonPressed += _mapBuildingProvider.CreateBuilding;

            _outpostUpgradeViewModel.IsUpgrading = false;
            _mainUIViewModel.SetActiveViews
            (
                _outpostBuildMenuViewModel,
                _resourceBarsViewModel
            );
        }

        void OutpostsBuildMenu_Exit()
        {
            Log.Trace($"OutpostsBuildMenu_Exit", "BaseView State Machine");

            // Removing the handler here keeps purchase presses from creating buildings once the
            // menu is left.
            _outpostBuildMenuViewModel.OnEntryPurchaseButtonPressed -= _mapBuildingProvider.CreateBuilding;
        }

        /// <summary>
        /// Shows a fixed alert; the building entry passed in is not read.
        /// </summary>
        private void ComingSoon(BuildingTypeEntry buildingTypeEntry)
        {
            _dialogService.DisplayAlert("Sorry!", "Outpost info coming soon!", "Splendid!");
        }

        /// <summary>
        /// Adds the outpost upgrade view over the current ones. The callback set for this visit is
        /// cleared in the Exit method.
        /// </summary>
        void OutpostUpgrade_Enter()
        {
            Log.Trace($"OutpostUpgrade_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_outpostUpgradeViewModel);
        }

        void OutpostUpgrade_Exit()
        {
            Log.Trace($"OutpostUpgrade_Exit", "BaseView State Machine");
            // Clearing the callback stops an upgrade callback from one visit firing on a later
            // one.
            _outpostUpgradeViewModel.OnUpgradeCallback = null;
        }

        /// <summary>
        /// Stacks the outpost upgrade view as an info panel; OutpostInfo_Exit removes it again.
        /// </summary>
        void OutpostInfo_Enter()
        {
            Log.Trace($"OutpostInfo_Enter", "BaseView State Machine");
            StackOnViews(_outpostUpgradeViewModel);
        }

        void OutpostInfo_Exit()
        {
            Log.Trace($"OutpostInfo_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_outpostUpgradeViewModel);
        }

        /// <summary>
        /// Replaces the active views with the town hall screen and resource bars.
        /// </summary>
        void TownHall_Enter()
        {
            Log.Trace($"TownHall_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _townHallViewModel,
                _resourceBarsViewModel
            );
        }

        void TownHall_Exit()
        {
            Log.Trace($"TownHall_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Stacks the great hall alert over the current views; its Exit removes only this view.
        /// </summary>
        void GreatHallAlert_Enter()
        {
            Log.Trace($"GreatHallAlert_Enter", "BaseView State Machine");
            StackOnViews(_greatHallAlertViewModel);
        }

        void GreatHallAlert_Exit()
        {
            Log.Trace($"GreatHallAlert_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_greatHallAlertViewModel);
        }

        /// <summary>
        /// Stacks the citizen collection panel and plays the collection chime once the sound
        /// effects have loaded.
        /// </summary>
        void CitizenCollection_Enter()
        {
            Log.Trace($"CitizenCollection_Enter", "BaseView State Machine");
            StackOnViews(_citizenCollectionViewModel);
            _soundProvider.SoundsEffects.Done(soundEffects => _soundService.PlayEffect(soundEffects.CitizenCollectionChime));
        }

        void CitizenCollection_Exit()
        {
            Log.Trace($"CitizenCollection_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_citizenCollectionViewModel);
        }

        /// <summary>
        /// Stacks the troop upgrading panel over the training ground.
        /// </summary>
        void TroopUpgrading_Enter()
        {
            Log.Trace($"TroopUpgrading_Enter", "BaseView State Machine");
            StackOnViews(_troopUpgradingViewModel);
        }

        void TroopUpgrading_Exit()
        {
            Log.Trace($"TroopUpgrading_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_troopUpgradingViewModel);
            // The training ground's selected card is cleared when the upgrade panel closes.
            _trainingGroundViewModel.ResetSelectedCard();
        }

        /// <summary>
        /// Selects the all-troops tab before showing the training ground. ShowUpgrade true lets
        /// soldier info opened from here offer upgrades.
        /// </summary>
        void TrainingGround_Enter()
        {
            Log.Trace($"TrainingGround_Enter", "BaseView State Machine");
            _trainingGroundViewModel.AllTroopsTabPressed();
            _mainUIViewModel.SetActiveViews
            (
                _trainingGroundViewModel,
                _resourceBarsViewModel
            );
            _soldierInfoViewModel.ShowUpgrade = true;
        }

        /// <summary>
        /// IsUpgrading true distinguishes the upgrade flow from BuildingInfo, which uses the same
        /// view model with false.
        /// </summary>
        void Upgrade_Enter()
        {
            Log.Trace($"Upgrade_Enter", "BaseView State Machine");
            _upgradeViewModel.IsUpgrading = true;
            _mainUIViewModel.SetActiveViews
            (_resourceBarsViewModel, _upgradeViewModel);
        }

        void Upgrade_Exit()
        {
            Log.Trace($"Upgrade_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_upgradeViewModel);
        }

        /// <summary>
        /// Replaces all active views with the victory screen only.
        /// </summary>
        void Victory_Enter()
        {
            Log.Trace($"Victory_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _victoryViewModel
            );
        }

        /// <summary>
        /// Resets both the victory and the battle views so the next battle starts from a clean UI.
        /// </summary>
        void Victory_Exit()
        {
            Log.Trace($"Victory_Exit", "BaseView State Machine");
            _victoryViewModel.ResetView();
            _battleViewModel.ResetView();
        }

        /// <summary>
        /// Adds the tax alert over the current views; the gold amount was set in
        /// PlayerBaseView_EnterLogic.
        /// </summary>
        void ShowTaxCollectionAlert_Enter()
        {
            Log.Trace($"ShowTaxCollectionAlert_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_taxCollectionAlertViewModel);
        }

        void ShowTaxCollectionAlert_Exit()
        {
            Log.Trace($"ShowTaxCollectionAlert_Exit", "BaseView State Machine");
            _mainUIViewModel.RemoveView(_taxCollectionAlertViewModel);
        }

        /// <summary>
        /// Shows the shop on its own. Its exit button returns to the state the shop was opened
        /// from, and the handler is removed again in the Exit method.
        /// </summary>
        void InAppPurchaseShop_Enter()
        {
            Log.Trace($"InAppPurchaseShope_Enter", "BaseView State Machine");
            _inAppPurchaseShopViewModel.OnExitButtonPressedEvent += OnInAppPurchaseShopExitPressed;
            _mainUIViewModel.SetActiveViews(_inAppPurchaseShopViewModel);
        }

        void InAppPurchaseShop_Exit()
        {
            Log.Trace($"InAppPurchaseShop_Exit", "BaseView State Machine");
            _inAppPurchaseShopViewModel.OnExitButtonPressedEvent -= OnInAppPurchaseShopExitPressed;
            _mainUIViewModel.RemoveView(_inAppPurchaseShopViewModel);
        }

        /// <summary>
        /// Goes back to the previous state; for example, a shop opened from the rune icon in
        /// PlayerBaseView returns to PlayerBaseView.
        /// </summary>
        void OnInAppPurchaseShopExitPressed()
        {
            ChangeGameStateSignal.Fire(StateMachine.LastState);
        }

        /// <summary>
        /// Clears the main UI and shows the rate prompt in the notification popup layer. The next
        /// prompt is scheduled seven days from now as soon as the prompt appears, whatever the
        /// player chooses.
        /// </summary>
        void AskToRateGame_Enter()
        {
            _mainUIViewModel.RemoveAllViews();
            try
            {
                _rateGameViewModel.OnRateGameViewFinished += AskToRateGame_OnRateGameViewFinished;
            }
            catch (Exception e)
            {
            }
            
            _notificationPopupMainViewModel.AddView(_rateGameViewModel);
            PlayerSettings.RateGameAtTime = IxnovioTime.UtcNow.AddDays(7);
        }

        /// <summary>
        /// Removes the finish handler so a later finish does not fire PlayerBaseView from another
        /// state.
        /// </summary>
        void AskToRateGame_Exit()
        {
            try
            {
                _rateGameViewModel.OnRateGameViewFinished -= AskToRateGame_OnRateGameViewFinished;
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Closes the popup and moves on to the player's base whether or not removing the view
        /// threw.
        /// </summary>
        void AskToRateGame_OnRateGameViewFinished()
        {
            try
            {
                _notificationPopupMainViewModel.RemoveView(_rateGameViewModel);
            }
            catch (Exception e)
            {
                
            }
            baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
        }

        /// <summary>
        /// Tears down the base view when it is left. It undoes the citizen alert registration and
        /// event bindings made in Init_Enter, clears the UI, switches to the main music and shows a
        /// "LeavingBaseView" loading screen.
        /// </summary>
        void None_Enter()
        {
            _alertIconService.RemoveFromDismissOnActivation(new List<AlertTypeEnum>
            {
                AlertTypeEnum.CitizenAvailable
            });
            
            UnbindPlayerViewModelEvents();

            RenderSettings.fog = false;

            _mainUIViewModel.RemoveAllViews();

            _loadingScreenService.Create("LeavingBaseView");

            RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
            promiseTimer.WaitUntil(timeData =>
                {
                    // The bar fills linearly over 0.75 seconds; for example, 0.3 seconds elapsed
                    // shows as 0.4. The wait ends on the first tick at or past 0.75.
                    float percentDone = timeData.elapsedTime / 0.75f;
                    _loadingScreenService.ReportProgress("LeavingBaseView", percentDone);
                    return timeData.elapsedTime >= 0.75f;
                })
                .Then(() => { promiseTimer.Stop(); })
                .Done(() => { _loadingScreenService.ReportProgress("LeavingBaseView", 1f); });

            _soundProvider.SoundsMusic.Done(soundsMusic => { _soundService.SetMusic(soundsMusic.MainMusic, 0); });

            // Available resources are cleared only when the provider holds a collection.
            if (_battleInfoProvider.AvailableResources != null)
            {
                _battleInfoProvider.AvailableResources.Clear();
            }
            
        }

        #region TutorialBaseView

        /// <summary>
        /// One of the two idle states that TutorialService_OnTutorialWantsSubState waits for.
        /// Entering it empties the UI.
        /// </summary>
        void TutorialDynamic_Enter()
        {
            Log.Trace($"TutorialDynamic_Enter", "BaseView State Machine");

            _mainUIViewModel.RemoveAllViews();
        }

        /// <summary>
        /// Replaces the normal routing with ChangeStateWithTutorialLimits, so signal fires are
        /// accepted only for the state the current stage expects. Direct ChangeState calls in this
        /// class bypass the filter.
        /// </summary>
        void TutorialStandby_Enter()
        {
            Log.Trace($"TutorialStandby_Enter", "BaseView State Machine");
            baseViewStateSignal -= baseViewStateMachine.ChangeState;
            baseViewStateSignal += ChangeStateWithTutorialLimits;
        }

        /// <summary>
        /// Restores the normal routing and clears the four button alert icons set by the tutorial
        /// alert states. One timer update later it moves to TutorialBlank and finishes the watcher.
        /// Because routing is restored first, that fire reaches ChangeState directly.
        /// </summary>
        void TutorialStandby_Exit()
        {
            Log.Trace($"TutorialStandby_Exit", "BaseView State Machine");
            baseViewStateSignal -= ChangeStateWithTutorialLimits;
            baseViewStateSignal += baseViewStateMachine.ChangeState;

            _worldButtonViewModel.AlertIconActive = false;
            _buildButtonViewModel.AlertIconActive = false;
            _outpostsButtonViewModel.AlertIconActive = false;
            _barracksButtonViewModel.AlertIconActive = false;

            // Waiting for at least one update means the follow-up state change is requested after
            // this Exit has returned, not from inside the transition. The tutorial states below
            // repeat this pattern.
            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Accepts a fired state only if its numeric value equals the stage's expected next state.
        /// Any other request shows the stage's warning in red for 1.3 seconds and is logged, and
        /// the state does not change. A current stage must exist while this handler is subscribed.
        /// </summary>
        private void ChangeStateWithTutorialLimits(BaseViewState baseViewState)
        {
            if ((uint) baseViewState != _tutorialService.CurrentStage.ExpectedNextLocalState)
            {
                _dialogService.ShowText(_tutorialService.CurrentStage.UserWarningDialog, 1.3f, Color.red);
                Log.Trace(
                    $"User attempting to enter the wrong state: {baseViewState.ToString()}\n Expected State: {(BaseViewState) _tutorialService.CurrentStage.ExpectedNextLocalState}");
            }
            else
            {
                // Accepted states use the library's default transition, as BindSignals does.
                baseViewStateMachine.ChangeState(baseViewState);
            }
        }

        /// <summary>
        /// The second idle state used by tutorial substate requests; it does nothing except log.
        /// </summary>
        void TutorialBlank_Enter()
        {
            Log.Trace($"TutorialBlank_Enter", "BaseView State Machine");
        }

        void TutorialBlank_Exit()
        {
            Log.Trace($"TutorialBlank_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Adds the resource bars on top of whatever is shown, then returns to TutorialBlank one
        /// update later and finishes the watcher.
        /// </summary>
        void TutorialResourceBarsAppear_Enter()
        {
            Log.Trace($"TutorialResourceBarsAppear_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_resourceBarsViewModel);

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialResourceBarsAppear_Exit()
        {
            Log.Trace($"TutorialResourceBarsAppear_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Adds the world button, then returns to TutorialBlank one update later and finishes the
        /// watcher.
        /// </summary>
        void TutorialWorldButtonAppears_Enter()
        {
            Log.Trace($"TutorialWorldButtonAppears_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_worldButtonViewModel);

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialWorldButtonAppears_Exit()
        {
            Log.Trace($"TutorialWorldButtonAppears_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Adds the build button, then returns to TutorialBlank one update later and finishes the
        /// watcher.
        /// </summary>
        void TutorialBuildButtonAppears_Enter()
        {
            Log.Trace($"TutorialBuildButtonAppears_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_buildButtonViewModel);

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialBuildButtonAppears_Exit()
        {
            Log.Trace($"TutorialBuildButtonAppears_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Adds the barracks button and marks it active, both on entry and again before returning
        /// to TutorialBlank.
        /// </summary>
        void TutorialBarracksButtonAppears_Enter()
        {
            Log.Trace($"TutorialBarracksButtonAppears_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_barracksButtonViewModel);
            _barracksButtonViewModel.BarracksButtonActive = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    _barracksButtonViewModel.BarracksButtonActive = true;
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialBarracksButtonAppears_Exit()
        {
            Log.Trace($"TutorialBarracksButtonAppears_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Adds the outposts button, then returns to TutorialBlank one update later and finishes
        /// the watcher.
        /// </summary>
        void TutorialOutpostsButtonAppears_Enter()
        {
            Log.Trace($"TutorialOutpostsButtonAppears_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_outpostsButtonViewModel);

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialOutpostsButtonAppears_Exit()
        {
            Log.Trace($"TutorialOutpostsButtonAppears_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Shows the world button with its alert icon. The icon stays on until TutorialStandby_Exit
        /// or TutorialBuildBarracksStandby_Exit clears it.
        /// </summary>
        void TutorialWorldButtonAlert_Enter()
        {
            Log.Trace($"TutorialWorldButtonAlert_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_worldButtonViewModel);
            _worldButtonViewModel.AlertIconActive = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialWorldButtonAlert_Exit()
        {
            Log.Trace($"TutorialWorldButtonAlert_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Shows the build button with its alert icon, cleared later by one of the standby Exit
        /// methods.
        /// </summary>
        void TutorialBuildButtonAlert_Enter()
        {
            Log.Trace($"TutorialBuildButtonAlert_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_buildButtonViewModel);
            _buildButtonViewModel.AlertIconActive = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialBuildButtonAlert_Exit()
        {
            Log.Trace($"TutorialBuildButtonAlert_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Shows the barracks button with its alert icon, cleared later by one of the standby Exit
        /// methods.
        /// </summary>
        void TutorialBarracksButtonAlert_Enter()
        {
            Log.Trace($"TutorialBarracksButtonAlert_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_barracksButtonViewModel);
            _barracksButtonViewModel.AlertIconActive = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialBarracksButtonAlert_Exit()
        {
            Log.Trace($"TutorialBarracksButtonAlert_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Shows the outposts button with its alert icon, cleared later by one of the standby Exit
        /// methods.
        /// </summary>
        void TutorialOutpostsButtonAlert_Enter()
        {
            Log.Trace($"TutorialOutpostsButtonAlert_Enter", "BaseView State Machine");
            _mainUIViewModel.AddView(_outpostsButtonViewModel);
            _outpostsButtonViewModel.AlertIconActive = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialOutpostsButtonAlert_Exit()
        {
            Log.Trace($"TutorialOutpostsButtonAlert_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Runs the scripted defence: it clears the UI, initializes the tutorial defence battle and
        /// places three units at the same grid point. Only after that does it move to
        /// TutorialDynamic. The follow-up happens only if Initialize resolves.
        /// </summary>
        void TutorialBarbarianAttackScene_Enter()
        {
            Log.Trace($"TutorialBarbarianAttackScene_Enter", "BaseView State Machine");
            _mainUIViewModel.RemoveAllViews();
            SimpleBattle firstBattle = new SimpleBattle(120f);
            _tutorialDefenseBattleHandler.Initialize(firstBattle).Done(() =>
            {
                _tutorialDefenseBattleHandler.PlaceUnit(new Vector2(10, 10));
                _tutorialDefenseBattleHandler.PlaceUnit(new Vector2(10, 10));
                _tutorialDefenseBattleHandler.PlaceUnit(new Vector2(10, 10));

                RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
                gotoTutorialDynamicStatePromiseTimer
                    .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                    .Then(() =>
                    {
                        gotoTutorialDynamicStatePromiseTimer.Stop();
                    })
                    .Done(() =>
                    {
                        ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                        _tutorialWantSubstateWatcher?.Finish();
                    });
            });
        }

        void TutorialBarbarianAttackScene_Exit()
        {
            Log.Trace($"TutorialBarbarianAttackScene_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Tears down the scripted defence battle, then moves to TutorialDynamic and finishes the
        /// watcher.
        /// </summary>
        void TutorialBaseHeal_Enter()
        {
            Log.Trace($"TutorialBaseHeal_Enter", "BaseView State Machine");
            _tutorialDefenseBattleHandler.Deinitialize().Done(() =>
            {
                ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                _tutorialWantSubstateWatcher?.Finish();
            });
        }

        void TutorialBaseHeal_Exit()
        {
            Log.Trace($"TutorialBaseHeal_Enter", "BaseView State Machine");
        }

        void TutorialBuildMenuTurret_Enter()
        {
            Log.Trace($"TutorialBuildMenuTurret_Enter", "BaseView State Machine");
            // Locks every build entry except the turret (rune cannon), so the player can only pick the
            // building the tutorial asks for.
            foreach (var buildListEntryViewModel in _buildMenuViewModel.PossibleEntries)
            {
                if (buildListEntryViewModel.BuildingType.ParcelBuildingType !=
                    ParcelBuildingTypeEnum.Turret)
                {
                    buildListEntryViewModel.LockedByTutorial = true;
                }
                else
                {
                    buildListEntryViewModel.LockedByTutorial = false;
                }
            }

            // Only the build menu is shown here, without the resource bars that BuildMenu_Enter
            // adds.
            _mainUIViewModel.SetActiveViews
            (
                _buildMenuViewModel
            );

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialBuildMenuTurret_Exit()
        {
            Log.Trace($"TutorialBuildMenuTurret_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Same as TutorialBuildMenuTurret_Enter, but leaves only the barracks entry unlocked.
        /// </summary>
        void TutorialBuildMenuBarracks_Enter()
        {
            Log.Trace($"TutorialBuildMenuBarracks_Enter", "BaseView State Machine");
            foreach (var buildListEntryViewModel in _buildMenuViewModel.PossibleEntries)
            {
                if (buildListEntryViewModel.BuildingType.ParcelBuildingType !=
                    ParcelBuildingTypeEnum.Barrack)
                {
                    buildListEntryViewModel.LockedByTutorial = true;
                }
                else
                {
                    buildListEntryViewModel.LockedByTutorial = false;
                }
            }

            _mainUIViewModel.SetActiveViews
            (
                _buildMenuViewModel
            );

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        void TutorialBuildMenuBarracks_Exit()
        {
            Log.Trace($"TutorialBuildMenuBarracks_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Shows the barracks with nothing recruitable. It marks the axeman card as in the
        /// barracks, saves it, rebuilds the recruit tab and marks every entry unavailable, then
        /// waits 1.5 seconds before returning to TutorialBlank. The timer is created at the start
        /// and used only at the end of the async chain.
        /// </summary>
        void TutorialEmptyBarracksRecruit_Enter()
        {
            RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
            Log.Trace($"TutorialEmptyBarracksRecruit_Enter", "BaseView State Machine");
            _barracksViewModel.SetupRecruitTab();

            _playerInventory.GetCard(ItemTypeEnum.Axeman).Done(axemanCard =>
            {
                axemanCard.InBarracks = true;
                _playerInventory.SetCard(axemanCard).Done(() =>
                {
                    // The tab is rebuilt after the save, so the entries reflect the updated card
                    // before they are disabled.
                    _barracksViewModel.SetupRecruitTab();
                    foreach (var recruitLisEntryViewModel in _barracksViewModel.RecruitListEntries)
                    {
                        recruitLisEntryViewModel.Available = false;
                    }

                    _mainUIViewModel.SetActiveViews
                    (
                        _barracksViewModel
                    );

                    promiseTimer.WaitFor(1.5f).Then(() =>
                    {
                        promiseTimer.Stop();
                    }).Done(() =>
                    {
                        ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                        _tutorialWantSubstateWatcher?.Finish();
                    });
                });
            });
        }

        /// <summary>
        /// Makes the barracks exit button pulse. If the barracks view is not on screen there is
        /// nothing to dismiss, so the tutorial moves straight to TutorialDynamic.
        /// </summary>
        void TutorialEmptyBarracksDismiss_Enter()
        {
            Log.Trace($"TutorialEmptyBarracksDismiss_Enter", "BaseView State Machine");
            _barracksViewModel.ExitButtonPulsing = true;
            if (!_mainUIViewModel.ActiveViews.Contains(_barracksViewModel))
            {
                ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
            }
        }

        /// <summary>
        /// Stops the pulsing and moves on to TutorialDynamic one update later, whichever way the
        /// state was left.
        /// </summary>
        void TutorialEmptyBarracksDismiss_Exit()
        {
            Log.Trace($"TutorialEmptyBarracksDismiss_Exit", "BaseView State Machine");
            _barracksViewModel.ExitButtonPulsing = false;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Called when the barracks' new-card animation ends; it advances the tutorial to
        /// TutorialBlank.
        /// </summary>
        void MoveStageOnNewCardAnimationComplete()
        {
            ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
            _tutorialWantSubstateWatcher?.Finish();
        }

        /// <summary>
        /// Clears the UI and swaps the signal routing to
        /// TutorialBarracks_BaseViewStateSignalOverrider. The axeman card is marked as not in the
        /// barracks, saved and shown as newly available. The stage advances when the card animation
        /// finishes. Normal routing is restored only by TutorialBarracksWaitForRecruiting_Enter.
        /// </summary>
        void TutorialBarracksAvailableAxeman_Enter()
        {
            Log.Trace($"TutorialBarracksAvailableAxeman_Enter", "BaseView State Machine");
            _mainUIViewModel.RemoveAllViews();
            try
            {
                baseViewStateSignal -= baseViewStateMachine.ChangeState;
            }
            catch (Exception e)
            {
            }

            try
            {
                baseViewStateSignal += TutorialBarracks_BaseViewStateSignalOverrider;
            }
            catch (Exception e)
            {
            }

            _playerInventory.GetCard(ItemTypeEnum.Axeman).Done(axemanCard =>
            {
                // This reverses the InBarracks flag set in TutorialEmptyBarracksRecruit_Enter, so
                // the card appears as new.
                axemanCard.InBarracks = false;
                _playerInventory.SetCard(axemanCard).Done(() =>
                {
                    _barracksViewModel.SetupRecruitTab();
                    _mainUIViewModel.SetActiveViews
                    (
                        _barracksViewModel
                    );

                    _barracksViewModel.NewCardAnimationFinishedHandler += MoveStageOnNewCardAnimationComplete;
                });
            });
        }

        /// <summary>
        /// Removes the animation handler so a later animation does not advance the tutorial again.
        /// </summary>
        void TutorialBarracksAvailableAxeman_Exit()
        {
            _barracksViewModel.NewCardAnimationFinishedHandler -= MoveStageOnNewCardAnimationComplete;
        }

        /// <summary>
        /// Keeps the barracks shown with the recruiting filter active and waits until the army has
        /// at least 10 units; for example, at 9 it keeps polling. It then moves to TutorialBlank.
        /// </summary>
        void TutorialBarracksRecruitUnits_Enter()
        {
            Log.Trace($"TutorialBarracksRecruitUnits_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _barracksViewModel
            );

            try
            {
                baseViewStateSignal -= baseViewStateMachine.ChangeState;
            }
            catch (Exception e)
            {
            }

            try
            {
                baseViewStateSignal += TutorialBarracks_BaseViewStateSignalOverrider;
            }
            catch (Exception e)
            {
            }

            RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
            promiseTimer.WaitUntil(timedata => _barracksViewModel.ArmySize >= 10).Then(() =>
                {
                    promiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Keeps the filter active until recruiting is fully done: nothing queued, nothing
        /// currently in training and at least 10 units. It then restores normal routing before
        /// firing TutorialBlank, so that fire is not filtered.
        /// </summary>
        void TutorialBarracksWaitForRecruiting_Enter()
        {
            Log.Trace($"TutorialBarracksWaitForRecruiting_Enter", "BaseView State Machine");

            try
            {
                baseViewStateSignal -= baseViewStateMachine.ChangeState;
            }
            catch (Exception e)
            {
            }

            try
            {
                baseViewStateSignal += TutorialBarracks_BaseViewStateSignalOverrider;
            }
            catch (Exception e)
            {
            }

            RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
            promiseTimer.WaitUntil(timedata =>
                    _barracksViewModel.NowRecruitingListEntries.Count == 0 &&
                    (_barracksViewModel.CurrentlyRecruiting == null ||
                     _barracksViewModel.CurrentlyRecruiting.BarrackUnits.Count == 0) &&
                    _barracksViewModel.ArmySize >= 10)
                .Done(() =>
                {
                    try
                    {
                        baseViewStateSignal -= TutorialBarracks_BaseViewStateSignalOverrider;
                    }
                    catch (Exception e)
                    {
                    }

                    try
                    {
                        baseViewStateSignal += baseViewStateMachine.ChangeState;
                    }
                    catch (Exception e)
                    {
                    }

                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Blocks only a return to PlayerBaseView while units are queued, units are in training, or
        /// the army is under 10. For example, with 10 units and one still queued, the player sees
        /// the red warning for 2 seconds. All other states pass through with the default
        /// transition.
        /// </summary>
        private void TutorialBarracks_BaseViewStateSignalOverrider(BaseViewState baseViewState)
        {
            if (baseViewState == BaseViewState.PlayerBaseView && (
                    _barracksViewModel.NowRecruitingListEntries.Count != 0 ||
                    (_barracksViewModel.CurrentlyRecruiting != null &&
                     _barracksViewModel.CurrentlyRecruiting.BarrackUnits.Count != 0) ||
                    _barracksViewModel.ArmySize < 10
                ))
            {
                _dialogService.ShowText("Wait for troops to finish first!", 2f, Color.red);
            }
            else
            {
                baseViewStateMachine.ChangeState(baseViewState);
            }
        }

        /// <summary>
        /// Shows the countdown and the build button with 59 set as the time left, then waits until
        /// the timer reaches 0 or the machine has left this state.
        /// </summary>
        void TutorialBarbariansIncoming_Enter()
        {
            Log.Trace($"TutorialBarbarianIncoming_Enter", "BaseView State Machine");
            _timerViewModel.Timeleft = 59;

            RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();

            _mainUIViewModel.SetActiveViews
            (
                _timerViewModel,
                _buildButtonViewModel
            );

            promiseTimer.WaitUntil(timedata => (_timerViewModel.Timeleft <= 0) ||
                                               !(baseViewStateSignal.CurrentState ==
                                                 BaseViewState.TutorialBarbariansIncoming))
                .Then(() =>
                {
                    promiseTimer.Stop();
                })
                .Done(() =>
                {
                    // The warning and the build alert appear only if the countdown ran out while
                    // still in this state. The move to TutorialBlank happens either way.
                    if (baseViewStateSignal.CurrentState == BaseViewState.TutorialBarbariansIncoming)
                    {
                        _dialogService.ShowText("Hurry! The barbarians are coming", 2f);
                        _buildButtonViewModel.AlertIconActive = true;
                    }

                    RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
                    gotoTutorialDynamicStatePromiseTimer
                        .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                        .Then(() =>
                        {
                            gotoTutorialDynamicStatePromiseTimer.Stop();
                        })
                        .Done(() =>
                        {
                            ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                            _tutorialWantSubstateWatcher?.Finish();
                        });
                });
        }

        void TutorialBarbariansIncoming_Exit()
        {
            Log.Trace($"TutorialBarbariansIncoming_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Points the player at the barracks under construction. With a finished barracks it
        /// advances at once. With an unfinished one it opens the editor on the first unfinished
        /// building and advances. With no barracks yet, it waits until some building is unfinished
        /// and then does the same.
        /// </summary>
        void TutorialPromptRuneFinish_Enter()
        {
            Log.Trace($"TutorialPromptRuneFinish_Enter", "BaseView State Machine");

            // FirstOrDefault on the key/value pairs returns a default pair when nothing matches;
            // its Value is then null, which the check below relies on.
            ParcelBuilding buildingBarracks = _baseProvider.LoadedBase.ParcelBuildings.FirstOrDefault(pb =>
                pb.Value.ParcelBuildingType ==
                ParcelBuildingTypeEnum.Barrack).Value;
            if (buildingBarracks != null)
            {
                if (buildingBarracks.IsDoneBuilding)
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                }
                else
                {
                    // The first unfinished building in enumeration order is edited, whatever its
                    // type.
                    Vector2 gridPosition = _baseProvider.LoadedBase.ParcelBuildings
                        .Where(pb => !pb.Value.IsDoneBuilding)
                        .FirstOrDefault().Value.GridPos;
                    editingBase.EditBuilding((GridPosition) gridPosition);
                    _editBuildingViewModel.SetButtons(ParcelBuildingTypeEnum.Barrack, false, false, false, false, true);
                    _mainUIViewModel.SetActiveViews(_editBuildingViewModel);

                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                }
            }
            else
            {
                // barracks could be building already
                RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
                gotoTutorialDynamicStatePromiseTimer
                    .WaitUntil(timeData => _baseProvider.LoadedBase.ParcelBuildings.Any(
                        pb =>
                            !pb.Value.IsDoneBuilding))
                    .Then(() =>
                    {
                        gotoTutorialDynamicStatePromiseTimer.Stop();
                    })
                    .Done(() =>
                    {
                        Vector2 gridPosition = _baseProvider.LoadedBase.ParcelBuildings
                            .Where(pb => !pb.Value.IsDoneBuilding)
                            .FirstOrDefault().Value.GridPos;
                        editingBase.EditBuilding((GridPosition) gridPosition);
                        _editBuildingViewModel.SetButtons(ParcelBuildingTypeEnum.Barrack, false, false, false, false,
                            true);
                        _mainUIViewModel.SetActiveViews(_editBuildingViewModel);

                        ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                        _tutorialWantSubstateWatcher?.Finish();
                    });
            }
        }

        /// <summary>
        /// Advances to TutorialDynamic at once if there is no barracks or it is already finished.
        /// Otherwise it polls until the barracks finishes.
        /// </summary>
        void TutorialWaitForRuneCompletion_Enter()
        {
            Log.Trace($"TutorialWaitForRuneCompletion_Enter", "BaseView State Machine");
            ParcelBuilding buildingBarracks = _baseProvider.LoadedBase.ParcelBuildings.Where(pb =>
                pb.Value.ParcelBuildingType ==
                ParcelBuildingTypeEnum.Barrack).FirstOrDefault().Value;
            if (buildingBarracks == null)
            {
                Log.Trace($"Unable to locate barracks among parcelBuildings",
                    "TutorialWaitForRuneCompletion_Enter");
                ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                _tutorialWantSubstateWatcher?.Finish();
            }
            else if (buildingBarracks != null && buildingBarracks.IsDoneBuilding)
            {
                ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                _tutorialWantSubstateWatcher?.Finish();
            }
            else if (buildingBarracks != null && !buildingBarracks.IsDoneBuilding)
            {
                RSG.IPromiseTimer promiseTimer = new RSG.PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => buildingBarracks.IsDoneBuilding).Then(() =>
                    {
                        promiseTimer.Stop();
                    })
                    .Done(() =>
                    {
                        // The barracks may finish after the player has left this state; editing is
                        // ended and the tutorial advanced only if still in this state.
                        if (ChangeGameStateSignal.CurrentState ==
                            BaseViewState.TutorialWaitForRuneCompletion)
                        {
                            editingBase.EndEditing();
                            ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                            _tutorialWantSubstateWatcher?.Finish();
                        }
                    });
            }
        }

        /// <summary>
        /// After leaving, it waits for at least one update and for the machine to be in
        /// PlayerBaseView, then moves to TutorialDynamic. Exiting to any other state leaves the
        /// wait running until PlayerBaseView is reached.
        /// </summary>
        void TutorialWaitForRuneCompletion_Exit()
        {
            Log.Trace($"TutorialWaitForRuneCompletion_Exit", "BaseView State Machine");

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => (timeData.elapsedUpdates >= 1) &&
                                       (ChangeGameStateSignal.CurrentState == BaseViewState.PlayerBaseView))
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Replaces the player's base viewer with a newly created one for the scripted enemy base.
        /// It then loads the viewer, tutorial troops, scout info and the platform in sequence. Each
        /// loading step fills one third of the "TutorialBarbarianRetaliationScout_Enter" loading
        /// bar.
        /// </summary>
        void TutorialBarbarianRetaliationScout_Enter()
        {
            _loadingScreenService.Create("TutorialBarbarianRetaliationScout_Enter");
            Log.Trace($"TutorialBarbarianRetaliationScout_Enter", "BaseView State Machine");

            baseViewer.Deinitialize();

            IBaseViewer tutorialBaseViewer =
                _baseViewerCreator.Create();

            tutorialBaseViewer.Initialize()
                .Progress((initializeProgress) =>
                {
                    // The first third: for example, viewer progress 0.6 shows as 0.2.
                    _loadingScreenService.ReportProgress("TutorialBarbarianRetaliationScout_Enter",
                        (initializeProgress / 3));
                })
                .Then(() => _tutorialBattleInfoProvider.GetReadyTroops())
                .Progress((readyTroopsProgress) =>
                {
                    // The second third: for example, progress 0.5 shows as 1/3 + 1/6 = 0.5.
                    _loadingScreenService.ReportProgress("TutorialBarbarianRetaliationScout_Enter",
                        ((1f / 3f) + (readyTroopsProgress / 3)));
                })
                .Then((troops) => _tutorialBattleInfoProvider.SetupScoutInfo())
                .Then(() => _baseViewPlatform.SetupPlatform(BuildingSkinEnum.Default))
                .Progress((scoutInfoProgress) =>
                {
                    // The last third is capped at 0.95; for example, 0.9 would give about 0.967
                    // and shows as 0.95. Only the Done handler reports 1.
                    _loadingScreenService.ReportProgress("TutorialBarbarianRetaliationScout_Enter",
                        Mathf.Clamp(((2f / 3f) + (scoutInfoProgress / 3)), 0f, 0.95f));
                })
                .Done(() =>
                    {
                        baseViewCamera.SetZoom(50f);

                        _enemyBaseViewModel.FadeColor = new Color(0, 0, 0, 0);

                        // The tutorial enemy view starts from the regular enemy view's current
                        // values, including the transparent fade colour set just above.
                        _tutorialEnemyBaseViewModel.AvailableGold = _enemyBaseViewModel.AvailableGold;
                        _tutorialEnemyBaseViewModel.AvailableWood = _enemyBaseViewModel.AvailableWood;
                        _tutorialEnemyBaseViewModel.EnemyUsername = _enemyBaseViewModel.EnemyUsername;
                        _tutorialEnemyBaseViewModel.FadeColor = _enemyBaseViewModel.FadeColor;
                        _tutorialEnemyBaseViewModel.HasResearchedStone = _enemyBaseViewModel.HasResearchedStone;
                        _tutorialEnemyBaseViewModel.PreparedTroops = _enemyBaseViewModel.PreparedTroops;
                        _tutorialEnemyBaseViewModel.AvailableResources = _enemyBaseViewModel.AvailableResources;
                        _tutorialEnemyBaseViewModel.StoneAmount = _enemyBaseViewModel.StoneAmount;
                        _tutorialEnemyBaseViewModel.StonePercent = _enemyBaseViewModel.StonePercent;
                        _tutorialEnemyBaseViewModel.TroopsReadyText = _enemyBaseViewModel.TroopsReadyText;
                        _tutorialEnemyBaseViewModel.WonResources = _enemyBaseViewModel.WonResources;
                        _tutorialEnemyBaseViewModel.WoodAmount = _enemyBaseViewModel.WoodAmount;
                        _tutorialEnemyBaseViewModel.WoodPercent = _enemyBaseViewModel.WoodPercent;

                        _mainUIViewModel.SetActiveViews
                        (
                            _tutorialEnemyBaseViewModel
                        );

                        ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                        _tutorialWantSubstateWatcher?.Finish();
                        _loadingScreenService.ReportProgress("TutorialBarbarianRetaliationScout_Enter", 1f);
                    },
                    (ex) =>
                    {
                        // On failure the error is logged and the loading bar completed, with no
                        // state change.
                        Log.Exception(ex.Message,
                            $"utorialBarbarianRetaliationScout_Enter - baseviewer failed intialization");
                        _loadingScreenService.ReportProgress("TutorialBarbarianRetaliationScout_Enter", 1f);
                    }
                );
        }

        void TutorialBarbarianRetaliationScout_Exit()
        {
            Log.Trace($"TutorialBarbarianRetaliationScout_Exit", "BaseView State Machine");
        }

        /// <summary>
        /// Coroutine version of Battle_Enter for the scripted counter-attack. It always shows the
        /// battle UI and uses the tutorial attack handler. On failure it returns to the previous
        /// state and shows the same localized alert.
        /// </summary>
        IEnumerator TutorialBarbarianRetaliationBattle_Enter()
        {
            Log.Trace($"TutorialBarbarianRetaliationBattle_Enter", "BaseView State Machine");

            _mainUIViewModel.SetActiveViews
            (
                _battleViewModel
            );

            _soundProvider.SoundsMusic.Done(soundsMusic =>
            {
                var song = soundsMusic.BattleMusic[
                    UnityEngine.Random.Range(0, soundsMusic.BattleMusic.Length)];
                _soundService.SetMusic(song, 0);
            });

            bool hasFinished = false;
            bool hasError = false;
            SimpleBattle newBattle = new SimpleBattle(120f);
            _tutorialAttackBattleHandler.Initialize(newBattle).Done(
                () =>
                {
                    hasFinished = true;
                },
                (ex) =>
                {
                    hasError = true;
                    hasFinished = true;
                }
            );

            while (!hasFinished)
            {
                // Waits one frame between checks of the flags set by the initialization callbacks.
                yield return null;
            }

            if (hasError)
            {
                baseViewStateMachine.ChangeState(baseViewStateMachine.LastState,
                    StateTransition.Safe);

                Promise<string>.All(
                    _textProvider.GetText("Battle_Enter.Fail.Title"),
                    _textProvider.GetText("Battle_Enter.Fail.Message")
                ).Done(texts =>
                {
                    var textArray = texts.ToArray();
                    _dialogService.DisplayAlert(textArray[0], textArray[1], false);
                });
            }
        }

        /// <summary>
        /// Switches back to the main music and moves to TutorialDynamic one update later.
        /// </summary>
        void TutorialBarbarianRetaliationBattle_Exit()
        {
            _soundProvider.SoundsMusic.Done(soundsMusic => { _soundService.SetMusic(soundsMusic.MainMusic, 0); });

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Shows only the victory screen and calls Revert on the viewer creator that built the
        /// scripted base in TutorialBarbarianRetaliationScout_Enter.
        /// </summary>
        void TutorialBattleVictory_Enter()
        {
            Log.Trace($"TutorialBattleVictory_Enter", "BaseView State Machine");

            _mainUIViewModel.SetActiveViews
            (
                _victoryViewModel
            );
            
            _baseViewerCreator.Revert();
        }

        /// <summary>
        /// Resets the victory and battle views, then moves to TutorialDynamic one update later.
        /// </summary>
        void TutorialBattleVictory_Exit()
        {
            Log.Trace($"TutorialBattleVictory_Exit", "BaseView State Machine");
            _victoryViewModel.ResetView();
            _battleViewModel.ResetView();

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Shows the edit UI with resource bars; unlike EditingBase_Enter, it does not select or
        /// end any editing.
        /// </summary>
        void TutorialEditingBase_Enter()
        {
            Log.Trace($"TutorialEditingBase_Enter", "BaseView State Machine");
            _mainUIViewModel.SetActiveViews
            (
                _editBuildingViewModel,
                _resourceBarsViewModel
            );
        }

        /// <summary>
        /// Lets the camera move again and moves to TutorialDynamic one update later.
        /// </summary>
        void TutorialEditingBase_Exit()
        {
            Log.Trace($"TutorialEditingBase_Exit", "BaseView State Machine");
            baseViewCamera.CanMove = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Swaps the routing to ChangeStateWithTutorialLimits, like TutorialStandby_Enter. If a
        /// barracks already exists, the expected next state is fired at once; it equals the stage's
        /// expected value, so the filter just installed accepts it.
        /// </summary>
        void TutorialBuildBarracksStandby_Enter()
        {
            Log.Trace($"TutorialBuildBarracksStandby_Enter", "BaseView State Machine");
            try
            {
                baseViewStateSignal -= baseViewStateMachine.ChangeState;
            }
            catch
            {
            }

            try
            {
                baseViewStateSignal += ChangeStateWithTutorialLimits;
            }
            catch
            {
            }

            ParcelBuilding buildingBarracks = _baseProvider.LoadedBase.ParcelBuildings.Where(pbkvp =>
                pbkvp.Value.ParcelBuildingType ==
                ParcelBuildingTypeEnum.Barrack).FirstOrDefault().Value;
            if (buildingBarracks != null)
            {
                ChangeGameStateSignal.Fire(
                    (BaseViewState) _tutorialService.CurrentStage.ExpectedNextLocalState);
            }
        }

        /// <summary>
        /// Restores normal routing and clears the four button alert icons, then returns to
        /// TutorialBlank one update later.
        /// </summary>
        void TutorialBuildBarracksStandby_Exit()
        {
            Log.Trace($"TutorialBuildBarracksStandBy_Exit", "BaseView State Machine");
            try
            {
                baseViewStateSignal -= ChangeStateWithTutorialLimits;
            }
            catch
            {
            }

            try
            {
                baseViewStateSignal += baseViewStateMachine.ChangeState;
            }
            catch
            {
            }

            _worldButtonViewModel.AlertIconActive = false;
            _buildButtonViewModel.AlertIconActive = false;
            _outpostsButtonViewModel.AlertIconActive = false;
            _barracksButtonViewModel.AlertIconActive = false;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialBlank);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        /// <summary>
        /// Skips ahead to TutorialDynamic when a barracks already exists; otherwise it shows the
        /// edit UI for placing one.
        /// </summary>
        void TutorialEditingBaseBarracks_Enter()
        {
            Log.Trace($"TutorialEditingBaseBarracks_Enter", "BaseView State Machine");
            ParcelBuilding buildingBarracks = _baseProvider.LoadedBase.ParcelBuildings.Where(pbkvp =>
                pbkvp.Value.ParcelBuildingType ==
                ParcelBuildingTypeEnum.Barrack).FirstOrDefault().Value;
            if (buildingBarracks != null)
            {
                ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
            }
            else
            {
                _mainUIViewModel.SetActiveViews
                (
                    _editBuildingViewModel,
                    _resourceBarsViewModel
                );
            }
        }

        /// <summary>
        /// Lets the camera move again and moves to TutorialDynamic one update later.
        /// </summary>
        void TutorialEditingBaseBarracks_Exit()
        {
            Log.Trace($"TutorialEditingBaseBarracks_Exit", "BaseView State Machine");
            baseViewCamera.CanMove = true;

            RSG.IPromiseTimer gotoTutorialDynamicStatePromiseTimer = new RSG.PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer
                .WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() =>
                {
                    gotoTutorialDynamicStatePromiseTimer.Stop();
                })
                .Done(() =>
                {
                    ChangeGameStateSignal.Fire(BaseViewState.TutorialDynamic);
                    _tutorialWantSubstateWatcher?.Finish();
                });
        }

        #endregion

        /// <summary>
        /// Appends a view to the current active views without removing any; for example, [A, B]
        /// becomes [A, B, X]. Duplicates are not checked.
        /// </summary>
        private void StackOnViews(ViewModel viewModel)
        {
            var copyArray = new ViewModel[_mainUIViewModel.ActiveViews.Length + 1];
            _mainUIViewModel.ActiveViews.CopyTo(copyArray, 0);
            copyArray[copyArray.Length - 1] = viewModel;

            _mainUIViewModel.SetActiveViews(copyArray);
        }

        /// <summary>
        /// Bound in Init_Enter and unbound in None_Enter, so these buttons only change state while
        /// a base is loaded.
        /// </summary>
        private void BindPlayerViewModelEvents()
        {
            _outpostUpgradeViewModel.ExitEvent += OnUpgradeOutpostExitPressed;
            _resourceBarsViewModel.OnRuneIconPressedAction += OnRuneIconClicked;
            _outpostBuildMenuViewModel.OnExitButtonPressedEvent += OutpostBuildMenuViewModelOnExitButtonPressedEvent;
            _outpostBuildMenuViewModel.OnEntryInfoButtonPressed += OnOutpostEntryInfoPressed;
        }

        private void UnbindPlayerViewModelEvents()
        {
            _outpostUpgradeViewModel.ExitEvent -= OnUpgradeOutpostExitPressed;
            _resourceBarsViewModel.OnRuneIconPressedAction -= OnRuneIconClicked;
            _outpostBuildMenuViewModel.OnExitButtonPressedEvent -= OutpostBuildMenuViewModelOnExitButtonPressedEvent;
            _outpostBuildMenuViewModel.OnEntryInfoButtonPressed -= OnOutpostEntryInfoPressed;
        }

        /// <summary>
        /// Leaving the outpost build menu always goes back to the outpost list.
        /// </summary>
        private void OutpostBuildMenuViewModelOnExitButtonPressedEvent()
        {
            ChangeGameStateSignal.Fire(BaseViewState.Outposts);
        }

        /// <summary>
        /// The exit target depends on the flag set on entry: Outposts_Enter sets it to true, giving
        /// Outposts, and OutpostsBuildMenu_Enter sets it to false, giving OutpostsBuildMenu.
        /// </summary>
        private void OnUpgradeOutpostExitPressed()
        {
            if (_outpostUpgradeViewModel.IsUpgrading)
            {
                ChangeGameStateSignal.Fire(BaseViewState.Outposts);
            }
            else
            {
                ChangeGameStateSignal.Fire(BaseViewState.OutpostsBuildMenu);
            }
        }

        /// <summary>
        /// The rune icon on the resource bars opens the shop, which returns to this state when
        /// closed.
        /// </summary>
        private void OnRuneIconClicked()
        {
            ChangeGameStateSignal.Fire(BaseViewState.InAppPurchaseShop);
        }

        /// <summary>
        /// Any entry's info button opens OutpostInfo; the entry passed in is not read here.
        /// </summary>
        private void OnOutpostEntryInfoPressed(BuildingTypeEntry buildingTypeEntry)
        {
            ChangeGameStateSignal.Fire(BaseViewState.OutpostInfo);
        }
    }
}
