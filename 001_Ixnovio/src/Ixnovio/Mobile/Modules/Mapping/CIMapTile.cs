/*
 * Builds one map tile from a tile coordinate. The constructor stores the injected services and
 * starts setup without awaiting it, logging only if setup faults. Setup computes the tile's bounds
 * at the location service's zoom and loads the Mapbox tile through the visualizer. It then derives
 * a world-space rect from the loaded object's position, builds a grid over that rect, and requests
 * and creates entities on the grid. The land claim view model is flagged ready only after all of
 * this completes. Dispose hands the tile back to the visualizer if one was loaded.
 */
using System;
using System.Collections.Generic;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using UnityEngine;
using Mapbox.Map;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using System.Threading.Tasks;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class CIMapTile : IMapTile
    {
        #region Private Fields
        private LandClaimButtonViewModel _landClaimButtonViewModel;
        private IMapVisualizer _mapVisualizer;
        private ILocationService _locationService;
        private ITileEntityProvider _tileEntityProvider;

        private UnityTile _mapboxTile;
        #endregion

        #region Constructors
        [Inject]
        public CIMapTile(Vector2 tileCoordinates,
            IMapVisualizer mapVisualizer,
            ILocationService locationService,
            ITileEntityProvider tileEntityProvider,
            LandClaimButtonViewModel landClaimButtonViewModel)
        {
            TileCoordinate = tileCoordinates;

            _mapVisualizer = mapVisualizer;
            _locationService = locationService;
            _tileEntityProvider = tileEntityProvider;

            _landClaimButtonViewModel = landClaimButtonViewModel;
            
            // Setup runs in the background, so TileGrid, ObjectRect and GameObject can still be
            // unset just after construction.
            SetupTile().ContinueWith(t => Log.Exception($"Issue Setting Up Tile: {t.Exception?.GetBaseException().Message}", "CIMapTile.SetupTile()"), TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
        }
        #endregion

        public Vector2 TileCoordinate { get; private set; }
        public Rect TileRect { get; private set; }
        public Rect ObjectRect { get; private set; }

        public TileGrid TileGrid { get; private set; }

        /// <summary>
        /// Stays null until SetupTile has loaded the tile through the visualizer.
        /// </summary>
        public GameObject GameObject => _mapboxTile?.gameObject;

        public void Dispose()
        {
            if (_mapboxTile != null)
            {
                _mapVisualizer?.DisposeTile(_mapboxTile.UnwrappedTileId);
            }
        }

        private async Task SetupTile()
        {
            var bounds = Conversions.TileBounds(TileCoordinate, _locationService.Zoom);
            TileRect = new Rect(new Vector2((float) bounds.Center.x, (float) bounds.Center.y), new Vector2((float) bounds.Size.x, (float) bounds.Size.y));

            var tileId = new UnwrappedTileId(_locationService.Zoom, (int)TileCoordinate.x, (int)TileCoordinate.y);
            _mapboxTile = _mapVisualizer.LoadTile(tileId);

            var objRect = new Rect(TileRect);
            // Keeps the size of the bounds but moves the center to the object's x and z, since the
            // map lies on the XZ plane.
            objRect.center = new Vector2(GameObject.transform.position.x, GameObject.transform.position.z);
            
            // A Rect is built from its minimum corner, so the center is shifted back by half the
            // tile width.
            ObjectRect = new Rect(new Vector2(objRect.center.x - TileRect.width / 2f, objRect.center.y - TileRect.width / 2f), new Vector2(TileRect.size.x, TileRect.size.y));

            TileGrid = new TileGrid(ObjectRect);
            await TileGrid.CreateGrid(new Vector2(80f, 80f), true).Await();
            await SetupEntities();

            _landClaimButtonViewModel.TileReady = true;
        }

        private async Task SetupEntities()
        {
            // Stays null if the request throws, and creation below still runs with that null.
            IEnumerable<MapEntity> towerInfo = null;
            try
            {
                towerInfo = await _tileEntityProvider.RequestTileEntities((int)TileCoordinate.x, (int)TileCoordinate.y).Await();
            }
            catch (Exception e)
            {
                Log.Exception($"Issue Requesting Tile Towers: {e.Message}", "ITileEntityProvider.RequestTileEntities()");
            }

            try
            {
                // Each of the two steps logs its own failure, so a failed request does not stop
                // entity creation.
                await _tileEntityProvider.CreateTileEntities(TileGrid, towerInfo, GameObject.transform).Await();
            }
            catch (Exception e)
            {
                Log.Exception($"Issue Creating Tile Towers: {e.Message}", "Mapper ShowTile");
            }
        }
    }
}
