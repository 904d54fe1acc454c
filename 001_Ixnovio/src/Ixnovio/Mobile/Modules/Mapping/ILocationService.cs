namespace Ixnovio.Mobile.Modules.Mapping
{
    using UnityEngine;

    // Interface for fetching player's current location
    public interface ILocationService
    {
        /// <summary>
        /// Coordinates are float Vector2 values: near longitude 180 one float step is about 1.5e-5
        /// degrees, roughly 1.7 m at the equator.
        /// </summary>
        event OnOriginSet onOriginSet;
        event OnLocationChanged onLocationChanged;

        // Whether or not the player entity should actually move around the map
        bool ShouldMove { get; set; }

        // Current Mapbox tile zoom level
        int Zoom { get; }

        // Player's real world coordinates (Latitude, Longitude)
        Vector2 PlayerCoordinates { get; }
        
        // Real world coordinates (Latitude, Longitude) at the center of our game's map
        Vector2 CenterTileCoordinates { get; }

        // Center of the game's map in Mapbox x,y coordinates
        Vector2 CenterMercator { get; }

        // Current speed of player movement in meters per second
        double MetersPerSecond { get; }  

        /// <summary>
        /// Start is handed the IMapper instance rather than resolving it itself.
        /// </summary>
        void Start(IMapper map);

        // Sets the starting position of the map to the given coordinates
        void SetOrigin(Vector2 coords);

        // Converts given coordinates to a Unity Vector3.
        Vector3 ConvertCoordinateToVector(Vector2 coords, float y = 0f);

        // Converts the given Unity Vector3 into coordinates.
        Vector2 ConvertVectorToCoordinates(Vector3 vector);
    }
}
