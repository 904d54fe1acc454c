namespace Mapbox.Unity.MeshGeneration.Filters
{
	using UnityEngine;
	using Mapbox.VectorTile;
	using Mapbox.Unity.MeshGeneration.Data;

	/// <summary>
	/// Represents functions for comparing features.
	/// </summary>
	public interface ILayerFeatureFilterComparer
	{
		/// <summary>
		/// Returns true if the feature matches the criteria specified by the comparer.
		/// </summary>
		/// <returns><c>true</c>, if feature was tried, <c>false</c> otherwise.</returns>
		/// <param name="feature">Feature.</param>
		bool Try(VectorFeatureUnity feature);
	}
}
