using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixnovio.Battle;
using Ixnovio.Battle.Pathfinding;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using Xunit;

namespace Ixnovio.Tests
{
    public class PathfindingTests
    {
        private class Walker : IPathingUnit
        {
            public GridPosition PathingStart { get; set; }
            public GridPosition PathingEnd { get; set; }
            public IEnumerable<GridPosition> PathingPath => new GridPosition[0];
            public PathFindingClaim PathingClaimOld => PathFindingClaim.None;
            public PathFindingClaim PathingClaim => PathFindingClaim.None;
            public AttackTypeEnum ClaimLayer => AttackTypeEnum.Ground;
            public int CalculateWeight(GridPosition gridPosition, WeightType pathWeightType) => (pathWeightType & WeightType.Diagonal) != 0 ? 14 : 10;
            public bool IsAllowedToClaim(GridPosition gridPosition, WeightType pathWeightType) => true;
        }

        private static MinHeapPathfinding Battlefield(params GridPosition[] blocked)
        {
            // The pathfinder a battle sets up (SimpleBattle), on a 5x5 grid without buildings.
            var pathfinding = new MinHeapPathfinding();
            pathfinding.Setup(new Dictionary<GridPosition, IBattleBuilding>(), 5);
            pathfinding.SetNodesNotUsable(blocked);
            return pathfinding;
        }

        [Fact]
        public async Task PathGoesAroundAWallAndFailsWhereTheWallIsClosed()
        {
            var wall = Enumerable.Range(0, 4).Select(y => new GridPosition(2, y)).ToArray();
            var walker = new Walker { PathingStart = new GridPosition(0, 0), PathingEnd = new GridPosition(4, 0) };

            var path = await Battlefield(wall).GetPath(walker);

            Assert.Equal(walker.PathingStart, path.First());
            Assert.Equal(walker.PathingEnd, path.Last());
            Assert.Contains(new GridPosition(2, 4), path);
            Assert.DoesNotContain(path, wall.Contains);
            for (int i = 1; i < path.Count; i++)
                Assert.True(path[i].Distance(path[i - 1]) < 1.5f, "each step goes to a neighbouring cell");

            var closed = wall.Append(new GridPosition(2, 4)).ToArray();
            Assert.Empty(await Battlefield(closed).GetPath(walker));
        }
    }
}
