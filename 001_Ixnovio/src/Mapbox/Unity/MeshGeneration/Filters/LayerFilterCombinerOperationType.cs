namespace Mapbox.Unity.MeshGeneration.Filters
{
	using UnityEngine;
	using Mapbox.Unity.MeshGeneration.Data;

	/// <summary>
	/// Represents a combiner operation that specifies how to combine feature comparer results.
	/// </summary>
	public enum LayerFilterCombinerOperationType
	{
		/// <summary>
		/// The Any operation.
		/// </summary>
		Any,

		/// <summary>
		/// The All operation.
		/// </summary>
		All,

		/// <summary>
		/// The None operation.
		/// </summary>
		None,
	}

}
