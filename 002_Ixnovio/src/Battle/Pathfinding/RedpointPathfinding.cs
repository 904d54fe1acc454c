/*
 * Delegates route searches to AsyncPathFinderFastIxnovio and tracks which units share each cell.
 * Setup must run first: it marks every cell that has an entry in the building map, live or dead,
 * with 0 and the rest with 1. It also adds one ClaimingNode per cell and gives the grid and this
 * object to the finder. Each GetPath call switches the finder to the next of four heuristics,
 * searches on a thread-pool thread only if a cell around the start is claimable, and converts the
 * returned nodes to grid positions. A new claim takes the free corner nearest the unit's target.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixnovio.Battle.Pathfinding.AStar;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Battle.Pathfinding
{
    /// <summary>
    /// Claim-aware pathfinder built on AsyncPathFinderFastIxnovio, with concurrent claim storage so
    /// claims made from search threads do not corrupt the maps.
    /// </summary>
    public class RedpointPathfinding : IPathfinding
    {
        /// <summary>
        /// One ClaimingNode per cell, filled in Setup. Indexer lookups throw for positions outside
        /// the grid.
        /// </summary>
        private ConcurrentDictionary<GridPosition, ClaimingNode> _pathFindingNodes = new ConcurrentDictionary<GridPosition, ClaimingNode>();
        private Dictionary<GridPosition, IBattleBuilding> _battleBuildings = new Dictionary<GridPosition, IBattleBuilding>();
        private AsyncPathFinderFastIxnovio redPathFinder;
        /// <summary>
        /// Indexed [x, y]. Its lengths are the bounds used by CanClaimSpot and GetClaimCount, and
        /// the SetNodes methods write 1 or 0 here after updating the finder.
        /// </summary>
        private byte[,] _pathFindingGrid;

        /// <summary>
        /// Selects the heuristic for the next GetPath call and stays between 0 and 3.
        /// </summary>
        private uint _heuristicCounter;

        /// <summary>
        /// Calling Setup again rebuilds the grid and the finder but keeps each existing
        /// ClaimingNode and its claims.
        /// </summary>
        public void Setup(Dictionary<GridPosition, IBattleBuilding> battleBuildings, int gridSize)
        {
            _battleBuildings = battleBuildings;
            _pathFindingGrid = new byte[gridSize, gridSize];
            for (int x = 0;  x < gridSize; x++)
            {
                for( int y = 0;  y < gridSize; y++ ) 
                {
                    var gridPosition = new GridPosition(x, y);
                    // Any building entry blocks the cell at setup, even one that is no longer
                    // alive. Later changes arrive through SetNodesUsable and SetNodesNotUsable.
                    if (battleBuildings.ContainsKey(gridPosition))
                    {
                        _pathFindingGrid[x, y] = 0;
                    }
                    else
                    {
                        _pathFindingGrid[x, y] = 1;
                    }
                    if (!_pathFindingNodes.ContainsKey(gridPosition))
                    {
                        _pathFindingNodes.TryAdd(gridPosition, new ClaimingNode(gridPosition));
                    }
                }
            }

            redPathFinder = new AsyncPathFinderFastIxnovio(_pathFindingGrid, this);
        }

        /// <summary>
        /// If the unit is not on this cell yet, its old cell is released before the new claim is
        /// tried. When gridPosition is full, the unit ends with no claim and None is returned. If
        /// the unit already holds this cell, nothing is released and its current corner comes back.
        /// </summary>
        public PathFindingClaim ClaimNextSpot(IPathingUnit pathingUnit, GridPosition gridPosition)
        {
            if (!_pathFindingNodes[gridPosition].ContainsUnit(pathingUnit))
            {
                _pathFindingNodes.FirstOrDefault(pathFindingNode => pathFindingNode.Value.ContainsUnit(pathingUnit)).Value?.RemoveClaimOnNode(pathingUnit);
            }
            return _pathFindingNodes[gridPosition].ClaimPathFindingClaim(pathingUnit);
        }

        public void UnclaimOldSpots(IPathingUnit pathingUnit)
        {
            foreach (var pathfindingNode in _pathFindingNodes)
            {
                pathfindingNode.Value.RemoveClaimOnNode(pathingUnit);
            }
        }

        /// <summary>
        /// Off-grid positions give false. A live wall is Wall, any other live building is Building,
        /// and a dead one is Empty. The unit's IsAllowedToClaim must accept that type, and fewer
        /// than four corners may be taken on its layer.
        /// </summary>
        public bool CanClaimSpot(GridPosition gridPosition, IPathingUnit pathingUnit)
        {
            if (gridPosition.X >= _pathFindingGrid.GetLength(0) || gridPosition.Y >= _pathFindingGrid.GetLength(1)
                                                  || gridPosition.X < 0 || gridPosition.Y < 0)
            {
                return false;
            }

            WeightType weightType = WeightType.Empty;
            if (IsWall(gridPosition))
            {
                weightType = WeightType.Wall;
            }
            else if (_battleBuildings.ContainsKey(gridPosition) && _battleBuildings[gridPosition].IsAlive)
            {
                weightType = WeightType.Building;
            }

            return pathingUnit.IsAllowedToClaim(gridPosition, weightType)
                   && _pathFindingNodes[gridPosition].IsClaimAvailable(pathingUnit.ClaimLayer);

        }

        /// <summary>
        /// Returns how many corners are taken on the unit's layer, from 0 to 4, for in-grid cells
        /// whose weight for this unit is at least 1, and 0 otherwise.
        /// </summary>
        public int GetClaimCount(GridPosition gridPosition, IPathingUnit pathingUnit)
        {
            if (gridPosition.X >= _pathFindingGrid.GetLength(0) || gridPosition.Y >= _pathFindingGrid.GetLength(1) 
                                                  || gridPosition.X < 0 || gridPosition.Y < 0)
            {
                return 0;
            }

            WeightType weightType = WeightType.Empty;
            if (_battleBuildings.ContainsKey(gridPosition) && _battleBuildings[gridPosition].IsAlive && IsWall(gridPosition))
            {
                weightType = WeightType.Wall;
            }
            else if (_battleBuildings.ContainsKey(gridPosition) && _battleBuildings[gridPosition].IsAlive)
            {
                weightType = WeightType.Building;
            }

            if (pathingUnit.CalculateWeight(gridPosition, weightType) >= 1)
            {
                return _pathFindingNodes[gridPosition].GetClaimCount(pathingUnit.ClaimLayer);
            }
            return 0;
        }

        /// <summary>
        /// The finder is updated first, then each point is set to 1 in the local grid. A point
        /// outside the grid throws at the array write.
        /// </summary>
        public void SetNodesUsable(params GridPosition[] points)
        {
            redPathFinder.SetNodesUsable(points.Select(gp=>new Point(gp.X,gp.Y)).ToArray());
            for (var i = 0; i < points.Length; i++)
            {
                var point = points[i];
                _pathFindingGrid[point.X, point.Y] = 1;
            }
        }

        /// <summary>
        /// The same as SetNodesUsable, writing 0 instead of 1.
        /// </summary>
        public void SetNodesNotUsable(params GridPosition[] points)
        {
            redPathFinder.SetNodesNotUsable(points.Select(gp=>new Point(gp.X,gp.Y)).ToArray());
            for (var i = 0; i < points.Length; i++)
            {
                var point = points[i];
                _pathFindingGrid[point.X, point.Y] = 0;
            }
        }
        
        public async Task<List<GridPosition>> GetPath(IPathingUnit pathingUnit)
        {
            // Successive calls use Manhattan, MaxDXDY, Euclidean, then DiagonalShortCut and start
            // over. The formula is set on the shared finder before the search begins.
            switch (_heuristicCounter)
            {
                case 0:
                    redPathFinder.Formula = HeuristicFormula.Manhattan;
                    break;
                case 1:
                    redPathFinder.Formula = HeuristicFormula.MaxDXDY;
                    break;
                case 2:
                    redPathFinder.Formula = HeuristicFormula.Euclidean;
                    break;
                case 3:
                    redPathFinder.Formula = HeuristicFormula.DiagonalShortCut;
                    break;
            }

            // The counter wraps after 3, so after four calls it is back at 0.
            _heuristicCounter++;
            if (_heuristicCounter > 3)
            {
                _heuristicCounter = 0;
            }
            
            // Stays null when no cell around the start is claimable or when FindPath returns null.
            // Both cases give an empty list below.
            List<PathFinderNode> redNodes = null;
            
            await Task.Run(() =>
            {
                var startPoint = new Point(pathingUnit.PathingStart.X, pathingUnit.PathingStart.Y);
                var endPoint = new Point(pathingUnit.PathingEnd.X, pathingUnit.PathingEnd.Y);
                
                // Tests the eight offsets around PathingStart and stops at the first claimable
                // one, so a unit surrounded by full or forbidden cells is not searched for.
                if (CanClaimSpot(pathingUnit.PathingStart + new GridPosition(0,1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(1,0), pathingUnit)
                    || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(1,1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart - new GridPosition(0,1), pathingUnit)
                    || CanClaimSpot(pathingUnit.PathingStart - new GridPosition(1,0), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart - new GridPosition(1,1), pathingUnit)
                    || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(1,-1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(-1,1), pathingUnit))
                {
                    redNodes = redPathFinder.FindPath(startPoint, endPoint, pathingUnit);
                }

            });

            if (redNodes == null)
            {
                return new List<GridPosition>();
            }

            // Maps each node to its X and Y and returns the positions in the reverse of the
            // finder's order.
            return redNodes.Select(redNode => new GridPosition(redNode.X, redNode.Y)).Reverse().ToList();
        }

        public bool IsWall(GridPosition gridPosition)
        {
            return _battleBuildings.TryGetValue(gridPosition, out IBattleBuilding battleBuilding) && (battleBuilding.BuildingType == BattleBuildingTargetType.Wall && battleBuilding.IsAlive);
        }

        #region helper classes
        /// <summary>
        /// Per-cell corner claims: for each AttackTypeEnum layer, a map from corner to the unit
        /// holding it, whose Count is the number of taken corners.
        /// </summary>
        private class ClaimingNode
        {
            public GridPosition GridPosition { get; }
            
            private ConcurrentDictionary<AttackTypeEnum, ConcurrentDictionary<PathFindingClaim, IPathingUnit>> _claimsOnNode = new ConcurrentDictionary<AttackTypeEnum, ConcurrentDictionary<PathFindingClaim, IPathingUnit>>();

            public ClaimingNode(GridPosition gridPosition)
            {
                GridPosition = gridPosition;
                // Every enum value gets a map up front, so the indexer lookups below do not throw
                // for defined layers.
                foreach (AttackTypeEnum type in Enum.GetValues(typeof(AttackTypeEnum)).Cast<AttackTypeEnum>())
                {
                    _claimsOnNode.TryAdd(type, new ConcurrentDictionary<PathFindingClaim, IPathingUnit>());
                }
            }

            public bool ContainsUnit(IPathingUnit pathingUnit)
            {
                return _claimsOnNode[pathingUnit.ClaimLayer].Values.Contains(pathingUnit);
            }

            /// <summary>
            /// Finds the corner the unit holds by scanning the entries, then removes that key. Does
            /// nothing if the unit holds no corner on its layer.
            /// </summary>
            public void RemoveClaimOnNode(IPathingUnit pathingUnit)
            {
                if (!_claimsOnNode[pathingUnit.ClaimLayer].Values.Contains(pathingUnit))
                {
                    return;
                }

                var key = _claimsOnNode[pathingUnit.ClaimLayer].First(claimOnNode =>
                    claimOnNode.Value == pathingUnit).Key;

                _claimsOnNode[pathingUnit.ClaimLayer].TryRemove(key, out var value);
            }

            public int GetClaimCount(AttackTypeEnum claimLayer)
            {
                return _claimsOnNode[claimLayer].Count;
            }

            /// <summary>
            /// A layer is full at four entries, one per corner.
            /// </summary>
            public bool IsClaimAvailable(AttackTypeEnum claimLayer)
            {
                return _claimsOnNode[claimLayer].Count < 4;
            }

            /// <summary>
            /// A unit already on this cell gets back the corner it holds, and nothing changes.
            /// </summary>
            public PathFindingClaim ClaimPathFindingClaim(IPathingUnit pathingUnit)
            {
                if (ContainsUnit(pathingUnit))
                {
                    return _claimsOnNode[pathingUnit.ClaimLayer].First(claimOnNode =>
                        claimOnNode.Value == pathingUnit).Key;
                }
                
                if (IsClaimAvailable(pathingUnit.ClaimLayer))
                {
                    // Corner points sit a quarter cell from the cell's point, with Top meaning
                    // larger y and Right meaning larger x.
                    var nodeVector = (Vector2) GridPosition;
                    var innerPoints = new Dictionary<PathFindingClaim, Vector2>
                    {
                        {PathFindingClaim.TopRight, new Vector2(nodeVector.x + 0.25f, nodeVector.y + 0.25f)},
                        {PathFindingClaim.TopLeft, new Vector2(nodeVector.x - 0.25f, nodeVector.y + 0.25f)},
                        {PathFindingClaim.BottomRight, new Vector2(nodeVector.x + 0.25f, nodeVector.y - 0.25f)},
                        {PathFindingClaim.BottomLeft, new Vector2(nodeVector.x - 0.25f, nodeVector.y - 0.25f)}
                    };
                    

                    // The unit aims at PathingEnd. On its final cell, an IBattleUnit with a
                    // BattleTarget aims at the target's cell instead, so it takes the corner
                    // nearest that target.
                    var targetAsVector2 = (Vector2) pathingUnit.PathingEnd;
                    if (typeof(IBattleUnit).IsAssignableFrom(pathingUnit.GetType()))
                    {
                        var battleUnit = pathingUnit as IBattleUnit;
                        if (GridPosition == pathingUnit.PathingEnd && battleUnit.BattleTarget != null)
                        {
                            targetAsVector2 = (Vector2) battleUnit.BattleTarget.GridPosition;
                        }
                    }
                    
                    // Tries corners from nearest to farthest and takes the first free one. For a
                    // cell at (5,5) and a target at (8,8), TopRight (5.25,5.25) at about 3.89
                    // comes first, TopLeft and BottomRight at about 4.26 next, and BottomLeft at
                    // about 4.60 last.
                    foreach (var claimPoint in innerPoints.OrderBy(innerPoint => Vector2.Distance(targetAsVector2, innerPoint.Value)))
                    {
                        if (!_claimsOnNode[pathingUnit.ClaimLayer].ContainsKey(claimPoint.Key))
                        {
                            _claimsOnNode[pathingUnit.ClaimLayer].TryAdd(claimPoint.Key, pathingUnit);
                            return claimPoint.Key;
                        }
                    }
                }
                
                // Reached when all four corners on the unit's layer are already taken.
                return PathFindingClaim.None;
            }
        }

        #endregion
    }
}
