/*
 * Models a defensive building that, once a living ground attacker is within its trigger range,
 * spawns waves of AsyncSentryDefenseUnit defenders into the battle. Tick drives everything. It
 * runs a background target search at most once per 0.3 s window, latches into a triggered state
 * when the found target is in range, and from then on only advances the wave timer. Each wave adds
 * _unitAmount defenders at the anchor cell and moves on to the next generation interval. Target
 * search and Tick share BattleTarget and the _isFindingTarget flag, and Tick waits on that flag
 * when a search overruns its window.
 */
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using Zenject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixnovio.Battle
{
    public class SentryBattleBuilding : IBattleBuilding
    {
        public BattleBuildingTargetType BuildingType => BattleBuildingTargetType.Defense;
        public ItemTypeEnum LootableType => ItemTypeEnum.None;
        public int BuildingSize { get; private set; }
        public string BuildingId { get; private set; }
        public BattleBuildingState State { get; private set; }
        public GridPosition GridPosition { get; private set; }
        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }
        public bool IsAlive => CurHealth > 0;
        public IBattleEntry BattleTarget { get; private set; }

        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;
        public event OnDamageTakenEventHandler OnDamageTaken;

        private ReadOnlyCollection<GridPosition> _occupiedPositions;
        /// <summary>
        /// Wave intervals in seconds. Attack drops the head after each wave but keeps the last
        /// entry, so the final interval repeats for every later wave.
        /// </summary>
        private List<float> _attackSpeeds;
        private float _attackRange;
        /// <summary>
        /// Set the first time the target is found in range. After that, Tick no longer searches and
        /// only counts toward waves.
        /// </summary>
        private bool _hasTriggered;
        private int _unitAmount;
        private float _attackTimer;
        private TroopUnit _sentryTroopUnit;

        private bool _canAttack => IsAlive && BattleTarget != null;
        public float DamagePerAttack => 0;
        public float AttackSpeed
        {
            get
            {
                // Reports the interval until the next wave, or 0 when no intervals were given.
                if (_attackSpeeds.Count > 0)
                {
                    return _attackSpeeds[0];
                }
                return 0;
            }
        }

        public IEnumerable<GridPosition> OccupiedPositions => _occupiedPositions;

        private const float _findTargetCalculateMaxTime = 0.3f;
        /// <summary>
        /// Starts at the maximum so the first Tick searches at once instead of waiting 0.3 s.
        /// </summary>
        private float _findTargetCalculateCurTime = 0.3f;
        private bool _isFindingTarget;
        private IBattle _battle;

        public SentryBattleBuilding(IBattle battle, 
            GridPosition gridPosition, 
            int buildingSize, 
            float maxHealth, 
            float triggerRange, 
            int unitAmount, 
            List<TimeSpan> unitGenerationTimes, 
            TroopUnit sentryTroopUnit,
            string buildingId = ""
            )
        {
            _battle = battle;
            GridPosition = gridPosition;
            BuildingSize = buildingSize;
            MaxHealth = maxHealth;
            CurHealth = MaxHealth;
            BuildingId = buildingId;
            _unitAmount = unitAmount;
            _attackRange = triggerRange;
            _attackSpeeds = unitGenerationTimes.Select(ts => (float)ts.TotalSeconds).ToList();
            // Starting the timer at the first interval makes wave one spawn on the first TryAttack
            // after triggering. Example: intervals [5, 10] give a timer of 5, so wave one spawns
            // at once and later waves come 10 s apart. With no intervals the timer is 0 and
            // TryAttack spawns nothing.
            _attackTimer = _attackSpeeds.FirstOrDefault();
            _sentryTroopUnit = sentryTroopUnit;

            var occupiedPositions = new List<GridPosition>();
            for (var x = 0; x < BuildingSize; x++)
            {
                for (var y = 0; y < BuildingSize; y++)
                {
                    // Example: size 2 anchored at (3, 4) yields (3, 4), (3, 5), (4, 4), (4, 5).
                    occupiedPositions.Add(new GridPosition(GridPosition.X + x, GridPosition.Y + y));
                }
            }

            _occupiedPositions = new ReadOnlyCollection<GridPosition>(occupiedPositions);
        }

        public void Damage(float damageAmount)
        {
            CurHealth -= damageAmount;
            // Exceptions from OnDamageTaken handlers are discarded so the death check below still
            // runs.
            try
            {
                OnDamageTaken?.Invoke();
            }
            catch (Exception e)
            {
            }
            if (!IsAlive)
            {
                Die();
            }
        }

        public void Heal(float healAmount)
        {
            // Clamps at MaxHealth: healing 30 at 80 of 100 gives 100, not 110.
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
            if (State == BattleBuildingState.Dead)
            {
                return;
            }
            // While the throttle window is open or a search is pending, time is only accumulated
            // and nothing else happens this tick.
            if (_findTargetCalculateCurTime < _findTargetCalculateMaxTime || _isFindingTarget)
            {
                _findTargetCalculateCurTime += deltaTime;
                if (_isFindingTarget)
                {
                    if (_findTargetCalculateCurTime >= _findTargetCalculateMaxTime)
                    {
                        // A search still running after 0.3 s blocks this thread, polling every
                        // millisecond, until the task clears the flag. Tick then reruns with the
                        // same deltaTime, now past the throttle.
                        while (_isFindingTarget)
                        {
                            Thread.Sleep(1);
                        }
                        Tick(deltaTime);
                    }
                }
                return;
            }

            // Once triggered, no new target is sought; waves continue while the building lives and
            // BattleTarget is non-null.
            if (_hasTriggered)
            {
                TryAttack(deltaTime);
                return;
            }

            if (BattleTarget != null && IsInDistanceOfTarget())
            {
                _hasTriggered = true;
                TryAttack(deltaTime);
                return;
            }
            
            // No target, or the target is out of range: start a fresh search, which also restarts
            // the 0.3 s window.
            SetupNewTarget();
        }

        public void TryAttack(float deltaTime)
        {
            if (!_canAttack)
            {
                return;
            }

            // The timer advances only while the building can attack, so untriggered time never
            // counts toward a wave.
            _attackTimer += deltaTime;
            if (_attackSpeeds.Count > 0 && _attackTimer >= _attackSpeeds[0])
            {
                Attack();
            }
        }

        private void Attack()
        {
            for (int i = 0; i < _unitAmount; i++)
            {
                var spawnGridPosition = new GridPosition(GridPosition.X, GridPosition.Y);
                var unit = new AsyncSentryDefenseUnit(_battle,
                    spawnGridPosition,
                    _sentryTroopUnit.Hp,
                    _sentryTroopUnit.Range,
                    _sentryTroopUnit.Speed,
                    _sentryTroopUnit.Damage,
                    _sentryTroopUnit.HitSpeed);
                _battle.AddDefendingUnit(unit);
            }

            try
            {
                OnSuccessfulAttack?.Invoke();
            }
            catch (Exception e)
            {
                
            }
            // Time beyond the interval is dropped, not carried into the next wave.
            _attackTimer = 0;
            if (_attackSpeeds.Count > 1)
            {
                _attackSpeeds.RemoveAt(0);
            }
        }

        private IBattleEntry FindTarget()
        {
            // The health ordering only settles ties: the strict < keeps the first of equally
            // distant units, so at distance 3 a unit with 20 health beats one with 50.
            var battleEntries = _battle.AttackingUnits.Where(be => be.ClaimLayer == AttackTypeEnum.Ground && be.IsAlive).OrderBy(be => be.CurHealth);
            var minDistance = float.MaxValue;
            IBattleEntry closest = null;
            foreach (var be in battleEntries)
            {
                var distance = GridPosition.Distance(be.GridPosition);
                if (closest == null || distance < minDistance)
                {
                    closest = be;
                    minDistance = distance;
                }
            }

            return closest;
        }

        private async void SetupNewTarget()
        {
            _findTargetCalculateCurTime = 0;
            _isFindingTarget = true;
            // FindTarget runs on a thread-pool task and writes BattleTarget there;
            // _isFindingTarget stays true until the await resumes.
            await Task.Run(() =>
            {
                var target = FindTarget();
                BattleTarget = target;
            });
            _isFindingTarget = false;
        }

        private void Die()
        {
            State = BattleBuildingState.Dead;
            BattleTarget = null;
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
            
            // The anchor cell is tried first. Only if it is out of range are the covered cells
            // scanned, x outer then y, returning the first in range together with that cell's
            // distance.
            var normalDistance = GridPosition.Distance(BattleTarget.GridPosition);
            var inRange = normalDistance <= _attackRange;
            if (!inRange)
            {
                for (var x = GridPosition.X; x < GridPosition.X + BuildingSize; x++)
                {
                    for (var y = GridPosition.Y; y < GridPosition.Y + BuildingSize; y++)
                    {
                        var gridPosition = new GridPosition(x, y);
                        var binaryDistance = gridPosition.Distance(BattleTarget.GridPosition);
                        if (binaryDistance <= _attackRange)
                        {
                            distance = binaryDistance;
                            return true;
                        }
                    }
                }
            }

            // Reached with the anchor's distance whenever no covered cell qualified.
            distance = normalDistance;
            return inRange;
        }
    }
}
