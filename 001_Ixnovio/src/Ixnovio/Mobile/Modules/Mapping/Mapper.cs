/*
 * Keeps a grid of map tiles around the player, keyed by tile coordinates, and shows, hides or
 * creates tiles as the player moves. Location service events drive it. Setting the origin fixes
 * the reference tile rectangle and builds the first ring of tiles. Later location updates are
 * converted to tile coordinates before the rebuild. Initialize opens a loading screen and runs an
 * environment setup promise. That promise applies lighting and fog, then waits in turn for the
 * origin, for the player's tile to get a MeshRenderer, and for two more seconds. Awake subscribes
 * the handlers before Start starts the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mapbox.Unity.Utilities;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.LoadingScreen;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class Mapper : MonoBehaviour , IMapper
    {
        private ILocationService _locationService;
        private IMapVisualizer _mapVisualizer;
        private IMapConfigurationProvider _mapConfigurationProvider;
        private ILoadingScreenService _loadingScreenService;
        private ISlowDownService _slowDownService;

        private MapTileFactory _mapTileFactory;

        public Material visionRampMaterial;

        /// <summary>
        /// Set only at the end of OnOriginSet; the setup promise polls it before it waits for
        /// tiles.
        /// </summary>
        private bool _originIsSet;

        /// <summary>
        /// Tiles that leave range stay in this map and are only deactivated, so returning to them
        /// reactivates them instead of recreating them.
        /// </summary>
        private Dictionary<Vector2, IMapTile> _tiles = new Dictionary<Vector2, IMapTile>();
        /// <summary>
        /// Zero marks that no rebuild has happened yet; Initialize uses it to decide whether to
        /// restore tiles.
        /// </summary>
        private Vector2 _lastPlayerCoords = Vector2.zero;
     
        public GameObject MapperGameObject => gameObject;

        public IStateMachineBase ModuleStateMachine { get; private set; }
        /// <summary>
        /// Ring width passed to MappingUtilities.AdjacentTiles on every rebuild.
        /// </summary>
        public int TileBuffer => 1;

        /// <summary>
        /// Static, so it is shared by all instances and overwritten each time an origin is set;
        /// holds the center and size of the origin tile's bounds as floats.
        /// </summary>
        public static Rect ReferenceTileRect { get; set; }

        #region Initialization

        [Inject]
        private void Inject(ILocationService locationManager,
            IStateMachineBase moduleStateMachineBase,
            MapTileFactory mapTileFactory,
            IMapVisualizer mapVisualizer,
            IMapConfigurationProvider mapConfigurationProvider,
            ILoadingScreenService loadingScreenService,
            ISlowDownService slowDownService)
        {
            _locationService = locationManager;
            ModuleStateMachine = moduleStateMachineBase;
            _mapTileFactory = mapTileFactory;
            _mapVisualizer = mapVisualizer;
            _mapConfigurationProvider = mapConfigurationProvider;
            _loadingScreenService = loadingScreenService;
            _slowDownService = slowDownService;
        }

        public void Initialize()
        {
            // The same key must be used in every progress report below, or the reports would
            // target a different loading screen.
            _loadingScreenService.Create("StartMapping");
            
            Log.Trace("Mapper.Initialize()", null);

            // On the first call nothing is built yet; on a later call the tiles around the last
            // known position are restored at once.
            if (_lastPlayerCoords != Vector2.zero)
            {
                RebuildMap(_lastPlayerCoords, TileBuffer);
            }

            // Finally forces the bar to 1 whether setup succeeds or fails.
            SetupEnvironment().Progress(newProgress => _loadingScreenService.ReportProgress("StartMapping", newProgress)).Finally(() => _loadingScreenService.ReportProgress("StartMapping", 1f)).Done();
        }

        private void Awake()
        {
            _locationService.onOriginSet += OnOriginSet;
            _locationService.onLocationChanged += OnLocationChanged;
        }

        private void Start()
        {
            _locationService.Start(this);
        }

        #endregion

        #region Service_External_Methods

        public void OnOriginSet(Vector2 originCoords)
        {
            Log.Trace(originCoords.ToString(), "World Origin Set");

          
            // Tile bounds come back in double precision and are narrowed to float for the Rect.
            var rect = Conversions.TileBounds(originCoords, _locationService.Zoom);
            ReferenceTileRect = new Rect(new Vector2((float)rect.Center.x, (float)rect.Center.y),
                new Vector2((float)rect.Size.x, (float)rect.Size.y));
           
           
            _mapVisualizer.Initialize();
            RebuildMap(originCoords, TileBuffer);
            _lastPlayerCoords = originCoords;
            // Set last, so the setup promise only moves on after the visualizer and first tiles
            // exist.
            _originIsSet = true;
        }

        public void OnLocationChanged(Vector2 currentCoords)
        {
            // Updates that arrive while slow-down is active are dropped, not queued; the map
            // catches up on the next update after it clears.
            if (_slowDownService.ShouldSlowDown)
            {
                return;
            }

            // x is passed as latitude and y as longitude, then converted to meters and to a tile
            // index at the service's zoom.
            var playerMetersPosition = Conversions.LatLonToMeters(new Mapbox.Utils.Vector2d(currentCoords.x, currentCoords.y));
            RebuildMap(Conversions.MetersToTile(playerMetersPosition, _locationService.Zoom), TileBuffer);
        }

        /// <summary>
        /// Hides active tiles outside the new range, then for each tile in range creates it if
        /// absent, reactivates it if alive, or disposes and recreates an entry whose tile or
        /// GameObject is gone.
        /// </summary>
        public void RebuildMap(Vector2 curCoordinates, int tileRange)
        {
            _lastPlayerCoords = curCoordinates;

            var allAdjacentTiles = MappingUtilities.AdjacentTiles(curCoordinates, tileRange);

            // Unity's null check is false for destroyed objects, so those are skipped here and
            // handled by the recreate branch below. The loop only toggles activity, so enumerating
            // the keys stays valid.
            foreach (var curSpawnedTile in _tiles.Keys.Where(k => _tiles[k] != null && _tiles[k].GameObject != null && _tiles[k].GameObject.activeInHierarchy))
            {
                if (!allAdjacentTiles.Contains(curSpawnedTile))
                {
                    _tiles[curSpawnedTile].GameObject.SetActive(false);
                }
            }

            foreach (var key in allAdjacentTiles)
            {
                if (!_tiles.ContainsKey(key))
                {
                    IMapTile mapTile = _mapTileFactory.Create(key);
                    _tiles.Add(key, mapTile);
                }
                else if (_tiles[key] != null && _tiles[key].GameObject != null)
                {
                    _tiles[key].GameObject.SetActive(true);
                }
                else
                {
                    // The old key must be removed first because Dictionary.Add throws on a
                    // duplicate key.
                    RemoveTile(key);
                    IMapTile mapTile = _mapTileFactory.Create(key);
                    _tiles.Add(key, mapTile);
                }
            }
        }

        /// <summary>
        /// The tile may be inactive or have a destroyed GameObject, so callers must check before
        /// using it.
        /// </summary>
        public bool TryGetTile(Vector2 tilePosition, out IMapTile tile)
        {
            return _tiles.TryGetValue(tilePosition, out tile);
        }

        #endregion Service_External_Methods

        #region Service_Local_Methods

        private void RemoveTile(Vector2 tileCoord)
        {
            // Null entries are not disposed, but their key is still removed.
            if (_tiles[tileCoord] != null)
            {
                _tiles[tileCoord].Dispose();
            }

            _tiles.Remove(tileCoord);
        }


        /// <summary>
        /// The returned promise is separate from the chain so that progress can be reported on it;
        /// Done forwards the chain's result or error to it.
        /// </summary>
        private IPromise SetupEnvironment()
        {
            var promise = new Promise();

            var timer = new PromiseTimer();

            _mapConfigurationProvider
                .Environment
                .Then(
                    environment =>
                    {
                        Light curLight = Instantiate(environment.UnitySceneLight);
                        curLight.gameObject.transform.rotation = Quaternion.Euler(environment.UnitySceneLightRotationEuler);
                        // Parenting the light to the mapper means it is destroyed along with the
                        // mapper.
                        curLight.transform.SetParent(transform);

                        RenderSettings.ambientLight = environment.AmbientLightColor;
                        RenderSettings.fogColor = environment.FogColor;

                        try
                        {
                            visionRampMaterial.SetColor("_Color", environment.FogColor);
                        }
                        catch
                        {
                        }

                        RenderSettings.skybox = environment.SkyboxMaterial;

                        RenderSettings.fogMode = environment.FogMode;
                        RenderSettings.fogDensity = environment.FogDensity;

                        return Promise.Resolved();
                    })
                .Then(() => promise.ReportProgress(0.25f))
                .Then(() => timer.Run())
                .Then(() => timer.WaitUntil(timeData => _originIsSet))
                .Then(() => promise.ReportProgress(0.5f))
                .Then(
                    () => timer.WaitUntil(
                        timeData =>
                        {
                            // The player's tile is recomputed on each poll, so the wait follows
                            // the player if they move during loading.
                            var playerMetersPosition =
                                Conversions.LatLonToMeters(_locationService.PlayerCoordinates.x, _locationService.PlayerCoordinates.y);
                            var tilePosition = Conversions.MetersToTile(playerMetersPosition, _locationService.Zoom);

                            if (TryGetTile(tilePosition, out var tile))
                            {
                                var renderer = tile.GameObject.GetComponent<MeshRenderer>();

                                return renderer != null && renderer.gameObject == tile.GameObject;
                            }

                            return false;
                        }))
                .Then(() => promise.ReportProgress(0.75f))
                .Then(
                    () => timer.WaitUntil(
                        timeData =>
                        {
                            // The bar goes up linearly, for example 1 second elapsed gives 0.75 +
                            // 0.5 × 0.25 = 0.875.
                            promise.ReportProgress((0.75f + ((timeData.elapsedTime / 2) * 0.25f)));
                            return timeData.elapsedTime >= 2;
                        }))
                .Then(() => timer.Stop())
                .Finally(() => promise.ReportProgress(1f))
                .Done(
                    () => promise.Resolve(),
                    ex => promise.Reject(ex));

            return promise;
        }

        #endregion
    }
}
