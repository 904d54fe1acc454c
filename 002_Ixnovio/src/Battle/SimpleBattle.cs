/*
 * Runs a fixed-step battle simulation between attacking units and a base of buildings and
 * defenders, then works out stars and plunder. The constructor leaves the state at None, and only
 * Initialize sets it to InProgress. Initialize loads resources, units and buildings and builds the
 * tile-to-building map that pathfinding is set up from. Tick and QuickRun then drive the battle:
 * Tick turns elapsed time into whole 1/60-second steps and carries the fraction over to the next
 * call. Each step in TickBattle checks the end condition, frees the nodes of dead buildings,
 * releases scheduled units, applies a scheduled surrender, ticks units and buildings, and then
 * recomputes plunder and star events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Battle.Pathfinding;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Battle
{
  public class SimpleBattle : IBattle
  {
    public event OnAttackingUnitAddedEventHandler OnAttackingUnitAddedEvent;
    public event OnDefendingUnitAddedEventHandler OnDefendingUnitAddedEvent;
    public event OnStarEarnedEventHandler OnStarEarnedEvent;

    public IDictionary<ItemTypeEnum, int> ResourcesPlundered { get; private set; }

    public IEnumerable<IBattleUnit> AttackingUnits { get; private set; }
    public IEnumerable<IBattleUnit> DefendingUnits { get; private set; }
    public IEnumerable<IBattleBuilding> BattleBuildings { get; private set; }
    public TileGrid TileGrid { get; set; }

    public float CurBattleTime { get; private set; }
    public float MaxBattleTime { get; }

    public Ixnovio.Communication.Protobuf.Battle.BattleOutcome BattleOutcome { get; private set; }
    public Ixnovio.Battle.BattleState BattleState { get; private set; }

    public bool HasSurrendered { get; private set; }

    private Dictionary<ItemTypeEnum, int> _availableResources = new Dictionary<ItemTypeEnum, int>();
    private int _availableUnitCount;
    /// <summary>
    /// The battle ends once the number of dead attackers reaches the available unit count, the
    /// clock reaches MaxBattleTime, or the hundred-percent star has been recorded. That star flag
    /// is only set late in a step, so the battle finishes in the step after it is earned. For
    /// example, with 5 available units, 5 dead attackers end the battle even if more units are
    /// still scheduled.
    /// </summary>
    private bool _endCondition => AttackingUnits.Count((au => !au.IsAlive)) >= _availableUnitCount || this.CurBattleTime >= this.MaxBattleTime || _winConditionHundredPercentComplete;

    /// <summary>
    /// Scheduled units are keyed by the unit and map to the battle time in seconds at which they
    /// join.
    /// </summary>
    private IDictionary<IBattleUnit, double> _attackingUnitsToAdd = new Dictionary<IBattleUnit, double>();
    private IDictionary<IBattleUnit, double> _defendingUnitsToAdd = new Dictionary<IBattleUnit, double>();

    /// <summary>
    /// This is the first GreatHall building, or null when there is none. In that case the tower
    /// star can never be earned and plunder from hall damage counts as zero.
    /// </summary>
    private IBattleBuilding _centerTowerBattleBuilding;

    // 50% of buildings destroyed
    private bool _winConditionFiftyPercent => BattleBuildings.Count(bb => bb.BuildingType != BattleBuildingTargetType.Wall && !bb.IsAlive) >= Mathf.CeilToInt((BattleBuildings.Count(bb => bb.BuildingType != BattleBuildingTargetType.Wall)) / 2f);
    /// <summary>
    /// The fifty-percent condition above ignores walls and rounds half up. For example, 7 non-wall
    /// buildings need 4 destroyed. The Complete flags record that a star's event has already fired,
    /// so each star is raised once.
    /// </summary>
    private bool _winConditionFiftyPercentComplete;
    // Tower destroyed
    private bool _winConditionTowerDestroyed => _centerTowerBattleBuilding != null && !_centerTowerBattleBuilding.IsAlive;
    private bool _winConditionTowerDestroyedComplete;
    // 100% of buildings destroyed
    private bool _winConditionHundredPercent => BattleBuildings.Count(bb => bb.BuildingType != BattleBuildingTargetType.Wall && !bb.IsAlive) >= BattleBuildings.Count(bb => bb.BuildingType != BattleBuildingTargetType.Wall);
    /// <summary>
    /// With no non-wall buildings, 0 &gt;= 0 holds, so the hundred-percent condition is met on the
    /// first step.
    /// </summary>
    private bool _winConditionHundredPercentComplete;

    public Ixnovio.Battle.Pathfinding.IPathfinding Pathfinding { get; private set; }

    private Dictionary<GridPosition, IBattleBuilding> _battleBuildingPositions = new Dictionary<GridPosition, IBattleBuilding>();

    /// <summary>
    /// Null means no surrender is scheduled.
    /// </summary>
    private float? _timeToSurrender;

    public SimpleBattle(float maxBattleTime)
    {
      Pathfinding = new MinHeapPathfinding();

      Rect gridRect = new Rect(new Vector2(-106.66f, -106.66f), new Vector2(213.33f, 213.33f));
      TileGrid = new TileGrid(gridRect);
      TileGrid.CreateGrid(new Vector2(32f, 32f), false);

      BattleState = Ixnovio.Battle.BattleState.None;
      MaxBattleTime = maxBattleTime;
      _timeToSurrender = null;
      HasSurrendered = false;
    }

    /// <summary>
    /// The resources are copied, so later changes to the caller's dictionary do not change plunder.
    /// ResourcesPlundered starts at 0 for the same keys. The position map must be built before
    /// SetupPathFinding, because that call reads it.
    /// </summary>
    public void Initialize(IDictionary<ItemTypeEnum, int> availableResources, int availableUnitCount, IEnumerable<IBattleUnit> attackingUnits, IEnumerable<IBattleBuilding> baseBuildings, IEnumerable<IBattleUnit> defenseUnits = null)
    {
      HasSurrendered = false;
      _timeToSurrender = null;
      _availableResources = availableResources.ToDictionary(ar => ar.Key, ar => ar.Value);
      ResourcesPlundered = availableResources.ToDictionary(ar => ar.Key, ar => 0);
      _availableUnitCount = availableUnitCount;
      this.CurBattleTime = 0f;
      BattleBuildings = baseBuildings;
      AttackingUnits = attackingUnits ?? new List<IBattleUnit>();
      DefendingUnits = defenseUnits ?? new List<IBattleUnit>();

      BattleOutcome = Ixnovio.Communication.Protobuf.Battle.BattleOutcome.Unknown;
      BattleState = Ixnovio.Battle.BattleState.InProgress;
      
      _winConditionFiftyPercentComplete = false;
      _winConditionTowerDestroyedComplete = false;
      _winConditionHundredPercentComplete = false;

      this.SetupBattleBuildingPositions();
      _centerTowerBattleBuilding = this.BattleBuildings.FirstOrDefault((b) => b.BuildingType == BattleBuildingTargetType.GreatHall);

      SetupPathFinding();
    }

    /// <summary>
    /// Repeats Tick with the same deltaTime until the battle leaves InProgress. Exceptions from
    /// Tick are swallowed and counted, and after more than 10000 of them the battle is forced to
    /// Finished with an outcome taken from the stars earned so far.
    /// </summary>
    public BattleState QuickRun(float deltaTime)
    {
      uint emergecyCounter = 0u;
      while (this.BattleState == Ixnovio.Battle.BattleState.InProgress)
      {
        try
        {
          Tick(deltaTime);
        }
        catch (Exception)
        {
          emergecyCounter++;
          if(emergecyCounter > 10000u)
          {
            this.BattleState = Ixnovio.Battle.BattleState.Finished;
            this.SetupBattleOutcome();
          }
        }
      }
      return BattleState;
    }

    /// <summary>
    /// The fraction of a 1/60-second step that has not yet run, carried between Tick calls.
    /// </summary>
    private float _leftOverTick = 0f;
    public BattleState Tick(float deltaTime)
    {
      float serverTickRate = 60f;

      // For example, deltaTime 0.025 gives 1.5, so one step runs and 0.5 is carried over. The next
      // call with 0.025 then gives 2.0, and two steps run.
      float tickTime = deltaTime * serverTickRate + _leftOverTick;
      int ticksToRun = (int)tickTime;
      _leftOverTick = tickTime - ticksToRun;

      // The step length 1/60 is rounded to 7 decimals (0.0166667) and then passed to each step as
      // a float.
      decimal single60Tick = Math.Round((decimal)(1f / serverTickRate), 7);

      // When this call adds up to less than one whole step, no step runs and None is returned
      // instead of the current state.
      BattleState battleState = BattleState.None;
      for (int i = 0; i < ticksToRun; i++)
      {
        battleState = TickBattle((float)single60Tick);
      }

      return battleState;
    }

    /// <summary>
    /// The highest dead-building count seen so far, so that pathfinding nodes are only updated when
    /// another building has died.
    /// </summary>
    private int _deadBuildingsCount = 0;

    private BattleState TickBattle(float deltaTime)
    {
      // The clock advances even after the battle has finished.
      CurBattleTime += deltaTime;

      if (BattleState != Ixnovio.Battle.BattleState.InProgress)
      {
        return BattleState;
      }

      // After finishing here, units get one more tick, and the rest of this step still runs.
      if (_endCondition)
      {
        BattleState = BattleState.Finished;
        SetupBattleOutcome();

        foreach (var battleUnit in AttackingUnits.Union(DefendingUnits))
        {
          battleUnit.Tick(deltaTime);
        }
      }

      // This query is lazy, so it is evaluated once for the count and again in the foreach.
      var battleBuildingDead = BattleBuildings.Where(bb => !bb.IsAlive);
      var deadBuildingsCount = battleBuildingDead.Count();
      if (deadBuildingsCount > _deadBuildingsCount)
      {
        _deadBuildingsCount = deadBuildingsCount;

        //Set dead buildings nodes usable
        List<GridPosition> allBuildingPositions = new List<GridPosition>();

        foreach (IBattleBuilding bb in battleBuildingDead)
        {
          allBuildingPositions.AddRange(bb.OccupiedPositions);
        }

        // The tiles of every dead building are passed again, including buildings whose tiles were
        // freed in earlier steps.
        Pathfinding.SetNodesUsable(allBuildingPositions.ToArray());
      }

      // Units whose scheduled time has come are collected first and removed after the loop,
      // because removing entries from a dictionary while enumerating it throws.
      if (_attackingUnitsToAdd.Count > 0)
      {
        var battelUnitsAdded = new List<IBattleUnit>();
        foreach (var kvp in _attackingUnitsToAdd)
        {
          if (CurBattleTime >= kvp.Value)
          {
            AddAttackingUnit(kvp.Key);
            battelUnitsAdded.Add(kvp.Key);
          }
        }
        if (battelUnitsAdded.Count > 0)
        {
          foreach (var battleUnit in battelUnitsAdded)
          {
            _attackingUnitsToAdd.Remove(battleUnit);
          }
        }
      }

      if (_defendingUnitsToAdd.Count > 0)
      {
        var battelUnitsAdded = new List<IBattleUnit>();
        foreach (var kvp in _defendingUnitsToAdd)
        {
          if (CurBattleTime >= kvp.Value)
          {
            AddDefendingUnit(kvp.Key);
            battelUnitsAdded.Add(kvp.Key);
          }
        }
        if (battelUnitsAdded.Count > 0)
        {
          foreach (var battleUnit in battelUnitsAdded)
          {
            _defendingUnitsToAdd.Remove(battleUnit);
          }
        }
      }

      // A scheduled surrender takes effect in the first step whose clock reaches it, before
      // anything is ticked.
      if (_timeToSurrender.HasValue && CurBattleTime >= _timeToSurrender.Value)
      {
        Surrender();
        return BattleState;
      }

      //Update remaining ticking entries
      foreach (var battleTickable in AttackingUnits.Concat(DefendingUnits).OfType<IBattleTickable>().Concat(BattleBuildings.OfType<IBattleTickable>()))
      {
        // Only entries that implement IBattleTickable are ticked: attackers first, then defenders,
        // then buildings.
        battleTickable.Tick(deltaTime);
      }

      #region Win Condition
      // Plunder is recomputed from current health on every step, so it always reflects the damage
      // done so far.
      CalculatePlunder();

      // The outcome is refreshed before the event fires, so handlers receive a star count that
      // includes this star. Exceptions from handlers are swallowed so the battle keeps running.
      if (_winConditionTowerDestroyed && !_winConditionTowerDestroyedComplete)
      {
        //Set outcome and trigger event
        _winConditionTowerDestroyedComplete = true;
        SetupBattleOutcome();

        try
        {
          OnStarEarnedEvent?.Invoke(Reward.Tower, BattleOutcome);
        }
        catch (Exception)
        {
          // ignored
        }
      }

      if (_winConditionFiftyPercent && !_winConditionFiftyPercentComplete)
      {
        //Set outcome and trigger event
        _winConditionFiftyPercentComplete = true;
        SetupBattleOutcome();

        try
        {
          OnStarEarnedEvent?.Invoke(Reward.FiftyPercent, BattleOutcome);
        }
        catch (Exception)
        {
          // ignored
        }
      }

      // Setting this flag also meets _endCondition, so the battle finishes on the next step.
      if (_winConditionHundredPercent && !_winConditionHundredPercentComplete)
      {
        //Set outcome and trigger event
        _winConditionHundredPercentComplete = true;
        SetupBattleOutcome();

        try
        {
          OnStarEarnedEvent?.Invoke(Reward.HundredPercent, BattleOutcome);
        }
        catch (Exception)
        {
          // ignored
        }
      }

      #endregion

      return this.BattleState;
    }

    /// <summary>
    /// Builds a new list instead of adding to the existing sequence, so the list the caller passed
    /// to Initialize is not changed.
    /// </summary>
    public void AddAttackingUnit(IBattleUnit battleUnit)
    {
      var attackingUnitsList = AttackingUnits.ToList();
      attackingUnitsList.Add(battleUnit);
      AttackingUnits = attackingUnitsList;

      OnAttackingUnitAddedEvent?.Invoke(battleUnit);
    }

    /// <summary>
    /// A unit that is already scheduled keeps its first time.
    /// </summary>
    public void AddAttackingUnitAtTime(IBattleUnit battleUnit, float timeIntoBattle)
    {
      if (!_attackingUnitsToAdd.ContainsKey(battleUnit))
      {
        _attackingUnitsToAdd.Add(battleUnit, timeIntoBattle);
      }
    }

    public void AddDefendingUnit(IBattleUnit battleUnit)
    {
      var defendingUnitList = DefendingUnits.ToList();
      defendingUnitList.Add(battleUnit);
      DefendingUnits = defendingUnitList;
      OnDefendingUnitAddedEvent?.Invoke(battleUnit);
    }

    public void AddDefendingUnitAtTime(IBattleUnit battleUnit, float timeIntoBattle)
    {
      if (!_defendingUnitsToAdd.ContainsKey(battleUnit))
      {
        _defendingUnitsToAdd.Add(battleUnit, timeIntoBattle);
      }
    }

    /// <summary>
    /// The map is filled once in Initialize from the buildings alive then, so tiles of buildings
    /// that have since died still resolve.
    /// </summary>
    public bool TryGetBattleBuilding(GridPosition gridPosition, out IBattleBuilding battleBuilding)
    {
      return _battleBuildingPositions.TryGetValue(gridPosition, out battleBuilding);
    }

    /// <summary>
    /// The outcome reflects the stars earned up to now. HasSurrendered marks how the battle ended.
    /// </summary>
    public void Surrender()
    {
      SetupBattleOutcome();
      BattleState = BattleState.Finished;
      HasSurrendered = true;
    }

    public void SurrenderAtTime(float timeIntoBattle)
    {
      _timeToSurrender = timeIntoBattle;
    }

    /// <summary>
    /// Each alive building covers a BuildingSize by BuildingSize square from its GridPosition. For
    /// example, size 2 at (3,4) covers (3,4), (3,5), (4,4) and (4,5). Where buildings overlap, the
    /// first one keeps the tile.
    /// </summary>
    private void SetupBattleBuildingPositions()
    {
      foreach (IBattleBuilding bb in BattleBuildings.Where(bb => bb.IsAlive))
      {
        for (int i = 0; i < bb.BuildingSize; i++)
        {
          for (int j = 0; j < bb.BuildingSize; j++)
          {
            GridPosition gridPosition = new GridPosition(bb.GridPosition.X + i, bb.GridPosition.Y + j);
            if (!_battleBuildingPositions.ContainsKey(gridPosition))
            {
              _battleBuildingPositions.Add(gridPosition, bb);
            }
          }
        }
      }
    }

    private void SetupPathFinding()
    {
      Pathfinding.Setup(_battleBuildingPositions, TileGrid.grid.GetLength(0));
    }

    /// <summary>
    /// Counts the fifty-percent and hundred-percent flags plus the live tower condition. 0 gives
    /// Defeat, 1 gives one star, 2 gives two stars and 3 gives three stars.
    /// </summary>
    private void SetupBattleOutcome()
    {
      int achievedCount = 0;

      try
      {
        if (_winConditionFiftyPercentComplete)
        {
          achievedCount++;
        }
      }
      catch (Exception)
      {
        // ignored
      }

      try
      {
        if (_winConditionHundredPercentComplete)
        {
          achievedCount++;
        }
      }
      catch (Exception)
      {
        // ignored
      }

      try
      {
        if (_winConditionTowerDestroyed)
        {
          achievedCount++;
        }
      }
      catch (Exception)
      {
        // ignored
      }

      if (achievedCount <= 0)
      {
        BattleOutcome = Ixnovio.Communication.Protobuf.Battle.BattleOutcome.Defeat;
        return;
      }

      if (achievedCount <= 1)
      {
        BattleOutcome = Ixnovio.Communication.Protobuf.Battle.BattleOutcome.OneStarVictory;
        return;
      }

      if (achievedCount <= 2)
      {
        BattleOutcome = Ixnovio.Communication.Protobuf.Battle.BattleOutcome.TwoStarVictory;
        return;
      }

      if (achievedCount >= 3)
      {
        BattleOutcome = Ixnovio.Communication.Protobuf.Battle.BattleOutcome.ThreeStarVictory;
      }
    }

    /// <summary>
    /// For each resource, the damage fraction of the GreatHall is combined with the average damage
    /// fraction of the buildings that loot that resource. Each part earns half of the available
    /// amount. If no building loots the resource, the whole amount is scaled by hall damage alone.
    /// For example, with 1000 gold, a hall at half health, and two gold buildings at 0% and 100%
    /// health: 500*0.5 + 500*0.5 = 500.
    /// </summary>
    private void CalculatePlunder()
    {
      foreach (var availableResource in _availableResources)
      {
        float resourcesPlundered = 0f;

        var destroyedBuildingPercent = _centerTowerBattleBuilding == null ? 0f : (_centerTowerBattleBuilding.MaxHealth - _centerTowerBattleBuilding.CurHealth) / _centerTowerBattleBuilding.MaxHealth;
        var resourceSpecificBuildings = this.BattleBuildings.Where(bb => bb.LootableType == availableResource.Key);
        var resourceSpecificBuildingCount = resourceSpecificBuildings.Count();

        if (resourceSpecificBuildingCount > 0)
        {
          resourcesPlundered = (availableResource.Value / 2f) * destroyedBuildingPercent;

          float specificBuildingPercent = 0f;
          foreach(var specificbuilding in resourceSpecificBuildings)
          {
            specificBuildingPercent += (specificbuilding.MaxHealth - specificbuilding.CurHealth) / specificbuilding.MaxHealth;
          }
          specificBuildingPercent /= resourceSpecificBuildingCount;
          resourcesPlundered += (availableResource.Value / 2f) * specificBuildingPercent;
        }
        else
        {
          resourcesPlundered = availableResource.Value * destroyedBuildingPercent;
        }

        // The result is capped at the available amount and truncated to an int. It overwrites the
        // previous step's value.
        resourcesPlundered = Mathf.Min(resourcesPlundered, availableResource.Value);

        ResourcesPlundered[availableResource.Key] = (int)resourcesPlundered;
      }
    }
  }
}
