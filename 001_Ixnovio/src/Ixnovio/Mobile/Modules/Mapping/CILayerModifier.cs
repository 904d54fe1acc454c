/*
 * Assigns the game object of each vector feature it runs on to the Unity layer whose name is set
 * in the serialized field.
 */
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.MeshGeneration.Modifiers;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [CreateAssetMenu(menuName = "Mapping/Modifier/LayerModifier")]
    public class CILayerModifier : GameObjectModifier
    {
        [SerializeField] private string _layerToUse;

        public override void Run(VectorEntity ve, UnityTile tile)
        {
            ve.GameObject.layer = LayerMask.NameToLayer(_layerToUse);
        }
    }
}
