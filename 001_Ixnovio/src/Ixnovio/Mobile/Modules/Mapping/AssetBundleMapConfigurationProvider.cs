namespace Ixnovio.Mobile.Modules.Mapping
{
    using Mapbox.Unity.Map;
    using RSG;
    using Ixnovio.Common;
    using Ixnovio.Extensions;

    /// <summary>
    /// Reads the map's configuration from the Mapping asset bundle, once: the environment is the
    /// bundle's MapVisualizerEnvironment asset. Terrain and vector data use the default layers,
    /// ready once the bundle is.
    /// </summary>
    public class AssetBundleMapConfigurationProvider : IMapConfigurationProvider
    {
        private const string EnvironmentAssetName = "MapVisualizerEnvironment";

        private IPromise<MapVisualizerEnvironment> _environment;
        private IPromise<TerrainLayer> _terrain;
        private IPromise<VectorLayer> _vectorData;

        public IPromise<MapVisualizerEnvironment> Environment =>
            _environment ?? (_environment = AssetBundleProvider.Mapping()
                .Then(assetBundle => assetBundle.FetchAsset<MapVisualizerEnvironment>(EnvironmentAssetName)));

        public IPromise<TerrainLayer> Terrain =>
            _terrain ?? (_terrain = AssetBundleProvider.Mapping().Then(assetBundle => new TerrainLayer()));

        public IPromise<VectorLayer> VectorData =>
            _vectorData ?? (_vectorData = AssetBundleProvider.Mapping().Then(assetBundle => new VectorLayer()));
    }
}
