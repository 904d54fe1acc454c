/*
 * A grid-based attacking battle unit that picks a target, asks the battle's pathfinding for a
 * route to a free cell in attack range, and steps along that route one claimed cell at a time.
 * Each frame, Tick decides between waiting for a path, moving, retargeting and attacking. Movement
 * and attacks share MovementPercentage, the claimed cells and _battleTargetPosition, and leftover
 * frame time is passed back into Tick. Target choice and cell choice both rank cells with
 * DistanceWeight, which adds the cost of breaking through walls on the way. The class is marked
 * Obsolete with error set to true, so any code that references it fails to compile.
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
    [Obsolete("PathfindingAttackUnit is deprecated, please use AsyncPathfindingAttackUnit", true)]
    public class PathfindingAttackUnit: DelayedAttackUnit, IBattleUnit, IBattleEntry, IBattleHasHealth, IBattleTickable, IBattleAttacker, IPathingUnit
    {
        public float RunningSpeed { get; private set; }
        public float MovementPercentage { get; private set; }
        /// <summary>
        /// Set to Running, Attacking, Idle or Dead; IsAlive depends only on whether it is Dead.
        /// </summary>
        public BattleUnitState State { get; private set; }
        /// <summary>
        /// The cell the unit is currently stepping into; it equals GridPosition while the unit
        /// stands still.
        /// </summary>
        public GridPosition NextGridPosition { get; private set; }
        public GridPosition GridPosition { get; private set; }

        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }

        public bool IsAlive => State != BattleUnitState.Dead;

        public IBattleEntry BattleTarget { get; private set; }
        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;

        public event OnDamageTakenEventHandler OnDamageTaken;

        public float DamagePerAttack => _attackPoints;
        public float AttackSpeed => _attackSpeed;

        private IBattle _battle;
        private bool _isMoving;
        /// <summary>
        /// The target cell the unit aims at: the nearest occupied cell of a building target, or the
        /// first cell found in range by IsInDistanceOfTarget.
        /// </summary>
        private GridPosition _battleTargetPosition;

        private float _attackPoints;
        private float _attackSpeed;
        private float _attackRange;
        private PreferredTargetEnum _preferredTarget;

        private float _delayedDamageTime;

        /// <summary>
        /// Calls IsInDistanceOfTarget, so reading this also updates _battleTargetPosition.
        /// </summary>
        private bool _canAttack => IsAlive && BattleTarget != null && IsInDistanceOfTarget();
        
        /// <summary>
        /// True while SetupPath is running; Tick does not move or attack while this is set or
        /// _findingPathTime is above zero.
        /// </summary>
        private bool _isFindingPath;
        /// <summary>
        /// Countdown of at least 0.3 seconds started by SetupPath; after the path is ready, the
        /// unit still waits for whatever time is left.
        /// </summary>
        private float _findingPathTime;


        #region IPathingUnit
        
        public GridPosition PathingStart { get; private set; }
        public GridPosition PathingEnd { get; private set; }
        private List<GridPosition> _pathingPath = new List<GridPosition>();
        public IEnumerable<GridPosition> PathingPath => _pathingPath;
        /// <summary>
        /// The claim held before the latest step or path request, kept beside the current claim.
        /// </summary>
        public PathFindingClaim PathingClaimOld { get; private set; }
        public PathFindingClaim PathingClaim { get; private set; }
        public AttackTypeEnum ClaimLayer { get; private set; }


        
        #endregion

        /// <summary>
        /// Time gathered toward the next attack; each attack costs _attackSpeed seconds of it.
        /// </summary>
        private float _attackTimer;
        /// <summary>
        /// Counts path retries in SetupPath when the first step's cell can't be claimed; it is set
        /// back to 0 when the unit gives up.
        /// </summary>
        private int _setupTryAmount;


        /// <summary>
        /// Places the unit on gridPos if that cell can be claimed, otherwise on the nearest
        /// claimable cell of the whole tile grid, then sets health to full and the state to Idle.
        /// </summary>
        public PathfindingAttackUnit(IBattle battle, GridPosition gridPos, float hp, float attackRange, float runningSpeed, float attackPoints, float attackSpeed, PreferredTargetEnum preferredTarget, float delayedDamageTime, AttackTypeEnum claimLayer)
        {
            _battle = battle;
            if(_battle.Pathfinding.CanClaimSpot(gridPos, this))
            {
                GridPosition = gridPos;
                NextGridPosition = gridPos;
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this,gridPos);
                
            }
            else
            {
                
                // Scans every Node in the grid and keeps the claimable gridSpot with the smallest
                // Distance to gridPos; if no cell can be claimed, FirstOrDefault yields a default
                // GridPosition.
                var closestFreeGridPosition = _battle.TileGrid.grid.Cast<Node>().Select((node, i) => node.gridSpot).Where((gp) =>
                {
                    return _battle.Pathfinding.CanClaimSpot(gp, this);
                }).OrderBy(gp =>
                {
                    return gridPos.Distance(gp);
                }).FirstOrDefault();
                
                GridPosition = closestFreeGridPosition;
                NextGridPosition = closestFreeGridPosition;
                
                
                PathingClaim = _battle.Pathfinding.ClaimNextSpot(this,closestFreeGridPosition);
            }
            // Both claims start out as the spawn claim, so the unit's first step has a previous
            // claim to refer to.
            PathingClaimOld = PathingClaim;
            MaxHealth = hp;
            CurHealth = MaxHealth;
            State = BattleUnitState.Idle;
            MovementPercentage = 0f;
            ClaimLayer = claimLayer;
            RunningSpeed = runningSpeed;
            _attackPoints = attackPoints;
            _attackSpeed = attackSpeed;
            _attackRange = attackRange;
            _preferredTarget = preferredTarget;
            _delayedDamageTime = delayedDamageTime;
        }

        /// <summary>
        /// Adds deltaTime to the attack timer and attacks once per whole _attackSpeed interval.
        /// Example: with _attackSpeed 1, a timer of 0.6 and deltaTime 1.7, the timer reaches 2.3,
        /// so two attacks run, leaving 1.3 and then 0.3. If the target dies after the first attack,
        /// dt is 1.7 - 1 = 0.7, and that time goes back into Tick so the unit can retarget in the
        /// same frame.
        /// </summary>
        public void TryAttack(float deltaTime)
        {

            if (State != BattleUnitState.Attacking)
            {
                State = BattleUnitState.Idle;
            }
            // Puts the target cell found in range into NextGridPosition and clears step progress,
            // so the unit is treated as standing still while it attacks.
            NextGridPosition = _battleTargetPosition;
            MovementPercentage = 0f;
            
            if (_canAttack)
            {

                var dt = deltaTime;
                _attackTimer += deltaTime;

                if (_attackTimer >= _attackSpeed)
                {
                    bool wasTargetDeadBeforeAttackEnd = false;
                    while (_attackTimer >= _attackSpeed && !wasTargetDeadBeforeAttackEnd)
                    {
                        Attack();

                        _attackTimer -= _attackSpeed;
                        dt -= _attackSpeed;
                        // Time left over after an attack is passed to the delayed-attack handling,
                        // so damage from attacks that landed earlier in the frame still advances.
                        if (_attackTimer > 0)
                        {
                            HandleDelayedAttacks(_attackTimer);
                        }

                        if(this.BattleTarget == null || !this.BattleTarget.IsAlive)
                        {
                            wasTargetDeadBeforeAttackEnd = true;
                            break;
                        }
                    }

                    // Any remainder is dropped here, so surplus time does not carry over to the
                    // next call.
                    _attackTimer = 0;

                    // A target standing on a wall cell is dropped after the volley, so the next
                    // Tick picks a new target.
                    if (_battle.Pathfinding.IsWall(BattleTarget.GridPosition))
                    {
                        SetTarget(null);
                    }

                    // Only when the target died partway does the unused part of deltaTime go back
                    // through Tick; a negative dt is skipped.
                    if (wasTargetDeadBeforeAttackEnd && dt > 0)
                    {
                        
                        Tick(dt);
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts the damage and raises OnDamageTaken; exceptions from handlers are swallowed so
        /// that death handling still runs when health reaches 0 or less.
        /// </summary>
        public void Damage(float damageAmount)
        {
            CurHealth -= damageAmount;
            try
            {
                OnDamageTaken?.Invoke();
            }
            catch(Exception)
            {
            }

            if (CurHealth <= 0)
            {
                Die();
            }
        }

        /// <summary>
        /// Health is capped at MaxHealth; for example, 90 of 100 healed by 20 ends at 100, not 110.
        /// </summary>
        public void Heal(float healAmount)
        {
            if (CurHealth+healAmount >= MaxHealth)
            {
                CurHealth = MaxHealth;
                return;
            }

            CurHealth += healAmount;
        }

        /// <summary>
        /// The per-frame entry point. A finished battle only resets the state, and dead units only
        /// advance delayed attacks. While a path is pending the unit waits. A unit that is mid-step
        /// keeps moving. Otherwise it retargets if needed, then either attacks (when in range) or
        /// moves.
        /// </summary>
        public void Tick(float deltaTime)
        {
            if(_battle.BattleState == BattleState.Finished)
            {
                if (State != BattleUnitState.Dead)
                    State = BattleUnitState.Idle;
                return;
            }
            // This runs before the dead check, so delayed damage from a unit that is already dead
            // still lands.
            HandleDelayedAttacks(deltaTime);
            
            if (State == BattleUnitState.Dead)
            {
                
                return;
            }

            if (_isFindingPath || _findingPathTime > 0)
            {
                _findingPathTime -= deltaTime;

                // If the countdown runs out while SetupPath is still awaiting a path, the
                // countdown restarts at 0.3 and the unit keeps waiting.
                if(_findingPathTime <= 0 && _isFindingPath)
                {
                    _findingPathTime = 0.3f;
                    return;
                }
            }
            else
            {
               
                if (_isMoving)
                {
                    MoveTowardTarget(deltaTime);
                }
                else
                {

                    if(BattleTarget == null || !BattleTarget.IsAlive)
                    {
                        // The old path led to a dead or missing target, so it is thrown away
                        // before a new target is chosen.
                        _pathingPath.Clear();
                        var newTarget = FindTarget();
                        SetTarget(newTarget);
                    }
                    
                    if (BattleTarget != null)
                    {
                        if (IsInDistanceOfTarget())
                        {
                            TryAttack(deltaTime);
                            // Once in range the path is no longer needed; an empty path makes the
                            // next MoveTowardTarget request a new one.
                            _pathingPath.Clear();
                        }
                        else
                        {
                            MoveTowardTarget(deltaTime);
                        }
                    }
                    

                }
            }
        }
        public bool IsInDistanceOfTarget()
        {
            float dist;
            return IsInDistanceOfTarget(out dist);
        }

        /// <summary>
        /// For a building target, checks a BuildingSize by BuildingSize square that starts at the
        /// target's GridPosition, in x-then-y order. The first cell whose Distance is within
        /// _attackRange is stored in _battleTargetPosition and ends the search. If no cell is in
        /// range, distance is measured to the target's own GridPosition.
        /// </summary>
        public bool IsInDistanceOfTarget(out float distance)
        {
            if (BattleTarget == null)
            {
                // With no target, the unit reports a distance of 0 but is not in range.
                distance = 0;
                return false;
            }
                

            GridPosition refPos = BattleTarget.GridPosition;
            int gridSize = 1;
            if (typeof(IBattleBuilding).IsAssignableFrom(BattleTarget.GetType()))
            {

                gridSize = (BattleTarget as IBattleBuilding).BuildingSize;
            }

            for (int x = 0; x < gridSize; x++)
            {
                for (int y = 0; y < gridSize; y++)
                {
                    
                    GridPosition checkPos = new GridPosition(BattleTarget.GridPosition.X + x, BattleTarget.GridPosition.Y + y);
                    var checkDistance = this.GridPosition.Distance(checkPos);
                    if (this.GridPosition.Distance(checkPos) <= _attackRange)
                    {
                        refPos = checkPos;
                        distance = checkDistance;
                        _battleTargetPosition = checkPos;
                        return true;
                    }
                        
                }
            }
            distance = this.GridPosition.Distance(refPos);
            return false;
        }

        /// <summary>
        /// Gives a pathfinding cost scaled by 10 and cut to an int. Building cells cost 0, which
        /// IsAllowedToClaim treats as blocked. A diagonal step costs 1.41, so (int)14.1 = 14. A
        /// wall adds the time needed to break it: for a 100 health wall, AttackSpeed 1,
        /// RunningSpeed 2 and 10 damage, 100*1*2/10 = 20, so the cost is (1+20)*10 = 210.
        /// </summary>
        public int CalculateWeight(GridPosition gridPosition, WeightType pathWeightType)
        {
            float weight = 1;

            if ((pathWeightType & WeightType.Building) == WeightType.Building)
            {
                return 0;
            }

            if ((pathWeightType & WeightType.Diagonal) == WeightType.Diagonal)
            {
                weight *= 1.41f;
            }

            if ((pathWeightType & WeightType.Wall) == WeightType.Wall)
            {

                var building = _battle.BattleBuildings.FirstOrDefault(bb => bb.GridPosition == gridPosition);
                var timeToKillBuilding = ((building == null ? 0 : building.CurHealth) * AttackSpeed * RunningSpeed) / DamagePerAttack;
                if (DamagePerAttack == 0)
                {
                    // A unit that deals no damage can't break walls, so wall cells get an almost
                    // prohibitive cost instead of a division by zero.
                    weight = 10000000f;
                }
                else
                {
                    weight += timeToKillBuilding;
                }
            }
            return (int)(weight * 10);
            
        }

        /// <summary>
        /// A cell is allowed only if it is not a wall and its weight scales to at least 1, which
        /// excludes building cells because their weight is 0.
        /// </summary>
        public bool IsAllowedToClaim(GridPosition gridPosition, WeightType pathWeightType)
        {
            
            if (_battle.Pathfinding.IsWall(gridPosition))
            {
                return false;
            }

            return CalculateWeight(gridPosition, pathWeightType) >= 1;
        }

        /// <summary>
        /// Advances the unit along _pathingPath. Progress grows by deltaTime*RunningSpeed, and one
        /// unit of progress equals one cell. Example: at speed 2, frames of 0.3 seconds give 0.6,
        /// then 1.2, so the step completes with 0.2 carried over. An empty path starts SetupPath
        /// instead of moving.
        /// </summary>
        private void MoveTowardTarget(float deltaTime)
        {
            if (PathingPath == null || _pathingPath.Count <= 0)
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
                MovementPercentage += deltaTime * RunningSpeed;
                
            }

            
            if(MovementPercentage >= 1)
            {
                MovementPercentage -= 1f;

                // The first path entry is the cell just left; after removing it, entry 0 is the
                // current cell and entry 1 is the next step.
                if(_pathingPath.Count > 0 )
                    _pathingPath.RemoveAt(0);
                _isMoving = false;
                PathingClaimOld = PathingClaim;
                GridPosition = NextGridPosition;
                
                if (!IsInDistanceOfTarget())
                {
                    if(_pathingPath.Count > 1)
                    {
                        // The next cell must still be claimable; if another unit took it, the path
                        // is rebuilt from the current cell.
                        var newPos = _pathingPath[1];
                        if (_battle.Pathfinding.CanClaimSpot(newPos, this))
                        {
                            NextGridPosition = newPos;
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
                    
                    
                    // Enough progress for another whole step went through this frame, so Tick(0)
                    // runs the next step at once without adding time.
                    if(MovementPercentage >= 1)
                    {
                        Tick(0);
                    }    
                }
                else
                {
                    NextGridPosition = GridPosition;
                    // The leftover progress is turned back into seconds for attacking. With 0.2
                    // progress left at speed 2, Tick receives 0.1 seconds.
                    var restTime = MovementPercentage / RunningSpeed;
                    MovementPercentage = 0;
                    Tick(restTime);
                }

                // A new cell is claimed only when the unit is really stepping into it, is still
                // out of range, and the cell is not the target's own position.
                if (NextGridPosition != GridPosition && !IsInDistanceOfTarget() && BattleTarget != null && NextGridPosition != BattleTarget.GridPosition)
                    PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                
            }

        }
        
        /// <summary>
        /// Asynchronous path request. It first sets Idle, _isFindingPath and the 0.3 second
        /// countdown, so Tick waits. PathingStart and PathingEnd are set before GetPath(this) is
        /// awaited. Exceptions from the request are swallowed, and a null result becomes an empty
        /// path.
        /// </summary>
        private async void SetupPath()
        {
            State = BattleUnitState.Idle;
            _findingPathTime = 0.3f;
            _isFindingPath = true;

            try
            {

                PathingClaimOld = PathingClaim;
                PathingStart = GridPosition;
            
                
                // PathingEnd is the best free cell around the target. If no such cell exists, the
                // target is replaced by the best other target, excluding the current one, and no
                // path is requested.
                if(GetPathTargetPosition(BattleTarget, out var pathTargetPosition))
                {
                    PathingEnd = pathTargetPosition;
                    _battleTargetPosition = GetClosestBuildingGridPosition(PathingEnd, BattleTarget);
                    _pathingPath = await _battle.Pathfinding.GetPath(this);
                    // The unit may have died during the await; in that case the result is ignored.
                    if (!IsAlive)
                    {
                        _isFindingPath = false;
                        return;
                    }
                }
                else
                {
                    var newTarget = FindTarget(BattleTarget);
                    SetTarget(newTarget);
                    
                    _isFindingPath = false;
                    return;
                }
            }
            catch (Exception)
            {
            }

            if (_pathingPath == null)
            {
                _pathingPath = new List<GridPosition>();
                _isFindingPath = false;
                return;
            }

            //check for walls
            {
                
                // If the route crosses a wall that is not already within attack range of the
                // target cell and a building stands on it, that wall becomes the new target and
                // the path is dropped.
                for (int i = 0; i < _pathingPath.Count; i++)
                {

                    if (_battle.Pathfinding.IsWall(_pathingPath[i]))
                    {
                        if (_pathingPath[i].Distance(_battleTargetPosition) >= _attackRange)
                        {
                            var wallBuilding = _battle.BattleBuildings.FirstOrDefault(bb => bb.GridPosition == _pathingPath[i]);
                            if (wallBuilding != null)
                            {
                                SetTarget(wallBuilding);
                                _pathingPath.Clear();
                                _isMoving = false;
                                _isFindingPath = false;
                                return;
                            }
                        }
                    }
                    
                }
            }


            if (_pathingPath.Count > 1)
            {
                var newPos = _pathingPath[1];
                // If the first step's cell can't be claimed, the whole setup is retried while the
                // counter is 8 or less. That allows 9 retries, after which the unit stands still
                // and the counter goes back to 0.
                if (!_battle.Pathfinding.CanClaimSpot(newPos, this) && _setupTryAmount <= 8)
                {
                    _setupTryAmount++;
                    _isFindingPath = false;
                    // The recursive call sets _isFindingPath and the countdown again before it
                    // awaits, so Tick keeps waiting.
                    SetupPath();
                    return;
                }
                else if(!_battle.Pathfinding.CanClaimSpot(newPos, this) && _setupTryAmount > 8)
                {
                    State = BattleUnitState.Idle;
                    NextGridPosition = this.GridPosition;
                    _setupTryAmount = 0;
                    _isMoving = false;
                    _isFindingPath = false;
                    return;
                }
                else
                {
                    NextGridPosition = newPos;
                    PathingClaim = _battle.Pathfinding.ClaimNextSpot(this, NextGridPosition);
                }

            }
            else
            {
                // A path of one cell or fewer means there is no step to take, so the unit stays
                // where it is.
                State = BattleUnitState.Idle;
                NextGridPosition = GridPosition;
                _isMoving = false;
            }
            MovementPercentage = 0f;

            _isFindingPath = false;
        }

        private void SetTarget(IBattleEntry battleEntry)
        {
            BattleTarget = battleEntry;
            if (BattleTarget != null)
            {

                // The aim cell is the target's occupied cell ranked closest from the unit's
                // current cell.
                _battleTargetPosition = GetClosestBuildingGridPosition(GridPosition, BattleTarget);
            }
        }

        /// <summary>
        /// Raises OnSuccessfulAttack, swallowing handler exceptions, and then either damages the
        /// target at once or queues the damage after _delayedDamageTime.
        /// </summary>
        private void Attack()
        {
            try
            {
                OnSuccessfulAttack?.Invoke();

            }
            catch (Exception) { 
            }
            State = BattleUnitState.Attacking;
            if (_delayedDamageTime <= 0)
            {
                BattleTarget.Damage(_attackPoints);
            }
            else
            {
                // The current target is copied into a local, so the delayed hit goes to the unit
                // attacked now even if BattleTarget changes before it lands.
                var curBattleTarget = BattleTarget;
                AddDelayedAttack(_delayedDamageTime, _attackPoints, () => new IBattleEntry[] { curBattleTarget });
            }
        }

        private void Die()
        {
            State = BattleUnitState.Dead;
            // Releases this unit's claimed cells so other units can path through them.
            _battle.Pathfinding.UnclaimOldSpots(this);
            BattleTarget = null;
        }

        /// <summary>
        /// Builds the candidates from living defending units and living buildings; walls are
        /// included only when walls are the preferred target. Each candidate is keyed by its
        /// closest occupied cell, and when two candidates share a cell only the first is kept. The
        /// choice is left to BestTarget, and the result is null when nothing remains.
        /// </summary>
        private IBattleEntry FindTarget(params IBattleEntry[] battleEntriesToIgnore)
        {
            List<IBattleEntry> ignore = battleEntriesToIgnore.ToList();
            IEnumerable<IBattleEntry> targetCandidates = null;
            
            if (this._preferredTarget == PreferredTargetEnum.Walls)
            {
                targetCandidates = _battle.DefendingUnits.Where(du => du.IsAlive).Cast<IBattleEntry>().Concat(_battle.BattleBuildings.Where(bb => bb.IsAlive).Cast<IBattleEntry>());
            }
            else
            {
                targetCandidates = _battle.DefendingUnits.Where(du => du.IsAlive).Cast<IBattleEntry>().Concat(_battle.BattleBuildings.Where(bb => bb.BuildingType != BattleBuildingTargetType.Wall && bb.IsAlive).Cast<IBattleEntry>());
            }
                

            IBattleEntry targetBattleEntry = null;

            //Create a dictionary consisting of the building grid position as key and the Bulding IBattleEntry as value
            Dictionary<GridPosition, IBattleEntry> buildingGridPositions = new Dictionary<GridPosition, IBattleEntry>();
            //fill the dictionary
            foreach (var targetCandidate in targetCandidates)
            {
                if (ignore.Contains(targetCandidate))
                {
                    continue;
                }
                    

                var entryGridPosition = GetClosestBuildingGridPosition(this.GridPosition, targetCandidate);

                if (!buildingGridPositions.ContainsKey(entryGridPosition))
                {
                    buildingGridPositions.Add(entryGridPosition, targetCandidate);
                }
                
            }

            var bestTarget = BestTarget(buildingGridPositions);
            if (bestTarget != null)
            {
                targetBattleEntry = bestTarget;
            }

            return targetBattleEntry;
        }

        /// <summary>
        /// Narrows the candidates to the preferred kind and picks the lowest DistanceWeight,
        /// breaking ties by plain Distance. If the preferred kind has no entries, the same ranking
        /// runs over all candidates. FirstOrDefault on an empty set gives a pair with a null Value,
        /// which the checks skip.
        /// </summary>
        private IBattleEntry BestTarget(IDictionary<GridPosition, IBattleEntry> buildingGridPositions)
        {
            var bestTarget = default(IBattleEntry);

            if (this._preferredTarget == PreferredTargetEnum.Resource)
            {
                //filter out any building that is not a resource building
                var resources = buildingGridPositions.Where(bgp => bgp.Value is IBattleBuilding && (bgp.Value as IBattleBuilding).BuildingType == BattleBuildingTargetType.Resource);
                if (resources.Count() > 0)
                {
                    var targetEntry = resources.OrderBy(bgp => DistanceWeight(this.GridPosition, bgp.Key)).ThenBy(bgp => bgp.Key.Distance(this.GridPosition)).FirstOrDefault();
                    if (targetEntry.Value != null)
                    {
                        bestTarget = targetEntry.Value;
                    }
                }
            }
            else if (_preferredTarget == PreferredTargetEnum.Defense)
            {
                // For the Defense preference, entries that are not buildings, such as defending
                // units, count alongside defense buildings.
                var defenseBuildings = buildingGridPositions.Where(bgp => !typeof(IBattleBuilding).IsAssignableFrom(bgp.Value.GetType()) || (bgp.Value as IBattleBuilding).BuildingType == BattleBuildingTargetType.Defense);
                if (defenseBuildings.Count() > 0)
                {
                    var targetEntry = defenseBuildings.OrderBy(bgp => DistanceWeight(this.GridPosition, bgp.Key)).ThenBy(bgp => bgp.Key.Distance(this.GridPosition)).FirstOrDefault();
                    if (targetEntry.Value != null)
                    {
                        bestTarget = targetEntry.Value;
                    }
                }
            }
            else if(_preferredTarget == PreferredTargetEnum.Walls)
            {
                var walls = buildingGridPositions.Where(bgp => bgp.Value is IBattleBuilding && (bgp.Value as IBattleBuilding).BuildingType == BattleBuildingTargetType.Wall);
                if (walls.Count() > 0)
                {
                    var targetEntry = walls.OrderBy(bgp => DistanceWeight(this.GridPosition, bgp.Key)).ThenBy(bgp => bgp.Key.Distance(this.GridPosition)).FirstOrDefault();
                    if (targetEntry.Value != null)
                    {
                        bestTarget = targetEntry.Value;
                    }
                }
            }

            if(bestTarget == null)
            {
                var targetEntry = buildingGridPositions.OrderBy(bgp=>DistanceWeight(this.GridPosition, bgp.Key)).ThenBy(bgp=>bgp.Key.Distance(this.GridPosition)).FirstOrDefault();
                if (targetEntry.Value != null)
                {
                    bestTarget = targetEntry.Value;
                }
            }

            return bestTarget;
        }

        /// <summary>
        /// For a building, returns the occupied cell with the lowest DistanceWeight from
        /// refGridPos, then the smallest Distance. Any other entry uses its single GridPosition.
        /// </summary>
        private GridPosition GetClosestBuildingGridPosition(GridPosition refGridPos, IBattleEntry battleEntry)
        {

            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntry.GetType()))
            {
                
                return (battleEntry as IBattleBuilding).OccupiedPositions.OrderBy(pp => DistanceWeight(refGridPos, pp)).ThenBy(pp => refGridPos.Distance(pp)).FirstOrDefault();
            }

            return battleEntry.GridPosition;
        }

        /// <summary>
        /// Ranks the free cells around the target by DistanceWeight, then by how many claims they
        /// have, then by Distance. With no free cell it returns false and (0, 0).
        /// </summary>
        private bool GetPathTargetPosition(IBattleEntry battleEntry, out GridPosition gridPos)
        {
            //get a list of all free grid positions around the battle entry
            var allFreeGridPosAroundEntry = AvailableGridPositionsAroundBattleEntry(battleEntry);

            if (allFreeGridPosAroundEntry.Count > 0)
            {
                gridPos = allFreeGridPosAroundEntry.OrderBy(gp => DistanceWeight(GridPosition, gp)).ThenBy(gp => _battle.Pathfinding.GetClaimCount(gp, this)).ThenBy(gp => gp.Distance(GridPosition)).FirstOrDefault();
                return true;
            }
            gridPos = new GridPosition(0, 0);
            return false;
        }

        /// <summary>
        /// Collects cells within _attackRange of each occupied cell of the target that are not
        /// occupied by the target itself and can be claimed, without duplicates. The search square
        /// uses the range rounded up: a range of 1.5 scans from -2 to 2 on both axes, and the
        /// Distance test then trims that square.
        /// </summary>
        private List<GridPosition> AvailableGridPositionsAroundBattleEntry(IBattleEntry battleEntryPosition)
        {
            List<GridPosition> allFreePositions = new List<GridPosition>();
            List<GridPosition> entryPositions = new List<GridPosition>();
            //if the target is a building with multiple occupied positions
            if (typeof(IBattleBuilding).IsAssignableFrom(battleEntryPosition.GetType()))
            {

                entryPositions = (battleEntryPosition as IBattleBuilding).OccupiedPositions.ToList();
            }
            else
            {
                entryPositions.Add(battleEntryPosition.GridPosition);
            }

            var attackRange = Mathf.CeilToInt(_attackRange);
            foreach (var pos in entryPositions)
            {
                for (int x = 0 - attackRange; x < 1 + attackRange; x++)
                {
                    for (int y = 0 - attackRange; y < 1 + attackRange; y++)
                    {
                        GridPosition newGridPosition = new GridPosition(pos.X + x, pos.Y + y);
                        if (newGridPosition.Distance(pos) <= _attackRange && !entryPositions.Contains(newGridPosition) && _battle.Pathfinding.CanClaimSpot(newGridPosition, this))
                        {
                            if (!allFreePositions.Contains(newGridPosition))
                            {
                                allFreePositions.Add(newGridPosition);
                            }
                        }
                    }
                }
            }
            return allFreePositions;
        }

        //Returns the distance incl. the damage you would receive from walls
        private float DistanceWeight(GridPosition start, GridPosition end)
        {
            // Walks from start to end one MoveTowards step at a time, recording each cell; the
            // start cell itself counts as 1.
            List<GridPosition> gpList = new List<GridPosition>();
            gpList.Add(start);
            
            GridPosition curPos = start;
            while(curPos != end)
            {
                curPos = GridPosition.MoveTowards(curPos, end, 1);
                gpList.Add(curPos);
            }
            float weightCost = 0;
            for (int i = 0; i < gpList.Count; i++)
            {
                var distanceGridPos = gpList[i];
                if (i != 0)
                {
                    var beforePosition = gpList[i-1];
                    weightCost += beforePosition.Distance(distanceGridPos);
                }
                else
                {
                    weightCost++;
                }
                

                
                if (_battle.Pathfinding.IsWall(distanceGridPos))
                {

                    var wallBuilding = _battle.BattleBuildings.FirstOrDefault(bb => bb.GridPosition == distanceGridPos);
                    if(wallBuilding != null && wallBuilding.IsAlive)
                    {
                        if (DamagePerAttack > 0)
                        {
                            // A living wall on the way adds the estimated time to break it, from
                            // its MaxHealth, AttackSpeed, RunningSpeed and damage, so routes
                            // through walls rank behind open routes of similar length.
                            weightCost += (wallBuilding.MaxHealth * AttackSpeed * RunningSpeed) / DamagePerAttack;
                        }
                        else
                        {
                            weightCost = float.MaxValue;
                        }
                    }
                    
                }
                else
                {
                    // A cell occupied by any other living building, apart from the current target,
                    // makes the route impassable, so the cost becomes float.MaxValue and the walk
                    // stops.
                    var buildingAtPos = _battle.BattleBuildings.FirstOrDefault(bb => bb.IsAlive && bb.OccupiedPositions.Contains(distanceGridPos) && (object)bb != BattleTarget);
                    if(buildingAtPos != null)
                    {
                        weightCost = float.MaxValue;
                        break;
                    }
                }

            }
            
            return weightCost;
        }
    }
}
