namespace Mapbox.Unity.Utilities
{
	/// <summary>
	/// Http Request Type
	/// </summary>
	public enum HttpRequestType
	{
		/// <summary>
		/// Http request type GET
		/// </summary>
		Get,
		/// <summary>
		/// Http request type HEAD
		/// </summary>
		Head
	}
}
