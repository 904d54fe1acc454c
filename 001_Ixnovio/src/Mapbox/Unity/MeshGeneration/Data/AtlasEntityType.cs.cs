namespace Mapbox.Unity.MeshGeneration.Data
{
	using UnityEngine;
	using Mapbox.Unity.MeshGeneration.Modifiers;
	using Mapbox.Unity.MeshGeneration.Components;

	/// <summary>
	/// Type of the texture object or point and consequently the shader under normal situations.
	/// </summary>
	public enum AtlasEntityType
	{
		/// <summary>
		/// TextureBased is 0, so an unassigned field defaults to it.
		/// </summary>
		TextureBased,
		MeshGenBased
	}

}
