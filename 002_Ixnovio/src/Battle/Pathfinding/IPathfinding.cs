/*
 * Declares grid pathfinding. Setup takes buildings keyed by grid position and a grid size. GetPath
 * returns a route as a Task. The claim methods reserve and release spots for each unit. Nodes can
 * be made usable or unusable, or tested as walls.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixnovio.Grid;

namespace Ixnovio.Battle.Pathfinding {
    public interface IPathfinding {
        void Setup(Dictionary<GridPosition, IBattleBuilding> battleBuildings, int gridSize);
        Task<List<GridPosition>> GetPath(IPathingUnit pathingUnit);
        bool CanClaimSpot(GridPosition gridPosition, IPathingUnit pathingUnit);
        int GetClaimCount(GridPosition gridPosition, IPathingUnit pathingUnit);
        PathFindingClaim ClaimNextSpot(IPathingUnit pathingUnit, GridPosition gridPosition);
        void UnclaimOldSpots(IPathingUnit pathingUnit);
        void SetNodesUsable(params GridPosition[] points);
        void SetNodesNotUsable(params GridPosition[] points);
        bool IsWall(GridPosition gridPosition);
    }
}
