using System.Collections.Generic;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public static class MappingUtilities
    {
        /// <summary>
        /// The tiles within range of a tile, the tile itself first and then ring by ring, so the
        /// tile under the player is asked for before its neighbours. Range 1 gives 9 tiles.
        /// </summary>
        public static List<Vector2> AdjacentTiles(Vector2 tileCoordinates, int range)
        {
            var tiles = new List<Vector2> { tileCoordinates };
            for (var ring = 1; ring <= range; ring++)
            {
                for (var x = -ring; x <= ring; x++)
                {
                    for (var y = -ring; y <= ring; y++)
                    {
                        if (Mathf.Abs(x) == ring || Mathf.Abs(y) == ring)
                        {
                            tiles.Add(new Vector2(tileCoordinates.x + x, tileCoordinates.y + y));
                        }
                    }
                }
            }
            return tiles;
        }
    }
}
