/*
 * Geometry kinds; UNKNOWN is 0 and has no Description, unlike the other three.
 */
namespace Mapbox.VectorTile.Geometry
{
	using Mapbox.Map;
	using Mapbox.VectorTile.Geometry;
	using System.ComponentModel;

    public enum GeomType
	{
        UNKNOWN,
		
		[Description("Point")]
		POINT,
		
		[Description("LineString")]
		LINESTRING,
		
		[Description("Polygon")]
		POLYGON
	}
}
