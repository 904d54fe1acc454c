namespace Mapbox.Unity.Map
{
	using UnityEngine;
	using Mapbox.Map;
	using Mapbox.Unity.MeshGeneration.Data;
	using Mapbox.Unity.MeshGeneration.Modifiers;
	using Mapbox.VectorTile.Geometry;
	using Mapbox.Unity.MeshGeneration.Factories;
    using System.ComponentModel;

    /// <summary>
    /// Implicit values run 0 to 3 and None, which turns vector rendering off, is last at 3, so an
    /// unassigned field selects MapboxStreetsWithBuildingIds rather than None.
    /// </summary>
    public enum VectorSourceType
    {
		/// <summary>Mapbox Streets along with unique identifiers for building features. Combines building footprints that may be in different tiles.</summary>
		[Description("Mapbox Streets along with unique identifiers for building features. Combines building footprints that may be in different tiles.")]
		MapboxStreetsWithBuildingIds,

		/// <summary>Mapbox Streets vector tiles are largely based on data from OpenStreetMap, a free & global source of geographic data built by volunteers.</summary>
		[Description("Mapbox Streets vector tiles are largely based on data from OpenStreetMap, a free & global source of geographic data built by volunteers.")]
		MapboxStreets,
			
		/// <summary>Use custom tilesets created using Mapbox studio. </summary>
		[Description("Use custom tilesets created using Mapbox studio. ")]
		Custom,

		/// <summary>Turn off vector data rendering.</summary>
		[Description("Turn off vector data rendering.")]
		None
    }
}
