/*
 * Tags a GameObject with a ResourceEffectEnum value; it has no behavior.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
  {
    public class ResourceUIEffectMarker : MonoBehaviour
    {
        public ResourceUIController.ResourceEffectEnum ResourceType;
    }
}
