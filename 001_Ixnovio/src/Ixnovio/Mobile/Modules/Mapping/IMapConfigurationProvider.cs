namespace Ixnovio.Mobile.Modules.Mapping
{
    using Mapbox.Unity.Map;
    using RSG;
    using System;
    using UnityEngine.UI;

    // Service to provide the map environment, terrain and vector data configuration
    public interface IMapConfigurationProvider
    {
        /// <summary>
        /// Each part is a promise, so consumers wait for it before building the map.
        /// </summary>
        IPromise<MapVisualizerEnvironment> Environment { get; }

        IPromise<TerrainLayer> Terrain { get; }

        IPromise<VectorLayer> VectorData { get; }

    }
}
