/*
 * Declares the battle simulation contract and the enums that go with it. A battle is set up
 * through Initialize with available resources, a unit count, attackers, buildings and optional
 * defenders. It is then advanced by repeated Tick or QuickRun calls, each taking a time step and
 * returning the resulting BattleState. Units and surrender can happen now or at a given time into
 * the battle. Events report added units and earned stars.
 */
using System.Collections.Generic;
using Ixnovio.Battle.Pathfinding;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Battle;
using Ixnovio.Grid;

namespace Ixnovio.Battle {
    public interface IBattle {
        IDictionary<ItemTypeEnum, int> ResourcesPlundered { get; }
        IEnumerable<IBattleUnit> AttackingUnits { get; }
        IEnumerable<IBattleUnit> DefendingUnits { get; }
        IEnumerable<IBattleBuilding> BattleBuildings { get; }
        TileGrid TileGrid { get; set; }
        float CurBattleTime { get; }
        float MaxBattleTime { get; }
        bool HasSurrendered { get; }
        BattleOutcome BattleOutcome { get; }
        BattleState BattleState { get; }

        /// <summary>
        /// defenseUnits defaults to null, so callers may leave out defenders entirely.
        /// </summary>
        void Initialize(IDictionary<ItemTypeEnum, int> availableResources, 
                        int availableUnitCount, 
                        IEnumerable<IBattleUnit> attackingUnits,
                        IEnumerable<IBattleBuilding> baseBuildings,
                        IEnumerable<IBattleUnit> defenseUnits = null);
        BattleState Tick(float deltaTime);
        BattleState QuickRun(float deltaTime);
        IPathfinding Pathfinding { get; }

        event OnAttackingUnitAddedEventHandler OnAttackingUnitAddedEvent;
        event OnDefendingUnitAddedEventHandler OnDefendingUnitAddedEvent;
        event OnStarEarnedEventHandler OnStarEarnedEvent;

        void AddAttackingUnit(IBattleUnit battleUnit);
        void AddAttackingUnitAtTime(IBattleUnit battleUnit, float timeIntoBattle);
        
        void AddDefendingUnit(IBattleUnit battleUnit);
        void AddDefendingUnitAtTime(IBattleUnit battleUnit, float timeIntoBattle);

        /// <summary>
        /// Follows the Try pattern: the bool reports success and battleBuilding carries the result.
        /// </summary>
        bool TryGetBattleBuilding(GridPosition gridPosition, out IBattleBuilding battleBuilding);

        void Surrender();
        void SurrenderAtTime(float timeIntoBattle);
    }

    /// <summary>
    /// None is the first member, so default(BattleState) is None.
    /// </summary>
    public enum BattleState {
        None,
        InProgress,
        Finished
    }

    public enum BattleUnitState {
        Idle,
        Running,
        Attacking,
        Dead
    }

    public enum BattleBuildingState {
        FullHealth,
        Damaged,
        HeavilyDamaged,
        Dead
    }

    public enum BattleBuildingTargetType {
        None,
        GreatHall,
        Resource,
        Defense,
        Wall
    }
}
