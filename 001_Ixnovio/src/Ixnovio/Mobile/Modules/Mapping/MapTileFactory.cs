using Zenject;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Makes the map tile at a tile coordinate (x east, y south at the service zoom).
    /// </summary>
    public class MapTileFactory : Factory<Vector2, IMapTile>
    {
    }
}
