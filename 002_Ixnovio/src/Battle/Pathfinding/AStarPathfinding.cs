/*
 * Finds grid routes for pathing units with A* over a square grid of nodes that Setup builds once,
 * and hands out up to four sub-cell standing spots per node so several units can share a cell.
 * GetPath reads the unit's start and end, expands nodes through their cached neighbor lists,
 * records parents on the shared nodes and walks those parents back in ReconstructPath. Walkability
 * is toggled from outside through SetNodesUsable and SetNodesNotUsable. Claims stay on a node
 * until the unit moves on or releases them all. Node scores and parents persist between searches.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Battle.Pathfinding
{
    public class AStarPathfinding
    {
		/// <summary>
		/// Holds the search state and the claim table for one grid position; a single instance is
		/// shared by every search and every unit.
		/// </summary>
		private class AStarPathfindingNode
		{
			private const int MAX_CLAIMS_PER_NODE = 4;
			private const float CLAIM_SPOT_OFSET = 0.25f;

			public float FScore { get; set; }
			public float GScore { get; set; }
			public AStarPathfindingNode Parent { get; set; }
			public GridPosition GridPosition { get; }
			public bool IsWalkable { get; set; }

			/// <summary>
			/// Built on first read and then cached, from the 3x3 block around the cell clipped to
			/// 0..gridSize-1. The cell itself is included, but it is already closed when its
			/// neighbors are expanded, so it is skipped. Corner (0,0) yields 4 positions and an
			/// interior cell yields 9.
			/// </summary>
			public IEnumerable<GridPosition> Neighbors
			{
				get {
					if (_neighbors == null) {
						var neighbors = new List<GridPosition> ();
						for (int x = -1; x < 2; x++) {
							for (int y = -1; y < 2; y++) {
								var checkGridPosition = new GridPosition(GridPosition.X + x, GridPosition.Y + y);
								if (checkGridPosition.X < _gridSize && checkGridPosition.X >= 0 &&
									checkGridPosition.Y < _gridSize && checkGridPosition.Y >= 0)
								{
									neighbors.Add (checkGridPosition);
								}
							}
						}
						_neighbors = neighbors;
					}

					return _neighbors;
				}
			}

			private IEnumerable<GridPosition> _neighbors;
			private Dictionary<IPathingUnit, PathFindingClaim> _claimsOnNode = new Dictionary<IPathingUnit, PathFindingClaim>();
			private int _gridSize;

			public AStarPathfindingNode(int gridSize, GridPosition gridPosition)
			{
				Parent = null;
				_gridSize = gridSize;
				GridPosition = gridPosition;
				IsWalkable = true;
			}

			public void RemoveClaimOnNode(IPathingUnit pathingUnit)
			{
				if (_claimsOnNode.ContainsKey(pathingUnit))
				{
					_claimsOnNode.Remove(pathingUnit);
				}
			}

			public bool IsClaimAvailable()
			{
				return _claimsOnNode.Count < MAX_CLAIMS_PER_NODE;
			}

			public int GetClaimCount()
			{
				return _claimsOnNode.Count;
			}

			/// <summary>
			/// Picks the free quadrant spot closest to the unit's PathingEnd; each spot is the cell
			/// center shifted by CLAIM_SPOT_OFSET on both axes. For a cell at (3,3) and a target at
			/// (10,10), TopRight at (3.25,3.25) is nearest and is taken if unused. Returns None
			/// when four claims are held or no spot is free.
			/// </summary>
			public PathFindingClaim GetPathFindingClaim(IPathingUnit pathingUnit)
			{
				if (_claimsOnNode.Count < MAX_CLAIMS_PER_NODE)
				{
					var targetAsVector2 = (Vector2)pathingUnit.PathingEnd;
					var selfAsVector2 = (Vector2)GridPosition;

					var claimPoints = new Dictionary<PathFindingClaim, Vector2>
					{
						{ PathFindingClaim.TopRight, new Vector2(selfAsVector2.x + CLAIM_SPOT_OFSET, selfAsVector2.y + CLAIM_SPOT_OFSET) },
						{ PathFindingClaim.TopLeft, new Vector2(selfAsVector2.x - CLAIM_SPOT_OFSET, selfAsVector2.y + CLAIM_SPOT_OFSET) },
						{ PathFindingClaim.BottomRight, new Vector2(selfAsVector2.x + CLAIM_SPOT_OFSET, selfAsVector2.y - CLAIM_SPOT_OFSET) },
						{ PathFindingClaim.BottomLeft, new Vector2(selfAsVector2.x - CLAIM_SPOT_OFSET, selfAsVector2.y - CLAIM_SPOT_OFSET) }
					};

					// Orders the four spots nearest-first, so the loop below assigns the closest
					// unclaimed one.
					var claimPointsDictSorted = claimPoints.OrderBy(innerPoint => Vector2.Distance(targetAsVector2, innerPoint.Value))
														   .ToDictionary(innerPoint => innerPoint.Key, innerPoint => innerPoint.Value);

					foreach (KeyValuePair<PathFindingClaim, Vector2> claimPointKeyValue in claimPointsDictSorted)
					{
						var usedClaims = _claimsOnNode.Values;
						if (!usedClaims.Contains(claimPointKeyValue.Key))
						{
							_claimsOnNode.Add(pathingUnit, claimPointKeyValue.Key);
							return claimPointKeyValue.Key;
						}
					}
				}

				return PathFindingClaim.None;
			}
		}

        private Dictionary<GridPosition, AStarPathfindingNode> _pathFindingNodes = new Dictionary<GridPosition, AStarPathfindingNode>();
		private Dictionary<GridPosition, IBattleBuilding> _battleBuildings = new Dictionary<GridPosition, IBattleBuilding>();

		/// <summary>
		/// Must run before any other call, because every later lookup indexes the node dictionary
		/// directly and a position outside 0..gridSize-1 throws KeyNotFoundException. The buildings
		/// dictionary is kept by reference, so IsWall sees later changes its owner makes.
		/// </summary>
		public void Setup(Dictionary<GridPosition, IBattleBuilding> battleBuildings, int gridSize)
        {
            _battleBuildings = battleBuildings;
            for (int x = 0; x < gridSize; x++)
            {
                for (int y = 0; y < gridSize; y++)
                {
                    var gridPosition = new GridPosition(x, y);
                    _pathFindingNodes.Add(gridPosition, new AStarPathfindingNode(gridSize, gridPosition));
                }
            }
        }

        public IEnumerable<GridPosition> GetPath(IPathingUnit pathingUnit, params GridPosition[] positionsToIgnore)
        {
            return GetPath(pathingUnit);
        }

		/// <summary>
		/// Every move costs 1, diagonals included, and Manhattan distance estimates the remaining
		/// cost. The open node with the lowest FScore is expanded next, and on ties the one added
		/// earliest wins. Reaching end returns the route from start to end inclusive. An exhausted
		/// open set returns just the start cell, and an unwalkable start returns the closed list,
		/// which is still empty at that point.
		/// </summary>
		public IEnumerable<GridPosition> GetPath(IPathingUnit pathingUnit)
		{
			var start = pathingUnit.PathingStart;
			var end = pathingUnit.PathingEnd;
			// Only the start is reset here; every other node gets fresh scores when it is first
			// added to the open set below, so stale values from earlier searches are overwritten
			// before they are read.
			_pathFindingNodes[start].FScore = HeuristicManhattan(start, end);
			_pathFindingNodes[start].GScore = 0;
			_pathFindingNodes[start].Parent = null;

			var closedSet = new List<GridPosition>();

			var openSet = new List<GridPosition>() { start };

			if (_pathFindingNodes[start].IsWalkable)
			{
				while (openSet.Count > 0)
				{
					var smallestFScore = openSet.Min(gridPos => _pathFindingNodes[gridPos].FScore);
					var currentAStarNodePosition = openSet.FirstOrDefault(gridPos => _pathFindingNodes[gridPos].FScore == smallestFScore);

					if (currentAStarNodePosition == end)
					{
						return ReconstructPath(start, currentAStarNodePosition);
					}

					openSet.Remove(currentAStarNodePosition);
					closedSet.Add(currentAStarNodePosition);

					foreach (var neighbor in _pathFindingNodes[currentAStarNodePosition].Neighbors)
					{
						if (!closedSet.Contains(neighbor) && _pathFindingNodes[neighbor].IsWalkable)
						{
							float tempGScore = _pathFindingNodes[currentAStarNodePosition].GScore + 1;
							// A newly discovered neighbor is always scored; an already-open one is
							// rescored only when this route is strictly shorter.
							if (!openSet.Contains(neighbor))
							{
								openSet.Add(neighbor);
							}
							else if (tempGScore >= _pathFindingNodes[neighbor].GScore)
							{
								continue;
							}
							var gridHeuristic = HeuristicManhattan(neighbor, end);

							_pathFindingNodes[neighbor].Parent = _pathFindingNodes[currentAStarNodePosition];
							_pathFindingNodes[neighbor].GScore = tempGScore;
							_pathFindingNodes[neighbor].FScore = _pathFindingNodes[neighbor].GScore + gridHeuristic;
						}
					}
				}
			}
			else
			{
				return closedSet;
			}

			return new List<GridPosition>() { start }; // no path found
		}

        public PathFindingClaim ClaimNextSpot(IPathingUnit pathingUnit, GridPosition gridPosition)
        {
            return _pathFindingNodes[gridPosition].GetPathFindingClaim(pathingUnit);
        }

        /// <summary>
        /// Releases the unit's claim on the cell it is leaving before claiming on the new one.
        /// </summary>
        public PathFindingClaim ClaimNextSpot(IPathingUnit pathingUnit, GridPosition gridPosition, GridPosition oldGridPosition)
        {
            _pathFindingNodes[oldGridPosition].RemoveClaimOnNode(pathingUnit);
            return ClaimNextSpot(pathingUnit, gridPosition);
        }

        /// <summary>
        /// Scans every node, so the cost grows with the square of gridSize.
        /// </summary>
        public void UnclaimOldSpots(IPathingUnit pathingUnit)
        {
			foreach (var keyValue in _pathFindingNodes)
            {
                keyValue.Value.RemoveClaimOnNode(pathingUnit);
            }
        }

        public bool CanClaimSpot(GridPosition gridPosition, IPathingUnit pathingUnit)
        {
            return _pathFindingNodes[gridPosition].IsClaimAvailable();
        }

		public int GetClaimCount(GridPosition gridPosition, IPathingUnit pathingUnit)
        {
            return _pathFindingNodes[gridPosition].GetClaimCount();
        }

        public void SetNodesUsable(params GridPosition[] points)
        {
			for (int i = 0; i < points.Length; i++)
            {
                var point = points[i];
                _pathFindingNodes[point].IsWalkable = true;
            }
        }

        public void SetNodesNotUsable(params GridPosition[] points)
        {
			for (int i = 0; i < points.Length; i++)
			{
				var point = points[i];
				_pathFindingNodes[point].IsWalkable = false;
			}
        }

        /// <summary>
        /// True only for a living Wall registered at exactly this position.
        /// </summary>
        public bool IsWall(GridPosition gridPosition)
        {
            return _battleBuildings.ContainsKey(gridPosition) && _battleBuildings[gridPosition].BuildingType == BattleBuildingTargetType.Wall && _battleBuildings[gridPosition].IsAlive;
        }

        /// <summary>
        /// Follows Parent links from finish back to start, then reverses the list. When finish has
        /// no parent, as when start equals end, the result is just [finish].
        /// </summary>
        private IEnumerable<GridPosition> ReconstructPath(GridPosition start, GridPosition finish)
        {
            var currentGridPosition = finish;
			var returnList = new List<GridPosition> { finish };
			if (_pathFindingNodes[currentGridPosition].Parent != null)
            {
                while (currentGridPosition != start)
                {
                    var newNode = _pathFindingNodes[currentGridPosition].Parent.GridPosition;
					returnList.Add(newNode);
                    currentGridPosition = newNode;
                }
            }
			returnList.Reverse();
            return returnList;
        }

        private float HeuristicRandom(GridPosition gridPosition, GridPosition endGridPosition)
        {
            float heuristic = 0;
            int pick = new System.Random().Next(0, 3);

            switch (pick)
            {
                case 0: heuristic = HeuristicDiagonal(gridPosition, endGridPosition); break;
                case 1: heuristic = HeuristicManhattan(gridPosition, endGridPosition); break;
                case 2: heuristic = HeuristicMaxDXDY(gridPosition, endGridPosition); break;
            }

            return heuristic;
        }

        /// <summary>
        /// Octile distance, where straight steps cost 1 and diagonal steps cost sqrt 2: for dx=3
        /// and dy=1 it gives 3 + 1 + (1.414 - 2) * 1 = 3.414.
        /// </summary>
        private float HeuristicDiagonal(GridPosition gridPosition, GridPosition endGridPosition)
        {
            float dx = Mathf.Abs(gridPosition.X - endGridPosition.X);
            float dy = Mathf.Abs(gridPosition.Y - endGridPosition.Y);
            return (dx + dy + (Mathf.Sqrt(2) - 2) * Mathf.Min(dx, dy));
        }

        private float HeuristicManhattan(GridPosition gridPosition, GridPosition endGridPosition)
        {
            float dx = Mathf.Abs(gridPosition.X - endGridPosition.X);
            float dy = Mathf.Abs(gridPosition.Y - endGridPosition.Y);
            return (dx + dy);
        }

        /// <summary>
        /// Twice the larger axis difference, so dx=3 and dy=1 give 6.
        /// </summary>
        private float HeuristicMaxDXDY(GridPosition gridPosition, GridPosition endGridPosition)
        {
            float dx = Mathf.Abs(gridPosition.X - endGridPosition.X);
            float dy = Mathf.Abs(gridPosition.Y - endGridPosition.Y);
            return (2 * Mathf.Max(dx, dy));
        }
    }
}
