namespace Ixnovio.Mobile.Modules.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mapbox.Map;
    using Mapbox.Unity.Map;
    using Mapbox.Unity.MeshGeneration.Data;
    using Mapbox.Unity.Utilities;
    using UnityEngine;

    /// <summary>
    /// Builds the map's tiles under the mapper's object. A tile is the ground of its Web-Mercator
    /// extent: a flat mesh that renders and a collider that takes taps, placed in meters from the
    /// centre of the origin tile (the location service's CenterMercator). No imagery is drawn.
    /// </summary>
    public class CIMapVisualizer : IMapVisualizer
    {
        private readonly ILocationService _locationService;
        private readonly IMapper _mapper;
        private ModuleState _state = ModuleState.Initialized;

        public CIMapVisualizer(ILocationService locationService, IMapper mapper)
        {
            _locationService = locationService;
            _mapper = mapper;
        }

        public event Action<ModuleState> OnMapVisualizerStateChanged;
        public event EventHandler<TileErrorEventArgs> OnTileError;

        public ModuleState State
        {
            get { return _state; }
            private set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                OnMapVisualizerStateChanged?.Invoke(value);
            }
        }

        public Dictionary<UnwrappedTileId, UnityTile> ActiveTiles { get; } = new Dictionary<UnwrappedTileId, UnityTile>();

        /// <summary>
        /// Called when the origin is set: tiles placed around an earlier origin are dropped.
        /// </summary>
        public void Initialize()
        {
            Destroy();
            State = ModuleState.Initialized;
        }

        public void Destroy()
        {
            foreach (var tileId in ActiveTiles.Keys.ToList())
            {
                DisposeTile(tileId);
            }
        }

        public UnityTile GetUnityTileFromUnwrappedTileId(UnwrappedTileId tileId)
        {
            return ActiveTiles.TryGetValue(tileId, out var tile) ? tile : null;
        }

        public UnityTile LoadTile(UnwrappedTileId tileId)
        {
            var loaded = GetUnityTileFromUnwrappedTileId(tileId);
            if (loaded != null)
            {
                return loaded;
            }

            State = ModuleState.Working;
            try
            {
                var bounds = Conversions.TileBounds(new Vector2(tileId.X, tileId.Y), tileId.Z);
                var center = bounds.Center;
                var size = new Vector3((float)bounds.Size.x, 0f, (float)bounds.Size.y);

                var tileObject = new GameObject(tileId.ToString());
                tileObject.transform.SetParent(_mapper.MapperGameObject.transform, false);
                tileObject.transform.position = new Vector3(
                    (float)(center.x - _locationService.CenterMercator.x),
                    0f,
                    (float)(center.y - _locationService.CenterMercator.y));

                var tile = tileObject.AddComponent<UnityTile>();
                tile.UnwrappedTileId = tileId;
                tile.Rect = bounds;
                tileObject.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, size) };
                tileObject.AddComponent<MeshRenderer>();
                tileObject.AddComponent<BoxCollider>().size = size;

                ActiveTiles[tileId] = tile;
                return tile;
            }
            catch (Exception)
            {
                OnTileError?.Invoke(this, new TileErrorEventArgs());
                throw;
            }
            finally
            {
                State = ModuleState.Finished;
            }
        }

        public void DisposeTile(UnwrappedTileId tileId)
        {
            if (ActiveTiles.TryGetValue(tileId, out var tile))
            {
                ActiveTiles.Remove(tileId);
                if (tile != null)
                {
                    UnityEngine.Object.Destroy(tile.gameObject);
                }
            }
        }
    }
}
