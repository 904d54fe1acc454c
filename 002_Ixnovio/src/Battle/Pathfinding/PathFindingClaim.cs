/*
 * None is the first member, so default(PathFindingClaim) is None.
 */
namespace Ixnovio.Battle.Pathfinding {
    public enum PathFindingClaim {
        None, 
        TopLeft, 
        TopRight, 
        BottomLeft, 
        BottomRight
    }
}
