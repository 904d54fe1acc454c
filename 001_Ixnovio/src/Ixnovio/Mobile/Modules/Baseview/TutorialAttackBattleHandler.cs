/*
 * Runs the tutorial attack battle on top of the base view. It turns the viewed base's buildings
 * into battle buildings, places attacking troops where the player taps, steps the battle
 * simulation every frame and copies its state (time left, buildings left, loot, star banners) into
 * the battle view model. Initialize must be called with a battle first: it hooks the battle's
 * defending-unit and star events, prepares the buildings and resolves once sentry stats are
 * fetched or have failed. Tick keeps UI work and creation of Unity objects on the main thread,
 * while Battle.Tick runs on a worker task guarded by _canTickBattle. When the battle leaves the
 * in-progress state, FinishBattle waits for animations, destroys every tracked Unity object and
 * switches the view state to show the results.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;
using Protobuf = Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.Baseview
{
  /// <summary>
  /// Zenject calls Tick once per frame through ITickable, and Dispose through IDisposable, which
  /// surrenders a battle that is still running.
  /// </summary>
  public class TutorialAttackBattleHandler : IBattleHandler, ITickable, IDisposable
  {
    private OnBaseNodeClicked _onBaseNodeClickedSignal;
    private BaseViewStateSignal _baseViewStateSignal;
    private List<BattleOutlineEffect> _battleOutlineEffects = new List<BattleOutlineEffect>();
    private BattleUnitFactory _battleUnitFactory;
    private BuildingDestructableFactory _buildingDestructableFactory;
    private BattleBuildingControllerFactory _battleBuildingControllerFactory;
    private BattleCrosshairEffect.Factory _battleCrosshairEffectFactory;
    private BattleOutlineEffect.Factory _battleOutlineEffectFactory;
    private List<UnityEngine.Object> _unityObjectsToDestroy = new List<UnityEngine.Object>();
    private IDialogService _dialogService;
    private IBaseProvider _baseProvider;
    private IBattleInfoProvider _battleInfoProvider;
    private IBaseViewer _baseView;
    private BaseViewCamera _baseViewCamera;
    private IArmyProvider _armyProvider;
    private IPlayerInventory _playerInventory;
    private IBuildingTypeProvider _buildingTypeProvider;
    private ITextProvider _textProvider;
    private ITime _time;
    private BattleViewModel _battleViewModel;
    private VictoryViewModel _victoryViewModel;
    /// <summary>
    /// True from Initialize until FinishBattle starts. Placement, taps, battle ticks and the
    /// force-quit path all check it, so FinishBattle runs once per battle from those paths.
    /// </summary>
    private bool _isActive = false;
    /// <summary>
    /// Set when a building destruction animation starts and cleared when its promise completes.
    /// FinishBattle waits for it to be false before tearing down.
    /// </summary>
    private bool _destructionInProgress = false;
    private IBattle _battle;
    private ICountLerpController _countLerpController;
    private TroopUnit _sentryUnitStats;
    /// <summary>
    /// Maps each battle building to its scene object. An entry is removed once its destruction has
    /// started, so a dead building is handled only once.
    /// </summary>
    private IDictionary<IBattleBuilding, GameObject> _buildingGameObjects = new Dictionary<IBattleBuilding, GameObject>();
    /// <summary>
    /// Maps spawned attacking and defending units to their scene objects. GetBattleEntryGameObject
    /// checks this map before falling back to building controllers.
    /// </summary>
    private IDictionary<IBattleEntry, GameObject> _battleUnitGameObjects = new Dictionary<IBattleEntry, GameObject>();
    /// <summary>
    /// Queue of star banner texts. UITick shows them one at a time, oldest first.
    /// </summary>
    private List<string> _starBannerList = new List<string>();
    /// <summary>
    /// Snapshot of the last plundered amounts pushed to the loot UI. Null means the next UITick
    /// refreshes the loot UI.
    /// </summary>
    private IDictionary<ItemTypeEnum, int> _curPlunderedResources;
    /// <summary>
    /// Defending units reported by the battle event wait here until Tick creates their scene
    /// objects. Battle.Tick runs on a worker task, and Unity objects must be created on the main
    /// thread.
    /// </summary>
    private List<IBattleUnit> _defendingUnitsToAdd = new List<IBattleUnit>();
    /// <summary>
    /// One record per accepted placement. DeployAt starts at -1 as a marker, and the next Tick
    /// stamps it with the current battle time.
    /// </summary>
    private List<Protobuf.DeployedBattleUnit> _battleUnitDeployInfo = new List<Protobuf.DeployedBattleUnit>();
    private BattleCreation _battleCreation;
    /// <summary>
    /// The outline effects strobe until the first tap on the grid, whether or not it is valid. The
    /// first tap fades them all out once.
    /// </summary>
    private bool _battleOutlineEffectStrobing = true;
    /// <summary>
    /// False while a worker task is running Battle.Tick. This stops a second tick from overlapping
    /// it and skips UI updates and defending-unit creation for that frame.
    /// </summary>
    private bool _canTickBattle = true;
    /// <summary>
    /// Holds an exception thrown by Battle.Tick on the worker task. BattleTick logs it on the main
    /// thread next frame and then clears it.
    /// </summary>
    private Exception _battleTickException = (Exception) null;

    /// <summary>
    /// Stores the injected services and subscribes to base taps and application quit. The battle
    /// info provider is the one bound under the "Tutorial" id.
    /// </summary>
    [Inject]
    public TutorialAttackBattleHandler(IBaseProvider baseProvider, IBaseViewer baseView, IDialogService dialogService, BaseViewCamera baseViewCamera, OnBaseNodeClicked onBaseNodeClicked, BaseViewStateSignal baseViewStateSignal, BattleUnitFactory battleUnitFactory, BuildingDestructableFactory buildingDestructableFactory, ICountLerpController countLerpController, [Inject(Id = "Tutorial")] IBattleInfoProvider battleInfoProvider, HealthBarViewModel.Factory healthBarViewModelFactory, IArmyProvider armyProvider, BattleBuildingControllerFactory battleBuildingControllerFactory, IPlayerInventory playerInventory, IBuildingTypeProvider buildingTypeProvider, IApiClient apiClient, BattleViewModel battleViewModel, VictoryViewModel victoryViewModel, BattleCrosshairEffect.Factory battleCrosshairEffectFactory, ITime time, BattleOutlineEffect.Factory battleOutlineEffectFactory, ITextProvider textProvider)
    {
      this._baseProvider = baseProvider;
      this._baseView = baseView;
      this._dialogService = dialogService;
      this._baseViewCamera = baseViewCamera;
      this._onBaseNodeClickedSignal = onBaseNodeClicked;
      this._battleUnitFactory = battleUnitFactory;
      this._buildingDestructableFactory = buildingDestructableFactory;
      this._battleViewModel = battleViewModel;
      this._victoryViewModel = victoryViewModel;
      this._baseViewStateSignal = baseViewStateSignal;
      this._countLerpController = countLerpController;
      // Taps arrive whether or not a battle is running. OnBaseNodeClicked ignores them unless
      // _isActive is set.
      this._onBaseNodeClickedSignal += new Action<Vector2>(this.OnBaseNodeClicked);
      this._battleInfoProvider = battleInfoProvider;
      this._armyProvider = armyProvider;
      this._battleBuildingControllerFactory = battleBuildingControllerFactory;
      this._playerInventory = playerInventory;
      this._buildingTypeProvider = buildingTypeProvider;
      this._battleCrosshairEffectFactory = battleCrosshairEffectFactory;
      this._time = time;
      this._battleOutlineEffectFactory = battleOutlineEffectFactory;
      this._textProvider = textProvider;
      // Quitting the application during a battle surrenders it and runs FinishBattle.
      Application.quitting += new Action(this.TryForceQuitBattle);
    }

    /// <summary>
    /// Returns a promise that resolves once the sentry stat fetch has succeeded or failed. It is
    /// never rejected.
    /// </summary>
    public IPromise Initialize(IBattle battle)
    {
      Promise InitializePromise = new Promise();
      this._battle = battle;
      this._battle.OnDefendingUnitAddedEvent += new OnDefendingUnitAddedEventHandler(this.AddDefendingUnit);
      this._battle.OnStarEarnedEvent += new OnStarEarnedEventHandler(this.AddToStarBannerList);
      this._isActive = true;
      // Clearing the snapshot makes the first UITick fill in the loot cells.
      this._curPlunderedResources = (IDictionary<ItemTypeEnum, int>) null;
      // SetupGrid attaches the destructable components that UpdateDeadBuildings later looks up on
      // each building object.
      this.SetupGrid();
      IEnumerable<IBattleBuilding> battleBuildings = this.GetBattleBuildings();
      // Total troops is the sum of the per-type counts. For example, {A: 3, B: 2} gives 5.
      int troopCount = this._battleInfoProvider.CurrentTroops.Sum<KeyValuePair<TroopTypeEnum, int>>((Func<KeyValuePair<TroopTypeEnum, int>, int>) (troopEntry => troopEntry.Value));
      // Available resources become a type-to-amount dictionary. ToDictionary throws if the same
      // resource type is listed twice.
      this._battle.Initialize((IDictionary<ItemTypeEnum, int>) this._battleInfoProvider.AvailableResources.ToDictionary<Resource, ItemTypeEnum, int>((Func<Resource, ItemTypeEnum>) (r => r.ResourceType), (Func<Resource, int>) (r => r.ResourceValue)), troopCount, (IEnumerable<IBattleUnit>) new List<IBattleUnit>(), battleBuildings, (IEnumerable<IBattleUnit>) null);
      // Walls are left out of the building counters shown in the UI, here and in
      // UpdateDeadBuildings, as the battle leaves them out of its win conditions.
      int count = battleBuildings.Count<IBattleBuilding>((Func<IBattleBuilding, bool>) (building => building.BuildingType != BattleBuildingTargetType.Wall));
      this._battleViewModel.TotalBuildings = count;
      this._battleViewModel.CurrentBuildings = count;
      this._battleViewModel.Battle = new SimpleBattle(120f);
      // Both the success and failure handlers set this flag, so the wait below ends whichever way
      // the fetch goes.
      bool sentryUnitStatSetup = false;
      // GetBattleBuildings has already run above, so sentry posts in this call use whatever
      // _sentryUnitStats held before, or the fallback stats if it was null. The value fetched here
      // is used by later calls.
      this._armyProvider.GetTroopStat(TroopTypeEnum.SentryUnit, 1U).Done((Action<TroopUnit>) (sentryUnitStats =>
      {
        this._sentryUnitStats = sentryUnitStats;
        sentryUnitStatSetup = true;
      }), (Action<Exception>) (ex =>
      {
        Log.Trace("Failed to get sentry unit stats! Reason: " + ex.Message, "BaseView SimpleBattleHandler");
        sentryUnitStatSetup = true;
      }));
      this._battleUnitDeployInfo.Clear();
      // This timer polls every update until the flag is set or the promise was settled elsewhere.
      // It then stops itself and resolves only if the promise is still pending.
      IPromiseTimer promiseTimer = new PromiseTimer().Run();
      promiseTimer.WaitUntil((Func<TimeData, bool>) (timeData => sentryUnitStatSetup || InitializePromise.CurState != PromiseState.Pending)).Then((Action) (() => promiseTimer.Stop())).Done((Action) (() =>
      {
        if (InitializePromise.CurState != PromiseState.Pending)
          return;
        InitializePromise.Resolve();
      }));
      return (IPromise) InitializePromise;
    }

    /// <summary>
    /// Destroys the tracked Unity objects after a delay and always returns an already resolved
    /// promise.
    /// </summary>
    public IPromise Deinitialize()
    {
      this.RemoveBattleAdditions();
      return Promise.Resolved();
    }

    public void PlaceUnit(Vector2 gridPos)
    {
      if (!this._isActive)
        return;
      // A tap is valid only if every in-bounds cell of the 3x3 block around it is usable.
      if (this.CanPlaceUnitOnGridPos((GridPosition) gridPos))
      {
        if (this._battleOutlineEffectStrobing)
        {
          this._battleOutlineEffectStrobing = false;
          foreach (BattleOutlineEffect battleOutlineEffect in this._battleOutlineEffects)
            battleOutlineEffect.FadeOut();
        }
        // Blocks further placements until the unit has been built, or until CreateAttackingUnit
        // rejects.
        this._battleInfoProvider.CanPlaceTroop = false;
        // The unit is built asynchronously from the card level and troop stats. Success and
        // failure both restore CanPlaceTroop.
        this.CreateAttackingUnit((GridPosition) gridPos).Done((Action<IBattleUnit>) (attackUnit =>
        {
          try
          {
            // Errors from TroopPlaced are only logged, so CanPlaceTroop is still restored
            // afterwards.
            this._battleInfoProvider.TroopPlaced();
          }
          catch (Exception ex)
          {
            Debug.Log(ex.Message);
          }
          this._battleInfoProvider.CanPlaceTroop = true;
        }), (Action<Exception>) (ex =>
        {
          Debug.Log(ex.Message);
          this._battleInfoProvider.CanPlaceTroop = true;
        }));
        // The deploy record is added at once, before the unit exists. It stores the troop selected
        // at tap time and a lot index derived from the tile grid's first dimension.
        GridPosition gridPosition = (GridPosition) gridPos;
        int size = this._battle.TileGrid.grid.GetLength(0);
        this._battleUnitDeployInfo.Add(new Protobuf.DeployedBattleUnit()
        {
          DeployAt = -1f,
          LotPlacement = (uint) gridPosition.GridPosID(size, size),
          UnitType = (uint) this._battleInfoProvider.SelectedTroop
        });
      }
      else
      {
        // An invalid tap shows a fixed red message for 1.3 seconds and also stops the outline
        // strobing.
        this._dialogService.ShowText("You cannot place troops here!", 1.3f, Color.red, false);
        this._battleOutlineEffectStrobing = false;
        foreach (BattleOutlineEffect battleOutlineEffect in this._battleOutlineEffects)
          battleOutlineEffect.FadeOut();
      }
    }

    /// <summary>
    /// Clears _isActive first, so taps, placements and further battle ticks stop at once. The
    /// returned promise resolves after teardown and after the result screen is set up.
    /// </summary>
    public IPromise FinishBattle()
    {
      this._isActive = false;
      Promise FinishBattlePromise = new Promise();
      PromiseTimer promiseTimer = new PromiseTimer();
      PromiseTimerRunner.Run((IPromiseTimer) promiseTimer);
      // Waits for three things together: no destruction animation running, a 3-second pause unless
      // the outcome is Defeat (0 seconds on Defeat), and no star still moving.
      Promise.All(promiseTimer.WaitUntil((Func<TimeData, bool>) (timeData => !this._destructionInProgress)), promiseTimer.WaitFor(this._battle.BattleOutcome != Protobuf.Battle.BattleOutcome.Defeat ? 3f : 0.0f), promiseTimer.WaitUntil((Func<TimeData, bool>) (timeData => this._battleViewModel.StarsToFinishMoving == 0))).Done((Action) (() =>
      {
        this.Deinitialize();
        if (this._battle.BattleOutcome != Protobuf.Battle.BattleOutcome.Defeat)
        {
          this._victoryViewModel.FirstStarIsLit = this._battleViewModel.FirstStarIsLit;
          this._victoryViewModel.SecondStarIsLit = this._battleViewModel.SecondStarIsLit;
          this._victoryViewModel.ThirdStarIsLit = this._battleViewModel.ThirdStarIsLit;
        }
        // On the normal path the view goes back to the tutorial state. The result panel is
        // populated 3 seconds later, and the shared timer is stopped only then.
        this._baseViewStateSignal.Fire(BaseViewState.TutorialDynamic);
        this._victoryViewModel.SetVictoryStatus(this._battle.BattleOutcome);
        promiseTimer.WaitFor(3f).Then((Action) (() =>
        {
          this._victoryViewModel.Populate(this._battle.BattleOutcome, this._battle.ResourcesPlundered);
          PromiseTimerRunner.Stop((IPromiseTimer) promiseTimer);
        }));
        FinishBattlePromise.Resolve();
      }), (Action<Exception>) (ex =>
      {
        // If the wait fails, it is retried with a fixed 3-second pause, and the stars are rebuilt
        // from the outcome instead of copied from the battle view.
        Log.Exception(ex.Message, "SimpleBattleHanlder.FinishBattle() - BattleValidation");
        Promise.All(promiseTimer.WaitUntil((Func<TimeData, bool>) (timeData => !this._destructionInProgress)), promiseTimer.WaitFor(3f), promiseTimer.WaitUntil((Func<TimeData, bool>) (timeData => this._battleViewModel.StarsToFinishMoving == 0))).Done((Action) (() =>
        {
          this.Deinitialize();
          if (this._battle.BattleOutcome != Protobuf.Battle.BattleOutcome.Defeat)
          {
            // Stars come from the outcome. OneStarVictory lights only the first star,
            // TwoStarVictory the first two, and ThreeStarVictory all three.
            this._battleViewModel.FirstStarIsLit = this._battle.BattleOutcome == Protobuf.Battle.BattleOutcome.OneStarVictory || this._battle.BattleOutcome == Protobuf.Battle.BattleOutcome.TwoStarVictory || this._battle.BattleOutcome == Protobuf.Battle.BattleOutcome.ThreeStarVictory;
            this._battleViewModel.SecondStarIsLit = this._battle.BattleOutcome == Protobuf.Battle.BattleOutcome.TwoStarVictory || this._battle.BattleOutcome == Protobuf.Battle.BattleOutcome.ThreeStarVictory;
            this._battleViewModel.ThirdStarIsLit = this._battle.BattleOutcome == Protobuf.Battle.BattleOutcome.ThreeStarVictory;
            this._victoryViewModel.FirstStarIsLit = this._battleViewModel.FirstStarIsLit;
            this._victoryViewModel.SecondStarIsLit = this._battleViewModel.SecondStarIsLit;
            this._victoryViewModel.ThirdStarIsLit = this._battleViewModel.ThirdStarIsLit;
          }
          // This fallback path switches to the Victory view state, not the tutorial state.
          this._baseViewStateSignal.Fire(BaseViewState.Victory);
          this._victoryViewModel.SetVictoryStatus(this._battle.BattleOutcome);
          promiseTimer.WaitFor(3f).Then((Action) (() =>
          {
            this._victoryViewModel.Populate(this._battle.BattleOutcome, this._battle.ResourcesPlundered);
            PromiseTimerRunner.Stop((IPromiseTimer) promiseTimer);
          }));
          FinishBattlePromise.Resolve();
        }));
      }));
      return (IPromise) FinishBattlePromise;
    }

    /// <summary>
    /// Each step has its own try block, so a failure in one step is logged and the later steps
    /// still run this frame.
    /// </summary>
    public void Tick()
    {
      // While a worker tick is running, UI refresh and creation of defending units wait for a
      // later frame.
      if (this._canTickBattle)
      {
        try
        {
          this.UITick();
        }
        catch (Exception ex)
        {
          Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - UITick() Issue");
        }
        try
        {
          if (this._defendingUnitsToAdd.Count > 0)
          {
            foreach (IBattleUnit defendingBattleUnit in this._defendingUnitsToAdd)
              this.CreateDefendingUnit(defendingBattleUnit);
            this._defendingUnitsToAdd.Clear();
          }
        }
        catch (Exception ex)
        {
          Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - Adding defending units failed!");
        }
      }
      try
      {
        // BattleTick runs every frame. It either starts a worker tick or skips because one is
        // running, and it also checks whether the battle has ended.
        this.BattleTick();
      }
      catch (Exception ex)
      {
        Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - BattleTick() Issue");
      }
      try
      {
        // Placements made since the last frame get the current battle time. Records that already
        // have a time keep it.
        foreach (Protobuf.DeployedBattleUnit deployedBattleUnit in this._battleUnitDeployInfo)
        {
          if ((double) deployedBattleUnit.DeployAt < 0.0)
            deployedBattleUnit.DeployAt = this._battle.CurBattleTime;
        }
      }
      catch (Exception ex)
      {
        Log.Exception(ex.Message, "SimpleBattleHandler.Tick() - Failed to set deployed units DeployAt time");
      }
    }

    /// <summary>
    /// Units are looked up first, then the building controller at the entry's grid position.
    /// Returns null if neither is found.
    /// </summary>
    public GameObject GetBattleEntryGameObject(IBattleEntry battleUnit)
    {
      if (this._battleUnitGameObjects.ContainsKey(battleUnit))
        return this._battleUnitGameObjects[battleUnit];
      IBaseBuildingController outBuildingController;
      return this._baseView.TryGetBaseBuildingController(battleUnit.GridPosition, out outBuildingController) ? outBuildingController.GameObject : (GameObject) null;
    }

    public void Dispose() => this.TryForceQuitBattle();

    /// <summary>
    /// Does nothing unless a battle is active. Otherwise it surrenders and runs the normal finish
    /// sequence.
    /// </summary>
    private void TryForceQuitBattle()
    {
      if (!this._isActive)
        return;
      this._battle.Surrender();
      this.FinishBattle();
    }

    private void UITick()
    {
      if (this._battle == null)
        return;
      // Shows at most one banner per frame, and only when the view model reports it is ready. The
      // shown text is removed from the front of the queue.
      if (this._battleViewModel.CanShowNextBanner && Enumerable.Any<string>((IEnumerable<string>) this._starBannerList))
      {
        this._battleViewModel.StarBannerText = this._starBannerList[0];
        this._battleViewModel.CanShowNextBanner = false;
        this._starBannerList.RemoveAt(0);
      }
      // The loot UI is left alone when a snapshot exists and every plundered amount matches it.
      if (this._curPlunderedResources != null && !Enumerable.Any<KeyValuePair<ItemTypeEnum, int>>((IEnumerable<KeyValuePair<ItemTypeEnum, int>>) this._battle.ResourcesPlundered, (Func<KeyValuePair<ItemTypeEnum, int>, bool>) (rp => this._curPlunderedResources[rp.Key] != rp.Value)))
        return;
      // Each available-loot cell shows the starting amount minus the amount plundered. For
      // example, 1000 gold with 250 plundered shows 750.
      using (IEnumerator<ResourceCellViewModel> enumerator = this._battleViewModel.LootAvailable.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          ResourceCellViewModel availableResource = enumerator.Current;
          Resource resource = Enumerable.FirstOrDefault<Resource>((IEnumerable<Resource>) this._battleInfoProvider.AvailableResources, (Func<Resource, bool>) (r => r.ResourceType == availableResource.ResourceType));
          int plundered;
          if (resource != null && this._battle.ResourcesPlundered.TryGetValue(availableResource.ResourceType, out plundered))
            availableResource.SetQuantity(resource.ResourceValue - plundered);
        }
      }
      // Each gained-loot bar shows the plundered amount for its type. Types not yet plundered keep
      // their current value.
      foreach (GainedResourceBarViewModel resourceBarViewModel in this._battleViewModel.LootGained)
      {
        int quantity = 0;
        if (this._battle.ResourcesPlundered.TryGetValue(resourceBarViewModel.ResourceType, out quantity))
          resourceBarViewModel.SetQuantity(quantity);
      }
      this._curPlunderedResources = (IDictionary<ItemTypeEnum, int>) Enumerable.ToDictionary<KeyValuePair<ItemTypeEnum, int>, ItemTypeEnum, int>((IEnumerable<KeyValuePair<ItemTypeEnum, int>>) this._battle.ResourcesPlundered, (Func<KeyValuePair<ItemTypeEnum, int>, ItemTypeEnum>) (rp => rp.Key), (Func<KeyValuePair<ItemTypeEnum, int>, int>) (rp => rp.Value));
    }

    private void BattleTick()
    {
      // An exception stored by the worker is logged here, and ticking is allowed again.
      if (this._battleTickException != null)
      {
        Log.Exception(this._battleTickException.Message, "Battle.Tick() Issue!");
        this._battleTickException = (Exception) null;
        this._canTickBattle = true;
      }
      if (this._battle == null)
        return;
      if (this._isActive && this._battle.BattleState == BattleState.InProgress)
      {
        if (this._canTickBattle)
        {
          // The flag is cleared before the task starts, and the frame's delta is captured on the
          // main thread for the worker to use. The worker's finally block sets the flag back, even
          // if Tick throws.
          this._canTickBattle = false;
          float deltaTime = this._time.DeltaTime;
          System.Threading.Tasks.Task.Run((Action) (() =>
          {
            try
            {
              this._battle.Tick(deltaTime);
            }
            catch (Exception ex)
            {
              this._battleTickException = ex;
            }
            finally
            {
              this._canTickBattle = true;
            }
          }));
        }
        // Time left and building counts are refreshed every frame, even while the worker tick is
        // still running.
        this.UpdateBattleTime();
        this.UpdateDeadBuildings();
      }
      // The finish sequence runs only when no worker tick is running, the battle is still marked
      // active and its state is no longer InProgress.
      if (!this._canTickBattle || !this._isActive || this._battle.BattleState == BattleState.InProgress)
        return;
      this.UpdateBattleTime();
      this.UpdateDeadBuildings();
      this.FinishBattle();
    }

    private void UpdateDeadBuildings()
    {
      // Dead buildings without an IDestructable component stay in the map and are checked again
      // every frame.
      foreach (IBattleBuilding key in Enumerable.Where<IBattleBuilding>((IEnumerable<IBattleBuilding>) this._battle.BattleBuildings, (Func<IBattleBuilding, bool>) (bb => !bb.IsAlive)))
      {
        if (this._buildingGameObjects.ContainsKey(key))
        {
          IDestructable component = this._buildingGameObjects[key].GetComponent<IDestructable>();
          if (component != null)
          {
            this._destructionInProgress = true;
            component.Destroy().Done((Action) (() => this._destructionInProgress = false));
            // Recounts living buildings other than walls instead of decrementing. Removing the
            // entry below makes sure each building is destroyed only once.
            this._battleViewModel.CurrentBuildings = Enumerable.Count<IBattleBuilding>((IEnumerable<IBattleBuilding>) this._battle.BattleBuildings, (Func<IBattleBuilding, bool>) (bb => bb.IsAlive && bb.BuildingType != BattleBuildingTargetType.Wall));
            this._buildingGameObjects.Remove(key);
          }
        }
      }
    }

    /// <summary>
    /// Rounds the remaining time up. For example, a maximum of 120 with 37.2 elapsed gives 82.8,
    /// shown as 83.
    /// </summary>
    private void UpdateBattleTime() => this._battleViewModel.Timeleft = Mathf.CeilToInt(this._battle.MaxBattleTime - this._battle.CurBattleTime);

    private void OnBaseNodeClicked(Vector2 baseNodeGridPos)
    {
      // Taps that end a camera pan, rotation or zoom are ignored.
      if (!this._isActive || this._baseViewCamera.IsPanning || (this._baseViewCamera.IsRotating || this._baseViewCamera.IsZooming))
        return;
      // When placement is blocked, the localized "NoMoreUnits" text is used as a format string
      // with the troop name put in. If the lookup fails, an English message is built instead.
      if (this._battleInfoProvider.CanPlaceTroop)
        this.PlaceUnit(baseNodeGridPos);
      else
        this._textProvider.GetText(new string[2]
        {
          "NoMoreUnits",
          this._battleInfoProvider.SelectedTroop.ToString()
        }).Done((Action<List<string>>) (text => this._dialogService.ShowText(string.Format(text[0], (object) text[1]), 1.3f, Color.red, false)), (Action<Exception>) (ex => this._dialogService.ShowText(string.Format("No more {0} Units!", (object) this._battleInfoProvider.SelectedTroop.ToString()), 1.3f, Color.red, false)));
    }

    /// <summary>
    /// Builds the 3x3 block centred on the tap and drops cells outside 0..Max-1 on each axis. For
    /// example, a tap at (0, 5) drops the three cells at x = -1 and checks the six that remain.
    /// </summary>
    private bool CanPlaceUnitOnGridPos(GridPosition baseNodeGridPos)
    {
      List<GridPosition> gridPositionList = new List<GridPosition>();
      for (int x = baseNodeGridPos.X - 1; x <= baseNodeGridPos.X + 1; ++x)
      {
        for (int y = baseNodeGridPos.Y - 1; y <= baseNodeGridPos.Y + 1; ++y)
          gridPositionList.Add(new GridPosition(x, y));
      }
      gridPositionList.RemoveAll((Predicate<GridPosition>) (gp => gp.X > this._baseView.MaxGridPosition.X - 1 || gp.Y > this._baseView.MaxGridPosition.Y - 1 || gp.X < 0 || gp.Y < 0));
      return this._baseView.IsGridPositionsUsable(gridPositionList.ToArray());
    }

    /// <summary>
    /// Gets the player's card for the selected troop, then the troop stats at that card's level,
    /// then builds the simulated unit and its scene object. The promise resolves without waiting
    /// for the crosshair, and rejects if either lookup fails.
    /// </summary>
    private IPromise<IBattleUnit> CreateAttackingUnit(GridPosition baseNodeGridPos)
    {
      Promise<IBattleUnit> createAttackingUnitPromise = new Promise<IBattleUnit>();
      this._playerInventory.GetCard((ItemTypeEnum) this._battleInfoProvider.SelectedTroop).Then<TroopUnit>((Func<Card, IPromise<TroopUnit>>) (card => this._armyProvider.GetTroopStat(this._battleInfoProvider.SelectedTroop, card.CurrentLevel))).Done((Action<TroopUnit>) (troopUnit =>
      {
        AsyncPathfindingAttackUnit attackUnit = new AsyncPathfindingAttackUnit(this._battle, baseNodeGridPos, (float) troopUnit.Hp, troopUnit.Range, troopUnit.Speed, troopUnit.Damage, troopUnit.HitSpeed, troopUnit.PreferredTarget, troopUnit.DamageDelay, troopUnit.AttackType);
        BattleUnit battleUnit = this._battleUnitFactory.Create((IBattleUnit) attackUnit, this._battleInfoProvider.SelectedTroop);
        battleUnit.transform.SetParent(this._baseView.Ground);
        // The unit joins the battle simulation here, and its scene object is tracked for cleanup
        // and for lookup by GetBattleEntryGameObject.
        this._battle.AddAttackingUnit((IBattleUnit) attackUnit);
        this._unityObjectsToDestroy.Add((UnityEngine.Object) battleUnit.gameObject);
        this._battleUnitGameObjects.Add((IBattleEntry) attackUnit, battleUnit.gameObject);
        // Once the unit has picked a target, a crosshair appears on it and then fades out.
        this.DisplayCrosshair((IBattleUnit) attackUnit).Done((Action<GameObject>) (crosshair =>
        {
          this._unityObjectsToDestroy.Add((UnityEngine.Object) crosshair);
          this.FadeAndDelete(crosshair);
        }));
        createAttackingUnitPromise.Resolve((IBattleUnit) attackUnit);
      }), (Action<Exception>) (ex => createAttackingUnitPromise.Reject(ex)));
      return (IPromise<IBattleUnit>) createAttackingUnitPromise;
    }

    /// <summary>
    /// Battle event handler. It only queues the unit; Tick creates its scene object later.
    /// </summary>
    private void AddDefendingUnit(IBattleUnit defendingBattleUnit) => this._defendingUnitsToAdd.Add(defendingBattleUnit);

    private void CreateDefendingUnit(IBattleUnit defendingBattleUnit)
    {
      // Every defending unit uses the sentry unit's visuals, whatever unit the battle passes in.
      BattleUnit battleUnit = this._battleUnitFactory.Create(defendingBattleUnit, TroopTypeEnum.SentryUnit);
      battleUnit.transform.SetParent(this._baseView.Ground);
      this._battleUnitGameObjects.Add((IBattleEntry) defendingBattleUnit, battleUnit.gameObject);
      this._unityObjectsToDestroy.Add((UnityEngine.Object) battleUnit.gameObject);
    }

    /// <summary>
    /// Waits until the sprite is assigned, then lerps the value from 0 to 1 over 0.6 seconds with
    /// alpha set to 1 - value (0.25 gives alpha 0.75). It then stops the timer and destroys the
    /// crosshair.
    /// </summary>
    private IPromise FadeAndDelete(GameObject crosshair)
    {
      Promise FadeAndDeletePromise = new Promise();
      PromiseTimer promiseTimer = new PromiseTimer();
      PromiseTimerRunner.Run((IPromiseTimer) promiseTimer);
      SpriteRenderer spriteRenderer = crosshair.GetComponent<SpriteRenderer>();
      if ((UnityEngine.Object) spriteRenderer != (UnityEngine.Object) null)
      {
        promiseTimer.WaitUntil((Func<TimeData, bool>) (timeDat => spriteRenderer.sprite != (UnityEngine.Object) null)).Then((Func<IPromise>) (() => this._countLerpController.CountTo((Action<decimal>) (val => spriteRenderer.color = new Color(1f, 1f, 1f, 1f - (float) val)), new decimal(0), new decimal(1), 0.6f))).Then((Action) (() => promiseTimer.Stop())).Then((Action) (() => UnityEngine.Object.Destroy((UnityEngine.Object) crosshair))).Done((Action) (() => FadeAndDeletePromise.Resolve()), (Action<Exception>) (ex => FadeAndDeletePromise.Reject(ex)));
      }
      else
      {
        // Without a SpriteRenderer, the crosshair is destroyed after a plain 0.6-second wait.
        promiseTimer.WaitFor(0.6f).Then((Action) (() => promiseTimer.Stop())).Done((Action) (() => UnityEngine.Object.Destroy((UnityEngine.Object) crosshair)), (Action<Exception>) (ex => FadeAndDeletePromise.Reject(ex)));
      }
      return (IPromise) FadeAndDeletePromise;
    }

    /// <summary>
    /// Creates one battle building per base building controller, using stats for the building's
    /// current level. Every building is mapped to its scene object and gets a health bar bound to
    /// it.
    /// </summary>
    private IEnumerable<IBattleBuilding> GetBattleBuildings()
    {
      List<IBattleBuilding> battleBuildings = new List<IBattleBuilding>();
      foreach (IBaseBuildingController baseBuildingController in this._baseView.BaseBuildingControllers)
      {
        IBattleBuilding battleBuilding;
        float range;
        // Missing level entries leave range, hp, damage and damage delay at 0. Frequency falls
        // back to 1 second, sentry spawn times to a single 30 seconds, and splash radius to 1.
        baseBuildingController.ParcelBuilding.DefenseTargetRange.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out range);
        uint hp;
        baseBuildingController.ParcelBuilding.BuildingHp.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out hp);
        TimeSpan damageFrequency;
        if (!baseBuildingController.ParcelBuilding.DefenseDamageFrequency.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damageFrequency))
        {
          damageFrequency = new TimeSpan(0, 0, 1);
        }
        uint damage;
        baseBuildingController.ParcelBuilding.DefenseDamageValue.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damage);
        float damageDelay;
        baseBuildingController.ParcelBuilding.DefenseDamageDelay.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out damageDelay);
        // Buildings that are upgrading, unfinished or have no range are passive targets. Their
        // type comes from the building and its list entry, and anything unmatched counts as
        // None.
        if (baseBuildingController.ParcelBuilding.IsUpgrading || !baseBuildingController.ParcelBuilding.IsDoneBuilding || (double) range <= 0.0)
        {
          ParcelBuildingTypeEntry buildingTypeEntry = Enumerable.FirstOrDefault<ParcelBuildingTypeEntry>((IEnumerable<ParcelBuildingTypeEntry>) this._buildingTypeProvider.BuildingTypes, (Func<ParcelBuildingTypeEntry, bool>) (pbte => pbte.ParcelBuildingType == baseBuildingController.ParcelBuilding.ParcelBuildingType));
          BattleBuildingTargetType battleBuildingType = BattleBuildingTargetType.None;
          if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
            battleBuildingType = BattleBuildingTargetType.GreatHall;
          else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall)
            battleBuildingType = BattleBuildingTargetType.Wall;
          else if (buildingTypeEntry.BuildingListEntry == ParcelBuildingListEntryEnum.Defense)
            battleBuildingType = BattleBuildingTargetType.Defense;
          else if (buildingTypeEntry.BuildingListEntry == ParcelBuildingListEntryEnum.Resource)
            battleBuildingType = BattleBuildingTargetType.Resource;
          List<Resource> resourceList = (List<Resource>) null;
          // Loot type is the first resource under the lowest storage key. If there is no storage,
          // the building carries no loot (None).
          if (baseBuildingController.ParcelBuilding.StorageItems != null)
            baseBuildingController.ParcelBuilding.StorageItems.TryGetValue(baseBuildingController.ParcelBuilding.StorageItems.Keys.Count > 0 ? Enumerable.Min<uint>((IEnumerable<uint>) baseBuildingController.ParcelBuilding.StorageItems.Keys) : 1U, out resourceList);
          Resource resource = resourceList != null ? Enumerable.FirstOrDefault<Resource>((IEnumerable<Resource>) resourceList) : (Resource) null;
          battleBuilding = (IBattleBuilding) new PassiveBattleBuilding(battleBuildingType, (GridPosition) baseBuildingController.ParcelBuilding.GridPos, (int) baseBuildingController.ParcelBuilding.BuildingSize, (float) hp, resource != null ? resource.ResourceType : ItemTypeEnum.None, string.Empty);
        }
        else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.SentryPost)
        {
          List<TimeSpan> timeSpanList;
          if (!baseBuildingController.ParcelBuilding.DefenseUnitsGenerationTimeSpans.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out timeSpanList))
          {
            timeSpanList = new List<TimeSpan>()
            {
              new TimeSpan(0, 0, 30)
            };
          }
          TroopUnit troopUnit = this._sentryUnitStats ?? new TroopUnit()
          {
            TroopType = TroopTypeEnum.SentryUnit,
            Speed = 0.5f,
            HitSpeed = 1.43f,
            Hp = 61,
            Damage = 12.87f,
            Range = 1f,
            AttackType = AttackTypeEnum.Ground,
            PreferredTarget = PreferredTargetEnum.Nearest
          };
          battleBuilding = (IBattleBuilding) new SentryBattleBuilding(this._battle, (GridPosition) baseBuildingController.ParcelBuilding.GridPos, (int) baseBuildingController.ParcelBuilding.BuildingSize, (float) hp, range, 2, timeSpanList, troopUnit, string.Empty);
        }
        else
        {
          // Only damage-dealing defences get a battle building controller. Passive buildings and
          // sentry posts do not.
          if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Mortar)
          {
            float splashRadius;
            if (!baseBuildingController.ParcelBuilding.DefenseSplashRadius.TryGetValue(baseBuildingController.ParcelBuilding.BuildingLevel, out splashRadius))
            {
              splashRadius = 1f;
            }
            // Damage frequency is passed in seconds. For example, a 1-second TimeSpan gives 1.0.
            battleBuilding = (IBattleBuilding) new SplashDamageBattleBuilding(this._battle, (GridPosition) baseBuildingController.ParcelBuilding.GridPos, (int) baseBuildingController.ParcelBuilding.BuildingSize, (float) hp, range, (float) damageFrequency.TotalSeconds, (float) damage, splashRadius, damageDelay, 2.5f, string.Empty);
          }
          else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.None)
          {
            // No building hits air units only (this branch never matches), barrel rockets hit
            // air and ground, and other defences hit ground only.
            battleBuilding = (IBattleBuilding) new SimpleBattleBuilding(this._battle, (GridPosition) baseBuildingController.ParcelBuilding.GridPos, BattleBuildingTargetType.Defense, (int) baseBuildingController.ParcelBuilding.BuildingSize, (float) hp, range, (float) damageFrequency.TotalSeconds, (float) damage, damageDelay, (IList<AttackTypeEnum>) new List<AttackTypeEnum>()
            {
              AttackTypeEnum.Air
            }, string.Empty);
          }
          else if (baseBuildingController.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket)
          {
            battleBuilding = (IBattleBuilding) new SimpleBattleBuilding(this._battle, (GridPosition) baseBuildingController.ParcelBuilding.GridPos, BattleBuildingTargetType.Defense, (int) baseBuildingController.ParcelBuilding.BuildingSize, (float) hp, range, (float) damageFrequency.TotalSeconds, (float) damage, damageDelay, (IList<AttackTypeEnum>) new List<AttackTypeEnum>()
            {
              AttackTypeEnum.Air,
              AttackTypeEnum.Ground
            }, string.Empty);
          }
          else
          {
            battleBuilding = (IBattleBuilding) new SimpleBattleBuilding(this._battle, (GridPosition) baseBuildingController.ParcelBuilding.GridPos, BattleBuildingTargetType.Defense, (int) baseBuildingController.ParcelBuilding.BuildingSize, (float) hp, range, (float) damageFrequency.TotalSeconds, (float) damage, damageDelay, (IList<AttackTypeEnum>) new List<AttackTypeEnum>()
            {
              AttackTypeEnum.Ground
            }, string.Empty);
          }
          // Connects the building's scene object and controller to its simulated building.
          this._battleBuildingControllerFactory.Create(baseBuildingController.GameObject, baseBuildingController, battleBuilding);
        }
        battleBuildings.Add(battleBuilding);
        this._buildingGameObjects.Add(battleBuilding, baseBuildingController.GameObject);
        baseBuildingController.SetupHealthBar((IBattleHasHealth) battleBuilding);
      }
      return battleBuildings;
    }

    private void SetupGrid()
    {
      // Several controllers can share one scene object. Each distinct object gets exactly one
      // destructable and one outline effect, and both are tracked for cleanup.
      List<GameObject> gameObjectList = new List<GameObject>();
      foreach (IBaseBuildingController baseBuildingController in this._baseView.BaseBuildingControllers)
      {
        if (!gameObjectList.Contains(baseBuildingController.GameObject))
        {
          gameObjectList.Add(baseBuildingController.GameObject);
          IBuildingDestructable destructable = this._buildingDestructableFactory.Create(baseBuildingController.GameObject);
          this._unityObjectsToDestroy.Add(destructable as UnityEngine.Object);
          BattleOutlineEffect battleOutlineEffect = this._battleOutlineEffectFactory.Create();
          battleOutlineEffect.AttachToBuilding(baseBuildingController);
          this._battleOutlineEffects.Add(battleOutlineEffect);
          this._unityObjectsToDestroy.Add((UnityEngine.Object) ((Component) battleOutlineEffect).gameObject);
        }
      }
    }

    /// <summary>
    /// The crosshair starts hidden and is polled until the unit picks a target. It is then parented
    /// to the target's scene object at its origin and shown. If no target is ever picked, it stays
    /// hidden and the promise stays pending.
    /// </summary>
    private IPromise<GameObject> DisplayCrosshair(IBattleUnit SAU)
    {
      Promise<GameObject> displaySpritePromise = new Promise<GameObject>();
      GameObject crosshairGO = this.CreateCrosshairGameObject();
      crosshairGO.SetActive(false);
      PromiseTimer promiseTimer = new PromiseTimer();
      PromiseTimerRunner.Run((IPromiseTimer) promiseTimer);
      promiseTimer.WaitUntil((Func<TimeData, bool>) (timeData => SAU.BattleTarget != null)).Done((Action) (() =>
      {
        PromiseTimerRunner.Stop((IPromiseTimer) promiseTimer);
        GameObject battleEntryGameObject = this.GetBattleEntryGameObject(SAU.BattleTarget);
        crosshairGO.transform.SetParent(battleEntryGameObject.transform);
        crosshairGO.transform.localPosition = Vector3.zero;
        displaySpritePromise.Resolve(crosshairGO);
        crosshairGO.SetActive(true);
      }));
      return (IPromise<GameObject>) displaySpritePromise;
    }

    private GameObject CreateCrosshairGameObject() => ((Component) this._battleCrosshairEffectFactory.Create()).gameObject;

    /// <summary>
    /// Each tracked object is destroyed 2 seconds later. The list is cleared so a later call does
    /// not destroy them again.
    /// </summary>
    private void RemoveBattleAdditions()
    {
      foreach (UnityEngine.Object Object in this._unityObjectsToDestroy)
        UnityEngine.Object.Destroy(Object, 2f);
      this._unityObjectsToDestroy.Clear();
    }

    /// <summary>
    /// Maps a reward star id to its banner text; other ids add no banner. Every call adds one to
    /// StarsToFinishMoving, and FinishBattle waits until the view model brings that count back to
    /// zero.
    /// </summary>
    private void AddToStarBannerList(int starID, Protobuf.Battle.BattleOutcome battleOutcome)
    {
      if (starID == Reward.Tower)
        this._starBannerList.Add("Great Hall Destroyed");
      else if (starID == Reward.FiftyPercent)
        this._starBannerList.Add("Majority Cleared");
      else if (starID == Reward.HundredPercent)
        this._starBannerList.Add("Total Victory");
      ++this._battleViewModel.StarsToFinishMoving;
    }
  }
}
