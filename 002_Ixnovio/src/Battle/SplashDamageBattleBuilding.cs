/*
 * Models a defensive building that picks a ground attacker, fires at it on a timer and damages
 * every ground attacker within a splash radius of the aimed cell, either at once or through the
 * delayed attacks of the DelayedAttackUnit base. Tick drives everything: it advances pending
 * delayed hits, then either waits out a target-search cooldown, starts a background search, or
 * fires. SetupNewTarget runs searches on a worker thread that writes BattleTarget, while
 * _isFindingTarget and the cooldown timer keep Tick from acting mid-search. Damage lowers health,
 * notifies listeners and marks the building dead at zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Battle
{
    public class SplashDamageBattleBuilding : DelayedAttackUnit, IBattleBuilding
    {
        public int BuildingSize { get; }
        public string BuildingId { get; }
        public BattleBuildingState State { get; private set; }
        public BattleBuildingTargetType BuildingType { get { return BattleBuildingTargetType.Defense; } }
        public ItemTypeEnum LootableType { get { return ItemTypeEnum.None; } }
        public GridPosition GridPosition { get; }
        public float MaxHealth { get; }
        public float CurHealth { get; private set; }
        public bool IsAlive { get { return CurHealth > 0; } }
        public IBattleEntry BattleTarget { get; private set; }
        public float DamagePerAttack { get; }
        public float AttackSpeed { get; }
        /// <summary>
        /// TryAttack checks this gate again, so a target that died or left range after Tick's
        /// checks is not fired at.
        /// </summary>
        private bool _canAttack { get { return IsAlive && BattleTarget != null && IsInDistanceOfTarget(); } }
        public IEnumerable<GridPosition> OccupiedPositions { get { return _occupiedPositions; } }
        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;
        public event OnDamageTakenEventHandler OnDamageTaken;

        private float _attackRange;
        private float _splashRadius;
        private float _attackTimer;
        private float _delayedDamageTime;
        private float _immuneRadius; // don't shoot enemies that are within this range of me!
        private const float _findTargetCalculateMaxTime = 0.3f;
        private bool _isFindingTarget = false;
        /// <summary>
        /// Starts equal to the maximum, so the first Tick skips the cooldown and goes straight to
        /// choosing a target.
        /// </summary>
        private float _findTargetCalculateCurTime = 0.3f;
        private ReadOnlyCollection<GridPosition> _occupiedPositions;

        private IBattle _battle;

        public SplashDamageBattleBuilding(
            IBattle battle,
            GridPosition gridPosition,
            int buildingSize,
            float maxHealth,
            float attackRange,
            float attackSpeed,
            float attackPoints,
            float splashRadius,
            float delayedDamageTime,
            float immuneRadius,
            String buildingId = "")
        {
            _battle = battle;
            BuildingId = buildingId;
            GridPosition = gridPosition;

            BuildingSize = buildingSize;

            MaxHealth = maxHealth;
            CurHealth = MaxHealth;

            _attackRange = attackRange;
            AttackSpeed = attackSpeed;
            DamagePerAttack = attackPoints;
            _attackTimer = DamagePerAttack;
            _splashRadius = splashRadius;
            _delayedDamageTime = delayedDamageTime;
            _immuneRadius = immuneRadius;

            // Covers a BuildingSize by BuildingSize square that grows in +X and +Y from
            // GridPosition. Size 2 at (5,5) gives (5,5), (5,6), (6,5) and (6,6).
            var occupiedQueu = new List<GridPosition>();
            for (int i = 0; i < this.BuildingSize; i++)
            {
                for (int j = 0; j < this.BuildingSize; j++)
                {
                    occupiedQueu.Add(new GridPosition(this.GridPosition.X + i, this.GridPosition.Y + j));
                }
            }

            _occupiedPositions = new ReadOnlyCollection<GridPosition>(occupiedQueu);
        }

        /// <summary>
        /// Health may go below zero. Any exception from OnDamageTaken handlers is swallowed, so the
        /// death check still runs, and IsAlive turns false at 0 or less.
        /// </summary>
        public void Damage(float damageAmount)
        {
            CurHealth -= damageAmount;
            try
            {
                if (OnDamageTaken != null)
                {
                    OnDamageTaken();
                }
            }
            catch (Exception e) { }
            if (!IsAlive)
            {
                Die();
            }
        }

        /// <summary>
        /// Clamps at MaxHealth: at 90 of 100, healing 20 gives 100.
        /// </summary>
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
            // Runs before the death check, so hits already in flight still land after the building
            // is destroyed.
            HandleDelayedAttacks(deltaTime);
            if (State == BattleBuildingState.Dead)
            {
                return;
            }
            _attackTimer += deltaTime;

            // If we are waiting for the find target, play nice
            if ((_findTargetCalculateCurTime < _findTargetCalculateMaxTime || _isFindingTarget))
            {
                _findTargetCalculateCurTime += deltaTime;
                if (_isFindingTarget && _findTargetCalculateCurTime >= _findTargetCalculateMaxTime)
                {
                    while (_isFindingTarget)
                    {
                        Thread.Sleep(1);
                    }
                    Tick(deltaTime);
                }
                return;
            }

            // Someone to kill?
            if (BattleTarget == null || !BattleTarget.IsAlive)
            {
                SetupNewTarget();
                return;
            }
            // Can we kill him?
            float distance;
            if (IsInDistanceOfTarget(out distance))
            {
                // Too close, try again
                if (distance <= _immuneRadius)
                {
                    SetupNewTarget();
                    return;
                }
                TryAttack(deltaTime);
            }
            else
            {
                SetupNewTarget();
            }
        }

        /// <summary>
        /// AttackSpeed is the interval between shots, in the same units as deltaTime. The timer
        /// resets to 0 after each shot, so any overshoot is discarded.
        /// </summary>
        public void TryAttack(float deltaTime)
        {
            if (_canAttack)
            {
                if (_attackTimer >= AttackSpeed)
                {
                    Attack();
                    _attackTimer = 0;
                }
            }
        }

        public bool IsInDistanceOfTarget()
        {
            float distance;
            return IsInDistanceOfTarget(out distance);
        }

        /// <summary>
        /// Tests the origin cell first, then every occupied cell in X-major order, and returns the
        /// first cell within _attackRange. The out distance is that cell's distance, not
        /// necessarily the smallest one. When no cell is in range it is the origin's distance, and
        /// with no target it is 0.
        /// </summary>
        public bool IsInDistanceOfTarget(out float distance)
        {
            if (BattleTarget == null)
            {
                distance = 0;
                return false;
            }

            var distanceToEntry = GridPosition.Distance(BattleTarget.GridPosition);
            var result = distanceToEntry <= _attackRange;

            if (!result)
            {
                for (int tempXForLoop = GridPosition.X; tempXForLoop < GridPosition.X + BuildingSize; tempXForLoop++)
                {
                    for (int tempYForLoop = GridPosition.Y; tempYForLoop < GridPosition.Y + BuildingSize; tempYForLoop++)
                    {
						var distanceToEntryTemp = new GridPosition(tempXForLoop, tempYForLoop).Distance(BattleTarget.GridPosition);
                        if (distanceToEntryTemp <= _attackRange)
                        {
                            distance = distanceToEntryTemp;
                            return true;
                        }
                    }
                }
            }

            distance = distanceToEntry;
            return result;
        }

        /// <summary>
        /// True if any occupied cell lies within _immuneRadius. The loop already covers the origin
        /// cell, so withinInnerRadius decides the result only when BuildingSize is 0.
        /// </summary>
        private bool IsWithinInnerRadius(IBattleUnit battleEnemy)
        {
            if (battleEnemy == null)
            {
                return false;
            }

            var withinInnerRadius = GridPosition.Distance(battleEnemy.GridPosition) <= _immuneRadius;
            for (int tempXForLoop = GridPosition.X; tempXForLoop < GridPosition.X + BuildingSize; tempXForLoop++)
            {
                for (int tempYForLoop = GridPosition.Y; tempYForLoop < GridPosition.Y + BuildingSize; tempYForLoop++)
                {
                    var distance = new GridPosition(tempXForLoop, tempYForLoop).Distance(battleEnemy.GridPosition);
                    if (distance <= _immuneRadius)
                    {
                        return true;
                    }
                }
            }

            return withinInnerRadius;
        }

        /// <summary>
        /// The splash center is fixed at the target's cell when the shot fires, but getTargetAction
        /// picks the units to hit only when it runs. With a delay of zero or less it runs at once;
        /// otherwise it goes to AddDelayedAttack, and units are judged by where they stand when it
        /// is invoked. The original target is hit only if it is still within _splashRadius of that
        /// cell.
        /// </summary>
        private void Attack()
        {
            try
            {
                if (OnSuccessfulAttack != null)
                {
                    OnSuccessfulAttack();
                }
            }
            catch(Exception e) { }
            var delayedBattleTargetGridPos = BattleTarget.GridPosition;
            Func<IEnumerable<IBattleEntry>> getTargetAction = () =>
            {
                // Only Ground-layer attackers are considered here, and whether they are alive is
                // not checked.
                return _battle.AttackingUnits.Where(bu => bu.ClaimLayer == AttackTypeEnum.Ground && IsWithinSplashDamage(bu.GridPosition, delayedBattleTargetGridPos)).Cast<IBattleEntry>();
            };
            if (_delayedDamageTime <= 0)
            {
                var targets = getTargetAction();
                foreach (var battleTarget in targets)
                {
                    battleTarget.Damage(DamagePerAttack);
                }
            }
            else
            {
                AddDelayedAttack(_delayedDamageTime, DamagePerAttack, getTargetAction);
            }
        }

        /// <summary>
        /// Candidates are ground attackers that are alive and outside the immune radius, sorted by
        /// ascending health. The loop keeps the one nearest the building's origin cell, replacing
        /// only on a strictly smaller distance, so a tie goes to the weaker unit: two units at
        /// distance 4 with 30 and 50 health yield the 30-health one. Returns null when there are no
        /// candidates.
        /// </summary>
        private IBattleEntry FindTarget()
        {
            var availableUnits = _battle.AttackingUnits
                .Where(be => be.ClaimLayer == AttackTypeEnum.Ground && be.IsAlive && !IsWithinInnerRadius(be))
                .OrderBy(be => be.CurHealth);
            var distanceToEntry = float.MaxValue;
            IBattleEntry newTarget = null;
            foreach (var unit in availableUnits)
            {
                var tempDistance = GridPosition.Distance(unit.GridPosition);
                if (newTarget == null || tempDistance < distanceToEntry)
                {
                    newTarget = unit;
                    distanceToEntry = tempDistance;
                }
            }

            return newTarget;
        }

        /// <summary>
        /// Callers cannot await this async void method, so Tick watches _isFindingTarget instead.
        /// The cooldown is reset and the flag raised before the await, and BattleTarget is written
        /// from the worker thread.
        /// </summary>
        private async void SetupNewTarget()
        {
            _findTargetCalculateCurTime = 0;
            _isFindingTarget = true;

            await Task.Run(() =>
            {
                var result = FindTarget();
                BattleTarget = result;
            });

            // Cleared only after the worker finishes, which is what ends Tick's wait.
            _isFindingTarget = false;
        }

        /// <summary>
        /// Clearing the target stops Tick and _canAttack from acting on it, while pending delayed
        /// hits still resolve through Tick.
        /// </summary>
        private void Die()
        {
            State = BattleBuildingState.Dead;
            BattleTarget = null;
        }

        private bool IsWithinSplashDamage(GridPosition positionToCheck, GridPosition splashCenterPosition)
        {
            return positionToCheck.Distance(splashCenterPosition) <= _splashRadius;
        }
    }
}
