using System.Collections.Generic;

namespace Ixnovio.Mobile.AssetBundles.Poco
{
	/// <summary>
	/// Our asset bundle manifest for the client
	/// </summary>
	public class AssetBundleManifest
	{
		/// <summary>
		/// Deserialized from manifest.json by Newtonsoft.Json; null if the field is absent.
		/// </summary>
		public IEnumerable<AssetBundleManifestEntry> AssetBundleManifests { get; set; }
	}
}
