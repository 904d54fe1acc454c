/*
 * One map tile: its tile coordinate, scene object, tile and object rectangles, its TileGrid, and a
 * Dispose call.
 */
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public interface IMapTile
    {
        Vector2 TileCoordinate { get; }
        GameObject GameObject { get; }
        Rect TileRect { get; }
        Rect ObjectRect { get; }
        TileGrid TileGrid { get; }
        void Dispose();
    }
}
