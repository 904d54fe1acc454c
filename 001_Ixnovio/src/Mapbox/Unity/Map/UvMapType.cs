namespace Mapbox.Unity.Map
{
	using UnityEngine;
	using Mapbox.Map;
	using Mapbox.Unity.MeshGeneration.Data;
	using Mapbox.Unity.MeshGeneration.Modifiers;
	using Mapbox.Unity.MeshGeneration.Factories;
    using System.ComponentModel;

    /// <summary>
    /// Tiled is implicitly 0 and the next values are set to 2 and 3, so no member has value 1; a
    /// cast from 1 gives an unnamed value.
    /// </summary>
    public enum UvMapType
    {
		/// <summary>Use image texture using tiled UV.</summary>
		[Description("Use image texture using tiled UV.")]
		Tiled,

		/// <summary>Use an image texture atlas to define textures for roof & sides of buildings.</summary>
		[Description("Use an image texture atlas to define textures for roof & sides of buildings.")]
		Atlas = 2,

		/// <summary>Use an image texture atlas and a color pallete to define textures for roof & sides of buildings.</summary>
		[Description("Use an image texture atlas and a color pallete to define textures for roof & sides of buildings.")]
		AtlasWithColorPalette = 3,
    }
}
