// Stand-in for the Mapbox Unity SDK (Mapbox.Unity.Utilities): spherical Web-Mercator (EPSG:3857)
// conversions. Meters: x east, y north, from (lat 0, lon 0). Tiles: the XYZ scheme, x from the
// antimeridian eastwards, y from the north edge southwards, 2^zoom tiles a side.
using System;
using Mapbox.Utils;
using UnityEngine;

namespace Mapbox.Unity.Utilities
{
    public static class Conversions
    {
        private const double EarthRadius = 6378137;
        private const double OriginShift = Math.PI * EarthRadius;
        private const double MaxLatitude = 85.0511287798066;

        /// <summary>
        /// Lat/lon in degrees (x = latitude, y = longitude) to meters.
        /// </summary>
        public static Vector2d LatLonToMeters(Vector2d latLon)
        {
            return LatLonToMeters(latLon.x, latLon.y);
        }

        public static Vector2d LatLonToMeters(double lat, double lon)
        {
            lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, lat));
            double x = lon * OriginShift / 180;
            double y = Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) * EarthRadius;
            return new Vector2d(x, y);
        }

        /// <summary>
        /// The tile (x, y) that holds the point, clamped to the map.
        /// </summary>
        public static Vector2 MetersToTile(Vector2d meters, int zoom)
        {
            double size = TileSize(zoom);
            double last = Math.Pow(2, zoom) - 1;
            double x = Math.Max(0, Math.Min(last, Math.Floor((meters.x + OriginShift) / size)));
            double y = Math.Max(0, Math.Min(last, Math.Floor((OriginShift - meters.y) / size)));
            return new Vector2((float)x, (float)y);
        }

        /// <summary>
        /// The tile's extent in meters: Min is its south-west corner, Size is positive.
        /// </summary>
        public static RectD TileBounds(Vector2 tile, int zoom)
        {
            double size = TileSize(zoom);
            double west = tile.x * size - OriginShift;
            double south = OriginShift - (tile.y + 1) * size;
            return new RectD(new Vector2d(west, south), new Vector2d(size, size));
        }

        private static double TileSize(int zoom)
        {
            return 2 * OriginShift / Math.Pow(2, zoom);
        }
    }
}
