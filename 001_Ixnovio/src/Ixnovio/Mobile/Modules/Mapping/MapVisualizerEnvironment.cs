namespace Ixnovio.Mobile.Modules.Mapping
{
    using UnityEngine;

    /// <summary>
    /// Look of the map scene, kept as an asset in the Mapping bundle: the scene light (a prefab's
    /// Light and its rotation), ambient light, fog and skybox. The mapper applies it on start.
    /// </summary>
    [CreateAssetMenu(menuName = "Mapping/MapVisualizerEnvironment")]
    public class MapVisualizerEnvironment : ScriptableObject
    {
        public Light UnitySceneLight;
        public Vector3 UnitySceneLightRotationEuler;
        public Color AmbientLightColor;
        public Color FogColor;
        public Material SkyboxMaterial;
        public FogMode FogMode;
        public float FogDensity;
    }
}
