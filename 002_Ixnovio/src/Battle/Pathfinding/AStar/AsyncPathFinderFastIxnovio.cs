using System;
using System.Collections.Generic;
using Ixnovio.Grid;

namespace Ixnovio.Battle.Pathfinding.AStar {
    /// <summary>
    /// A* over a byte grid (0 blocked, anything else open) in eight directions. Each step costs
    /// what the pathing unit weighs the cell at; Formula picks the estimate of the rest of the
    /// way. Searches may run on several threads: all search state is local to a call.
    /// </summary>
    public class AsyncPathFinderFastIxnovio {
        private static readonly Point[] Directions = {
            new Point(0, -1), new Point(1, 0), new Point(0, 1), new Point(-1, 0),
            new Point(1, -1), new Point(1, 1), new Point(-1, 1), new Point(-1, -1)
        };

        private readonly byte[,] _grid;
        private readonly IPathfinding _owner;

        public HeuristicFormula Formula { get; set; } = HeuristicFormula.Manhattan;

        public AsyncPathFinderFastIxnovio(byte[,] grid, IPathfinding owner) {
            _grid = grid;
            _owner = owner;
        }

        public void SetNodesUsable(Point[] points) {
            SetNodes(points, 1);
        }

        public void SetNodesNotUsable(Point[] points) {
            SetNodes(points, 0);
        }

        private void SetNodes(Point[] points, byte value) {
            lock (_grid) {
                foreach (var point in points) {
                    _grid[point.X, point.Y] = value;
                }
            }
        }

        /// <summary>
        /// Returns the path from the end back to the start, both included, or null when there is
        /// none.
        /// </summary>
        public List<PathFinderNode> FindPath(Point start, Point end, IPathingUnit pathingUnit) {
            if (!IsOpen(start.X, start.Y) || !IsOpen(end.X, end.Y)) {
                return null;
            }
            var formula = Formula;
            var nodes = new Dictionary<(int, int), PathFinderNode>();
            var closed = new HashSet<(int, int)>();
            var open = new PriorityQueue<(int, int), int>();
            var first = new PathFinderNode { X = start.X, Y = start.Y, PX = start.X, PY = start.Y, H = Estimate(formula, start.X, start.Y, end) };
            first.F = first.H;
            nodes[(start.X, start.Y)] = first;
            open.Enqueue((start.X, start.Y), first.F);

            while (open.Count > 0) {
                var key = open.Dequeue();
                if (!closed.Add(key)) {
                    continue;
                }
                var current = nodes[key];
                if (current.X == end.X && current.Y == end.Y) {
                    var path = new List<PathFinderNode> { current };
                    while (current.X != start.X || current.Y != start.Y) {
                        current = nodes[(current.PX, current.PY)];
                        path.Add(current);
                    }
                    return path;
                }
                foreach (var direction in Directions) {
                    int x = current.X + direction.X;
                    int y = current.Y + direction.Y;
                    if (!IsOpen(x, y) || closed.Contains((x, y))) {
                        continue;
                    }
                    var gridPosition = new GridPosition(x, y);
                    var weightType = _owner.IsWall(gridPosition) ? WeightType.Wall : WeightType.Empty;
                    if (direction.X != 0 && direction.Y != 0) {
                        weightType |= WeightType.Diagonal;
                    }
                    int g = current.G + pathingUnit.CalculateWeight(gridPosition, weightType);
                    if (nodes.TryGetValue((x, y), out var known) && known.G <= g) {
                        continue;
                    }
                    var next = new PathFinderNode { X = x, Y = y, PX = current.X, PY = current.Y, G = g, H = Estimate(formula, x, y, end) };
                    next.F = next.G + next.H;
                    nodes[(x, y)] = next;
                    open.Enqueue((x, y), next.F);
                }
            }
            return null;
        }

        private bool IsOpen(int x, int y) {
            return x >= 0 && y >= 0 && x < _grid.GetLength(0) && y < _grid.GetLength(1) && _grid[x, y] != 0;
        }

        /// <summary>
        /// Estimates in the units' weight scale, where a straight step costs 10.
        /// </summary>
        private static int Estimate(HeuristicFormula formula, int x, int y, Point end) {
            int dx = Math.Abs(x - end.X);
            int dy = Math.Abs(y - end.Y);
            switch (formula) {
                case HeuristicFormula.MaxDXDY:
                    return 10 * Math.Max(dx, dy);
                case HeuristicFormula.DiagonalShortCut:
                    return 14 * Math.Min(dx, dy) + 10 * (Math.Max(dx, dy) - Math.Min(dx, dy));
                case HeuristicFormula.Euclidean:
                    return (int)(10 * Math.Sqrt(dx * dx + dy * dy));
                case HeuristicFormula.EuclideanNoSQR:
                    return 10 * (dx * dx + dy * dy);
                default:
                    return 10 * (dx + dy);
            }
        }
    }
}
