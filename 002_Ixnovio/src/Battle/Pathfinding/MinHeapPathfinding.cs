/*
 * Answers route and cell-sharing queries for units on a square battle grid, leaving the search
 * itself to MinHeapAStar.PathFinder. Setup must run first: it keeps the caller's building map,
 * adds one ClaimingNode per cell and creates the finder, whose DimX and DimY bound every range
 * check. GetPath searches on a thread-pool thread, and only when a cell around the unit's start
 * can be claimed. Each cell offers four corner slots per attack-type layer. A unit takes a slot
 * through ClaimNextSpot, which frees its previous cell, and UnclaimOldSpots clears it everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixnovio.Battle.Pathfinding.MinHeapAStar;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Ixnovio.Battle.Pathfinding
{
    public class MinHeapPathfinding : IPathfinding
    {
        /// <summary>
        /// One entry per grid cell, created in Setup. Indexer lookups here throw
        /// KeyNotFoundException for positions outside the grid, which is why CanClaimSpot and
        /// GetClaimCount test bounds first.
        /// </summary>
        private readonly Dictionary<GridPosition, ClaimingNode> _pathFindingNodes = new Dictionary<GridPosition, ClaimingNode>();
        /// <summary>
        /// Replaced by the caller's dictionary in Setup and read live, so a building that dies or
        /// is removed there changes wall and building classification at once.
        /// </summary>
        private Dictionary<GridPosition, IBattleBuilding> _battleBuildings = new Dictionary<GridPosition, IBattleBuilding>(); 
        private MinHeapAStar.PathFinder _pathFinder;
        
        #region interface methods
        /// <summary>
        /// If Setup is called again, existing cells keep their ClaimingNode and its claims, while
        /// the finder is rebuilt on every call.
        /// </summary>
        public void Setup(Dictionary<GridPosition, IBattleBuilding> battleBuildings, int gridSize)
        {
            this._battleBuildings = battleBuildings;
            
            for (int x = 0;  x < gridSize; x++)
            {
                for( int y = 0;  y < gridSize; y++ ) 
                {
                    GridPosition gridPosition = new GridPosition(x, y);
                    if (!_pathFindingNodes.ContainsKey(gridPosition))
                    {
                        _pathFindingNodes.Add(gridPosition, new ClaimingNode(gridPosition));
                    }
                }
            }
            
            this._pathFinder = new MinHeapAStar.PathFinder(this, gridSize, gridSize, battleBuildings);
        }

        /// <summary>
        /// When no cell around the start is claimable, the result is an empty list, not null. The
        /// list is replaced only inside the task, and awaiting the task makes that assignment
        /// visible at the return.
        /// </summary>
        public async Task<List<GridPosition>> GetPath(IPathingUnit pathingUnit)
        {
            List<GridPosition> path = new List<GridPosition>();
            
            await Task.Run(() =>
            {
                // Tests the eight offsets around PathingStart and stops at the first claimable
                // one, so a unit boxed in by full or forbidden cells gets no search at all.
                if (CanClaimSpot(pathingUnit.PathingStart + new GridPosition(0,1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(1,0), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(1,1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart - new GridPosition(0,1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart - new GridPosition(1,0), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart - new GridPosition(1,1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(1,-1), pathingUnit) || CanClaimSpot(pathingUnit.PathingStart + new GridPosition(-1,1), pathingUnit))
                {
                    path = _pathFinder.FindPath(pathingUnit, MovementPatterns.Full, 2000);
                }
            });

            return path;
        }
        
        /// <summary>
        /// Off-grid positions are rejected before any dictionary lookup. A live wall is Wall, any
        /// other live building is Building, and a dead building counts as Empty. The unit's
        /// IsAllowedToClaim must accept that type, and the cell must still have a free slot on the
        /// unit's layer. A unit already sitting on a full cell therefore gets false for it.
        /// </summary>
        public bool CanClaimSpot(GridPosition gridPosition, IPathingUnit pathingUnit)
        {
            if (gridPosition.X >= _pathFinder.DimX || gridPosition.Y >= _pathFinder.DimY 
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
        /// Takes a slot on gridPosition, which must lie inside the grid. On success, the unit is
        /// released from the first other cell that holds it on its layer, so moving frees the old
        /// cell. On None the old claim stays, and the unit remains where it was.
        /// </summary>
        public PathFindingClaim ClaimNextSpot(IPathingUnit pathingUnit, GridPosition gridPosition)
        {
            var claim = _pathFindingNodes[gridPosition].ClaimPathFindingClaim(pathingUnit);
            if (claim != PathFindingClaim.None)
            {
                _pathFindingNodes.FirstOrDefault(pathFindingNode => pathFindingNode.Key != gridPosition && pathFindingNode.Value.ContainsUnit(pathingUnit)).Value?.RemoveClaimOnNode(pathingUnit);
            }
            return claim;
        }

        /// <summary>
        /// Despite its name, this returns the number of free slots on the unit's layer, from 0 to
        /// 4: with TopLeft and BottomRight taken, it returns 2. Off-grid cells, and cells whose
        /// weight for this unit is below 1, give 0.
        /// </summary>
        public int GetClaimCount(GridPosition gridPosition, IPathingUnit pathingUnit)
        {
            if (gridPosition.X >= _pathFinder.DimX || gridPosition.Y >= _pathFinder.DimY 
                                                  || gridPosition.X < 0 || gridPosition.Y < 0)
            {
                return 0;
            }

            WeightType weightType = WeightType.Empty;
            // A dead building leaves the cell Empty, the same as in CanClaimSpot.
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
        /// Visits every cell and clears the unit's slot on its current ClaimLayer, so the cost
        /// grows with the grid area.
        /// </summary>
        public void UnclaimOldSpots(IPathingUnit pathingUnit)
        {
            foreach (var pathfindingNode in _pathFindingNodes)
            {
                pathfindingNode.Value.RemoveClaimOnNode(pathingUnit);
            }
        }

        /// <summary>
        /// True only for a live building of type Wall at that cell, so a destroyed wall reads as
        /// open ground.
        /// </summary>
        public bool IsWall(GridPosition gridPosition)
        {
            return _battleBuildings.TryGetValue(gridPosition, out IBattleBuilding battleBuilding) && (battleBuilding.BuildingType == BattleBuildingTargetType.Wall && battleBuilding.IsAlive);
        }

        /// <summary>
        /// Sets cell type 0 in the finder for each point. Claims and the building map are left
        /// unchanged.
        /// </summary>
        public void SetNodesNotUsable(params GridPosition[] points)
        {
            foreach (var point in points)
            {
                _pathFinder.SetCellType(point, 0);
            }
        }
        
        /// <summary>
        /// Sets cell type 1 in the finder for each point, the counterpart of SetNodesNotUsable.
        /// </summary>
        public void SetNodesUsable(params GridPosition[] points)
        {
            foreach (var point in points)
            {
                _pathFinder.SetCellType(point, 1);
            }
        }

        #endregion

        #region helper classes

        /// <summary>
        /// Per-cell slot store with one Claimlayer per AttackTypeEnum value, so units on different
        /// layers never compete for the same slots.
        /// </summary>
        private class ClaimingNode
        {
            public GridPosition GridPosition { get; }
            private Dictionary<AttackTypeEnum, Claimlayer> _claimsOnNode = new Dictionary<AttackTypeEnum, Claimlayer>();

            public ClaimingNode(GridPosition gridPosition)
            {
                GridPosition = gridPosition;
                
                // Every enum value gets a layer up front, so the TryGetValue checks below fail
                // only for values outside the enum.
                foreach (AttackTypeEnum type in Enum.GetValues(typeof(AttackTypeEnum)).Cast<AttackTypeEnum>())
                {
                    _claimsOnNode.Add(type, new Claimlayer());
                }
            }

            public bool ContainsUnit(IPathingUnit pathingUnit)
            {
                if (!_claimsOnNode.TryGetValue(pathingUnit.ClaimLayer, out Claimlayer claimlayer))
                {
                    return false;
                }

                return claimlayer.TopLeft == pathingUnit
                       || claimlayer.TopRight == pathingUnit
                       || claimlayer.BottomLeft == pathingUnit
                       || claimlayer.BottomRight == pathingUnit;
            }

            /// <summary>
            /// Clears only the first slot holding the unit, checking TopLeft, TopRight, BottomLeft,
            /// then BottomRight. That is enough because ClaimPathFindingClaim never places one unit
            /// twice in a layer.
            /// </summary>
            public void RemoveClaimOnNode(IPathingUnit pathingUnit)
            {
                if (!_claimsOnNode.TryGetValue(pathingUnit.ClaimLayer, out Claimlayer claimlayer))
                {
                    return;
                }

                if (claimlayer.TopLeft == pathingUnit)
                {
                    claimlayer.TopLeft = null;
                }
                else if (claimlayer.TopRight == pathingUnit)
                {
                    claimlayer.TopRight = null;
                }
                else if (claimlayer.BottomLeft == pathingUnit)
                {
                    claimlayer.BottomLeft = null;
                }
                else if (claimlayer.BottomRight == pathingUnit)
                {
                    claimlayer.BottomRight = null;
                }
            }

            /// <summary>
            /// Counts null slots, which are the free ones: an empty layer gives 4 and a full one
            /// gives 0.
            /// </summary>
            public int GetClaimCount(AttackTypeEnum claimLayer)
            {
                if (!_claimsOnNode.TryGetValue(claimLayer, out Claimlayer claimlayer))
                {
                    return 0;
                }

                int claimsOnNode = 0;

                if (claimlayer.TopLeft == null)
                {
                    claimsOnNode++;
                }
                if (claimlayer.TopRight == null)
                {
                    claimsOnNode++;
                }
                if (claimlayer.BottomLeft == null)
                {
                    claimsOnNode++;
                }
                if (claimlayer.BottomRight == null)
                {
                    claimsOnNode++;
                }

                return claimsOnNode;
            }

            public bool IsClaimAvailable(AttackTypeEnum claimLayer)
            {
                if (!_claimsOnNode.TryGetValue(claimLayer, out Claimlayer claimlayer))
                {
                    return false;
                }

                return claimlayer.TopLeft == null 
                       || claimlayer.TopRight == null 
                       || claimlayer.BottomLeft == null 
                       || claimlayer.BottomRight == null;
            }

            /// <summary>
            /// A unit already on this cell gets back its own PathingClaim value rather than the
            /// slot it holds here, and nothing changes. Otherwise slots fill in a fixed order: with
            /// TopLeft taken the unit gets TopRight, and with all four taken it gets None.
            /// </summary>
            public PathFindingClaim ClaimPathFindingClaim(IPathingUnit pathingUnit)
            {
                if (ContainsUnit(pathingUnit))
                {
                    return pathingUnit.PathingClaim;
                }

                if (!_claimsOnNode.TryGetValue(pathingUnit.ClaimLayer, out Claimlayer claimlayer))
                {
                    return PathFindingClaim.None;
                }

                if (claimlayer.TopLeft == null)
                {
                    claimlayer.TopLeft = pathingUnit;
                    return PathFindingClaim.TopLeft;
                }
                if (claimlayer.TopRight == null)
                {
                    claimlayer.TopRight = pathingUnit;
                    return PathFindingClaim.TopRight;
                }
                if (claimlayer.BottomLeft == null)
                {
                    claimlayer.BottomLeft = pathingUnit;
                    return PathFindingClaim.BottomLeft;
                }
                if (claimlayer.BottomRight == null)
                {
                    claimlayer.BottomRight = pathingUnit;
                    return PathFindingClaim.BottomRight;
                }

                return PathFindingClaim.None;
            }

            
            /// <summary>
            /// Four corner slots, each null while free.
            /// </summary>
            private class Claimlayer
            {
                public IPathingUnit TopLeft { get; set; }
                public IPathingUnit TopRight { get; set; }
                public IPathingUnit BottomLeft { get; set; }
                public IPathingUnit BottomRight { get; set; }
            }
        }

        #endregion
    }
}
