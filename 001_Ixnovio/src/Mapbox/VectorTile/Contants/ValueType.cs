namespace Mapbox.VectorTile.Contants
{
    /// <summary>
    /// http://boundlessgeo.com/2013/07/introducing-mapbox-vector-tiles/
    /// The value used for the key in a Feature. One feature could be {building as key and house as the value}, another could be {address, 5th st.}
    /// </summary>
	public enum ValueType : int 
	{
		/// <summary>
		/// The string.
		/// </summary>
		String = 1,

		/// <summary>
		/// The float.
		/// </summary>
		Float = 2,

		/// <summary>
		/// The double.
		/// </summary>
		Double = 3,

		/// <summary>
		/// The int.
		/// </summary>
		Int = 4,

		/// <summary>
		/// The U int.
		/// </summary>
		UInt = 5,

		/// <summary>
		/// The S int.
		/// </summary>
		SInt = 6, 

		/// <summary>
		/// The bool.
		/// </summary>
		Bool = 7
	}
}
