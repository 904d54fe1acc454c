namespace Mapbox.Unity.MeshGeneration.Filters
{
	using UnityEngine;
	using Mapbox.Unity.MeshGeneration.Data;

	/// <summary>
	/// Layer filter operation type.
	/// </summary>
	public enum LayerFilterOperationType
	{
		/// <summary>
		/// The contains.
		/// </summary>
		Contains,
		/// <summary>
		/// The name of the is equal asserts that a feature has a property that EXACTLY matches the supplied value.
		/// </summary>
		IsEqual,
		/// <summary>
		/// The is greater.
		/// </summary>
		IsGreater,
		/// <summary>
		/// The is less.
		/// </summary>
		IsLess,
		/// <summary>
		/// The is in range.
		/// </summary>
		IsInRange
	}

}
