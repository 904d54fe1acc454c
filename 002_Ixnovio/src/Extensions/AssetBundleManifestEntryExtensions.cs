using System.Linq;
using Ixnovio.Mobile.AssetBundles.Poco;

namespace Ixnovio.Extensions
{
    public static class AssetBundleManifestEntryExtensions
    {
        /// <summary>
        /// Order of choice: the first map whose min to max range holds the game version, then the
        /// map for the latest bundle version, then a new map pinned to exactly this game version.
        /// </summary>
        public static AssetBundleVersionMap GetVersionMapForGameVersion(this AssetBundleManifestEntry assetBundleManifestEntry, System.Version gameVersion)
        {
            // Maps with unparsable versions are skipped, not treated as errors.
            var foundVersionMap = assetBundleManifestEntry.VersionMaps.FirstOrDefault(abvm =>
                System.Version.TryParse(abvm.MaxClientVersion, out var maxClientVersionParsed) &&
                System.Version.TryParse(abvm.MinClientVersion, out var minClientVersionParsed) &&
                gameVersion <= maxClientVersionParsed && gameVersion >= minClientVersionParsed);

            if (foundVersionMap != null)
            {
                return foundVersionMap;
            }

            var latestAssetBundleVersionMap = assetBundleManifestEntry.VersionMaps.FirstOrDefault(abvm =>
                abvm.AssetBundleVersion == assetBundleManifestEntry.LatestAssetBundleVersion);
                
            if (latestAssetBundleVersionMap  != null)
            {
                return latestAssetBundleVersionMap;
            }

            // Three parts, like 1.4.2; a version with fewer parts makes this throw.
            var gameVersionString = gameVersion.ToString(3);
                
            return new AssetBundleVersionMap
            {
                AssetBundleVersion = assetBundleManifestEntry.LatestAssetBundleVersion,
                MaxClientVersion = gameVersionString,
                MinClientVersion = gameVersionString
            };
        }
    }
}
