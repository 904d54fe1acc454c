namespace Ixnovio.Battle.Pathfinding.AStar {
    /// <summary>
    /// A cell of a found path: F = G + H, G the cost from the start, H the estimate to the end,
    /// and PX/PY the cell it was reached from.
    /// </summary>
    public struct PathFinderNode {
        public int F;
        public int G;
        public int H;
        public int X;
        public int Y;
        public int PX;
        public int PY;
    }
}
