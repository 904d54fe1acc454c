/*
 * Drives a ground defender on the battle grid. It picks the nearest living ground attacker, walks
 * toward a cell within attack range and damages the target on a timer. Tick works in three phases:
 * a path cooldown, a target-search cooldown, and an action phase that moves, attacks or starts a
 * background search. SetupPath and SetupNewTarget reset their cooldown and set a busy flag before
 * their thread-pool work starts, and Tick blocks on the pending task once the 0.3 second cooldown
 * has passed. Cells are held through the battle's pathfinding claims. Spare time from a finished
 * phase, step or kill is spent by calling Tick again.
 */
namespace Ixnovio.Battle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixnovio.Battle.Pathfinding;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Grid;
    using UnityEngine;

    public class AsyncSentryDefenseUnit : IBattleUnit, IPathingUnit
    {
        private float _attackRange;
        private List<GridPosition> _pathingPath = new List<GridPosition>();
        /// <summary>
        /// Cached cell used for every range check instead of the target's live position: the
        /// nearest occupied cell for a building target, or the target's own cell otherwise.
        /// SetTarget and SetupPath refresh it.
        /// </summary>
        private GridPosition _battleTargetPosition;
        private float _attackTimer = 0;

        private IBattle _battle;
        private bool _isMoving;
        /// <summary>
        /// Starting at the maximum makes the first Tick skip the path cooldown phase and go
        /// straight to acting; SetupPath resets it to 0.
        /// </summary>
        private float _pathCalculateCurTime = PathCalculateMaxTime;
        private const float PathCalculateMaxTime = 0.3f;
        private bool _isCalculatingPath;

        private float _findTargetCalculateCurTime = FindTargetCalculateMaxTime;
        private const float FindTargetCalculateMaxTime = 0.3f;
        private bool _isFindingTarget;
        private Task _findingTargetTask;
        private Task _calculatingPathTask;

        public AsyncSentryDefenseUnit(IBattle battle, GridPosition gridPos, float hp, float attackRange, float runningSpeed,
            float attackPoints, float attackSpeed)
        {
            _battle = battle;
            // Takes the requested cell if it can be claimed. Otherwise it scans every grid node
            // for claimable cells and takes the one nearest the requested cell by Distance. If no
            // node is claimable, FirstOrDefault yields the default GridPosition.
            if (_battle.Pathfinding.CanClaimSpot(gridPos, this))
            {
                GridPosition = gridPos;
                NextGridPosition = gridPos;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, gridPos);
            }
            else
            {
                var closestSpot = _battle.TileGrid.grid
                        .Cast<Grid.Node>().Select(node => node.gridSpot)
                        .Where(gp => _battle.Pathfinding.CanClaimSpot(gp, this))
                        .OrderBy(gp => gridPos.Distance(gp))
                        .FirstOrDefault()
                    ;
                GridPosition = closestSpot;
                NextGridPosition = closestSpot;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, closestSpot);
            }

            // Old and current claim start out equal, since the unit has not moved yet.
            PathingClaimOld = PathingClaim;

            MaxHealth = hp;
            CurHealth = MaxHealth;
            State = BattleUnitState.Idle;
            MovementPercentage = 0;
            RunningSpeed = runningSpeed;

            DamagePerAttack = attackPoints;
            AttackSpeed = attackSpeed;

            _attackRange = attackRange;
        }

        public float RunningSpeed { get; private set; }
        public float MovementPercentage { get; private set; }
        public GridPosition NextGridPosition { get; private set; }
        public AttackTypeEnum ClaimLayer { get; private set; }

        public event OnDamageTakenEventHandler OnDamageTaken;


        public GridPosition GridPosition { get; private set; }


        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }

        public bool IsAlive => State != BattleUnitState.Dead;

        public IBattleEntry BattleTarget { get; private set; }

        public float DamagePerAttack { get; private set; }
        public float AttackSpeed { get; private set; }

        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;

        /// <summary>
        /// Gate for TryAttack; range is measured against the cached target cell.
        /// </summary>
        private bool _canAttack => IsAlive && BattleTarget != null && IsInDistanceOfTarget();

        public GridPosition PathingStart { get; private set; }
        public GridPosition PathingEnd { get; private set; }
        public IEnumerable<GridPosition> PathingPath => _pathingPath;
        public PathFindingClaim PathingClaimOld { get; private set; }
        public PathFindingClaim PathingClaim { get; private set; }

        public BattleUnitState State { get; private set; }

        public void Tick(float deltaTime)
        {
            // Once the battle is over, living units are parked in Idle and nothing else runs.
            if (_battle.BattleState == BattleState.Finished)
            {
                if (State != BattleUnitState.Dead)
                {
                    State = BattleUnitState.Idle;
                }

                return;
            }

            if (State == BattleUnitState.Dead)
                return;


            // Path phase, entered while the cooldown since the last SetupPath is running or its
            // task is still busy. Example: a cooldown of 0.25 plus a deltaTime of 0.1 gives 0.35,
            // so 0.05 goes on to the recursive Tick below.
            if (_pathCalculateCurTime < PathCalculateMaxTime || _isCalculatingPath)
            {
                _pathCalculateCurTime += deltaTime;
                if (_isCalculatingPath && _pathCalculateCurTime >= PathCalculateMaxTime)
                {
                    // Once the cooldown is up, block on the pending path task so the path is
                    // complete before it is used below.
                    _calculatingPathTask?.GetAwaiter().GetResult();
                }

                // GetResult waits for the whole SetupPath method, including its final flag reset,
                // so this check passes in the same Tick that blocked.
                if (_pathCalculateCurTime >= PathCalculateMaxTime && !_isCalculatingPath)
                {
                    // Index 1 of the path is the first cell to step into, so a path with one entry
                    // or none claims nothing. If that cell is taken or the claim returns None, the
                    // path is cleared and the action phase requests a new one.
                    if (_pathingPath.Count > 1)
                    {
                        var nextGridPos = _pathingPath[1];
                        if (_battle.Pathfinding.CanClaimSpot(nextGridPos, this))
                        {
                            NextGridPosition = nextGridPos;
                            var newPathFindingClaim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                            if (newPathFindingClaim == PathFindingClaim.None)
                            {
                                _pathingPath.Clear();
                                return;
                            }

                            PathingClaim = newPathFindingClaim;
                        }
                        else
                        {
                            _pathingPath.Clear();
                            return;
                        }
                    }

                    // The cooldown overshoot is handed to the recursive Tick, which spends it in
                    // the next phase.
                    var deltaTimeRemaining = _pathCalculateCurTime - PathCalculateMaxTime;
                    Tick(deltaTimeRemaining);
                }
            }
            else if (_findTargetCalculateCurTime < FindTargetCalculateMaxTime || _isFindingTarget)
            {
                _findTargetCalculateCurTime += deltaTime;
                if (_isFindingTarget && _findTargetCalculateCurTime >= FindTargetCalculateMaxTime)
                {
                    // Block on the pending search so BattleTarget is final before it is used
                    // below.
                    _findingTargetTask?.GetAwaiter().GetResult();
                }

                if (_findTargetCalculateCurTime >= FindTargetCalculateMaxTime && !_isFindingTarget)
                {
                    var deltaTimeRemaining = _findTargetCalculateCurTime - FindTargetCalculateMaxTime;
                    Tick(deltaTimeRemaining);
                }
            }
            else
            {
                // Action phase. A unit in the middle of a step keeps walking and only asks for a
                // path once its path has run out.
                if (_isMoving)
                {
                    if (_pathingPath.Count <= 0)
                    {
                        _calculatingPathTask = SetupPath();
                        return;
                    }

                    MoveTowardTarget(deltaTime);
                    return;
                }

                // A missing or dead target clears the path and starts a background search. The
                // search resets the target cooldown, so the next Ticks stay in the target phase
                // until it is done.
                if (BattleTarget == null || !BattleTarget.IsAlive)
                {
                    _pathingPath.Clear();
                    _findingTargetTask = SetupNewTarget();
                    return;
                }

                if (BattleTarget != null)
                {
                    // In range, the unit attacks and drops its path, so any later movement starts
                    // from a fresh path.
                    if (IsInDistanceOfTarget())
                    {
                        TryAttack(deltaTime);
                        _pathingPath.Clear();
                        return;
                    }

                    // SetupPath runs its first lines synchronously, so the next Tick already finds
                    // the path phase active.
                    if (_pathingPath.Count <= 0)
                    {
                        _calculatingPathTask = SetupPath();
                        return;
                    }

                    MoveTowardTarget(deltaTime);
                }
            }
        }

        /// <summary>
        /// Accumulates time and fires one Attack per AttackSpeed seconds, so AttackSpeed is the
        /// interval between hits. Example: AttackSpeed 1, timer 0.8 and deltaTime 0.5 give 1.3,
        /// which is one hit; the timer is then reset to 0 and the 0.3 remainder is dropped.
        /// </summary>
        public void TryAttack(float deltaTime)
        {
            // Running becomes Idle while in range; an Attacking state already in place is kept
            // between hits.
            if (State != BattleUnitState.Attacking)
            {
                State = BattleUnitState.Idle;
            }

            MovementPercentage = 0;
            if (_canAttack)
            {
                NextGridPosition = BattleTarget.GridPosition;

                var deltaTimeRemaining = deltaTime;
                _attackTimer += deltaTime;
                if (_attackTimer >= AttackSpeed)
                {
                    var isOutOfTargets = false;
                    while (_attackTimer >= AttackSpeed && !isOutOfTargets)
                    {
                        Attack();
                        _attackTimer -= AttackSpeed;
                        deltaTimeRemaining -= AttackSpeed;

                        if (BattleTarget == null || !BattleTarget.IsAlive)
                        {
                            isOutOfTargets = true;
                            break;
                        }
                    }

                    _attackTimer = 0;
                    // If the target died mid-loop, the leftover deltaTime goes to Tick, which
                    // starts a new target search. Example: deltaTime 2, AttackSpeed 0.5, timer 0;
                    // if the target dies after the second hit, 2 − 0.5 − 0.5 = 1 second goes to
                    // Tick.
                    if (isOutOfTargets && deltaTimeRemaining > 0)
                    {
                        Tick(deltaTimeRemaining);
                    }
                }
            }
        }

        /// <summary>
        /// Health may go below zero. At zero or less the unit turns Dead, releases its pathfinding
        /// claims and drops its target, after which Tick returns early. Exceptions thrown by
        /// OnDamageTaken subscribers are caught and dropped, so death handling still runs.
        /// </summary>
        public void Damage(float damageAmount)
        {
            CurHealth -= damageAmount;

            try
            {
                OnDamageTaken?.Invoke();
            }
            catch (Exception e)
            {
            }

            if (CurHealth <= 0)
            {
                State = BattleUnitState.Dead;
                _battle.Pathfinding.UnclaimOldSpots(this);
                BattleTarget = null;
            }
        }

        /// <summary>
        /// Clamps at MaxHealth. Example: MaxHealth 100, CurHealth 90 and a heal of 20 give 100.
        /// </summary>
        public void Heal(float healAmount)
        {
            if (CurHealth + healAmount >= MaxHealth)
            {
                CurHealth = MaxHealth;
                return;
            }

            CurHealth += healAmount;
        }

        public bool IsInDistanceOfTarget()
        {
            return IsInDistanceOfTarget(out var _);
        }

        /// <summary>
        /// Measures from the current cell to the cached target cell, not to the target's live cell.
        /// Returns false with a distance of 0 when there is no target.
        /// </summary>
        public bool IsInDistanceOfTarget(out float distance)
        {
            if (BattleTarget == null)
            {
                distance = 0;
                return false;
            }

            distance = GridPosition.Distance(_battleTargetPosition);
            return distance <= _attackRange;
        }

        /// <summary>
        /// Only a weight of 0 is refused, and CalculateWeight returns 0 just for inner cells of a
        /// living building.
        /// </summary>
        public bool IsAllowedToClaim(GridPosition gridPosition, WeightType pathWeightType)
        {
            return CalculateWeight(gridPosition, pathWeightType) >= 1;
        }

        /// <summary>
        /// Returns 0 for a cell of a living building whose four orthogonal neighbours all belong to
        /// that building. Otherwise it returns 10, or 14 for a diagonal step (1.41 × 10 = 14.1,
        /// truncated). With a square footprint of size 3 only the centre cell gets 0; sizes 1 and 2
        /// have no such cell.
        /// </summary>
        public int CalculateWeight(GridPosition gridPosition, WeightType pathWeightType)
        {
            if (_battle.TryGetBattleBuilding(gridPosition, out var battleBuilding))
            {
                if (battleBuilding.IsAlive && battleBuilding.OccupiedPositions.Contains(gridPosition + new GridPosition(0, 1)) &&
                    battleBuilding.OccupiedPositions.Contains(gridPosition - new GridPosition(0, 1)) &&
                    battleBuilding.OccupiedPositions.Contains(gridPosition + new GridPosition(1, 0)) &&
                    battleBuilding.OccupiedPositions.Contains(gridPosition - new GridPosition(1, 0)))
                {
                    return 0;
                }
            }

            float weight = 1;

            if ((pathWeightType & WeightType.Diagonal) == WeightType.Diagonal)
            {
                weight *= 1.41f;
            }


            return (int)(weight * 10);
        }

        /// <summary>
        /// MovementPercentage is progress across the current step at RunningSpeed cells per second,
        /// so a value of 1 means NextGridPosition has been reached. On arrival the unit commits the
        /// cell and takes index 1 of the path as its next step. It then either continues, stops so
        /// that Tick requests a new path, or, once in range, hands the leftover time to Tick to
        /// attack.
        /// </summary>
        private void MoveTowardTarget(float deltaTime)
        {
            if (!_isMoving)
            {
                State = BattleUnitState.Running;
                _isMoving = true;
            }

            if (State == BattleUnitState.Running)
            {
                MovementPercentage += deltaTime * RunningSpeed;
            }

            // Progress beyond one cell is kept for the next step; for example, 1.3 leaves 0.3.
            if (MovementPercentage >= 1)
            {
                MovementPercentage -= 1;
                if (_pathingPath.Count > 0)
                {
                    // Dropping index 0 makes the cell just reached the new head, so index 1 is
                    // again the next step.
                    _pathingPath.RemoveAt(0);
                }

                _isMoving = false;
                PathingClaimOld = PathingClaim;
                GridPosition = NextGridPosition;

                if (!IsInDistanceOfTarget())
                {
                    // A non-building target that has moved more than the attack range away from
                    // the cached cell is re-cached. The path is then cleared so a new one is
                    // computed toward it.
                    if (BattleTarget != null && !typeof(IBattleBuilding).IsAssignableFrom(BattleTarget.GetType()))
                    {
                        if (BattleTarget.GridPosition.Distance(_battleTargetPosition) > _attackRange)
                        {
                            SetTarget(BattleTarget);
                            _pathingPath.Clear();
                        }
                    }

                    // With fewer than two entries there is no next step, so the path is cleared
                    // and the action phase asks SetupPath for a new one.
                    if (_pathingPath.Count > 1)
                    {
                        var nextGridPos = _pathingPath[1];
                        if (_battle.Pathfinding.CanClaimSpot(nextGridPos, this))
                        {
                            NextGridPosition = nextGridPos;
                        }
                        else
                        {
                            _pathingPath.Clear();
                            return;
                        }
                    }
                    else
                    {
                        _pathingPath.Clear();
                        return;
                    }

                    // A leftover of a full cell or more is spent at once: Tick(0) reaches
                    // MoveTowardTarget again, which steps another cell.
                    if (MovementPercentage >= 1)
                    {
                        Tick(0f);
                    }
                }
                else
                {
                    // In range, the unit stops on this cell and turns leftover progress back into
                    // time. Example: RunningSpeed 2 and progress 0.3 give 0.15 seconds for Tick to
                    // spend attacking.
                    NextGridPosition = GridPosition;
                    var timeOvershoot = MovementPercentage / RunningSpeed;
                    MovementPercentage = 0f;
                    Tick(timeOvershoot);
                }

                // Claims the chosen next cell, unless the unit is staying put or is in range, or
                // the cell is the target's own. If the cell cannot be claimed or the claim returns
                // None, the unit stays put and drops its path so a new one is computed.
                if (NextGridPosition != GridPosition && !IsInDistanceOfTarget() && BattleTarget != null &&
                    NextGridPosition != BattleTarget.GridPosition)
                {
                    if (_battle.Pathfinding.CanClaimSpot(NextGridPosition, this))
                    {
                        var newPathFindingClaim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                        if (newPathFindingClaim == PathFindingClaim.None)
                        {
                            NextGridPosition = GridPosition;
                            _pathingPath.Clear();
                            _isMoving = false;
                            return;
                        }

                        PathingClaim = newPathFindingClaim;
                        return;
                    }

                    NextGridPosition = GridPosition;
                    _pathingPath.Clear();
                    _isMoving = false;
                }
            }
        }

        /// <summary>
        /// The lines before the first await run on the caller's thread, so Tick sees the cooldown
        /// reset and the busy flag at once; the path work itself runs on the thread pool.
        /// Exceptions are caught and dropped. _isCalculatingPath is cleared only after the whole
        /// method finishes, and the blocking GetResult in Tick waits for that.
        /// </summary>
        private async Task SetupPath()
        {
            State = BattleUnitState.Idle;

            _pathCalculateCurTime = 0f;
            _isCalculatingPath = true;
            try
            {
                await Task.Run(
                        async () =>
                        {
                            PathingClaimOld = PathingClaim;
                            PathingStart = GridPosition;
                            // Picks a free cell within attack range of the target. When there is
                            // none, it starts a new target search that skips the current target.
                            if (GetPathTargetPosition(BattleTarget, out var pathEnd))
                            {
                                PathingEnd = pathEnd;
                                try
                                {
                                    // The cached target cell becomes the target cell closest to
                                    // the chosen end cell; if that lookup throws, the end cell
                                    // itself is used.
                                    _battleTargetPosition = GetClosestBuildingGridPosition(PathingEnd, BattleTarget);
                                }
                                catch (Exception e)
                                {
                                    _battleTargetPosition = PathingEnd;
                                }

                                // A null path leaves an empty list, which makes the action phase
                                // request another path after the next cooldown.
                                var path = await _battle.Pathfinding.GetPath(this);
                                if (path != null)
                                {
                                    _pathingPath = path;
                                }
                                else
                                {
                                    _pathingPath.Clear();
                                }

                                if (_pathingPath.Count < 0)
                                {
                                    State = BattleUnitState.Idle;
                                    NextGridPosition = GridPosition;
                                    _isMoving = false;
                                }
                            }
                            else
                            {
                                _findingTargetTask = SetupNewTarget(BattleTarget);
                            }
                        })
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
            }

            _isCalculatingPath = false;
        }

        /// <summary>
        /// Raises OnSuccessfulAttack before applying damage and discards any exception a subscriber
        /// throws. The Attacking state set here is what TryAttack keeps between hits.
        /// </summary>
        private void Attack()
        {
            try
            {
                OnSuccessfulAttack?.Invoke();
            }
            catch (Exception e)
            {
            }

            State = BattleUnitState.Attacking;
            BattleTarget.Damage(DamagePerAttack);
        }

        /// <summary>
        /// Chooses the living ground attacker with the lowest DistanceWeight from the current cell,
        /// breaking ties by straight Distance and skipping any entries passed in. With none left
        /// the target becomes null, and the next action phase searches again. As in SetupPath, the
        /// cooldown reset and busy flag happen before the thread-pool work starts.
        /// </summary>
        private async Task SetupNewTarget(params IBattleEntry[] battleEntriesToIgnore)
        {
            State = BattleUnitState.Idle;
            _findTargetCalculateCurTime = 0f;
            _isFindingTarget = true;
            try
            {
                await Task.Run((() =>
                {
                    var newTarget = _battle.AttackingUnits
                        .Where(au => au.IsAlive && au.ClaimLayer == AttackTypeEnum.Ground)
                        .Where(au => battleEntriesToIgnore == null
                                     || (battleEntriesToIgnore != null && !battleEntriesToIgnore.Contains(au)))
                        .OrderBy(bu => DistanceWeight(GridPosition, bu.GridPosition))
                        .ThenBy(bu => GridPosition.Distance(bu.GridPosition))
                        .FirstOrDefault();
                    SetTarget(newTarget);
                })).ConfigureAwait(false);
            }
            catch (Exception e)
            {
            }

            _isFindingTarget = false;
        }

        /// <summary>
        /// Refreshes the cached target cell from the current cell whenever a target is set. A null
        /// target leaves the old cached cell in place, but IsInDistanceOfTarget returns false
        /// without a target anyway.
        /// </summary>
        private void SetTarget(IBattleEntry battleEntry)
        {
            BattleTarget = battleEntry;
            if (BattleTarget != null)
            {
                _battleTargetPosition =
                    GetClosestBuildingGridPosition(GridPosition, BattleTarget);
            }
        }

        /// <summary>
        /// For a building, returns the occupied cell with the lowest DistanceWeight from
        /// refGridPos, then the nearest; an empty footprint gives the default GridPosition. Any
        /// other entry uses its own cell.
        /// </summary>
        private GridPosition GetClosestBuildingGridPosition(GridPosition refGridPos, IBattleEntry battleEntry)
        {
            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntry.GetType()))
            {
                return (battleEntry as IBattleBuilding)
                    .OccupiedPositions
                    .OrderBy(pp => DistanceWeight(refGridPos, pp))
                    .ThenBy(pp => refGridPos.Distance(pp))
                    .FirstOrDefault();
            }

            return battleEntry.GridPosition;
        }

        /// <summary>
        /// Estimates the cost of walking straight from start to end, using cells from repeated
        /// GridPosition.MoveTowards calls with step 1 until end is reached. The start counts 1, and
        /// each later cell adds its Distance from the one before. Example: two steps of Distance 1
        /// give 1 + 1 + 1 = 3.
        /// </summary>
        private float DistanceWeight(GridPosition start, GridPosition end)
        {
            var gridPositions = new List<GridPosition>();
            gridPositions.Add(start);
            var delta = start;
            while (delta != end)
            {
                delta = GridPosition.MoveTowards(delta, end, 1);
                gridPositions.Add(delta);
            }

            float result = 0;
            for (int i = 0; i < gridPositions.Count; i++)
            {
                var gp = gridPositions[i];
                if (i != 0)
                {
                    var prevGridPos = gridPositions[i - 1];
                    result += prevGridPos.Distance(gp);
                }
                else
                {
                    result += 1;
                }

                if (_battle.TryGetBattleBuilding(gp, out var bb))
                {
                    if (bb.IsAlive)
                    {
                        var wt = WeightType.Building;
                        if (bb.BuildingType == BattleBuildingTargetType.Wall)
                        {
                            wt = WeightType.Wall;
                        }


                        // A living building cell the unit may not claim sets the sum to 100000000,
                        // and later steps still add to it, so routes through a building's inner
                        // cells rank behind open ones.
                        if (!IsAllowedToClaim(gp, wt))
                        {
                            result = 100000000;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses among the free cells around the target: lowest DistanceWeight from the current
        /// cell, then fewest existing claims, then nearest. Returns false with (0, 0) when there is
        /// no target or no free cell.
        /// </summary>
        private bool GetPathTargetPosition(IBattleEntry battleEntry, out GridPosition gridPos)
        {
            if (battleEntry != null)
            {
                List<GridPosition> availableGridPositions = AvailableGridPositionsAroundBattleEntry(battleEntry);
                if (availableGridPositions.Count > 0)
                {
                    gridPos = availableGridPositions
                        .OrderBy(gp => DistanceWeight(GridPosition, gp))
                        .ThenBy(gp => _battle.Pathfinding.GetClaimCount(gp, this))
                        .ThenBy(gp => gp.Distance(GridPosition))
                        .FirstOrDefault();
                    return true;
                }
            }

            gridPos = new GridPosition(0, 0);
            return false;
        }

        /// <summary>
        /// Collects cells within attack range of any cell of the target. It leaves out the target's
        /// own cells, cells that cannot be claimed, walls and duplicates.
        /// </summary>
        private List<GridPosition> AvailableGridPositionsAroundBattleEntry(IBattleEntry battleEntry)
        {
            var availableGridPositions = new List<GridPosition>();
            if (battleEntry == null)
            {
                return availableGridPositions;
            }

            var checkPositions = new List<GridPosition>();
            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntry.GetType()))
            {
                checkPositions = (battleEntry as IBattleBuilding).OccupiedPositions.ToList();
            }
            else
            {
                checkPositions.Add(battleEntry.GridPosition);
            }


            // Scans a square around each cell, then filters by true Distance. Example: range 1.5
            // gives rangeMin 2, so x and y run from −2 to 2, a 5 × 5 square, and only cells at
            // Distance 1.5 or less remain.
            var rangeMin = Mathf.CeilToInt(_attackRange);
            foreach (var gp in checkPositions)
            {
                for (int x = -rangeMin; x < 1 + rangeMin; x++)
                {
                    for (int y = -rangeMin; y < 1 + rangeMin; y++)
                    {
                        var checkingGridPosition = new GridPosition(gp.X + x, gp.Y + y);
                        if (checkingGridPosition.Distance(gp) > _attackRange)
                            continue;

                        if (checkPositions.Contains(checkingGridPosition))
                            continue;

                        if (!_battle.Pathfinding.CanClaimSpot(checkingGridPosition, this) ||
                            _battle.Pathfinding.IsWall(checkingGridPosition))
                        {
                            continue;
                        }

                        if (availableGridPositions.Contains(checkingGridPosition))
                            continue;


                        availableGridPositions.Add(checkingGridPosition);
                    }
                }
            }

            return availableGridPositions;
        }
    }
}
