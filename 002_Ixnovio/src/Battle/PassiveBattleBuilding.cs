/*
 * Models a building that only takes damage: it never attacks, Tick and TryAttack do nothing, and
 * its range checks always report false. The constructor builds its footprint as a BuildingSize by
 * BuildingSize square of cells extending in +X and +Y from GridPosition. It stays alive while
 * CurHealth is above zero. Damage notifies OnDamageTaken subscribers and then marks the building
 * Dead once health reaches zero or less.
 */
namespace Ixnovio.Battle
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Grid;

    public class PassiveBattleBuilding : IBattleBuilding
    {
        private readonly ReadOnlyCollection<GridPosition> _occupiedPositions;
        public BattleBuildingTargetType BuildingType { get; private set; }
        public int BuildingSize { get; private set; }
        public string BuildingId { get; private set; }
        public BattleBuildingState State { get; private set; }

        public GridPosition GridPosition { get; private set; }


        public float MaxHealth { get; private set; }
        public float CurHealth { get; private set; }

        public bool IsAlive => CurHealth > 0;

        public ItemTypeEnum LootableType { get; private set; }

        public IBattleEntry BattleTarget { get; private set; }

        public float DamagePerAttack => 0;
        public float AttackSpeed => 0;
        public IEnumerable<GridPosition> OccupiedPositions => _occupiedPositions;

        public event OnSuccessfulAttackEventHandler OnSuccessfulAttack;

        public event OnDamageTakenEventHandler OnDamageTaken;

        public PassiveBattleBuilding(BattleBuildingTargetType buildingType, GridPosition gridPosition,
            int buildingSize, float maxHealth, ItemTypeEnum lootableType, string buildingId = "")
        {
            BuildingType = buildingType;
            GridPosition = gridPosition;
            BuildingSize = buildingSize;
            MaxHealth = maxHealth;
            CurHealth = MaxHealth;
            LootableType = lootableType;
            BuildingId = buildingId;
            List<GridPosition> newOccPos = new List<GridPosition>();
            // Example: size 2 at (3, 4) gives (3, 4), (3, 5), (4, 4) and (4, 5); a size of 0 or
            // less gives an empty footprint.
            for (int x = 0; x < BuildingSize; x++)
            {
                for (int y = 0; y < BuildingSize; y++)
                {
                    newOccPos.Add(new GridPosition(GridPosition.X + x, GridPosition.Y + y));
                }
            }

            _occupiedPositions = new ReadOnlyCollection<GridPosition>(newOccPos);
        }

        /// <summary>
        /// Health may go below zero. Subscriber exceptions are caught and dropped so Die still
        /// runs, and each further hit while dead calls Die again.
        /// </summary>
        public void Damage(float damageAmount)
        {
            CurHealth -= damageAmount;

#pragma warning disable 168
            try
            {
                OnDamageTaken?.Invoke();
            }
            catch (Exception e)
            {
            }
#pragma warning restore 168
            if (!IsAlive)
            {
                Die();
            }
        }

        public void Heal(float healAmount)
        {
            // Clamps at MaxHealth. Example: MaxHealth 50, CurHealth 45 and a heal of 10 give 50.
            if (CurHealth + healAmount >= MaxHealth)
            {
                CurHealth = MaxHealth;
                return;
            }

            CurHealth += healAmount;
        }

        public void Tick(float deltaTime)
        {
        }

        public void TryAttack(float deltaTime)
        {
        }


        private void Die()
        {
            State = BattleBuildingState.Dead;
            BattleTarget = null;
        }

        public bool IsInDistanceOfTarget()
        {
            return false;
        }

        public bool IsInDistanceOfTarget(out float distance)
        {
            distance = 0;
            return false;
        }
    }
}
