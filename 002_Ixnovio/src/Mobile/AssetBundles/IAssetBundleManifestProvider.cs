using RSG;
using Ixnovio.Mobile.AssetBundles.Poco;

namespace Ixnovio.Mobile.AssetBundles {
    /// <summary>
    /// AssetBundleManifest here resolves to the Ixnovio.Mobile.AssetBundles.Poco type, because
    /// UnityEngine is not imported in this file.
    /// </summary>
    public interface IAssetBundleManifestProvider {
        IPromise<AssetBundleManifest> Retreive();
    }
}
