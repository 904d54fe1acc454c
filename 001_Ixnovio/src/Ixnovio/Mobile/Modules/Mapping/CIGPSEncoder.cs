using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Turns GPS coordinates into the Unity coordinate system of the map: one unit a meter, the
    /// origin at the centre of the tile the map was started on (Mapper.ReferenceTileRect), x east
    /// and z north on the ground.
    /// </summary>
    public static class CIGPSEncoder
    {
        public static Vector3 GPSToUCS(Vector2 latitudeLongitude)
        {
            var meters = CIGM.LatLonToMeters(latitudeLongitude.x, latitudeLongitude.y);
            // The rect's position holds the reference tile's centre, not its corner.
            var reference = Mapper.ReferenceTileRect.position;
            return new Vector3((float)(meters.x - reference.x), 0f, (float)(meters.y - reference.y));
        }
    }
}
