/*
 * Drives one attacking battle unit through a tick-based simulation: it picks a target, plans a
 * path to a cell within attack range, steps along the path cell by cell while claiming each next
 * cell with the battle's pathfinding, and attacks once in range. Target search and path planning
 * run on thread-pool tasks, and Tick does not act on their results straight away. Each search
 * opens a 0.3-second time slice. Tick adds elapsed time to the slice, and if the task is still
 * running when the slice ends, Tick blocks on it. Only then does it continue with the results and
 * any leftover time. The tasks and Tick share BattleTarget, _battleTargetPosition and
 * _pathingPath. After each burst of hits on a wall the unit drops the wall, searches again, and
 * may go back to it with a shorter attack interval.
 */
namespace Ixnovio.Battle
{
    using Battle.Pathfinding;
    using Communication.Protobuf;
    using Grid;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using UnityEngine;

    /// <summary>
    /// A battle unit whose target search and path planning run as tasks. Tick must be called
    /// repeatedly with elapsed seconds to move the unit forward in time.
    /// </summary>
    public class AsyncPathfindingAttackUnit : DelayedAttackUnit, IBattleUnit, IBattleEntry, IBattleHasHealth, IBattleTickable, IBattleAttacker, IPathingUnit
    {
        #region Privates
        /// <summary>
        /// Compared with GridPosition.Distance, both for the in-range check and when collecting
        /// cells around a target. Its ceiling sets the half-width of the square searched around
        /// each target cell.
        /// </summary>
        private float _attackRange;
        private PreferredTargetEnum _preferredTarget;
        /// <summary>
        /// Zero or less means each hit damages the target at once. Any positive value queues the
        /// hit through AddDelayedAttack with this delay.
        /// </summary>
        private float _delayedDamageTime;

        /// <summary>
        /// The target cell used for every range check. For a building it is the occupied cell that
        /// ranks best by DistanceWeight. It is written by SetTarget and by SetupPath, so it can lag
        /// behind a target that moves.
        /// </summary>
        private GridPosition _battleTargetPosition;

        /// <summary>
        /// Seconds collected toward the next hit. It is reset to zero after every burst of hits, so
        /// any surplus beyond the last hit is dropped.
        /// </summary>
        private float _attackTimer;
        /// <summary>
        /// Seconds taken off AttackSpeed for a single burst. It is set to 0.6 only when the unit
        /// resumes attacking a wall, and cleared after that burst.
        /// </summary>
        private float _attackSpeedToSubtract = 0.0f;
        /// <summary>
        /// Set after a burst against a live wall. The next time an attack is possible, it allows
        /// the 0.6-second reduction to be applied.
        /// </summary>
        private bool _isSubtractingAttackSpeed = false;
        /// <summary>
        /// The wall dropped after a burst. When a path slice ends, this wall becomes the target
        /// again if it is still alive and the current target is null or stands on a wall cell.
        /// </summary>
        private IBattleEntry _previousWallAttacked = null;

        private IBattle _battle;

        private bool _isMoving;

        /// <summary>
        /// Index 0 is the cell the unit stands on and index 1 is the next cell to claim. The first
        /// entry is removed on arrival at each cell. An empty list makes Tick start a new path
        /// calculation.
        /// </summary>
        private List<GridPosition> _pathingPath = new List<GridPosition>();
        private const float _pathCalculateMaxTime = 0.3f; // Time in seconds;
        /// <summary>
        /// Starts at the maximum so the first Tick skips the path slice. SetupPath resets it to
        /// zero to open a slice.
        /// </summary>
        private float _pathCalculateCurTime = 0.3f; // Time in seconds
        private bool _isCalculatingPath;

        private const float _findTargetCalculateMaxTime = 0.3f; // Time in seconds
        /// <summary>
        /// Starts at the maximum so the first Tick skips the search slice. SetupNewTarget resets it
        /// to zero to open a slice.
        /// </summary>
        private float _findTargetCalculateCurTime = 0.3f; // Time in seconds
        private bool _isFindingTarget;

        /// <summary>
        /// Kept so Tick can block on the target search once its time slice has run out.
        /// </summary>
        private Task _findingTargetTask;
        /// <summary>
        /// Kept so Tick can block on the path calculation once its time slice has run out.
        /// </summary>
        private Task _calculatingPathTask;
        #endregion

        #region Properties
        /// <summary>
        /// Cells per second. Each Tick while running adds deltaTime times this value to
        /// MovementPercentage.
        /// </summary>
        public float RunningSpeed { get; private set; }
        /// <summary>
        /// Progress of the current step from GridPosition toward NextGridPosition. A value of 1 or
        /// more means the unit has arrived. For example, with RunningSpeed 2 and a deltaTime of
        /// 0.3, it rises by 0.6.
        /// </summary>
        public float MovementPercentage { get; private set; }
        public GridPosition NextGridPosition { get; private set; }
        public AttackTypeEnum ClaimLayer { get; private set; }
        public GridPosition GridPosition { get; private set; }
        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }

        public bool IsAlive { get => State != BattleUnitState.Dead; }
        public IBattleEntry BattleTarget { get; private set; }
        public float DamagePerAttack { get; private set; }

        public float AttackSpeed { get; private set; }

