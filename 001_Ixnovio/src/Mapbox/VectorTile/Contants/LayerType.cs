namespace Mapbox.VectorTile.Contants
{
    /// <summary>
    /// http://boundlessgeo.com/2013/07/introducing-mapbox-vector-tiles/
    /// </summary>
	public enum LayerType : int 
	{
		/// <summary>
		/// The version.
		/// </summary>
		Version = 15,

		/// <summary>
		/// The name.
		/// </summary>
		Name = 1, 

		/// <summary>The Features, ie point, lines and polygon. Each feature has an id and a set of properties.</summary>
		Features = 2, 

		/// <summary>The Keys used for each Feature</summary>
		Keys = 3, 

		/// <summary>The values used for each Feature.</summary>
		Values = 4, 

		/// <summary>
		/// Values are vector tile protobuf field numbers, not an order; Version is 15 while Extent
		/// is 5.
		/// </summary>
		Extent = 5 
	}
}
