using System;
using System.Collections.Generic;
using Ixnovio.Grid;

namespace Ixnovio.Battle.Pathfinding.MinHeapAStar
{
	/// <summary>
	/// A* over the battle grid with the MinHeap as open list. A cell of type 0 is blocked; any
	/// other cell costs what the pathing unit weighs it at, so live buildings and walls can be
	/// crossed at the price of breaking them.
	/// </summary>
	public sealed class PathFinder
	{
		private readonly IPathfinding _owner;
		private readonly Dictionary<GridPosition, IBattleBuilding> _battleBuildings;
		private readonly byte[,] _cellTypes;

		public int DimX { get; }
		public int DimY { get; }

		public PathFinder(IPathfinding owner, int dimX, int dimY, Dictionary<GridPosition, IBattleBuilding> battleBuildings)
		{
			_owner = owner;
			_battleBuildings = battleBuildings;
			DimX = dimX;
			DimY = dimY;
			_cellTypes = new byte[dimX, dimY];
			for (int x = 0; x < dimX; x++)
			{
				for (int y = 0; y < dimY; y++)
				{
					_cellTypes[x, y] = 1;
				}
			}
		}

		public void SetCellType(GridPosition gridPosition, byte cellType)
		{
			_cellTypes[gridPosition.X, gridPosition.Y] = cellType;
		}

		/// <summary>
		/// Returns the cells from the unit's start to its end, both included, or an empty list when
		/// the end can't be reached or more than limit cells had to be searched.
		/// </summary>
		public List<GridPosition> FindPath(IPathingUnit pathingUnit, Offset[] movementPattern, int limit)
		{
			GridPosition start = pathingUnit.PathingStart;
			GridPosition end = pathingUnit.PathingEnd;
			var path = new List<GridPosition>();
			if (!IsOpen(start) || !IsOpen(end))
			{
				return path;
			}

			var costs = new Dictionary<GridPosition, float> { { start, 0f } };
			var parents = new Dictionary<GridPosition, GridPosition>();
			var closed = new HashSet<GridPosition>();
			var open = new MinHeap();
			open.Push(new MinHeapNode(start, Heuristic(start, end)));

			while (open.HasNext && closed.Count < limit)
			{
				GridPosition current = open.Pop().Position;
				if (!closed.Add(current))
				{
					continue;
				}
				if (current == end)
				{
					path.Add(end);
					while (current != start)
					{
						current = parents[current];
						path.Add(current);
					}
					path.Reverse();
					return path;
				}

				foreach (Offset offset in movementPattern)
				{
					var next = new GridPosition(current.X + offset.X, current.Y + offset.Y);
					if (!IsOpen(next) || closed.Contains(next))
					{
						continue;
					}
					WeightType weightType = GetWeightType(next);
					if (offset.X != 0 && offset.Y != 0)
					{
						weightType |= WeightType.Diagonal;
					}
					float cost = costs[current] + pathingUnit.CalculateWeight(next, weightType);
					float known;
					if (costs.TryGetValue(next, out known) && known <= cost)
					{
						continue;
					}
					costs[next] = cost;
					parents[next] = current;
					open.Push(new MinHeapNode(next, cost + Heuristic(next, end)));
				}
			}
			return path;
		}

		private bool IsOpen(GridPosition gridPosition)
		{
			return gridPosition.X >= 0 && gridPosition.Y >= 0 && gridPosition.X < DimX && gridPosition.Y < DimY
				&& _cellTypes[gridPosition.X, gridPosition.Y] != 0;
		}

		private WeightType GetWeightType(GridPosition gridPosition)
		{
			if (_owner.IsWall(gridPosition))
			{
				return WeightType.Wall;
			}
			IBattleBuilding battleBuilding;
			if (_battleBuildings.TryGetValue(gridPosition, out battleBuilding) && battleBuilding.IsAlive)
			{
				return WeightType.Building;
			}
			return WeightType.Empty;
		}

		/// <summary>
		/// Octile distance in the units' weight scale (10 a straight step, 14 a diagonal one).
		/// </summary>
		private static float Heuristic(GridPosition from, GridPosition to)
		{
			int dx = Math.Abs(from.X - to.X);
			int dy = Math.Abs(from.Y - to.Y);
			return 10 * Math.Max(dx, dy) + 4 * Math.Min(dx, dy);
		}
	}
}
