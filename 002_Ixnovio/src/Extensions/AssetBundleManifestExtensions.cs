using System.Linq;
using Ixnovio.Mobile.AssetBundles.Poco;

namespace Ixnovio.Extensions
{
    public static class AssetBundleManifestExtensions
    {
        /// <summary>
        /// Exact, case-sensitive name match; null when absent.
        /// </summary>
        public static AssetBundleManifestEntry GetManifestEntryForAssetBundle(this AssetBundleManifest assetBundleManifest, string assetBundleName)
        {
            return assetBundleManifest.AssetBundleManifests.FirstOrDefault(ame => ame.Name == assetBundleName);
        }
    }
}
