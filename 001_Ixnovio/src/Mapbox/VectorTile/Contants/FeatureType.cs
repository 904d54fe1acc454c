namespace Mapbox.VectorTile.Contants
{
    /// <summary>
    /// tag_keys and tags_value are stored in the Features message (part of the Layer Message). Meaning the keys and values are stored per feature.
    /// http://boundlessgeo.com/2013/09/how-to-read-mapboxvectortile-format/#six.tags
    /// </summary>
	public enum FeatureType : int 
	{
		/// <summary>
		/// The id.
		/// </summary>
		Id = 1,

		/// <summary>
		/// The tags.
		/// </summary>
		Tags = 2,

		/// <summary>
		/// The type.
		/// </summary>
		Type = 3,

		/// <summary>
		/// The geometry.
		/// </summary>
		Geometry = 4,

		/// <summary>
		/// The raster.
		/// </summary>
		Raster = 5
	}
}
