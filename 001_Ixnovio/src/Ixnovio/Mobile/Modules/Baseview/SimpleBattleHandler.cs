/*
 * Runs an attack on the loaded base in the base view. Initialize turns the base's building
 * controllers into battle buildings, asks the server to create a battle and then starts ticking.
 * Taps on grid nodes place attacking units, and FinishBattle sends the deployment log for
 * validation and shows the victory screen. Tick runs each frame on the main thread: it refreshes
 * the UI, creates views for queued defenders and hands each simulation step to a worker task, one
 * step at a time, gated by _canTickBattle. Views spawned for the battle are collected in
 * _unityObjectsToDestroy and removed by Deinitialize.
 */
using System;
using RSG;
using UnityEngine;
using System.Threading.Tasks;
using Ixnovio.Extensions;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Battle;
using Ixnovio.Grid;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Zenject calls Tick every frame through ITickable and calls Dispose when the container is
    /// torn down; disposing surrenders and finishes a battle that is still active.
    /// </summary>
    public class SimpleBattleHandler : IBattleHandler, ITickable, IDisposable
    {
        /// <summary>
        /// Holds one outline effect per building GameObject, created in SetupGrid. All of them fade
        /// out together on the first placement attempt, and Deinitialize empties the list.
        /// </summary>
        private readonly List<BattleOutlineEffect> _battleOutlineEffects = new List<BattleOutlineEffect>();

        /// <summary>
        /// Records every view object spawned for the battle (destructable components, outline
        /// effects, unit views, crosshairs) so that RemoveBattleAdditions can destroy them in one
        /// pass.
        /// </summary>
        private readonly List<UnityEngine.Object> _unityObjectsToDestroy = new List<UnityEngine.Object>();
        /// <summary>
        /// Maps each battle building to its scene object. UpdateDeadBuildings removes an entry once
        /// that building's destruction starts, so each dead building is animated only once.
        /// </summary>
        private readonly IDictionary<IBattleBuilding, GameObject> _buildingGameObjects = new Dictionary<IBattleBuilding, GameObject>();
        /// <summary>
        /// Maps simulation units to their views and is used to parent crosshairs onto a unit's
        /// target. Great Hall targets are not in this map and are found through the building
        /// controllers instead.
        /// </summary>
        private readonly IDictionary<IBattleEntry, GameObject> _battleUnitGameObjects = new Dictionary<IBattleEntry, GameObject>();
        /// <summary>
        /// Banner texts waiting to be shown, in the order the stars were earned; UITick shows the
        /// head of the list whenever the view model allows the next banner.
        /// </summary>
        private readonly List<string> _starBannerList = new List<string>();
        /// <summary>
        /// Defenders announced by the battle simulation, queued here so that their GameObjects are
        /// created in Tick rather than inside the simulation callback.
        /// </summary>
        private readonly List<IBattleUnit> _defendingUnitsToAdd = new List<IBattleUnit>();
        /// <summary>
        /// Deployment log sent to the server in FinishBattle. Each entry starts with DeployAt -1,
        /// and Tick stamps it with the battle time on a following frame.
        /// </summary>
        private readonly List<DeployedBattleUnit> _battleUnitDeployInfo = new List<DeployedBattleUnit>();
        private OnBaseNodeClicked _onBaseNodeClickedSignal;
        private BaseViewStateSignal _baseViewStateSignal;
        private BattleUnitFactory _battleUnitFactory;
        private BuildingDestructableFactory _buildingDestructableFactory;
        private BattleBuildingControllerFactory _battleBuildingControllerFactory;
        private BattleCrosshairEffect.Factory _battleCrosshairEffectFactory;
        private BattleOutlineEffect.Factory _battleOutlineEffectFactory;
        private IDialogService _dialogService;
        private IBaseProvider _baseProvider;
        private IBattleInfoProvider _battleInfoProvider;
        private IBaseViewer _baseView;
        private BaseViewCamera _baseViewCamera;
        private IArmyProvider _armyProvider;
        private IPlayerInventory _playerInventory;
        private IBuildingTypeProvider _buildingTypeProvider;
        private IApiClient _apiClient;
        private ITextProvider _textProvider;

        private BattleViewModel _battleViewModel;
        private VictoryViewModel _victoryViewModel;

        /// <summary>
        /// True from a successful battle creation until FinishBattle. It gates node clicks, unit
        /// placement, the completion check and force-quitting.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Set while a building's destruction animation runs; FinishBattle waits for it to become
        /// false before showing results.
        /// </summary>
        private bool _destructionInProgress;
        private IBattle _battle;
        private ICountLerpController _countLerpController;
        private TroopUnit _sentryUnitStats;
        /// <summary>
        /// Copy of ResourcesPlundered taken at the last loot refresh. Null forces a refresh, which
        /// Initialize uses so the first UITick fills every loot cell.
        /// </summary>
        private IDictionary<ItemTypeEnum, int> _curPlunderedResources;
        /// <summary>
        /// Server answer to battle creation, whose BattleId FinishBattle sends back. It is null
        /// while the creation request is pending.
        /// </summary>
        private BattleCreation _battleCreation;
        /// <summary>
        /// Works as a lock on the simulation step. It is cleared before a worker tick starts and
        /// set again when that tick ends, so steps never overlap, and the main thread skips UI and
        /// defender work while a step runs.
        /// </summary>
        private bool _canTickBattle;
        /// <summary>
        /// Exception thrown by the worker tick, held here until the next BattleTick logs it on the
        /// main thread.
        /// </summary>
        private Exception _battleTickException;
        /// <summary>
        /// True until the first placement attempt, while the building outlines are still showing.
        /// </summary>
        private bool _battleOutlineEffectStrobing = true;
        private ITime _time;

        [Inject]
        public SimpleBattleHandler(IBaseProvider baseProvider,
                                   IBaseViewer baseView,
                                   IDialogService dialogService,
                                   BaseViewCamera baseViewCamera,
                                   OnBaseNodeClicked onBaseNodeClicked,
                                   BaseViewStateSignal baseViewStateSignal,
                                   BattleUnitFactory battleUnitFactory,
                                   BuildingDestructableFactory buildingDestructableFactory,
                                   ICountLerpController countLerpController,
                                   IBattleInfoProvider battleInfoProvider,
                                   HealthBarViewModel.Factory healthBarViewModelFactory,
                                   IArmyProvider armyProvider,
                                   BattleBuildingControllerFactory battleBuildingControllerFactory,
                                   IPlayerInventory playerInventory,
                                   IBuildingTypeProvider buildingTypeProvider,
                                   IApiClient apiClient,
                                   BattleViewModel battleViewModel,
                                   VictoryViewModel victoryViewModel,
                                   BattleCrosshairEffect.Factory battleCrosshairEffectFactory,
                                   ITime time,
                                   BattleOutlineEffect.Factory battleOutlineEffectFactory,
                                   ITextProvider textProvider)
        {

            // Dependencies are stored for the handler's lifetime; nothing battle-specific happens
            // until Initialize.
            _baseProvider = baseProvider;
            _baseView = baseView;
            _dialogService = dialogService;
            _baseViewCamera = baseViewCamera;
            _onBaseNodeClickedSignal = onBaseNodeClicked;
            _battleUnitFactory = battleUnitFactory;
            _buildingDestructableFactory = buildingDestructableFactory;
            _battleViewModel = battleViewModel;
            _victoryViewModel = victoryViewModel;
            _baseViewStateSignal = baseViewStateSignal;
            _countLerpController = countLerpController;
            // Node taps reach OnBaseNodeClicked through this signal, which ignores them unless a
            // battle is active.
            _onBaseNodeClickedSignal += OnBaseNodeClicked;
            _battleInfoProvider = battleInfoProvider;

            _armyProvider = armyProvider;
            _battleBuildingControllerFactory = battleBuildingControllerFactory;
            _playerInventory = playerInventory;
            _buildingTypeProvider = buildingTypeProvider;
            _apiClient = apiClient;

            _battleCrosshairEffectFactory = battleCrosshairEffectFactory;
            _time = time;
            _battleOutlineEffectFactory = battleOutlineEffectFactory;
            _textProvider = textProvider;

            // If the application quits during a battle, TryForceQuitBattle surrenders the battle
            // and starts FinishBattle.
            UnityEngine.Application.quitting += TryForceQuitBattle;
        }

        /// <summary>
        /// Returns a promise that resolves once both the sentry stat lookup and the battle creation
        /// request have finished, or rejects with the creation error. Only a successful creation
        /// enables ticking, sets _isActive and hands the battle to the view model. A failed
        /// creation drops _battle and removes the grid additions.
        /// </summary>
        public IPromise Initialize(IBattle battle)
        {
            var initializePromise = new Promise();

            _battle = battle;
            // These simulation events feed the two main-thread queues: defenders spawned during
            // the battle and stars earned.
            _battle.OnDefendingUnitAddedEvent += AddDefendingUnit;
            _battle.OnStarEarnedEvent += AddToStarBannerList;
            // Clears the plunder snapshot so that the first UITick refreshes every loot cell.
            _curPlunderedResources = null;

            // Runs before the creation request, so outlines and destructable components exist even
            // if creation fails; the failure path's Deinitialize then destroys them.
            SetupGrid();
            _battleOutlineEffectStrobing = true;

            var troopCount = 0;
            if (_battleInfoProvider.CurrentTroops != null)
            {
                // Total number of troops for the battle, summed over troop types; for example, 5
                // of one type and 3 of another give 8. The total stays 0 when no troop map is set.
                troopCount = _battleInfoProvider.CurrentTroops.Sum(troopEntry => troopEntry.Value);
            }

            IDictionary<ItemTypeEnum, int> availableResources = new Dictionary<ItemTypeEnum, int>();
            if (_battleInfoProvider.AvailableResources != null)
            {
                // Resources the defender can lose, keyed by item type; the dictionary is empty
                // when the provider has none.
                availableResources = _battleInfoProvider.AvailableResources.ToDictionary(r => r.ResourceType, r => r.ResourceValue);
            }

            bool sentryUnitStatSetup = false;
            // Level 1 sentry stats are used for the defenders that sentry posts spawn. A failure
            // is only logged and still marks this step done, so it does not hold up Initialize.
            // GetBattleBuildings falls back to built-in stats when none are available.
            _armyProvider.GetTroopStat(TroopTypeEnum.SentryUnit, 1).Done(sentryUnitStats =>
            {
                _sentryUnitStats = sentryUnitStats;
                sentryUnitStatSetup = true;
            }, ex =>
            {
                Log.Trace("Failed to get sentry unit stats! Reason: " + ex.Message, "BaseView SimpleBattleHandler");
                sentryUnitStatSetup = true;
            });

            // Reset for each battle: the deployment log starts empty, and there is no battle id
            // until the server answers.
            _battleUnitDeployInfo.Clear();
            _battleCreation = null;
            bool battleCreationRequestFinished = false;

            // Request parameters come from the loaded base. When no base info is loaded, the tile
            // and parcel fall back to "1" and the building id stays empty.
            string baseId = string.Empty;
            string tileX = "1";
            string tileY = "1";
            string parcelId = "1";
            if (_baseProvider.LoadedBaseInfo != null)
            {
                baseId = _baseProvider.LoadedBaseInfo.BaseID;
                tileX = _baseProvider.LoadedBaseInfo.TileX.ToString();
                tileY = _baseProvider.LoadedBaseInfo.TileY.ToString();
                parcelId = _baseProvider.LoadedBaseInfo.ParcelID.ToString();
            }

            TileBuildingProtoRequest tileBuildingProtoRequest = new TileBuildingProtoRequest
            {
                BuildingId = baseId,
            };

            // The server's creation response carries building buffs, which GetBattleBuildings
            // applies while turning the base's controllers into simulation buildings. Only after
            // that are the battle initialized, ticking allowed and _isActive set.
            _apiClient.Battle.Tile.Parcel.Post(tileX, tileY, parcelId, tileBuildingProtoRequest).Done(battleCreation =>
            {
                IEnumerable<IBattleBuilding> battleBuildings = GetBattleBuildings(battleCreation.BuildingBuffs);

                // The defender list starts empty; defenders spawned during the battle arrive
                // through OnDefendingUnitAddedEvent.
                _battle.Initialize(availableResources,
                    troopCount,
                    new List<IBattleUnit>(),
                    battleBuildings
                    );

                // Both counters start at the building count without the Great Hall; for example,
                // 12 buildings including one Great Hall show 11 of 11.
                _battleViewModel.CurrentBuildings = _battleViewModel.TotalBuildings = battleBuildings.Count(building => building.BuildingType != BattleBuildingTargetType.GreatHall);
                _battleViewModel.Battle = _battle;

                _canTickBattle = true;
                _isActive = true;
                _battleCreation = battleCreation;
                battleCreationRequestFinished = true;
            }, ex =>
            {
                // On failure the battle reference is dropped so that UITick and BattleTick do
                // nothing. The grid additions are then destroyed, and a placeholder creation
                // record is stored in place of null.
                _battle = null;
                Log.Exception(ex.Message, "SimpleBattleHandler.Initialize() - Battle Creation Failed");

                Deinitialize();
                _battleCreation = new BattleCreation { BattleId = "BattleCreationFailed" };
                battleCreationRequestFinished = true;

                initializePromise.Reject(ex);
            });

            // Polls every frame until both requests are done or the init promise has already
            // settled, then stops the timer. Resolving only while the promise is still pending
            // keeps a rejected init promise from being settled a second time.
            var promiseTimer = PromiseTimerExtensions.Run(new PromiseTimer());

            // Grab troop stats and post an attack request to get battle creation and battle stats
            promiseTimer.WaitUntil(timeData => (sentryUnitStatSetup && battleCreationRequestFinished) || initializePromise.CurState != PromiseState.Pending).Then(() =>
            {
                PromiseTimerExtensions.Stop(promiseTimer);
            }).Done(() =>
            {
                if (initializePromise.CurState == PromiseState.Pending)
                {
                    initializePromise.Resolve();
                }
            });

            return initializePromise;
        }

        /// <summary>
        /// Stops simulation ticks and schedules destruction of every tracked view object; _battle
        /// and _isActive are left unchanged.
        /// </summary>
        public IPromise Deinitialize()
        {
            _canTickBattle = false;
            RemoveBattleAdditions();
            return Promise.Resolved();
        }

        /// <summary>
        /// Handles a tap on a grid node during an active battle. A valid position spawns the
        /// selected troop and adds an entry to the deployment log, and an invalid one shows a
        /// message. In both cases the building outlines fade out on the first tap.
        /// </summary>
        public void PlaceUnit(Vector2 gridPos)
        {
            if (!_isActive)
                return;

            // The tapped node and its neighbours that lie inside the grid must all be usable; see
            // CanPlaceUnitOnGridPos.
            if (CanPlaceUnitOnGridPos((GridPosition)gridPos))
            {
                if (_battleOutlineEffectStrobing)
                {
                    _battleOutlineEffectStrobing = false;
                    foreach (BattleOutlineEffect battleOutlineEffect in _battleOutlineEffects)
                    {
                        battleOutlineEffect.FadeOut();
                    }
                }

                // Placement is blocked until the unit has been created, so a second tap cannot
                // start another placement while the card and stat requests are still pending. If
                // either request fails, this flag is set back to true.
                _battleInfoProvider.CanPlaceTroop = false;

                CreateAttackingUnit((GridPosition)gridPos).Done(attackUnit =>
                {
                    try
                    {
                        // A failure in the provider's bookkeeping is only logged, so placement is
                        // still re-enabled below.
                        _battleInfoProvider.TroopPlaced();
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.Message);
                    }
                    _battleInfoProvider.CanPlaceTroop = true;
                }, ex =>
                {
                    Debug.Log(ex.Message);
                    _battleInfoProvider.CanPlaceTroop = true;
                });
                // The lot id is the node's id in a square grid whose side is the tile grid's first
                // dimension. The log entry is added right after unit creation is started, and Tick
                // fills in DeployAt.
                int size = _battle.TileGrid.grid.GetLength(0);
                _battleUnitDeployInfo.Add(new DeployedBattleUnit
                {
                    DeployAt = -1f,
                    LotPlacement = (uint)((GridPosition)gridPos).GridPosID(size, size),
                    UnitType = (uint)_battleInfoProvider.SelectedTroop
                });
            }
            else
            {
                // Outlines also fade on an invalid tap, and clearing the strobing flag keeps later
                // taps from fading them again.
                _dialogService.ShowText("You cannot place troops here!", 1.3f, Color.red);
                _battleOutlineEffectStrobing = false;
                foreach (BattleOutlineEffect battleOutlineEffect in _battleOutlineEffects)
                {
                    battleOutlineEffect.FadeOut();
                }
            }
        }

        /// <summary>
        /// Ends the battle. It stops placement, sends the deployment log (and the surrender time,
        /// if any) for validation and waits for on-screen animations to finish. It then switches to
        /// the victory state and fills in the results three seconds later. If validation fails, the
        /// same sequence uses the local battle's outcome and plundered resources.
        /// </summary>
        public IPromise FinishBattle()
        {
            // Cleared first so that neither BattleTick's completion branch nor TryForceQuitBattle
            // calls this method again.
            _isActive = false;

            Promise finishBattlePromise = new Promise();

            var promiseTimer = new PromiseTimer();
            PromiseTimerRunner.Run(promiseTimer);

            BattleValidation battleValidation = null;

            var battleValidateProtoRequest = new BattleValidateProtoRequest
            {
                DeployedBattleUnits = _battleUnitDeployInfo
            };

            // The surrender time comes from the simulation clock, the same clock used to stamp the
            // deployments' DeployAt values.
            if (_battle.HasSurrendered)
            {
                battleValidateProtoRequest.SurrenderAt = _battle.CurBattleTime;
            }

            _apiClient.Battle.Put(_battleCreation.BattleId, battleValidateProtoRequest).Then(battleValidationResponse =>
            {
                // On this path the victory screen shows the server's outcome and resources gained,
                // and barrack units are reset from the response right away.
                battleValidation = battleValidationResponse;
                _armyProvider.ReSetupAvailableBarrackUnits(battleValidationResponse.AvailableBarrackUnits);

                // Waits for three conditions together: no destruction animation running, a 3
                // second pause when the battle reached an outcome (0 seconds otherwise), and every
                // earned star finished moving.
                return Promise.All(promiseTimer.WaitUntil(timeData => !_destructionInProgress),
                    promiseTimer.WaitFor(_battle.BattleOutcome != BattleOutcome.Unknown ? 3 : 0),
                    promiseTimer.WaitUntil(timeData => _battleViewModel.StarsToFinishMoving == 0));

            }).Done(() =>
            {
                Deinitialize();
                // Stars are lit only when the local battle has an outcome, but which ones come
                // from the server's outcome: OneStarVictory lights the first star, TwoStarVictory
                // the first two, and ThreeStarVictory all three.
                if (_battle.BattleOutcome != BattleOutcome.Unknown)
                {
                    // Animate stars
                    _battleViewModel.FirstStarIsLit = battleValidation.BattleOutcome == BattleOutcome.OneStarVictory
                                                      || battleValidation.BattleOutcome == BattleOutcome.TwoStarVictory
                                                      || battleValidation.BattleOutcome == BattleOutcome.ThreeStarVictory;
                    _battleViewModel.SecondStarIsLit = battleValidation.BattleOutcome == BattleOutcome.TwoStarVictory
                                                       || battleValidation.BattleOutcome == BattleOutcome.ThreeStarVictory;
                    _battleViewModel.ThirdStarIsLit = battleValidation.BattleOutcome == BattleOutcome.ThreeStarVictory;

                    _victoryViewModel.FirstStarIsLit = _battleViewModel.FirstStarIsLit;
                    _victoryViewModel.SecondStarIsLit = _battleViewModel.SecondStarIsLit;
                    _victoryViewModel.ThirdStarIsLit = _battleViewModel.ThirdStarIsLit;
                }

                // Switches the view to the victory state now; the results follow after another 3
                // seconds, and the timer is stopped after that.
                _baseViewStateSignal.Fire(BaseViewState.Victory);
                _victoryViewModel.SetVictoryStatus(battleValidation.BattleOutcome);

                promiseTimer.WaitFor(3f).Then(() =>
                {
                    _victoryViewModel.Populate(battleValidation.BattleOutcome, battleValidation.ResourcesGained.ToDictionary(r => r.ResourceType, r => r.ResourceValue));
                    PromiseTimerRunner.Stop(promiseTimer);
                });

                // Available and recruiting barrack units are applied from the validation response
                // once the animations have finished.
                _armyProvider.ReSetupAvailableBarrackUnits(battleValidation.AvailableBarrackUnits);
                _armyProvider.ReSetupRecruitingBarrackUnits(battleValidation.TrainingBarrackUnits);

                finishBattlePromise.Resolve();
            }, ex =>
            {
                // When validation fails, the same sequence runs with a fixed 3 second wait and the
                // simulation's own results.
                Log.Exception(ex.Message, "SimpleBattleHanlder.FinishBattle() - BattleValidation");

                Promise.All(promiseTimer.WaitUntil(timeData => !_destructionInProgress),
                    promiseTimer.WaitFor(3f),
                    promiseTimer.WaitUntil(timeData => _battleViewModel.StarsToFinishMoving == 0)).Done(() =>
                {
                    Deinitialize();
                    if (_battle.BattleOutcome != BattleOutcome.Unknown)
                    {
                        // Animate stars
                        _battleViewModel.FirstStarIsLit = _battle.BattleOutcome == BattleOutcome.OneStarVictory
                                                          || _battle.BattleOutcome == BattleOutcome.TwoStarVictory
                                                          || _battle.BattleOutcome == BattleOutcome.ThreeStarVictory;
                        _battleViewModel.SecondStarIsLit = _battle.BattleOutcome == BattleOutcome.TwoStarVictory
                                                           || _battle.BattleOutcome == BattleOutcome.ThreeStarVictory;
                        _battleViewModel.ThirdStarIsLit = _battle.BattleOutcome == BattleOutcome.ThreeStarVictory;

                        _victoryViewModel.FirstStarIsLit = _battleViewModel.FirstStarIsLit;
                        _victoryViewModel.SecondStarIsLit = _battleViewModel.SecondStarIsLit;
                        _victoryViewModel.ThirdStarIsLit = _battleViewModel.ThirdStarIsLit;
                    }

                    _baseViewStateSignal.Fire(BaseViewState.Victory);
                    _victoryViewModel.SetVictoryStatus(_battle.BattleOutcome);

                    promiseTimer.WaitFor(3f).Then(() =>
                    {
                        // Uses the simulation's plundered totals in place of the server's
                        // resources gained.
                        _victoryViewModel.Populate(_battle.BattleOutcome, _battle.ResourcesPlundered);
                        PromiseTimerRunner.Stop(promiseTimer);
                    });

                    finishBattlePromise.Resolve();
                });
            });

            return finishBattlePromise;
        }

        /// <summary>
        /// Per-frame driver. UI refresh and defender creation run only while no simulation step is
        /// in flight. The simulation step, the completion check and deploy-time stamping are
        /// attempted every frame. Each part has its own try/catch so that one failure does not stop
        /// the others.
        /// </summary>
        public void Tick()
        {
            // Tick Details
            if (_canTickBattle)
            {
                try
                {
                    UITick();
                }
                catch (Exception ex)
                {
                    Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - UITick() Issue");
                }

                try
                {
                    if (_defendingUnitsToAdd.Count > 0)
                    {
                        // A set, so a sentry post that spawned several defenders in one batch is
                        // started only once.
                        var battleBuildingControllersToStart = new HashSet<SentryPostBuildingController>();

                        foreach (IBattleUnit defendingUnit in _defendingUnitsToAdd)
                        {
                            CreateDefendingUnit(defendingUnit);

                            // detect if the defenderUnit was created by a sentry post
                            IBaseBuildingController buildingController;
                            // The defender's spawn position is looked up as a building position;
                            // if a sentry post is there, that post's fire is started.
                            if (_baseView.TryGetBaseBuildingController(defendingUnit.GridPosition, out buildingController))
                            {
                                var sentryPostBuildingController = buildingController as SentryPostBuildingController;
                                if (sentryPostBuildingController != null)
                                {
                                    battleBuildingControllersToStart.Add(sentryPostBuildingController);
                                }
                            }
                        }

                        foreach (SentryPostBuildingController battleBuildingController in battleBuildingControllersToStart)
                        {
                            battleBuildingController.StartFire();
                        }

                        // Cleared after the batch so that each queued defender gets exactly one
                        // view.
                        _defendingUnitsToAdd.Clear();
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - Adding defending units failed!");
                }
            }

            try
            {
                BattleTick();
            }
            catch (Exception ex)
            {
                Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - BattleTick() Issue");
            }

            // Store deploy Time info
            try
            {
                // Entries with a negative DeployAt were logged since the last stamping and get the
                // battle time of this frame, so each deployment is stamped once, at most a frame
                // after the tap.
                foreach (DeployedBattleUnit battleDeployInfo in _battleUnitDeployInfo)
                {
                    if (battleDeployInfo.DeployAt < 0f)
                        battleDeployInfo.DeployAt = _battle.CurBattleTime;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - Failed to set deployed units DeployAt time");
            }
        }

        /// <summary>
        /// Returns a unit's view, or for a building target such as the Great Hall the building's
        /// object at that grid position; returns null when neither is found.
        /// </summary>
        public GameObject GetBattleEntryGameObject(IBattleEntry battleUnit)
        {
            if (_battleUnitGameObjects.ContainsKey(battleUnit))
            {
                return _battleUnitGameObjects[battleUnit];
            }

            // because the Great Hall is a building, and not a unit,
            // check if the "battleUnit" is the Great Hall
            IBaseBuildingController baseBuildingController;
            if (_baseView.TryGetBaseBuildingController(battleUnit.GridPosition, out baseBuildingController))
            {
                return baseBuildingController.GameObject;
            }

            return null;
        }

        public void Dispose()
        {
            TryForceQuitBattle();
        }

        /// <summary>
        /// Called on dispose and on application quit. An active battle is surrendered, so
        /// FinishBattle sends a surrender time with the deployment log.
        /// </summary>
        private void TryForceQuitBattle()
        {
            if (_isActive)
            {
                _battle.Surrender();
                FinishBattle();
            }
        }

        /// <summary>
        /// Main-thread UI refresh. It shows at most one pending star banner per frame, and it
        /// updates the loot cells only when the plundered totals differ from the last snapshot.
        /// </summary>
        private void UITick()
        {
            if (_battle != null)
            {
                if (_battleViewModel.CanShowNextBanner && _starBannerList.Any())
                {
                    // Takes the oldest banner first. CanShowNextBanner is cleared, so the next
                    // banner waits until the flag is set again.
                    _battleViewModel.StarBannerText = _starBannerList[0];
                    _battleViewModel.CanShowNextBanner = false;
                    _starBannerList.RemoveAt(0);
                }

                // Compares each plundered total with the snapshot by key; a null snapshot or any
                // difference triggers a full refresh.
                if (_curPlunderedResources == null || _battle.ResourcesPlundered.Any(rp => _curPlunderedResources[rp.Key] != rp.Value))
                {
                    foreach (ResourceCellViewModel availableResource in _battleViewModel.LootAvailable)
                    {
                        // Matched by resource type against the defender's starting resources.
                        // Cells with no starting amount, or with nothing plundered yet, keep their
                        // current quantity.
                        var resource = _battleInfoProvider.AvailableResources.FirstOrDefault(r => availableResource.ResourceType.Equals(r.ResourceType));
                        if (resource != null)
                        {
                            int plundered;
                            if (_battle.ResourcesPlundered.TryGetValue(availableResource.ResourceType, out plundered))
                            {
                                // Remaining loot is the starting amount minus the amount
                                // plundered; for example, 1000 gold with 250 plundered shows 750.
                                availableResource.SetQuantity(resource.ResourceValue - plundered);
                            }
                        }
                    }

                    foreach (GainedResourceBarViewModel gainedResourceBarViewModel in _battleViewModel.LootGained)
                    {
                        int plundered;
                        if (_battle.ResourcesPlundered.TryGetValue(gainedResourceBarViewModel.ResourceType, out plundered))
                        {
                            // Gained bars show the plundered total directly.
                            gainedResourceBarViewModel.SetQuantity(plundered);
                        }
                    }

                    // A copy, so that later changes to the battle's dictionary show up as
                    // differences on the next comparison.
                    _curPlunderedResources = _battle.ResourcesPlundered.ToDictionary(rp => rp.Key, rp => rp.Value);
                }
            }
        }

        /// <summary>
        /// Starts at most one simulation step at a time on a worker task. Once the battle is no
        /// longer in progress and no step is running, it finishes the battle.
        /// </summary>
        private void BattleTick()
        {
            // Exceptions from the worker are reported here on the main thread, and ticking is
            // re-enabled.
            if (_battleTickException != null)
            {
                Log.Exception(_battleTickException.Message, "Battle.Tick() Issue!");
                _battleTickException = null;
                _canTickBattle = true;
            }

            if (_battle != null)
            {
                // Tick Battle
                if (_isActive && _battle.BattleState == BattleState.InProgress && _canTickBattle)
                {
                    try
                    {
                        // Time and dead buildings are read before the next step is started, at a
                        // point where no worker step is changing the battle.
                        UpdateBattleTime();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "BattleTick() - UpdateBattleTime() Issue!");
                    }

                    try
                    {
                        UpdateDeadBuildings();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "BattleTick() - UpdateDeadBuildings() Issue!");
                    }

                    _canTickBattle = false;

                    // Delta time is read on the main thread and captured, because the step itself
                    // runs later on a worker.
                    float curDeltaTime = _time.DeltaTime;
                    Task.Run(() =>
                    {
                        try
                        {
                            _battle.Tick(curDeltaTime);
                        }
                        catch (Exception ex)
                        {
                            // The exception is kept for the main thread to log; the finally block
                            // re-enables ticking whether or not the step threw.
                            _battleTickException = ex;
                        }
                        finally
                        {
                            _canTickBattle = true;
                        }

                    });
                }

                // handle Complete Battle 
                if (_canTickBattle && _isActive && _battle.BattleState != BattleState.InProgress)
                {
                    try
                    {
                        UpdateBattleTime();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "BattleTick() - not in progress - UpdateBattleTime() Issue!");
                    }

                    try
                    {
                        UpdateDeadBuildings();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(ex.Message, "BattleTick() - not in progress  - UpdateDeadBuildings() Issue!");
                    }

                    // Reached only when no step is running and the battle has left the in-progress
                    // state. FinishBattle clears _isActive, so this branch runs once per battle.
                    FinishBattle();
                }
            }
        }

        /// <summary>
        /// For each dead building that still has a view with a destructable component, starts its
        /// destruction and updates the remaining-building count. It then removes the building from
        /// the map so it is handled only once.
        /// </summary>
        private void UpdateDeadBuildings()
        {
            var deadBuildings = _battle.BattleBuildings.Where(bb => !bb.IsAlive);

            foreach (IBattleBuilding deadBuilding in deadBuildings)
            {

                if (_buildingGameObjects.ContainsKey(deadBuilding))
                {
                    var deadBuildingObject = _buildingGameObjects[deadBuilding];
                    var destructableItem = deadBuildingObject.GetComponent<IDestructable>();
                    if (destructableItem != null)
                    {
                        // One flag covers all destructions, and any destruction that completes
                        // sets it back to false.
                        _destructionInProgress = true;
                        destructableItem.Destroy().Done(() => { _destructionInProgress = false; });
                        // Counts living buildings other than the Great Hall; with 11 such
                        // buildings and 3 of them dead, it shows 8.
                        _battleViewModel.CurrentBuildings = _battle.BattleBuildings.Count(bb => (bb.IsAlive && bb.BuildingType != BattleBuildingTargetType.GreatHall));
                        _buildingGameObjects.Remove(deadBuilding);
                    }
                }

            }
        }

        private void UpdateBattleTime()
        {
            // Seconds left, rounded up; with MaxBattleTime 180 and CurBattleTime 12.3, it shows
            // 168.
            _battleViewModel.Timeleft = Mathf.CeilToInt(_battle.MaxBattleTime - _battle.CurBattleTime);
        }

        /// <summary>
        /// Ignores taps while no battle is active or the camera is moving, so a pan, rotate or zoom
        /// gesture does not place units.
        /// </summary>
        private void OnBaseNodeClicked(Vector2 baseNodeGridPos)
        {
            if (_isActive)
            {
                if (_baseViewCamera.IsPanning || _baseViewCamera.IsRotating || _baseViewCamera.IsZooming)
                    return;

                if (_battleInfoProvider.CanPlaceTroop)
                {
                    PlaceUnit(baseNodeGridPos);
                }
                else
                {
                    // The first text fetched is a format string and the second its argument; if
                    // the lookup fails, a built-in English message is shown.
                    _textProvider.GetText(new[] { "NoMoreUnits", _battleInfoProvider.SelectedTroop.ToString() }).Done(text =>
                    {
                        _dialogService.ShowText(string.Format(text[0], text[1]), 1.3f, Color.red);
                    }, ex =>
                    {
                        _dialogService.ShowText("No more " + _battleInfoProvider.SelectedTroop + " Units!", 1.3f, Color.red);
                    });
                }
            }
        }

        /// <summary>
        /// Builds the 3x3 block centred on the tapped node, drops positions outside 0 to
        /// MaxGridPosition-1 on either axis and asks the base view whether the rest are usable. At
        /// the corner node (0,0), only (0,0), (0,1), (1,0) and (1,1) remain.
        /// </summary>
        private bool CanPlaceUnitOnGridPos(GridPosition baseNodeGridPos)
        {
            var surroundingPositions = new List<GridPosition>();

            for (int x = baseNodeGridPos.X - 1; x <= baseNodeGridPos.X + 1; ++x)
            {
                for (int y = baseNodeGridPos.Y - 1; y <= baseNodeGridPos.Y + 1; ++y)
                {
                    surroundingPositions.Add(new GridPosition(x, y));
                }
            }

            surroundingPositions.RemoveAll(gp => gp.X > _baseView.MaxGridPosition.X - 1
                                                                 || gp.Y > _baseView.MaxGridPosition.Y - 1
                                                                 || gp.X < 0
                                                                 || gp.Y < 0);

            return _baseView.IsGridPositionsUsable(surroundingPositions.ToArray());
        }

        /// <summary>
        /// Chains the player's card level for the selected troop into that troop's stats at that
        /// level. It then creates the simulation unit, its view under the ground transform and a
        /// crosshair on the unit's first target. It resolves with the simulation unit, and a
        /// failure in either lookup rejects.
        /// </summary>
        private IPromise<IBattleUnit> CreateAttackingUnit(GridPosition baseNodeGridPos)
        {
            Promise<IBattleUnit> createAttackingUnitPromise = new Promise<IBattleUnit>();
            _playerInventory.GetCard((ItemTypeEnum)_battleInfoProvider.SelectedTroop)
                .Then(card => _armyProvider.GetTroopStat(_battleInfoProvider.SelectedTroop, card.CurrentLevel))
                .Done(troopUnit =>
                      {
                          var attackingBattleUnit = new AsyncPathfindingAttackUnit(_battle,
                                                                                   baseNodeGridPos,
                                                                                   troopUnit.Hp,
                                                                                   troopUnit.Range,
                                                                                   troopUnit.Speed,
                                                                                   troopUnit.Damage,
                                                                                   troopUnit.HitSpeed,
                                                                                   troopUnit.PreferredTarget,
                                                                                   troopUnit.DamageDelay,
                                                                                   troopUnit.AttackType);

                          BattleUnit battleUnit = _battleUnitFactory.Create(attackingBattleUnit, _battleInfoProvider.SelectedTroop);
                          battleUnit.transform.SetParent(_baseView.Ground);
                          _battle.AddAttackingUnit(attackingBattleUnit);
                          // The view is tracked both for destruction at the end of the battle and
                          // for target lookups.
                          _unityObjectsToDestroy.Add(battleUnit.gameObject);
                          _battleUnitGameObjects.Add(attackingBattleUnit, battleUnit.gameObject);
                          // FadeAndDelete fades and destroys the crosshair; the crosshair is also
                          // tracked for destruction at the end of the battle.
                          DisplayCrosshair(attackingBattleUnit).Done(crosshair =>
                          {
                              _unityObjectsToDestroy.Add(crosshair);
                              FadeAndDelete(crosshair);
                          });

                          createAttackingUnitPromise.Resolve(attackingBattleUnit);
                      }, ex =>
                      {
                          createAttackingUnitPromise.Reject(ex);
                      });
            return createAttackingUnitPromise;
        }

        private void AddDefendingUnit(IBattleUnit defendingBattleUnit)
        {
            // just collect the units that need to be added.
            // the instances need to be created on the UI thread later
            _defendingUnitsToAdd.Add(defendingBattleUnit);
        }

        /// <summary>
        /// Every defender view uses the sentry troop visuals.
        /// </summary>
        private void CreateDefendingUnit(IBattleUnit defendingBattleUnit)
        {
            BattleUnit battleUnit = _battleUnitFactory.Create(defendingBattleUnit, TroopTypeEnum.SentryUnit);
            battleUnit.transform.SetParent(_baseView.Ground);
            _battleUnitGameObjects.Add(defendingBattleUnit, battleUnit.gameObject);
            _unityObjectsToDestroy.Add(battleUnit.gameObject);
        }

        /// <summary>
        /// Once the crosshair's sprite is set, fades it from opaque to transparent over 0.6 seconds
        /// and then destroys it. Without a SpriteRenderer it simply waits 0.6 seconds. The returned
        /// promise resolves after destruction.
        /// </summary>
        private IPromise FadeAndDelete(GameObject crosshair)
        {
            Promise fadeAndDeletePromise = new Promise();

            // Create a promise timer for the fading
            PromiseTimer promiseTimer = new PromiseTimer();
            PromiseTimerRunner.Run(promiseTimer);

            SpriteRenderer spriteRenderer = crosshair.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                promiseTimer.WaitUntil(timeDat => spriteRenderer.sprite != null).Then(() =>
                {
                    return _countLerpController.CountTo(val =>
                    {
                        // Alpha is 1 minus the lerped value, so at a value of 0.25 the crosshair
                        // is 75% opaque.
                        spriteRenderer.color = new Color(1f, 1f, 1f, 1f - (float)val);
                    }, new decimal(0), new decimal(1), 0.6f);
                }).Then(() =>
                {
                    PromiseTimerExtensions.Stop(promiseTimer);
                }).Then(() =>
                {
                    UnityEngine.Object.Destroy(crosshair);
                }).Done(() =>
                {
                    fadeAndDeletePromise.Resolve();
                }, ex =>
                {
                    fadeAndDeletePromise.Reject(ex);
                });
            }
            else
            {
                promiseTimer.WaitFor(0.6f).Then(() =>
                {
                    PromiseTimerExtensions.Stop(promiseTimer);
                }).Done(() =>
                {
                    UnityEngine.Object.Destroy(crosshair);
                    fadeAndDeletePromise.Resolve();
                }, ex =>
                {
                    fadeAndDeletePromise.Reject(ex);
                });
            }

            return fadeAndDeletePromise;
        }

        /// <summary>
        /// Turns each building controller into a simulation building, using the stats for its
        /// current level and any server buff for its type. It also registers the building's view
        /// and health bar, and returns the buildings in controller order.
        /// </summary>
        private IEnumerable<IBattleBuilding> GetBattleBuildings(Dictionary<ParcelBuildingTypeEnum, BattleBuff> buildingBuffs)
        {
            List<IBattleBuilding> battleBuildings = new List<IBattleBuilding>();
            foreach (IBaseBuildingController baseBuildingController in _baseView.BaseBuildingControllers)
            {
                BattleBuff battleBuff = null;
                if (buildingBuffs != null)
                {
                    // The buff is looked up by building type; a missing entry or a null dictionary
                    // leaves no buff.
                    buildingBuffs.TryGetValue(baseBuildingController.ParcelBuilding.ParcelBuildingType, out battleBuff);
                }

                IBattleBuilding battleBuilding;
                float range;

                // Range, hit points, damage and damage delay come from per-level tables, and a
                // level missing from a table gives 0. A building with no range entry for its level
                // therefore becomes passive.
                baseBuildingController.ParcelBuilding.DefenseTargetRange.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out range);

                float hitPoints = 0.0f;

                uint uintHitPoints;
                baseBuildingController.ParcelBuilding.BuildingHp.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out uintHitPoints);
                hitPoints = uintHitPoints;

                // Example: 400 hit points with a Health Multiplier of 1.5 give 600, and with an
                // Addition of 50 they give 450.
                if (battleBuff != null)
                {
                    hitPoints = BuffModifiedValue(hitPoints, BuffTypeEnum.Health, battleBuff);
                }

                float damageFrequency = 1.0f;

                TimeSpan timeSpan;
                if (!baseBuildingController.ParcelBuilding.DefenseDamageFrequency.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out timeSpan))
                {
                    timeSpan = new TimeSpan(0, 0, 1);
                }

                // Seconds taken from the level's TimeSpan, or 1 second when the level has no
                // entry; the HitSpeed buff may then modify the value.
                damageFrequency = (float)timeSpan.TotalSeconds;

                if (battleBuff != null)
                {
                    damageFrequency = BuffModifiedValue(damageFrequency, BuffTypeEnum.HitSpeed, battleBuff);
                }

                //Damage Value
                float damage = 0.0f;
                uint uintDamage;

                baseBuildingController.ParcelBuilding.DefenseDamageValue.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out uintDamage);
                damage = uintDamage;

                if (battleBuff != null)
                {
                    damage = BuffModifiedValue(damage, BuffTypeEnum.Attack, battleBuff);
                }

                float damageDelay;
                baseBuildingController.ParcelBuilding.DefenseDamageDelay.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damageDelay);

                // Buildings that are upgrading, unfinished or without a positive range do not
                // attack and become passive targets.
                if (baseBuildingController.ParcelBuilding.IsUpgrading || !baseBuildingController.ParcelBuilding.IsDoneBuilding || range <= 0.0f)
                {
                    BattleBuildingTargetType targetType = BattleBuildingTargetType.None;

                    ParcelBuildingTypeEntry parcelBuildingTypeEntry = null;
                    if (_buildingTypeProvider.BuildingTypes != null)
                    {
                        parcelBuildingTypeEntry = _buildingTypeProvider.BuildingTypes
                                                                       .FirstOrDefault(pbte => pbte.ParcelBuildingType == baseBuildingController.ParcelBuilding.ParcelBuildingType);
                    }

                    // Target type: CenterTower is the Great Hall, barracks and unmatched types are
                    // None, and buildings in the Resource list are resource targets.
                    if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
                    {
                        targetType = BattleBuildingTargetType.GreatHall;
                    }
                    else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack)
                    {
                        targetType = BattleBuildingTargetType.None;
                    }
                    else if (parcelBuildingTypeEntry?.BuildingListEntry == ParcelBuildingListEntryEnum.Resource)
                    {
                        targetType = BattleBuildingTargetType.Resource;
                    }

                    List<Resource> resources = null;

                    if (baseBuildingController.ParcelBuilding.StorageItems != null)
                    {
                        // Storage is read at its smallest key, or at key 1 when the map is empty.
                        // The first stored resource sets the item type the building yields, and
                        // ItemTypeEnum.None is used when there is none.
                        baseBuildingController.ParcelBuilding.StorageItems.TryGetValue(baseBuildingController.ParcelBuilding.StorageItems.Keys.Count > 0 ? baseBuildingController.ParcelBuilding.StorageItems.Keys.Min() : 1, out resources);
                    }

                    Resource resource = resources?.FirstOrDefault();

                    battleBuilding = new PassiveBattleBuilding(targetType,
                                                               (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
                                                               (int)baseBuildingController.ParcelBuilding.BuildingSize,
                                                               hitPoints,
                                                               resource?.ResourceType ?? ItemTypeEnum.None,
                                                               string.Empty);
                }
                else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.SentryPost)
                {
                    // Spawn schedule for the building's level; a level with no schedule gets a
                    // single 30 second interval.
                    List<TimeSpan> spawnTimeSpans;
                    if (!baseBuildingController.ParcelBuilding.DefenseUnitsGenerationTimeSpans
                                               .TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out spawnTimeSpans))
                    {
                        spawnTimeSpans = new List<TimeSpan>
                        {
                            new TimeSpan(0, 0, 30)
                        };
                    }

                    // Uses the fetched sentry stats when they are available, and these fixed stats
                    // otherwise.
                    TroopUnit sentryUnitData = _sentryUnitStats ?? new TroopUnit
                    {
                        TroopType = TroopTypeEnum.SentryUnit,
                        Speed = 0.5f,
                        HitSpeed = 1.43f,
                        Hp = 61,
                        Damage = 12.87f,
                        Range = 1,
                        AttackType = AttackTypeEnum.Ground,
                        PreferredTarget = PreferredTargetEnum.Nearest
                    };

                    battleBuilding = new SentryBattleBuilding(_battle,
                                                              (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
                                                              (int)baseBuildingController.ParcelBuilding.BuildingSize,
                                                              hitPoints,
                                                              range,
                                                              2,
                                                              spawnTimeSpans,
                                                              sentryUnitData,
                                                              string.Empty);
                }
                else
                {
                    // Active defenses. Mortars deal splash damage, with a per-level radius that
                    // defaults to 1.
                    if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Mortar)
                    {
                        float splashRange;
                        if (!baseBuildingController.ParcelBuilding.DefenseSplashRadius.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out splashRange))
                        {
                            splashRange = 1.0f;
                        }

                        battleBuilding = new SplashDamageBattleBuilding(_battle,
                                                                        (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
                                                                        (int)baseBuildingController.ParcelBuilding.BuildingSize,
                                                                        hitPoints,
                                                                        range,
                                                                        damageFrequency,
                                                                        damage,
                                                                        splashRange,
                                                                        damageDelay,
                                                                        2.5f,
                                                                        string.Empty);
                    }
                    // No building type hits air units only, so this branch never matches.
                    else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.None)
                    {
                        battleBuilding = new SimpleBattleBuilding(_battle,
                                                                  (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
                                                                  BattleBuildingTargetType.Defense,
                                                                  (int)baseBuildingController.ParcelBuilding.BuildingSize,
                                                                  hitPoints,
                                                                  range,
                                                                  damageFrequency,
                                                                  damage,
                                                                  damageDelay,
                                                                  new List<AttackTypeEnum>
                                                                  {
                                                                      AttackTypeEnum.Air
                                                                  },
                                                                  string.Empty);
                    }
                    else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket)
                    {
                        // BarrelRocket hits both air and ground units; the last branch hits ground
                        // units only.
                        battleBuilding = new SimpleBattleBuilding(_battle,
                                                                  (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
                                                                  BattleBuildingTargetType.Defense,
                                                                  (int)baseBuildingController.ParcelBuilding.BuildingSize,
                                                                  hitPoints,
                                                                  range,
                                                                  damageFrequency,
                                                                  damage,
                                                                  damageDelay,
                                                                  new List<AttackTypeEnum>
                                                                  {
                                                                      AttackTypeEnum.Air,
                                                                      AttackTypeEnum.Ground
                                                                  },
                                                                  string.Empty);
                    }
                    else
                    {
                        battleBuilding = new SimpleBattleBuilding(_battle,
                                                                  (GridPosition)baseBuildingController.ParcelBuilding.GridPos,
                                                                  BattleBuildingTargetType.Defense,
                                                                  (int)baseBuildingController.ParcelBuilding.BuildingSize,
                                                                  hitPoints,
                                                                  range,
                                                                  damageFrequency,
                                                                  damage,
                                                                  damageDelay,
                                                                  new List<AttackTypeEnum>
                                                                  {
                                                                      AttackTypeEnum.Ground
                                                                  },
                                                                  string.Empty);
                    }
                    // Only the active-defense branch gets a battle building controller here;
                    // passive buildings and sentry posts are not given one.
                    _battleBuildingControllerFactory.Create(baseBuildingController.GameObject,
                                                            baseBuildingController,
                                                            battleBuilding);
                }

                battleBuildings.Add(battleBuilding);
                // The key is the newly created battle building, so each controller adds one entry.
                _buildingGameObjects.Add(battleBuilding, baseBuildingController.GameObject);

                baseBuildingController.SetupHealthBar(battleBuilding);
            }

            return battleBuildings;
        }

        /// <summary>
        /// Applies the buff amount matching buffTypeEnum, using the operator that the buff lists
        /// for that type. When no operator is listed, the value is returned unchanged.
        /// </summary>
        private float BuffModifiedValue(float startingValue, BuffTypeEnum buffTypeEnum, BattleBuff battleBuff)
        {
            BuffOperatorEnum buffOperatorEnum;
            if (!battleBuff.BuffType.TryGetValue(buffTypeEnum, out buffOperatorEnum))
            {
                return startingValue;
            }

            switch (buffTypeEnum)
            {
                case BuffTypeEnum.Health:
                    return UseBuffOperator(startingValue, (float)battleBuff.HealthBuff, buffOperatorEnum);
                case BuffTypeEnum.Attack:
                    return UseBuffOperator(startingValue, (float)battleBuff.AttackBuff, buffOperatorEnum);
                case BuffTypeEnum.HitSpeed:
                    return UseBuffOperator(startingValue, (float)battleBuff.HitSpeedBuff, buffOperatorEnum);
                case BuffTypeEnum.Speed:
                    return UseBuffOperator(startingValue, (float)battleBuff.SpeedBuff, buffOperatorEnum);
            }

            return startingValue;
        }

        /// <summary>
        /// Multiplier multiplies and Addition adds; any other operator leaves the value unchanged.
        /// For example, 2.0 seconds with a Multiplier of 0.8 gives 1.6.
        /// </summary>
        private float UseBuffOperator(float firstValue, float secondValue, BuffOperatorEnum buffOperatorEnum)
        {
            switch (buffOperatorEnum)
            {
                case BuffOperatorEnum.Multiplier:
                    return firstValue * secondValue;
                case BuffOperatorEnum.Addition:
                    return firstValue + secondValue;
            }

            return firstValue;
        }

        /// <summary>
        /// Attaches a destructable component and an outline effect once per distinct building
        /// GameObject, skipping controllers whose object has already been handled.
        /// </summary>
        private void SetupGrid()
        {
            var existingBases = new List<GameObject>();
            _battleOutlineEffects.Clear();

            foreach (IBaseBuildingController baseBuildingController in _baseView.BaseBuildingControllers)
            {
                if (existingBases.Contains(baseBuildingController.GameObject))
                {
                    continue;
                }

                existingBases.Add(baseBuildingController.GameObject);

                IBuildingDestructable explosionController = _buildingDestructableFactory.Create(baseBuildingController.GameObject);
                _unityObjectsToDestroy.Add(explosionController as UnityEngine.Object);

                BattleOutlineEffect battleOutlineEffect = _battleOutlineEffectFactory.Create();
                battleOutlineEffect.AttachToBuilding(baseBuildingController);
                _battleOutlineEffects.Add(battleOutlineEffect);
                _unityObjectsToDestroy.Add(battleOutlineEffect.gameObject);
            }
        }

        /// <summary>
        /// Creates a hidden crosshair and waits until the unit has picked a target. It then parents
        /// the crosshair to the target's view at local origin, resolves the promise and shows it.
        /// The promise stays pending until the unit has a target.
        /// </summary>
        private IPromise<GameObject> DisplayCrosshair(IBattleUnit SAU)
        {
            Promise<GameObject> displaySpritePromise = new Promise<GameObject>();
            var crosshairGO = CreateCrosshairGameObject();
            crosshairGO.SetActive(false);

            PromiseTimer promiseTimer = new PromiseTimer();
            PromiseTimerRunner.Run(promiseTimer);

            promiseTimer.WaitUntil(timeData => SAU.BattleTarget != null).Done(() =>
            {
                PromiseTimerRunner.Stop(promiseTimer);

                GameObject targetGO = GetBattleEntryGameObject(SAU.BattleTarget);
                crosshairGO.transform.parent = targetGO.transform;
                // placed as a child of the target - so Vector3.zero will work regardless of parent's local scale/position
                crosshairGO.transform.localPosition = Vector3.zero;

                displaySpritePromise.Resolve(crosshairGO);
                crosshairGO.SetActive(true);
            });

            return displaySpritePromise;
        }

        private GameObject CreateCrosshairGameObject()
        {
            var crosshair = _battleCrosshairEffectFactory.Create();
            return crosshair.gameObject;
        }

        /// <summary>
        /// Destroys the tracked objects after a 2 second delay and empties both lists; the building
        /// and unit lookup maps are left as they are.
        /// </summary>
        private void RemoveBattleAdditions()
        {
            _battleOutlineEffects.Clear();

            foreach (var unityObject in _unityObjectsToDestroy)
            {
                UnityEngine.Object.Destroy(unityObject, 2.0f);
            }

            _unityObjectsToDestroy.Clear();
        }

        /// <summary>
        /// Queues a banner for the Great Hall, fifty percent and hundred percent rewards, and any
        /// other id adds no banner. The moving-star counter is raised on every call, and
        /// FinishBattle waits until it is back to zero.
        /// </summary>
        private void AddToStarBannerList(int starID, BattleOutcome battleOutcome)
        {
            // Don't remove localization without rewriting functionality to still be able to communicate what happened to the user
            // If that isn't possible, load a "Battle Results" info string from the server.
            if (starID == Reward.Tower)
            {
                _starBannerList.Add("Great Hall Destroyed");
            }
            else if (starID == Reward.FiftyPercent)
            {
                _starBannerList.Add("Majority Cleared");
            }
            else if (starID == Reward.HundredPercent)
            {
                _starBannerList.Add("Total Victory");
            }

            _battleViewModel.StarsToFinishMoving++;
        }
    }
}