        /// <summary>
        /// True only for a live unit with a target whose recorded target cell is within
        /// _attackRange.
        /// </summary>
        private bool _canAttack { get => IsAlive && BattleTarget != null && IsInDistanceOfTarget(); }

        public GridPosition PathingStart { get; private set; }
        public GridPosition PathingEnd { get; private set; }
        public IEnumerable<GridPosition> PathingPath { get => _pathingPath; }
        /// <summary>
        /// Holds the claim that was current before the last path calculation or the last arrival at
        /// a cell.
        /// </summary>
        public PathFindingClaim PathingClaimOld { get; private set; }
        public PathFindingClaim PathingClaim { get; private set; }
        public BattleUnitState State { get; private set; }

        #endregion

        #region EventHandlers
        public event OnDamageTakenEventHandler OnDamageTaken;
        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;
        #endregion

        #region Constructors
        /// <summary>
        /// Claims the requested start cell if it can. Otherwise it moves the unit to the claimable
        /// grid node nearest to that cell.
        /// </summary>
        public AsyncPathfindingAttackUnit(IBattle battle, GridPosition gridPos, float hp, float attackRange, float runningSpeed,
            float attackPoints, float attackSpeed, PreferredTargetEnum preferredTarget, float delayedDamageTime, AttackTypeEnum claimLayer)
        {
            this._battle = battle;

            if (_battle.Pathfinding.CanClaimSpot(gridPos, this))
            {
                GridPosition = gridPos;
                NextGridPosition = gridPos;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, gridPos);
            }
            else
            {
                // Scans every node of the grid. If no node can be claimed, FirstOrDefault gives
                // default(GridPosition), and that value is still claimed.
                var closestGridPosition = _battle.TileGrid.grid
                                                        .Cast<Node>()
                                                        .Select(node => node.gridSpot)
                                                        .Where(gp => _battle.Pathfinding.CanClaimSpot(gp, this))
                                                        .OrderBy(gp => gridPos.Distance(gp))
                                                        .FirstOrDefault();
                GridPosition = closestGridPosition;
                NextGridPosition = closestGridPosition;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, closestGridPosition);
            }

            // Both claim properties start out equal, so no earlier claim is recorded yet.
            PathingClaimOld = PathingClaim;
            MaxHealth = hp;
            CurHealth = MaxHealth;
            State = BattleUnitState.Idle;
            MovementPercentage = 0f;
            ClaimLayer = claimLayer;
            RunningSpeed = runningSpeed;
            DamagePerAttack = attackPoints;

            AttackSpeed = attackSpeed;

            _attackRange = attackRange;
            _preferredTarget = preferredTarget;
            _delayedDamageTime = delayedDamageTime;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checks the phases in a fixed order of priority: an open path slice, an open
        /// target-search slice, a step in progress, a missing or dead target (start a search), and
        /// finally attacking or planning a path to the current target. Several branches call Tick
        /// again with leftover time.
        /// </summary>
        public void Tick(float deltaTime)
        {
            // Once the battle is finished, every living unit is set to Idle and no further work is
            // done.
            if(_battle.BattleState == BattleState.Finished)
            {
                if(State != BattleUnitState.Dead)
                {
                    State = BattleUnitState.Idle;
                }
                return;
            }

            // Runs before the death check, so hits that were already queued still resolve after
            // this unit has died.
            HandleDelayedAttacks(deltaTime);

            if(State == BattleUnitState.Dead)
            {
                return;
            }            

            // The first part is true only after SetupPath has reset the counter. The flag keeps
            // the branch active while the task is still running.
            if (_pathCalculateCurTime < _pathCalculateMaxTime || _isCalculatingPath)
            {
                _pathCalculateCurTime += deltaTime;

                // If the time slice is over but the background path is still running, the
                // simulation thread blocks on the task. That keeps the results in step with battle
                // time. It then falls through so the now finished state is processed in the same frame.
                if(_isCalculatingPath && _pathCalculateCurTime >= _pathCalculateMaxTime)
                {
                    if (_calculatingPathTask != null)
                    {
                        _calculatingPathTask.GetAwaiter().GetResult();
                    }
                }

                // Runs once the slice has ended and the path task has finished. It first restores
                // a remembered wall if needed, then claims the path's next cell.
                if(_pathCalculateCurTime >= _pathCalculateMaxTime && !_isCalculatingPath)
                {
                    bool isRetargetingWall = false;
                    if (_isSubtractingAttackSpeed && _previousWallAttacked != null && _previousWallAttacked.IsAlive)
                    {
                        // The wall is restored only when there is no target, or the new target
                        // also stands on a wall cell. A target that is not a wall keeps priority.
                        if (BattleTarget == null || 
                            BattleTarget != null && _battle.Pathfinding.IsWall(BattleTarget.GridPosition))
                        {
                            SetTarget(_previousWallAttacked);
                            _previousWallAttacked = null;
                            isRetargetingWall = true;
                        }
                    }

                    // Index 1 is the first cell to move to, because index 0 is the current cell.
                    if (!isRetargetingWall && _pathingPath.Count > 1)
                    {
                        var trueNextPosition = _pathingPath[1];
                        if (_battle.Pathfinding.CanClaimSpot(trueNextPosition, this))
                        {
                            NextGridPosition = trueNextPosition;

                            var claim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                            // Clearing the path and returning leaves the unit not moving. If the
                            // target is still out of range, the next Tick finds an empty path and
                            // plans again.
                            if (claim == PathFindingClaim.None)
                            {
                                _pathingPath.Clear();
                                return;
                            }
                            PathingClaim = claim;
                        }
                        else
                        {
                            _pathingPath.Clear();
                            return;
                        }
                    }

                    // Time past the end of the slice is not lost. For example, if the counter
                    // reaches 0.35, another Tick runs with 0.05. That call skips this branch
                    // because the counter is now at the limit and the task is done.
                    float leftOverTime = _pathCalculateCurTime - _pathCalculateMaxTime;
                    Tick(leftOverTime);
                    return;
                }
            }
            else if (_findTargetCalculateCurTime < _findTargetCalculateMaxTime || _isFindingTarget)
            {
                _findTargetCalculateCurTime += deltaTime;

                // Same blocking rule as for the path slice, this time for the target search task.
                if (_isFindingTarget && _findTargetCalculateCurTime >= _findTargetCalculateMaxTime)
                {
                    if (_findingTargetTask != null)
                    {
                        _findingTargetTask.GetAwaiter().GetResult();
                    }
                }

                // The search has finished and its slice is over, so the leftover seconds are
                // passed to Tick again to act on the new target.
                if(_findTargetCalculateCurTime >= _findTargetCalculateMaxTime && !_isFindingTarget)
                {
                    float leftOverTime = _findTargetCalculateCurTime - _findTargetCalculateMaxTime;
                    Tick(leftOverTime);
                    return;
                }
            }
            else if (_isMoving)
            {
                // An empty path while a step is in progress happens when an arrival cleared the
                // path. A new calculation is started instead of moving.
                if (_pathingPath.Count <= 0)
                {
                    _calculatingPathTask = SetupPath();
                }
                else
                {
                    MoveTowardTarget(deltaTime);
                    return;
                }
            }
            else if (BattleTarget == null || !BattleTarget.IsAlive)
            {
                _pathingPath.Clear();
                // SetupNewTarget sets its timer and flag before its first await, so the next Tick
                // already enters the search slice.
                _findingTargetTask = SetupNewTarget();
            }

            else if (BattleTarget != null)
            {
                if (IsInDistanceOfTarget())
                {
                    TryAttack(deltaTime);
                    // Clearing the path while in range means a new path is calculated as soon as
                    // the target leaves range.
                    _pathingPath.Clear();
                }
                else
                {
                    //Calculate movement

                    if (_pathingPath.Count <= 0)
                    {
                        _calculatingPathTask = SetupPath();
                    }
                    else
                    {
                        MoveTowardTarget(deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Advances the attack timer and hits the target once for each full interval that has
        /// passed. For example, with AttackSpeed 1, a timer of 0.9 and a deltaTime of 0.3, the
        /// timer reaches 1.2 and one hit follows. After that burst the timer is set back to zero.
        /// </summary>
        public void TryAttack(float deltaTime)
        {
            // Leaves the Attacking state alone but replaces any other state, such as Running, with
            // Idle until a hit occurs.
            if (State != BattleUnitState.Attacking)
            {
                State = BattleUnitState.Idle;
            }

            // The unit stops stepping: its next cell becomes the target cell and its step progress
            // is reset.
            NextGridPosition = _battleTargetPosition;
            MovementPercentage = 0f;
            if (_canAttack)
            {
                if (_isSubtractingAttackSpeed)
                {
                    if (_battle.Pathfinding.IsWall(BattleTarget.GridPosition))
                    {
                        // The unit is back on a wall after a search, so this burst's interval
                        // shrinks by 0.6 seconds. That equals the search slice and the path slice
                        // together. For example, an AttackSpeed of 1.5 becomes 0.9.
                        _attackSpeedToSubtract = 0.6f;
                    }
                    _isSubtractingAttackSpeed = false;
                }
                float leftOverDeltatime = deltaTime;

                _attackTimer += deltaTime;

                if (_attackTimer >= AttackSpeed - _attackSpeedToSubtract)
                {
                    bool isFinished = false;
                    while (_attackTimer >= AttackSpeed - _attackSpeedToSubtract && !isFinished)
                    {
                        Attack();
                        _attackTimer -= AttackSpeed - _attackSpeedToSubtract;
                        // Tracks how much of this Tick's time is still unspent. It can go negative
                        // when the timer already held time from earlier Ticks.
                        leftOverDeltatime -= AttackSpeed - _attackSpeedToSubtract;

                        if(_attackTimer > 0f)
                        {
                            // The time left on the timer after this hit is passed to
                            // HandleDelayedAttacks, in the same way Tick passes its deltaTime.
                            HandleDelayedAttacks(_attackTimer);
                        }

                        // Stops the burst as soon as the target is gone, so no hits are spent on a
                        // dead entry.
                        if(BattleTarget == null || !BattleTarget.IsAlive)
                        {
                            isFinished = true;
                            break;
                        }
                    }

                    _attackSpeedToSubtract = 0f;
                    _attackTimer = 0f;

                    // After any burst against a live wall, the wall is dropped and remembered. The
                    // next Tick then searches for a target again, and the path step may return to
                    // this wall.
                    if (BattleTarget != null &&
                        BattleTarget.IsAlive &&
                        _battle.Pathfinding.IsWall(BattleTarget.GridPosition))
                    {
                        _previousWallAttacked = BattleTarget;
                        SetTarget(null);
                        _isSubtractingAttackSpeed = true;
                    }

                    // If the target died and this Tick's time was not used up, the rest is passed
                    // back to Tick so the unit can search again. For example, with AttackSpeed 1,
                    // a starting timer of 0 and a deltaTime of 2.5, a kill on the first hit passes
                    // 1.5 seconds on.
                    if(isFinished && leftOverDeltatime > 0f)
                    {
                        Tick(leftOverDeltatime);
                    }
                }
            }
        }

        /// <summary>
        /// Lowers health and raises OnDamageTaken. Any exception thrown by a handler is caught and
        /// discarded.
        /// </summary>
        public void Damage(float damageAmount)
        {
            CurHealth -= damageAmount;

            try
            {
                OnDamageTaken?.Invoke();
            }
            catch (Exception e) { }

            // At zero or less health the unit dies, releases its pathfinding claims through
            // UnclaimOldSpots, and drops its target.
            if (CurHealth <= 0)
            {
                State = BattleUnitState.Dead;
                _battle.Pathfinding.UnclaimOldSpots(this);
                BattleTarget = null;
            }
        }

        public void Heal(float healAmount)
        {
            // Caps health at MaxHealth. For example, a unit with MaxHealth 100 and CurHealth 90
            // that heals 20 ends at 100.
            if (CurHealth + healAmount >= MaxHealth)
            {
                CurHealth = MaxHealth;
                return;
            }
            CurHealth += healAmount;
        }

        public bool IsInDistanceOfTarget()
        {
            return IsInDistanceOfTarget(out var dist);
        }

        /// <summary>
        /// Measures from the unit's current cell to the recorded target cell, not to the target's
        /// live position. Without a target it reports a distance of 0 and returns false.
        /// </summary>
        public bool IsInDistanceOfTarget(out float distance)
        {
            if (BattleTarget == null)
            {
                distance = 0f;
                return false;
            }
            distance = GridPosition.Distance(_battleTargetPosition);
            return distance <= _attackRange;
        }

        public bool IsAllowedToClaim(GridPosition gridPosition, WeightType pathWeightType)
        {
            // Ground units may not claim wall or building cells. Units on any other claim layer
            // may claim every cell.
            if ((ClaimLayer == AttackTypeEnum.Ground) && (pathWeightType & WeightType.Wall) == WeightType.Wall ||
                (ClaimLayer == AttackTypeEnum.Ground) && (pathWeightType & WeightType.Building) == WeightType.Building)
            {
                //Attack Unit is not allowed to claim this position
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the pathfinding cost of entering a cell, scaled by 10 and truncated to int. A
        /// straight step costs 10 and a diagonal step costs 14.
        /// </summary>
        public int CalculateWeight(GridPosition gridPosition, WeightType pathWeightType)
        {
            float val = 1f;
            if ((pathWeightType & WeightType.Diagonal) == WeightType.Diagonal)
            {
                val *= 1.41f;
            }

            bool isAttackUnit = ClaimLayer == AttackTypeEnum.Ground;
            bool isBuilding = (pathWeightType & WeightType.Building) == WeightType.Building;
            if (isAttackUnit && isBuilding &&
                _battle.TryGetBattleBuilding(gridPosition, out var battleBuilding) &&
                battleBuilding.IsAlive)
            {
                if (DamagePerAttack != 0)
                {
                    // Estimates the time needed to break the building, scaled by running speed,
                    // and adds the building's size minus one. For example, health 100, AttackSpeed
                    // 1, RunningSpeed 2, damage 20 and size 3 give 1 + 10 + 2 = 13, which returns
                    // 130.
                    var costToAttackBuilding = battleBuilding.CurHealth * AttackSpeed * RunningSpeed / DamagePerAttack;
                    val = val + costToAttackBuilding + (battleBuilding.BuildingSize - 1);
                }
                else
                {
                    // A unit that deals no damage cannot break a building, so the cell gets a very
                    // large cost of 10,000,000, which returns 100,000,000.
                    val = 10000000;
                }
            }
            bool isWall = (pathWeightType & WeightType.Wall) == WeightType.Wall;
            if (isAttackUnit && isWall &&
                _battle.TryGetBattleBuilding(gridPosition, out var wall) &&
                wall.IsAlive)
            {
                if (DamagePerAttack != 0)
                {
                    // Walls use the same break-time estimate as buildings, without the size term.
                    var costToAttackBuilding = wall.CurHealth * AttackSpeed * RunningSpeed / DamagePerAttack;
                    val += costToAttackBuilding;
                }
                else
                {
                    val = 10000000;
                }
            }

            // An open cell that this ground unit cannot claim, for example one claimed by another
            // unit, gets the same very large cost.
            if (isAttackUnit && !isBuilding && !isWall && !_battle.Pathfinding.CanClaimSpot(gridPosition, this))
            {
                val = 10000000;
            }

            return (int)(val * 10);
        }

        /// <summary>
        /// Advances the current step. On arrival it moves the unit into the next cell and either
        /// picks the following cell from the path or stops when the target is in range. Any
        /// progress beyond one whole step is carried into further steps or into attacking.
        /// </summary>
        private void MoveTowardTarget(float deltaTime)
        {
            if (!_isMoving)
            {
                State = BattleUnitState.Running;
                _isMoving = true;
            }

            if(State == BattleUnitState.Running)
            {
                MovementPercentage += deltaTime * RunningSpeed;
            }

            if (MovementPercentage >= 1f)
            {
                // Keeps the overshoot. For example, a progress of 1.3 becomes 0.3 of the following
                // step.
                MovementPercentage -= 1f;

                if (_pathingPath.Count > 0)
                {
                    _pathingPath.RemoveAt(0);
                }

                _isMoving = false;


                PathingClaimOld = PathingClaim;
                // The unit now stands on the cell it was moving into, and the claim that brought
                // it there becomes the old claim.
                GridPosition = NextGridPosition;



                if (!IsInDistanceOfTarget())
                {
                    // A target that is not a building may have moved. If it is now beyond attack
                    // range of its recorded cell, that cell is refreshed and the path is cleared
                    // so a new one gets planned.
                    if (BattleTarget != null && !typeof(IBattleBuilding).IsAssignableFrom(BattleTarget.GetType()))
                    {
                        if (BattleTarget.GridPosition.Distance(_battleTargetPosition) > _attackRange)
                        {
                            SetTarget(BattleTarget);
                            _pathingPath.Clear();
                        }
                    }

                    // With fewer than two entries, no cell is left to move to. Clearing the path
                    // makes the next Tick plan again.
                    if (_pathingPath.Count > 1)
                    {
                        var newNextPosition = _pathingPath[1];
                        if (_battle.Pathfinding.CanClaimSpot(newNextPosition, this))
                        {
                            NextGridPosition = newNextPosition;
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

                    // An overshoot of a whole step or more is processed at once through Tick with
                    // zero time. That call takes the moving branch again.
                    if(MovementPercentage >= 1f)
                    {
                        //Keep going with deltatime 0f
                        Tick(0f);
                    }
                }
                else
                {
                    NextGridPosition = GridPosition;
                    // Converts the unused step progress back into seconds so the unit can start
                    // attacking within the same Tick. For example, a progress of 0.4 at
                    // RunningSpeed 2 gives 0.2 seconds.
                    float leftOverTime = MovementPercentage / RunningSpeed;
                    MovementPercentage = 0f;

                    Tick(leftOverTime);
                }

                // After arrival, the chosen next cell is claimed, unless the unit is already in
                // range or that cell is the target's own cell. If no claim is made, the unit stays
                // put and the path is cleared.
                if (NextGridPosition != GridPosition)
                {
                    if (!IsInDistanceOfTarget() && BattleTarget != null && NextGridPosition != BattleTarget.GridPosition)
                    {
                        if (_battle.Pathfinding.CanClaimSpot(NextGridPosition, this))
                        {
                            var claim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                            // A claim of None is treated the same as an unclaimable cell: the unit
                            // stops on its current cell and will plan again.
                            if (claim == PathFindingClaim.None)
                            {
                                NextGridPosition = GridPosition;
                                _pathingPath.Clear();
                                _isMoving = false;
                                return;
                            }
                            PathingClaim = claim;
                            return;
                        }
                        else
                        {
                            NextGridPosition = GridPosition;
                            _pathingPath.Clear();
                            _isMoving = false;
                            return;
                        }
                    }
                    else
                    {
                        NextGridPosition = GridPosition;
                        _pathingPath.Clear();

                        _isMoving = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a path calculation. Everything before the await runs at once on the caller's
        /// thread, so the path slice is already open when this method returns its task. The
        /// calculation itself runs on the thread pool and writes the path, the target cell and
        /// possibly a new target.
        /// </summary>
        private async Task SetupPath()
        {
            State = BattleUnitState.Idle;
            _pathCalculateCurTime = 0;

            _isCalculatingPath = true;

            try
            {
                await Task.Run(async () =>
                {
                    PathingClaimOld = PathingClaim;
                    PathingStart = GridPosition;
                    // GetPath receives this unit after PathingStart and PathingEnd have been set
                    // here, and these two values describe the route requested.
                    if (GetPathTargetPosition(BattleTarget, out var endPosition))
                    {
                        PathingEnd = endPosition;

                        try
                        {
                            // If the lookup of the target cell throws, the chosen end cell is used
                            // as the target cell instead.
                            _battleTargetPosition = GetClosestBuildingGridPosition(PathingEnd, BattleTarget);
                        }
                        catch (Exception e)
                        {
                            _battleTargetPosition = PathingEnd;
                        }

                        var path = await _battle.Pathfinding.GetPath(this);

                        if(path != null)
                        {
                            // A null result leaves the path empty. Tick then treats it like any
                            // other empty path.
                            _pathingPath = path;
                        }
                        else
                        {
                            _pathingPath.Clear();
                        }

                        // For ground units whose target is not on a wall, the path may run through
                        // a building cell. The first live building on the path that is at least
                        // attack range from the target becomes the new target, so it gets attacked
                        // on the way.
                        if (ClaimLayer == AttackTypeEnum.Ground && _pathingPath.Count > 0 && !_battle.Pathfinding.IsWall(BattleTarget.GridPosition))
                        {

                            for (int i = 0; i < _pathingPath.Count; i++)
                            {
                                var pathingGridPos = _pathingPath[i];
                                if (pathingGridPos.Distance(_battleTargetPosition) >= _attackRange &&
                                    _battle.TryGetBattleBuilding(_pathingPath[i], out var occBuilding) &&
                                    occBuilding.IsAlive)
                                {
                                    SetTarget(occBuilding);
                                    break;
                                }
                            }
                        }
                        else if(_pathingPath.Count < 0)
                        {
                            State = BattleUnitState.Idle;
                            NextGridPosition = GridPosition;
                            _isMoving = false;
                        }
                    }
                    else
                    {
                        // No claimable cell lies within range of the target, so a wall near the
                        // target is chosen instead. Walls are ranked by DistanceWeight, then by
                        // claim count, then by plain distance. An empty list gives
                        // default(GridPosition), which this check rejects.
                        var wallGridPositionCloseToBattleEntry = WallGridPositionsAroundBattleEntry(BattleTarget)
                                                                .OrderBy(gp => DistanceWeight(GridPosition, gp))
                                                                .ThenBy(gp => _battle.Pathfinding.GetClaimCount(gp, this))
                                                                .ThenBy(gp => gp.Distance(GridPosition))
                                                                .FirstOrDefault();

                        if (wallGridPositionCloseToBattleEntry != default(GridPosition) &&
                            _battle.TryGetBattleBuilding(wallGridPositionCloseToBattleEntry, out var wall) &&
                            wall.IsAlive)
                        {
                            SetTarget(wall);
                        }
                        else
                        {
                            // When no live wall qualifies either, a new target search starts that
                            // skips the current target.
                            _findingTargetTask = SetupNewTarget(BattleTarget);
                        }
                    }
                }).ConfigureAwait(false);
            }
            catch(Exception e) { }

            // Runs even if the task threw, because exceptions are caught and discarded. This lets
            // Tick leave the path slice.
            _isCalculatingPath = false;
        }

        /// <summary>
        /// Raises OnSuccessfulAttack, ignoring any handler exceptions, marks the unit as Attacking,
        /// and then deals or queues one hit of DamagePerAttack.
        /// </summary>
        private void Attack()
        {
            try
            {
                OnSuccessfulAttack?.Invoke();
            }
            catch (Exception e) { }
            State = BattleUnitState.Attacking;
            if (_delayedDamageTime <= 0)
            {
                BattleTarget.Damage(DamagePerAttack);
            }
            else
            {
                //Get the current battleentry to use in closure, otherwise it could use the new target in the delayed attack
                var curBattleTarget = BattleTarget;
                AddDelayedAttack(_delayedDamageTime, DamagePerAttack, () => new IBattleEntry[] { curBattleTarget });
            }
        }

        /// <summary>
        /// Chooses a new target on the thread pool and always calls SetTarget, which may set the
        /// target to null. The given entries are excluded. The timer, flag and state are set before
        /// the first await, as in SetupPath.
        /// </summary>
        private async Task SetupNewTarget(params IBattleEntry[] battleEntriesToIgnore)
        {
            State = BattleUnitState.Idle;
            _findTargetCalculateCurTime = 0;

            _isFindingTarget = true;

            try
            {
                await Task.Run(() =>
                {
                    var ignoreBattleEntries = battleEntriesToIgnore.ToList();
                    IEnumerable<IBattleEntry> preferredIBattleEntries = null;

                    if (_preferredTarget == PreferredTargetEnum.Walls)
                    {
                        // Units that prefer walls consider every live building, walls included.
                        // All other units leave walls out of the candidates.
                        preferredIBattleEntries = _battle.DefendingUnits.Where(du => du.IsAlive)
                                                                            .Cast<IBattleEntry>()
                                                                            .Concat(
                                                                                _battle.BattleBuildings.Where(bb => bb.IsAlive)
                                                                                                              .Cast<IBattleEntry>());
                    }
                    else
                    {
                        preferredIBattleEntries = _battle.DefendingUnits.Where(du => du.IsAlive)
                                                                        .Cast<IBattleEntry>()
                                                                        .Concat(
                                                                            _battle.BattleBuildings.Where(bb => bb.BuildingType != BattleBuildingTargetType.Wall && bb.IsAlive)
                                                                                                    .Cast<IBattleEntry>());
                    }

                    IBattleEntry bestTarget = null;
                    // Maps each candidate to its closest cell from the unit. When two candidates
                    // share a cell, the first one found keeps it.
                    var dict = new Dictionary<GridPosition, IBattleEntry>();

                    foreach (var battleEntry in preferredIBattleEntries)
                    {
                        if (!ignoreBattleEntries.Contains(battleEntry))
                        {
                            GridPosition key = GetClosestBuildingGridPosition(GridPosition, battleEntry);
                            if (!dict.ContainsKey(key))
                            {
                                dict.Add(key, battleEntry);
                            }
                        }
                    }

                    var pathTarget = BestTarget(dict);
                    if (pathTarget != null)
                    {
                        bestTarget = pathTarget;
                    }

                    SetTarget(bestTarget);
                }).ConfigureAwait(false);
            }
            catch (Exception e) { }

            _isFindingTarget = false;
        }

        /// <summary>
        /// Sets the target and records its closest cell from the unit's current position. A null
        /// target leaves the previous target cell unchanged.
        /// </summary>
        private void SetTarget(IBattleEntry battleEntry)
        {
            BattleTarget = battleEntry;
            if (BattleTarget != null)
            {
                _battleTargetPosition = GetClosestBuildingGridPosition(GridPosition, BattleTarget);
            }
        }

        /// <summary>
        /// For a building, picks the occupied cell ranked best by DistanceWeight from the given
        /// cell, breaking ties by plain distance. Any other entry simply gives its own cell. A
        /// building with no occupied cells gives default(GridPosition).
        /// </summary>
        private GridPosition GetClosestBuildingGridPosition(GridPosition refGridPos, IBattleEntry battleEntry)
        {
            GridPosition bestPos;
            //If the target is a battlebuilding, it could have alot of tiles occupied, so it will just target the closest one to this unit
            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntry.GetType()))
            {
                bestPos = (battleEntry as IBattleBuilding).OccupiedPositions.OrderBy(pp => DistanceWeight(refGridPos, pp))
                                                                            .ThenBy(pp => refGridPos.Distance(pp))
                                                                            .FirstOrDefault();
            }
            else
            {
                bestPos = battleEntry.GridPosition;
            }
            return bestPos;
        }

        /// <summary>
        /// Picks the nearest candidate of the preferred kind, ranked by DistanceWeight and then by
        /// plain distance. If no candidate of that kind exists, it picks the nearest of all. An
        /// empty map returns null.
        /// </summary>
        private IBattleEntry BestTarget(IDictionary<GridPosition, IBattleEntry> buildingGridPositions)
        {
            IBattleEntry bestTarget = null;

            if (_preferredTarget == PreferredTargetEnum.Resource)
            {
                var targetsWithResourcePositions = buildingGridPositions.Where(bgp => bgp.Value is IBattleBuilding &&
                                                                                     (bgp.Value as IBattleBuilding).BuildingType == BattleBuildingTargetType.Resource);

                if (targetsWithResourcePositions.Any())
                {
                    var closestPos = targetsWithResourcePositions.OrderBy(bgp => DistanceWeight(GridPosition, bgp.Key))
                                                                 .ThenBy(bgp => bgp.Key.Distance(GridPosition))
                                                                 .FirstOrDefault();

                    if (closestPos.Value != null)
                    {
                        bestTarget = closestPos.Value;
                    }
                }
            }
            else if (_preferredTarget == PreferredTargetEnum.Defense)
            {
                // Counts defending units, meaning entries that are not buildings, as defense
                // targets together with buildings of type Defense.
                var targetsWithDefensePositions = buildingGridPositions.Where(bgp => !typeof(IBattleBuilding).IsAssignableFrom(bgp.Value.GetType()) ||
                                                                                      (bgp.Value is IBattleBuilding) &&
                                                                                      (bgp.Value as IBattleBuilding).BuildingType == BattleBuildingTargetType.Defense);

                if (targetsWithDefensePositions.Any())
                {
                    var closestPos = targetsWithDefensePositions.OrderBy(bgp => DistanceWeight(GridPosition, bgp.Key))
                                                                .ThenBy(bgp => bgp.Key.Distance(GridPosition))
                                                                .FirstOrDefault();

                    if (closestPos.Value != null)
                    {
                        bestTarget = closestPos.Value;
                    }
                }
            }
            else if (_preferredTarget == PreferredTargetEnum.Walls)
            {
                var targetsWithWallPositions = buildingGridPositions.Where(bgp => bgp.Value is IBattleBuilding &&
                                                                                 (bgp.Value as IBattleBuilding).BuildingType == BattleBuildingTargetType.Wall);

                if (targetsWithWallPositions.Count() > 0)
                {
                    var closestPos = targetsWithWallPositions.OrderBy(bgp => DistanceWeight(GridPosition, bgp.Key))
                                                             .ThenBy(bgp => bgp.Key.Distance(GridPosition))
                                                             .FirstOrDefault();

                    if (closestPos.Value != null)
                    {
                        bestTarget = closestPos.Value;
                    }
                }
            }
            if (bestTarget == null)
            {
                // Getting closest target in general
                var closestPos = buildingGridPositions.OrderBy(bgp => DistanceWeight(GridPosition, bgp.Key))
                                                      .ThenBy(bgp => bgp.Key.Distance(GridPosition))
                                                      .FirstOrDefault();

                if (closestPos.Value != null)
                {
                    bestTarget = closestPos.Value;
                }
            }
            return bestTarget;
        }

        /// <summary>
        /// Scores a straight line of cells from start to end, walked one cell at a time with
        /// MoveTowards. The first cell counts 1, and each later cell adds its distance from the one
        /// before. If every step measures 1, three steps score 4.
        /// </summary>
        private float DistanceWeight(GridPosition start, GridPosition end)
        {
            var list = new List<GridPosition>();
            list.Add(start);
            var curPos = start;
            while (curPos != end)
            {
                curPos = GridPosition.MoveTowards(curPos, end, 1);
                list.Add(curPos);
            }

            float distanceWeight = 0f;
            for (int i = 0; i < list.Count; i++)
            {
                GridPosition pos = list[i];
                if (i != 0)
                {
                    GridPosition previousPos = list[i - 1];
                    distanceWeight += previousPos.Distance(pos);
                }
                else
                {
                    distanceWeight += 1;
                }

                // For ground units, a live wall on the line adds its current health, so a wall
                // with 50 health adds 50. A unit with no damage scores float.MaxValue.
                if (ClaimLayer == AttackTypeEnum.Ground && _battle.Pathfinding.IsWall(pos))
                {
                    if (_battle.TryGetBattleBuilding(pos, out var wall) && wall.IsAlive)
                    {
                        if (DamagePerAttack > 0)
                        {
                            distanceWeight += wall.CurHealth;
                        }
                        else
                        {
                            distanceWeight = float.MaxValue;
                        }
                    }
                }
                else if (ClaimLayer == AttackTypeEnum.Ground && _battle.TryGetBattleBuilding(pos, out var building) && building.IsAlive)
                {
                    // Any other live building in the way blocks the route entirely. Only the
                    // target building itself, or the building at the end cell, is allowed.
                    if (pos != end && (BattleTarget == null || BattleTarget != null && (object)building != (object)BattleTarget))
                    {
                        distanceWeight = float.MaxValue;
                        break;
                    }
                }
            }

            return distanceWeight;
        }

        /// <summary>
        /// Returns the claimable cell within range of the target that ranks best by DistanceWeight,
        /// then claim count, then plain distance. With no target or no such cell, it returns false
        /// and the cell (0, 0).
        /// </summary>
        private bool GetPathTargetPosition(IBattleEntry battleEntry, out GridPosition gridPos)
        {
            if (battleEntry != null)
            {
                var gridPositionsAroundBattleEntry = AvailableGridPositionsAroundBattleEntry(battleEntry);

                if (gridPositionsAroundBattleEntry.Count > 0)
                {
                    gridPos = gridPositionsAroundBattleEntry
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
        /// Will get all available GridPositions around the inputted battleEntry
        /// </summary>
        /// <param name="battleEntry">Target</param>
        /// <returns>Empty list if none or battleEntry is null</returns>
        private List<GridPosition> AvailableGridPositionsAroundBattleEntry(IBattleEntry battleEntry)
        {
            var availableGridPositions = new List<GridPosition>();

            if (battleEntry == null)
            {
                return availableGridPositions;
            }

            var occupiedGridPositions = new List<GridPosition>();
            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntry.GetType()))
            {
                occupiedGridPositions = (battleEntry as IBattleBuilding).OccupiedPositions.ToList();
            }
            else
            {
                occupiedGridPositions.Add(battleEntry.GridPosition);
            }

            // Searches a square around each occupied cell with a half-width equal to the range
            // rounded up. For example, a range of 1.5 gives offsets from -2 to 2, which is 5 by 5
            // cells, before the exact distance check.
            var attackRangeCeil = Mathf.CeilToInt(_attackRange);

            foreach (var occupiedGridPosition in occupiedGridPositions)
            {
                for (int x = 0 - attackRangeCeil; x < 1 + attackRangeCeil; x++)
                {
                    for (int y = 0 - attackRangeCeil; y < 1 + attackRangeCeil; y++)
                    {
                        var nextGridPosition = new GridPosition(occupiedGridPosition.X + x, occupiedGridPosition.Y + y);

                        // Keeps cells within range that are not part of the target, that this unit
                        // may claim, and that have not been added yet.
                        if (nextGridPosition.Distance(occupiedGridPosition) <= _attackRange &&
                           !occupiedGridPositions.Contains(nextGridPosition) &&
                           _battle.Pathfinding.CanClaimSpot(nextGridPosition, this) &&
                            !availableGridPositions.Contains(nextGridPosition))
                        {
                            availableGridPositions.Add(nextGridPosition);
                        }
                    }
                }
            }

            return availableGridPositions;
        }

        /// <summary>
        /// Uses the same square search as AvailableGridPositionsAroundBattleEntry but keeps wall
        /// cells instead of claimable ones. SetupPath uses it to find a wall to break through.
        /// </summary>
        private List<GridPosition> WallGridPositionsAroundBattleEntry(IBattleEntry battleEntry)
        {
            var availableGridPositions = new List<GridPosition>();

            if (battleEntry == null)
            {
                return availableGridPositions;
            }

            var occupiedGridPositions = new List<GridPosition>();
            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntry.GetType()))
            {
                occupiedGridPositions = (battleEntry as IBattleBuilding).OccupiedPositions.ToList();
            }
            else
            {
                occupiedGridPositions.Add(battleEntry.GridPosition);
            }

            var attackRangeCeil = Mathf.CeilToInt(_attackRange);

            foreach (var occupiedGridPosition in occupiedGridPositions)
            {
                for (int x = 0 - attackRangeCeil; x < 1 + attackRangeCeil; x++)
                {
                    for (int y = 0 - attackRangeCeil; y < 1 + attackRangeCeil; y++)
                    {
                        var nextGridPosition = new GridPosition(occupiedGridPosition.X + x, occupiedGridPosition.Y + y);

                        // Keeps wall cells within range of the target that are not part of the
                        // target, without duplicates. Walls are kept whether they are alive or
                        // not. SetupPath checks that afterwards.
                        if (nextGridPosition.Distance(occupiedGridPosition) <= _attackRange &&
                           !occupiedGridPositions.Contains(nextGridPosition) &&
                           _battle.Pathfinding.IsWall(nextGridPosition) &&
                            !availableGridPositions.Contains(nextGridPosition))
                        {
                            availableGridPositions.Add(nextGridPosition);
                        }
                    }
                }
            }

            return availableGridPositions;
        }
        #endregion
    }
}
