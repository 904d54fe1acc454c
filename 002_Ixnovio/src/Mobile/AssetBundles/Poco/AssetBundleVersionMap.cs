namespace Ixnovio.Mobile.AssetBundles.Poco
{
	/// <summary>
	/// Asset bundle version map
	/// </summary>
	public class AssetBundleVersionMap
	{
		/// <summary>
		/// Client versions are kept as strings; no comparison is done here.
		/// </summary>
		public string MaxClientVersion { get; set; }
		public string MinClientVersion { get; set; }
		public string AssetBundleVersion { get; set; }
	}
}
