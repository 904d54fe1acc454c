/*
 * Loads and disposes map tiles keyed by UnwrappedTileId, keeps them in ActiveTiles, and reports
 * its ModuleState plus tile errors through events. Initialize and Destroy are its setup and
 * teardown calls.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using Mapbox.Unity.Map;
    using System;
    using Mapbox.Unity.MeshGeneration.Factories;
    using Mapbox.Unity.MeshGeneration;
    using Mapbox.Unity.MeshGeneration.Data;
    using Mapbox.Map;
    using System.Collections.Generic;

    // Builds tiles
    public interface IMapVisualizer
    {
        ModuleState State { get; }
        /// <summary>
        /// Keyed by the same unwrapped tile id that LoadTile, DisposeTile and
        /// GetUnityTileFromUnwrappedTileId take.
        /// </summary>
        Dictionary<UnwrappedTileId, UnityTile> ActiveTiles { get; }

        event Action<ModuleState> OnMapVisualizerStateChanged;
        event EventHandler<TileErrorEventArgs> OnTileError;

        UnityTile GetUnityTileFromUnwrappedTileId(UnwrappedTileId tileId);
        void Initialize();
        void Destroy();
        UnityTile LoadTile(UnwrappedTileId tileId);
        void DisposeTile(UnwrappedTileId tileId);
    }
}
