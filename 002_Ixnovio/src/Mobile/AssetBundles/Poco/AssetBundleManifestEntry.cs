using System.Collections.Generic;

namespace Ixnovio.Mobile.AssetBundles.Poco
{
	/// <summary>
	/// Our manifest entries for our client side
	/// </summary>
	public class AssetBundleManifestEntry
	{
		public string Name { get; set; }
		/// <summary>
		/// Maps ranges of client versions to bundle versions for this bundle name.
		/// </summary>
		public IEnumerable<AssetBundleVersionMap> VersionMaps { get; set; }
		public string LatestAssetBundleVersion { get; set; }
	}
}
