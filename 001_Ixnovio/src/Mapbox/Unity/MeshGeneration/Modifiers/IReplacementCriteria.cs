/*
 * Decides, as a bool, whether one vector feature should be replaced.
 */
namespace Mapbox.Unity.MeshGeneration.Modifiers
{
	using UnityEngine;
	using Mapbox.Unity.Map;
	using Mapbox.Unity.MeshGeneration.Data;

	public interface IReplacementCriteria
	{
		bool ShouldReplaceFeature(VectorFeatureUnity feature);
	}
}
