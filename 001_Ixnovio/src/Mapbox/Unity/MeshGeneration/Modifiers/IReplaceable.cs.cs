/*
 * Exposes a settable list of replacement criteria, each judging one vector feature.
 */
namespace Mapbox.Unity.MeshGeneration.Modifiers
{
	using System.Collections.Generic;
	using UnityEngine;
	using Mapbox.Unity.Map;
	using Mapbox.Unity.MeshGeneration.Data;

	public interface IReplaceable
	{
		List<IReplacementCriteria> Criteria { get; set; }
	}
}
