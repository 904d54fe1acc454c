/*
 * The values are powers of two, so Start | Path combines to 33.
 */
namespace Ixnovio.Battle.Pathfinding.AStar {
    [Author("Doe, Jordan")]
    public enum PathFinderNodeType
    {
        Start   = 1,
        End     = 2,
        Open    = 4,
        Close   = 8,
        Current = 16,
        Path    = 32
    }
}
