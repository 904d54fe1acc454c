using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Grid
{
    /// <summary>
    /// Square cells over a rectangle; cell size comes from the rectangle width alone.
    /// </summary>
    public class TileGrid
    {
        public Node[,] grid;
        public List<List<Bounds>> checkPoints = new List<List<Bounds>>();
        public List<List<Bounds>> waterCheckPoints = new List<List<Bounds>>();
        public float nodeSize;

        private Vector2 startPos;
        private Rect gridRect;
        public Rect GridRect => gridRect;

        public TileGrid(Rect gridRect)
        {
            this.gridRect = gridRect;
        }

        /// <summary>
        /// useCheckPoints is not read. Path segments are densified after all nodes exist, so
        /// callers must add checkpoints before this resolves.
        /// </summary>
        public IPromise CreateGrid(Vector2 gridSize, bool useCheckPoints)
        {
            // Width 300 over 20 columns gives 15 per cell; height is not used, so rows may overrun
            // the rectangle.
            nodeSize = gridRect.width / gridSize.x;
            grid = new Node[(int) gridSize.x, (int) gridSize.y];
            // Offset by half a cell so each node sits at its cell centre.
            startPos = new Vector2(gridRect.min.x + nodeSize / 2, gridRect.min.y + nodeSize / 2);

            List<Func<IPromise>> nodePromises = new List<Func<IPromise>>();

            for (int x = 0; x < (int)gridSize.x; x++)
            {
                for (int y = 0; y < (int)gridSize.y; y++)
                {
                    nodePromises.Add(PrepCreateGridNode(x, y, (int)gridSize.y));
                }
            }
            // Sequence runs node builders one after another, so the grid is complete before
            // densifying.
            return Promise.Sequence(nodePromises).Then(() =>
            {
                var generateCheckPoints = new List<Bounds>();
                foreach (var checkPoint in checkPoints)
                {
                    // Starts at 1 to walk each consecutive pair of points along a path.
                    for (int i = 1; i < checkPoint.Count; i++)
                    {
                        int Dist = Mathf.RoundToInt(Vector3.Distance(checkPoint[i - 1].center, checkPoint[i].center));
                        // Steps back from the far point every 15 units down to distance zero; a
                        // 40-unit segment gives points at 40, 25 and 10 from the start.
                        while (Dist >= 0)
                        {
                            Vector3 Pos = Vector3.MoveTowards(checkPoint[i - 1].center, checkPoint[i].center, Dist);
                            generateCheckPoints.Add(new Bounds(Pos, Vector3.one * 12.5f));
                            Dist -= 15;
                        }
                    }
                }
                // All densified points land in one extra list, which is also appended on every
                // call, so repeated calls stack lists.
                checkPoints.Add(generateCheckPoints);
            });
        }
    
        private Func<IPromise> PrepCreateGridNode(int x, int y, int gridSize)
        {
            return () =>
            {
                return new Promise((resolve,exception) =>
                {
                    grid[x,y] = new Node(startPos + (Vector2.right * x * nodeSize) + (Vector2.up * y * nodeSize),new GridPosition(x,y));
                    grid[x,y].bounds = new Bounds(grid[x,y].position.ToVector3xz(), Vector3.one * nodeSize);
                    // Column-major id: with height 10, cell (2,3) gets 23.
                    grid[x,y].Cell = (y) + x * gridSize;
                    resolve();
                });
            };
        }

        /// <summary>
        /// Marks nodes within 10 units of any checkpoint unusable, then any still-usable node
        /// inside a water polygon. Never sets a node back to usable.
        /// </summary>
        public IPromise NodesUsable(List<Node> checkingNodes, bool useProximity)
        {
            return new Promise((resolve, exception) =>
            {
                foreach (var checkPoint in checkPoints)
                {
                    if (checkPoint != null && checkPoint.Count > 0)
                    {
                        foreach (var node in checkingNodes.Where(n =>
                        {
                            // With proximity on, a node is kept only if its nearest checkpoint is
                            // under 10 away; the inner filter repeats the same test.
                            if (!useProximity) return true;

                            return Vector3.Distance(n.position.ToVector3xz(),
                                           checkPoint.OrderBy(b => Vector3.Distance(n.position.ToVector3xz(), b.center))
                                               .First().center) < 10;
                        }))
                        {
                            foreach (var point in checkPoint.Where(rp => Vector3.Distance(node.position.ToVector3xz(), rp.center) < 10))
                            {
                                node.isUsable = false;
                            }
                        }

                    }
                }

                // Nodes already blocked by paths skip the polygon test.
                foreach (var node in checkingNodes.Where(n => n.isUsable))
                {
                    foreach (var waterCheckPoint in waterCheckPoints)
                    {
                        if (PolyContainsNode(waterCheckPoint,node))
                        {
                            node.isUsable = false;
                        }
                    }
                }
                
                resolve();
            });
        }
        
        /// <summary>
        /// Each inner list becomes one path; water lists are added to both collections, so water
        /// outlines also block nearby nodes.
        /// </summary>
        public void AddCheckPoints(List<List<Vector3>> checks, bool isWater)
        {
            List<List<Bounds>> genPoints = new List<List<Bounds>>();
            foreach (var checkPoint in checks)
            {
                List<Bounds> points = new List<Bounds>();
                foreach (var point in checkPoint)
                {
                    points.Add(new Bounds(point, Vector3.one * 12));
                }
                genPoints.Add(points);
            }
            
            checkPoints.AddRange(genPoints.ToArray());

            if (isWater)
            {
                waterCheckPoints.AddRange(genPoints.ToArray());
            }
        }

        /// <summary>
        /// Even-odd ray cast in the XZ plane: node position y is compared with bounds centre z.
        /// Fewer than three points give no area.
        /// </summary>
        static bool PolyContainsNode(List<Bounds> polyPoints, Node node)
        {
            int j = polyPoints.Count - 1;
            bool inside = false;
            // j trails i, so each pass tests the edge from the previous vertex to the current one,
            // closing the loop at the start.
            for (int i = 0; i < polyPoints.Count; j = i++)
            {
                // The half-open test counts a vertex shared by two edges once.
                if (((polyPoints[i].center.z <= node.position.y) && (node.position.y < polyPoints[j].center.z)) ||
                    ((polyPoints[j].center.z <= node.position.y) && (node.position.y < polyPoints[i].center.z)))
                {
                    if (node.position.x < (polyPoints[j].center.x - polyPoints[i].center.x) * (node.position.y - polyPoints[i].center.z) /
                        (polyPoints[j].center.z - polyPoints[i].center.z) + polyPoints[i].center.x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        /// <summary>
        /// Splits ids with the column count, while cells were numbered with the row count; the two
        /// agree only for square grids.
        /// </summary>
        public Node GetNodeFromCellId(int id)
        {
            var length = grid.GetLength(0);
            
            GridPosition pos = new GridPosition((int)id / length, (int)id % length);
            // Out-of-range ids return null instead of throwing.
            try
            {
                return grid[pos.X, pos.Y];    
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Snaps a world XZ position to the nearest cell, clamped to the edges, so far-off points
        /// map to border cells.
        /// </summary>
        public Node FindNodeFromPosition(Vector3 position)
        {
            int x = Mathf.RoundToInt((position.x - startPos.x) / nodeSize);
            int y = Mathf.RoundToInt((position.z - startPos.y) / nodeSize);
            x = Mathf.Clamp(x, 0, grid.GetLength(0) - 1);
            y = Mathf.Clamp(y, 0, grid.GetLength(1) - 1);

            if (x > -1 && x < grid.GetLength(0) && y > -1 && y < grid.GetLength(1))
            {
                if (grid[x, y].isUsable)
                {
                    return grid[x, y];
                }
                else
                {
                    // Searches offsets -1 to 2, an uneven window, and returns the first usable
                    // one; if none is usable the blocked cell is returned.
                    for (int k = -1; k < 3; k++)
                    {
                        for (int m = -1; m < 3; m++)
                        {
                            if (x + k < 0 || x + k >= grid.GetLength(0) || y + m < 0 || y + m >= grid.GetLength(1))
                            {
                                continue;
                            }
                            if (grid[x+k,y+m].isUsable)
                            {
                                return grid[x + k, y + m];
                            }
                        }
                    }
                }
            }
            return grid[x, y];
        }
    }
}
