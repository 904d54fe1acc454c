/*
 * Defines an attacking ground unit that walks cell by cell straight toward the nearest living
 * defender or building, with no pathfinder, and strikes it once per second in range. Tick decides
 * each frame: finish a step in progress, attack when the target is alive and in range, pick a new
 * target when it is gone, or start another step. For buildings, the aim point is the covered cell
 * nearest the unit. That point is kept in _battleTargetPosition, which range checks use instead of
 * the target's own position.
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using System;
using System.Linq;

namespace Ixnovio.Battle
{
    public class SimpleAttackUnit : IBattleUnit
    {
        public GridPosition GridPosition { get; set; }
        public float RunningSpeed { get; set; }
        public BattleUnitState State { get; private set; }
        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }
        public bool IsAlive => State != BattleUnitState.Dead;
        public IBattleEntry BattleTarget { get; private set; }

        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;
        public event OnDamageTakenEventHandler OnDamageTaken;

        private IBattle _battle;
        /// <summary>
        /// The cell the unit is heading for and measures range against. It is refreshed on each
        /// retarget and at the start of each step.
        /// </summary>
        private GridPosition _battleTargetPosition;
        private float _attackPoints;
        private float _attackSpeed;
        private int _attackRange;
        private float _attackTimer;
        private bool _isMoving;
        private GridPosition _nextGridPosition;
        private float _movePercentage;

        private bool _canAttack => IsAlive && BattleTarget != null && IsInDistanceOfTarget();

        public float MovementPercentage => _movePercentage;
        public GridPosition NextGridPosition => _nextGridPosition;
        public float DamagePerAttack => _attackPoints;
        public float AttackSpeed => _attackSpeed;
        public AttackTypeEnum ClaimLayer => AttackTypeEnum.Ground;

        public SimpleAttackUnit(IBattle battle, GridPosition gridPos, float hp, int attackRange, float runningSpeed, float attackPoints)
        {
            GridPosition = gridPos;
            _nextGridPosition = gridPos;
            MaxHealth = hp;
            CurHealth = MaxHealth;
            State = BattleUnitState.Idle;
            _battle = battle;
            RunningSpeed = runningSpeed;
            _attackPoints = attackPoints;
            // The attack interval is fixed at one second, and the timer starts full so the first
            // in-range attack is immediate.
            _attackSpeed = 1;
            _attackRange = attackRange;
            _attackTimer = _attackSpeed;
        }

        public void TryAttack(float deltaTime)
        {
            // The timer advances even when no attack is possible, and any excess after an attack
            // is discarded.
            _attackTimer += deltaTime;
            if (!_canAttack || _attackTimer < _attackSpeed)
            {
                return;
            }

            Attack();
            _attackTimer = 0;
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

        public void Tick(float deltaTime)
        {
            // A finished battle leaves living units Idle; the Dead check below handles the rest.
            if (_battle.BattleState == BattleState.Finished && State != BattleUnitState.Dead)
            {
                State = BattleUnitState.Idle;
                return;
            }

            if (State == BattleUnitState.Dead)
            {
                return;
            }
            
            if (_isMoving)
            {
                MoveTowardTarget(deltaTime);
                // Keeping the timer full while walking means the unit strikes at once on arriving
                // in range.
                _attackTimer = _attackSpeed;
                return;
            }

            if (BattleTarget != null && BattleTarget.IsAlive && IsInDistanceOfTarget())
            {
                State = BattleUnitState.Attacking;
                TryAttack(deltaTime);
                return;
            }

            if (BattleTarget == null || !BattleTarget.IsAlive)
            {
                _attackTimer = _attackSpeed;
                State = BattleUnitState.Idle;
                // A new target only sets the aim point here; walking starts on the next Tick.
                BattleTarget = FindTarget();

                if (BattleTarget != null)
                {
                    if (typeof(IBattleBuilding).IsAssignableFrom(BattleTarget.GetType()))
                    {
                        var bb = BattleTarget as IBattleBuilding;
                        _battleTargetPosition = GetClosestBuildingGridPosition(GridPosition, bb);
                        return;
                    }

                    _battleTargetPosition = BattleTarget.GridPosition;
                    return;
                }
            }
            else
            {
                MoveTowardTarget(deltaTime);    
            }
            
        }

        private void Attack()
        {
            State = BattleUnitState.Attacking;

            OnSuccessfulAttack?.Invoke();

            // NextGridPosition reports the struck cell while attacking, with no move progress.
            _nextGridPosition = _battleTargetPosition;
            _movePercentage = 0;

            BattleTarget.Damage(_attackPoints);
        }

        private void MoveTowardTarget(float deltaTime)
        {
            State = BattleUnitState.Running;

            if (!_isMoving)
            {
                // At the start of each step, the next cell is one MoveTowards step toward the
                // target. For multi-cell buildings the target is the covered cell nearest the
                // unit, and that choice also refreshes the aim point.
                if (typeof(IBattleBuilding).IsAssignableFrom(BattleTarget.GetType()))
                {
                    var battleBuilding = BattleTarget as IBattleBuilding;
                    if (battleBuilding.BuildingSize > 1)
                    {
                        var candidate = GetClosestBuildingGridPosition(GridPosition, battleBuilding);
                        _nextGridPosition = GridPosition.MoveTowards(GridPosition, candidate, 1);
                        _battleTargetPosition = candidate;
                    }
                    else
                    {
                        _nextGridPosition = GridPosition.MoveTowards(GridPosition, BattleTarget.GridPosition, 1);
                        _battleTargetPosition = BattleTarget.GridPosition;
                    }
                }
                else
                {
                    _nextGridPosition = GridPosition.MoveTowards(GridPosition, BattleTarget.GridPosition, 1);
                    _battleTargetPosition = BattleTarget.GridPosition;
                }

                _isMoving = true;
                _movePercentage = 0;
            }

            // Example: RunningSpeed 2 with ticks of 0.3 s gives 0.6, then 1.2, so the unit arrives
            // on the second tick. The excess is reset at the next step start.
            _movePercentage += deltaTime * RunningSpeed;
            if (_movePercentage >= 1)
            {
                GridPosition = _nextGridPosition;
                _isMoving = false;
            }
        }

        private void Die()
        {
            State = BattleUnitState.Dead;
            BattleTarget = null;
        }

        private IBattleEntry FindTarget()
        {
            // Defending units are enumerated before buildings, and the strict < keeps the first of
            // equally distant candidates.
            var battleEntries = _battle.DefendingUnits.Cast<IBattleEntry>().Concat(_battle.BattleBuildings.Cast<IBattleEntry>()).Where(be => be.IsAlive);
            var minDistance = float.MaxValue;
            IBattleEntry closest = null;
            foreach (var be in battleEntries)
            {
                var gridPosition = be.GridPosition;
                if (typeof(IBattleBuilding).IsAssignableFrom(be.GetType()))
                {
                    var bb = be as IBattleBuilding;
                    // Buildings are measured to their nearest covered cell, not the anchor, so a
                    // large building can win over a nearer-anchored small one.
                    gridPosition = GetClosestBuildingGridPosition(GridPosition, bb);
                }

                var distance = GridPosition.Distance(gridPosition);
                if (closest == null || distance < minDistance)
                {
                    closest = be;
                    minDistance = distance;
                }
            }

            return closest;
        }

        private GridPosition GetClosestBuildingGridPosition(GridPosition refGridPos, IBattleBuilding battleBuilding)
        {
            var buildingGridPositions = new System.Collections.Generic.List<GridPosition>();
            for (var x = 0; x < battleBuilding.BuildingSize; x++)
            {
                for (var y = 0; y < battleBuilding.BuildingSize; y++)
                {
                    buildingGridPositions.Add(new GridPosition(battleBuilding.GridPosition.X + x, battleBuilding.GridPosition.Y + y));
                }
            }
            
            var minDistance = float.MaxValue;
            // Ties keep the first cell in x-then-y order. A building of size 0 returns its anchor.
            var closest = battleBuilding.GridPosition;
            foreach (var gridPosition in buildingGridPositions)
            {
                var distance = refGridPos.Distance(gridPosition);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closest = gridPosition;
                }
            }

            return closest;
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
            // Range is measured to the recorded aim point, so it reflects the target's position as
            // of the last retarget or step start.
            distance = GridPosition.Distance(_battleTargetPosition);
            return distance <= _attackRange;
        }
    }
}
