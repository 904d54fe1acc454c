namespace Ixnovio.Mobile.AssetBundles.Poco
{
	/// <summary>
	/// Asset bundle versioner
	/// </summary>
	public class AssetBundleVersioner
	{
		/// <summary>
		/// Holds a single bundle version string.
		/// </summary>
		public string AssetBundleVersion { get; set; }
	}
}
