/*
 * Vector geometry kinds, point, line and polygon, plus Custom, valued 0 to 3 in order.
 */
namespace Mapbox.Unity.Map
{
	using UnityEngine;
	using Mapbox.Map;
	using Mapbox.Unity.MeshGeneration.Data;
	using Mapbox.Unity.MeshGeneration.Modifiers;
	using Mapbox.VectorTile.Geometry;
	using Mapbox.Unity.MeshGeneration.Factories;
    using Mapbox.VectorTile;

    public enum VectorPrimitiveType
	{
		Point,
		Line,
		Polygon,
		Custom
	}
}
