/*
 * Map tile image source: Mapbox style, custom, or None, valued 0 to 2.
 */
namespace Mapbox.Unity.MeshGeneration.Factories
{
	using UnityEngine;
	using Mapbox.Unity.Map;
	using Mapbox.Unity.MeshGeneration.Data;

    public enum MapImageType
    {
        BasicMapboxStyle,

        Custom,

        None

    }
}
