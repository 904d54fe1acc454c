using Ixnovio.Grid;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Parcel (lot) ids number a tile's square grid column by column, as TileGrid numbers its
    /// cells: id = x * width + y.
    /// </summary>
    public static class GridPositionExtensions
    {
        /// <summary>
        /// For example lot 3240 on an 80 wide grid is the cell (40, 40).
        /// </summary>
        public static GridPosition LotIdToGridPosition(uint lotId, uint width)
        {
            return new GridPosition((int)(lotId / width), (int)(lotId % width));
        }
    }
}
