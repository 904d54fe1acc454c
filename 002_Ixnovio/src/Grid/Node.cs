using UnityEngine;

namespace Ixnovio.Grid
{
    public class Node
    {
        /// <summary>
        /// Flat cell id, set by TileGrid as y + x * height, so cells run column by column.
        /// </summary>
        public int Cell;
        public Vector2 position;
        public GridPosition gridSpot;
        public Bounds bounds;

        /// <summary>
        /// Starts usable; only the path and water checks in TileGrid clear it.
        /// </summary>
        public bool isUsable = true;
        
        public Node(Vector2 pos, GridPosition gridSpot)
        {
            position = pos;
            this.gridSpot = gridSpot;
        }

    }
}
