using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Global Mercator helpers of the map, in the Mapbox convention: latitude, longitude in
    /// degrees; meters x east and y north; tiles x east and y south.
    /// </summary>
    public static class CIGM
    {
        public static Vector2d LatLonToMeters(double latitude, double longitude)
        {
            return Conversions.LatLonToMeters(latitude, longitude);
        }

        public static Vector2 MetersToTile(Vector2d meters, int zoom)
        {
            return Conversions.MetersToTile(meters, zoom);
        }
    }
}
