namespace Mapbox.VectorTile.Contants
{
	/// <summary>
	/// http://boundlessgeo.com/2013/07/introducing-mapbox-vector-tiles/
    /// A tile contains one to n layers that represent different datasources. E.g. earth, water, buildings..
	/// </summary>
	public enum TileType : int 
	{
		/// <summary>
		/// The layers.
		/// </summary>
		Layers = 3
	}
}
