/*
 * Exposes a unit's start, end, path, old and current claims and claim layer. It also gives a
 * weight and a claim permission for each position under a given WeightType.
 */
using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;

namespace Ixnovio.Battle.Pathfinding {
    public interface IPathingUnit {
        GridPosition PathingStart { get; }
        GridPosition PathingEnd { get; }
        IEnumerable<GridPosition> PathingPath { get; }
        PathFindingClaim PathingClaimOld { get; }
        PathFindingClaim PathingClaim { get; }
        AttackTypeEnum ClaimLayer { get; }

        int CalculateWeight(GridPosition gridPosition, WeightType pathWeightType);
        bool IsAllowedToClaim(GridPosition gridPosition, WeightType pathWeightType); 
    }
}
