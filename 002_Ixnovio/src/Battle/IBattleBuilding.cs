/*
 * Extends a battle entry with the building's occupied grid positions, size, damage state, target
 * category, lootable item type and id.
 */
using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;

namespace Ixnovio.Battle {
    public interface IBattleBuilding : IBattleEntry {
        IEnumerable<GridPosition> OccupiedPositions { get; }
        int BuildingSize { get; }
        BattleBuildingState State { get; }
        BattleBuildingTargetType BuildingType { get; }
        ItemTypeEnum LootableType { get; }
        string BuildingId { get; }
    }
}
