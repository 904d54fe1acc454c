/*
 * Holds the prefab for a building's defense radius as an asset that can be created from the Unity
 * asset menu.
 */
using UnityEngine;
namespace Ixnovio.Mobile.Modules.Baseview
{
    [CreateAssetMenu(menuName = "BuildingControllerOptions/BuildingWithRadius")]
    public class BuildingWithRadiusControllerOptions : ScriptableObject
    {
        public GameObject DefenseRadiusPrefab;
    }
}
