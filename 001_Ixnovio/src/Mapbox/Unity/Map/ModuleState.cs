namespace Mapbox.Unity.Map
{
	using UnityEngine;
	using Mapbox.Map;
	using Mapbox.Unity.MeshGeneration.Data;
	using Mapbox.Unity.MeshGeneration.Modifiers;
	using Mapbox.Unity.MeshGeneration.Factories;

    /// <summary>
    /// States to notify possible visualizer changes
    /// </summary>
	public enum ModuleState
	{
		/// <summary>
		/// Implicit values are 0, 1 and 2; reordering changes any stored or cast value.
		/// </summary>
		Initialized,
		Working,
		Finished
	}
}
