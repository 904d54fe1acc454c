using System;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// The player's position from the phone's GPS (Input.location). The first fix sets the map's
    /// origin: the tile under it, whose centre becomes the world's zero (one unit a meter, x east,
    /// z north). Later fixes are reported as location changes. Both are polled on a promise timer,
    /// so they go on while the map's object is inactive, and stop once it is destroyed.
    /// </summary>
    public class LocationManagerPromise : ILocationService
    {
        /// <summary>
        /// At zoom 16 a tile is about 611 m wide, so its 80 by 80 grid has nodes of about 7.6 m.
        /// </summary>
        private const int MapZoom = 16;

        private const double EarthRadius = 6378137;

        private GameObject _mapperGameObject;
        private IPromiseTimer _timer;
        private double _lastFixTimestamp = -1;
        private Vector2d _lastFixMeters;
        private bool _originIsSet;
        private float _nextStartAttempt = 2f;

        public event OnOriginSet onOriginSet;
        public event OnLocationChanged onLocationChanged;

        public bool ShouldMove { get; set; } = true;

        public int Zoom => MapZoom;

        public Vector2 PlayerCoordinates { get; private set; }

        public Vector2 CenterTileCoordinates { get; private set; }

        public Vector2 CenterMercator { get; private set; }

        public double MetersPerSecond { get; private set; }

        public void Start(IMapper map)
        {
            // Started once; a later call (the map object enabled again) keeps the running poll.
            if (_timer != null)
            {
                return;
            }

            _mapperGameObject = map.MapperGameObject;
            Input.location.Start();

            _timer = new PromiseTimer().Run();
            _timer.WaitUntil(timeData => IsLocationRunning(timeData))
                .Then(() =>
                {
                    SetOrigin(ReadLocation());
                    return _timer.WaitUntil(timeData =>
                    {
                        Poll();
                        // Never true while the map lives: the poll runs every frame until then.
                        return _mapperGameObject == null;
                    });
                })
                .Done(() => _timer.Stop(), ex => Log.Exception(ex.Message, "LocationManagerPromise.Start"));
        }

        public void SetOrigin(Vector2 coords)
        {
            PlayerCoordinates = coords;
            var meters = Conversions.LatLonToMeters(coords.x, coords.y);
            _lastFixMeters = meters;

            var originTile = Conversions.MetersToTile(meters, Zoom);
            var center = Conversions.TileBounds(originTile, Zoom).Center;
            CenterMercator = new Vector2((float)center.x, (float)center.y);
            CenterTileCoordinates = MetersToLatLon(center);
            _originIsSet = true;

            Log.Trace($"Origin {coords} on tile {originTile}", "LocationManagerPromise.SetOrigin");
            // Listeners get the origin's tile, which they build the map around.
            onOriginSet?.Invoke(originTile);
        }

        public Vector3 ConvertCoordinateToVector(Vector2 coords, float y = 0f)
        {
            var meters = Conversions.LatLonToMeters(coords.x, coords.y);
            return new Vector3((float)(meters.x - CenterMercator.x), y, (float)(meters.y - CenterMercator.y));
        }

        public Vector2 ConvertVectorToCoordinates(Vector3 vector)
        {
            return MetersToLatLon(new Vector2d(vector.x + (double)CenterMercator.x, vector.z + (double)CenterMercator.y));
        }

        /// <summary>
        /// Waits for the service to run; a service that failed (location not allowed) is asked to
        /// start again every two seconds.
        /// </summary>
        private bool IsLocationRunning(TimeData timeData)
        {
            var location = Input.location;
            if (location.status == LocationServiceStatus.Running)
            {
                return true;
            }

            if ((location.status == LocationServiceStatus.Failed || location.status == LocationServiceStatus.Stopped) && timeData.elapsedTime >= _nextStartAttempt)
            {
                _nextStartAttempt = timeData.elapsedTime + 2f;
                location.Start();
            }
            return false;
        }

        private Vector2 ReadLocation()
        {
            var data = Input.location.lastData;
            _lastFixTimestamp = data.timestamp;
            return new Vector2(data.latitude, data.longitude);
        }

        private void Poll()
        {
            var data = Input.location.lastData;
            if (!_originIsSet || !ShouldMove || data.timestamp == _lastFixTimestamp)
            {
                return;
            }

            var elapsed = data.timestamp - _lastFixTimestamp;
            var coords = ReadLocation();
            var meters = Conversions.LatLonToMeters(coords.x, coords.y);
            var distance = Math.Sqrt(Math.Pow(meters.x - _lastFixMeters.x, 2) + Math.Pow(meters.y - _lastFixMeters.y, 2));
            // Mercator meters stretch away from the equator; the cosine brings them to ground
            // meters. Fixes without a time between them count as standing still.
            MetersPerSecond = elapsed > 0 ? distance * Math.Cos(coords.x * Math.PI / 180) / elapsed : 0;
            _lastFixMeters = meters;
            PlayerCoordinates = coords;

            onLocationChanged?.Invoke(coords);
        }

        private static Vector2 MetersToLatLon(Vector2d meters)
        {
            var longitude = meters.x / EarthRadius * 180 / Math.PI;
            var latitude = (2 * Math.Atan(Math.Exp(meters.y / EarthRadius)) - Math.PI / 2) * 180 / Math.PI;
            return new Vector2((float)latitude, (float)longitude);
        }
    }
}
