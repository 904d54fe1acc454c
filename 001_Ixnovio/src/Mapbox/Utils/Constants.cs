namespace Mapbox.Utils
{
	/// <summary>
	/// Constant values.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The base API.
		/// </summary>
		public const string BaseAPI = "https://api.mapbox.com/";

		/// <summary>
		/// The events API.
		/// </summary>
		public const string EventsAPI = "https://events.mapbox.com/";

		/// <summary>
		/// The latitude max.
		/// </summary>
		public const double LatitudeMax = 85.0511;

		/// <summary>
		/// The longitude max.
		/// </summary>
		public const double LongitudeMax = 180;

		/// <summary>
		/// The web merc max.
		/// </summary>
		public const double WebMercMax = 20037508.342789244;

		/// <summary>
		/// The epsilon floating point.
		/// </summary>
		public const float EpsilonFloatingPoint = 0.00001f;
		}
}
