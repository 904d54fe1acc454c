namespace Mapbox.Unity.Map
{
	using UnityEngine;
	using Mapbox.Map;
	using Mapbox.Unity.MeshGeneration.Data;
	using Mapbox.Unity.MeshGeneration.Modifiers;
	using Mapbox.Unity.MeshGeneration.Factories;
	using Mapbox.Unity.MeshGeneration.Factories.TerrainStrategies;
	using Mapbox.Unity.Map.Interfaces;
	using Mapbox.Utils;
    using System.ComponentModel;

    /// <summary>
    /// Predefined settings for globe and map types
    /// FOR INTERNAL USE ONLY
    /// </summary>
	public enum MapPresetType
	{
        /// <summary>Map with imagery and terrain, used along with a location provider.</summary>
        [Description("Map with imagery and terrain, used along with a location provider.")]
        LocationBasedMap,

		/// <summary>Map With imagery and terrain and vector data - building,roads and poi's.</summary>
		[Description ("Map with imagery and terrain and vector data - building,roads and poi's.")]
		WorldSimulator,

		/// <summary>Map With imagery and terrain and vector data, used for AR tabletop scenario.</summary>
		[Description ("Map with imagery and terrain and vector data, used for AR tabletop scenario.")]
		ARTableTop,

		/// <summary>Map With imagery and terrain and vector data, used for world scale AR scenario.</summary>
		[Description ("Map with imagery and terrain and vector data, used for world scale AR scenario.")]
		ARWorldScale,
    }
}
