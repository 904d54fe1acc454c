/*
 * Defines a ground defender that picks the nearest living ground attacker, walks toward it one
 * claimed cell at a time along paths from the battle's pathfinder, and damages it at a fixed
 * interval. The Obsolete attribute with its error flag makes any use of the class a compile error.
 * Tick is the entry point: it finishes a step in progress, retargets when the target is gone, and
 * then either attacks in range or moves. MoveTowardTarget and SetupPath share _pathingPath,
 * NextGridPosition and the claims. SetupPath fills the path asynchronously, and _isRequestingPath
 * keeps a second request from starting. CalculateWeight and IsAllowedToClaim tell the pathfinder,
 * via IPathingUnit, which cells the unit may enter.
 */
using Ixnovio.Battle.Pathfinding;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixnovio.Battle
{
    [Obsolete("SentryDefenseUnit is deprecated, please use AsyncSentryDefenseUnit", true)]
    public class SentryDefenseUnit : IBattleUnit, IPathingUnit
    {
        public BattleUnitState State { get; private set; }
        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }
        public bool IsAlive => State != BattleUnitState.Dead;
        public IBattleEntry BattleTarget { get; private set; }
        public float DamagePerAttack { get; private set; }
        public float AttackSpeed { get; private set; }
        public float RunningSpeed { get; private set; }
        public float MovementPercentage { get; private set; }
        public GridPosition GridPosition { get; private set; }
        public GridPosition NextGridPosition { get; private set; }
        public GridPosition PathingStart { get; private set; }
        public GridPosition PathingEnd { get; private set; }
        public IEnumerable<GridPosition> PathingPath => _pathingPath;
        public PathFindingClaim PathingClaimOld { get; private set; }
        public PathFindingClaim PathingClaim { get; private set; }
        public AttackTypeEnum ClaimLayer => AttackTypeEnum.Ground;

        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;
        public event OnDamageTakenEventHandler OnDamageTaken;

        /// <summary>
        /// Cells of the latest path. After each completed step, index 0 is the current cell and
        /// index 1 the next. SetupPath replaces the whole list when its request completes.
        /// </summary>
        private List<GridPosition> _pathingPath = new List<GridPosition>();
        private float _attackRange;
        private float _attackTimer;
        private bool _isMoving;
        private IBattle _battle;
        /// <summary>
        /// Maps each cell covered by a building to that building. It is built once in the
        /// constructor; where buildings overlap, the first one enumerated keeps the cell.
        /// </summary>
        private Dictionary<GridPosition, IBattleBuilding> _battleBuildings = new Dictionary<GridPosition, IBattleBuilding>();
        /// <summary>
        /// Counts SetupPath retries when the path's next cell cannot be claimed. It is reset only
        /// when the unit gives up.
        /// </summary>
        private int _setupTryAmount;
        private bool _isRequestingPath;

        /// <summary>
        /// Unlike the state checks in Tick, this also requires the target to be in range.
        /// </summary>
        private bool _canAttack => IsAlive && BattleTarget != null && IsInDistanceOfTarget();

        public SentryDefenseUnit(
            IBattle battle, 
            GridPosition gridPos, 
            float hp, 
            float attackRange, 
            float runningSpeed, 
            float attackPoints, 
            float attackSpeed)
        {
            _battle = battle;
            if (_battle.Pathfinding.CanClaimSpot(gridPos, this))
            {
                GridPosition = gridPos;
                NextGridPosition = gridPos;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, gridPos);
            }
            else
            {
                // Fallback spawn: every tile-grid node is flattened, claimable cells are sorted by
                // Distance from the requested cell, and the nearest is taken. If none can be
                // claimed, FirstOrDefault yields the default GridPosition.
                var firstOrDefault = _battle
                    .TileGrid.grid
                    .Cast<Grid.Node>()
                    .Select(node => node.gridSpot)
                    .Where(gp => _battle.Pathfinding.CanClaimSpot(gp, this))
                    .OrderBy(gp => gridPos.Distance(gp)).FirstOrDefault();
                GridPosition = firstOrDefault;
                NextGridPosition = firstOrDefault;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, firstOrDefault);
            }
            PathingClaimOld = PathingClaim;
            MaxHealth = hp;
            CurHealth = MaxHealth;
            State = BattleUnitState.Idle;
            MovementPercentage = 0;
            RunningSpeed = runningSpeed;
            DamagePerAttack = attackPoints;
            AttackSpeed = attackSpeed;
            _attackRange = attackRange;
            // A full timer makes the first attack land on the first TryAttack in range.
            _attackTimer = AttackSpeed;

            foreach (var building in _battle.BattleBuildings)
            {
                for (var i = 0; i < building.BuildingSize; i++)
                {
                    for (var j = 0; j < building.BuildingSize; j++)
                    {
                        var position = new GridPosition(building.GridPosition.X + i, building.GridPosition.Y + j);
                        if (!_battleBuildings.ContainsKey(position))
                        {
                            _battleBuildings.Add(position, building);
                        }
                    }
                }
            }
        }

        public void Tick(float deltaTime)
        {
            // A finished battle leaves surviving units Idle and skips the rest of the tick.
            if (_battle.BattleState == BattleState.Finished || State == BattleUnitState.Dead)
            {
                if (State != BattleUnitState.Dead)
                {
                    State = BattleUnitState.Idle;
                }
                return;
            }

            // A step in progress is completed before any retargeting or attacking.
            if (_isMoving)
            {
                MoveTowardTarget(deltaTime);
                return;
            }
            
            if (BattleTarget == null || !BattleTarget.IsAlive)
            {
                // Clearing the path forces a new path request toward whatever target is found
                // next.
                _pathingPath.Clear();
                SetTarget(FindTarget());
                if (BattleTarget == null)
                {
                    State = BattleUnitState.Idle;
                }
            }

            if (BattleTarget != null)
            {
                if (IsInDistanceOfTarget())
                {
                    TryAttack(deltaTime);
                    // The path is dropped while in range, so a fresh one is requested when moving
                    // resumes.
                    _pathingPath.Clear();
                }
                else
                {
                    MoveTowardTarget(deltaTime);
                }
            }
        }

        public void TryAttack(float deltaTime)
        {
            // Attacking is kept if already set; any other state falls back to Idle until Attack
            // sets Attacking.
            if (State != BattleUnitState.Attacking)
            {
                State = BattleUnitState.Idle;
            }

            MovementPercentage = 0;
            if (!_canAttack)
            {
                return;
            }

            NextGridPosition = BattleTarget.GridPosition;
            var remainingDeltaTime = deltaTime;
            // Several attacks can land in one tick. Example: AttackSpeed 0.5, timer 0.2, deltaTime
            // 1.0 gives a timer of 1.2, so two attacks land and 0.2 remains.
            _attackTimer += deltaTime;
            if (_attackTimer >= AttackSpeed)
            {
                var isFalse = false;
                while (_attackTimer >= AttackSpeed && !isFalse)
                {
                    Attack();
                    _attackTimer -= AttackSpeed;
                    remainingDeltaTime -= AttackSpeed;
                    if (BattleTarget == null || !BattleTarget.IsAlive)
                    {
                        isFalse = true;
                        break;
                    }
                }

                // Leftover timer is discarded. If the target died mid-loop, the unspent deltaTime
                // is replayed through Tick so the unit can retarget within the same frame.
                _attackTimer = 0;
                if (isFalse && remainingDeltaTime > 0)
                {
                    Tick(remainingDeltaTime);
                }
            }
        }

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
                Die();
            }
        }

        public void Heal(float healAmount)
        {
            if (CurHealth + healAmount >= MaxHealth)
            {
                CurHealth = MaxHealth;
            }
            else
            {
                CurHealth += healAmount;
            }
        }

        private void MoveTowardTarget(float deltaTime)
        {
            // With no path the unit requests one and stands still this tick; movement begins once
            // the async result arrives.
            if (PathingPath == null || PathingPath.Count() <= 0)
            {
                SetupPath();
                return;
            }

            if (!_isMoving)
            {
                State = BattleUnitState.Running;
                _isMoving = true;
            }

            if (State == BattleUnitState.Running)
            {
                // Progress is a fraction of one cell. Example: RunningSpeed 2 and deltaTime 0.65
                // add 1.3, completing the step with 0.3 left over.
                MovementPercentage += deltaTime * RunningSpeed;
            }
            if (MovementPercentage >= 1)
            {
                MovementPercentage -= 1;
                
                if (_pathingPath.Count > 0)
                {
                    _pathingPath.RemoveAt(0);
                }

                _isMoving = false;
                PathingClaimOld = PathingClaim;

                // The step is committed: the unit now stands on the cell it had claimed as next.
                GridPosition = NextGridPosition;
                if (!IsInDistanceOfTarget())
                {
                    // With the head removed, path[1] is the following cell. The unit replans if
                    // that cell cannot be claimed or if the path has no further cell.
                    if (_pathingPath.Count > 1)
                    {
                        var nextGridPosition = _pathingPath[1];
                        if (_battle.Pathfinding.CanClaimSpot(nextGridPosition, this))
                        {
                            NextGridPosition = nextGridPosition;
                        }
                        else
                        {
                            SetupPath();
                            return;
                        }
                    }
                    else
                    {
                        SetupPath();
                        return;
                    }

                    if (MovementPercentage >= 1)
                    {
                        // Enough leftover progress for another whole cell takes the next step
                        // immediately.
                        MoveTowardTarget(0);
                    }
                    // A claim is made only when actually moving to a different cell that is not
                    // the target's own cell.
                    if (NextGridPosition != GridPosition
                        && !IsInDistanceOfTarget() 
                        && BattleTarget != null 
                        && NextGridPosition != BattleTarget.GridPosition)
                    {
                        PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                    }
                }
                else
                {
                    NextGridPosition = GridPosition;
                    // Leftover progress is turned back into seconds. Example: 0.3 left at
                    // RunningSpeed 2 replays 0.15 s through Tick, which will attack since the
                    // target is in range.
                    var remainingDeltaTime = MovementPercentage / RunningSpeed;
                    MovementPercentage = 0f;
                    Tick(remainingDeltaTime);
                }
            }
        }

        public bool IsInDistanceOfTarget()
        {
            return IsInDistanceOfTarget(out var distance);
        }

        public bool IsInDistanceOfTarget(out float distance)
        {
            if (BattleTarget == null)
            {
                distance = 0;
                return false;
            }
            var normalDistance = GridPosition.Distance(BattleTarget.GridPosition);
            distance = normalDistance;
            if (normalDistance <= _attackRange)
            {
                return true;
            }

            return false;
        }

        public int CalculateWeight(GridPosition gridPosition, WeightType pathWeightType)
        {
            // A cell scores 0 only if a living building covers it and building cells lie on all
            // four orthogonal sides, which blocks interior cells. For a lone 3x3 building, only
            // its centre cell qualifies; edge cells stay enterable.
            if (_battleBuildings.ContainsKey(gridPosition) && 
                _battleBuildings[gridPosition].IsAlive &&
                
                _battleBuildings.ContainsKey(gridPosition + new GridPosition(0, 1)) &&
                _battleBuildings.ContainsKey(gridPosition - new GridPosition(0, 1)) &&
                _battleBuildings.ContainsKey(gridPosition + new GridPosition(1, 0)) &&
                _battleBuildings.ContainsKey(gridPosition - new GridPosition(1, 0))
                
            )
            {
                return 0;
            }
            
            // Otherwise the cost is 10 for a straight step and 14 for a diagonal one, since
            // (int)(1.41 * 10) truncates to 14.
            var weight = 1f;
            if ((pathWeightType & WeightType.Diagonal) == WeightType.Diagonal)
            {
                weight *= 1.41f;
            }
            return (int) (weight * 10);
        }

        /// <summary>
        /// Any cell with a non-zero weight may be claimed, which excludes only the blocked building
        /// interiors.
        /// </summary>
        public bool IsAllowedToClaim(GridPosition gridPosition, WeightType pathWeightType) =>
            CalculateWeight(gridPosition, pathWeightType) >= 1;

        /// <summary>
        /// async void: whatever follows the awaited GetPath runs later. Meanwhile Tick sees an
        /// empty path and may call this again; such calls return while a request is pending.
        /// </summary>
        private async void SetupPath()
        {
            if (_isRequestingPath)
            {
                return;
            }
            // Start and end are recorded before the await; the pathfinder reads them from this
            // unit.
            PathingClaimOld = PathingClaim;
            PathingStart = GridPosition;
            PathingEnd = BattleTarget.GridPosition;
            _isRequestingPath = true;
            try
            {
                _pathingPath = await _battle.Pathfinding.GetPath(this);
            }
            catch (Exception e)
            {
            }
            finally
            {
                _isRequestingPath = false;
            }

            // A throw inside GetPath is swallowed and leaves the previous list in place. A null
            // result becomes an empty list so the next Tick asks again.
            if (_pathingPath == null)
            {
                _pathingPath = new List<GridPosition>();
                return;
            }

            if (_pathingPath.Count > 1)
            {
                var nextGridPosition = _pathingPath[1];
                // Counting from 0, up to nine retries are made while the next cell is taken. After
                // that the unit stops, goes Idle and clears the counter.
                if (!_battle.Pathfinding.CanClaimSpot(nextGridPosition, this) && _setupTryAmount <= 8)
                {
                    _setupTryAmount++;
                    SetupPath();
                    return;
                }

                if (!_battle.Pathfinding.CanClaimSpot(nextGridPosition, this) && _setupTryAmount > 8)
                {
                    State = BattleUnitState.Idle;
                    NextGridPosition = GridPosition;
                    _setupTryAmount = 0;
                    _isMoving = false;
                    return;
                }
                NextGridPosition = nextGridPosition;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
            }
            else
            {
                // A path of zero or one cell gives nowhere to step, so the unit stays put.
                State = BattleUnitState.Idle;
                NextGridPosition = GridPosition;
                _isMoving = false;
            }
            MovementPercentage = 0;
        }

        private void Attack()
        {
            try
            {
                OnSuccessfulAttack?.Invoke();
            }
            catch (Exception e)
            {
                
            }
            // The event fires before the state changes and the damage is applied.
            State = BattleUnitState.Attacking;
            BattleTarget.Damage(DamagePerAttack);
        }

        private void Die()
        {
            State = BattleUnitState.Dead;
            // Releasing the claims lets other units path through the cells this one held.
            _battle.Pathfinding.UnclaimOldSpots(this);
            BattleTarget = null;
        }

        private void SetTarget(IBattleEntry battleEntry)
        {
            BattleTarget = battleEntry;
        }

        private IBattleEntry FindTarget()
        {
            // Living ground attackers are ranked by DistanceWeight, with ties broken by Distance.
            // The nearest by that measure wins.
            return _battle.AttackingUnits
                .Where(au => au.IsAlive && au.ClaimLayer == AttackTypeEnum.Ground)
                .OrderBy(bu => DistanceWeight(GridPosition, bu.GridPosition))
                .ThenBy(bu => GridPosition.Distance(bu.GridPosition)).FirstOrDefault();
        }

        /// <summary>
        /// Walks from start to end one MoveTowards step at a time and adds 1 per cell. A step where
        /// both delta components are positive also adds (int)(running total * 2.41). Example: three
        /// cells where only the second step qualifies give 1, then 2 + 4 = 6, then 7.
        /// </summary>
        private int DistanceWeight(GridPosition start, GridPosition end)
        {
            var list = new List<GridPosition>();
            list.Add(start);

            var temp = start;
            while (temp != end)
            {
                temp = GridPosition.MoveTowards(temp, end, 1);
                list.Add(temp);
            }
            var distance = 0;
            for (var i=0; i<list.Count;i++)
            {
                var next = list[i];
                distance += 1;
                if (i != 0)
                {
                    var delta = list[i - 1] - next;
                    if (delta.X > 0 && delta.Y > 0)
                    {
                        distance += (int) (distance * 2.41);
                    }
                }
            }

            return distance;
        }
    }
}
