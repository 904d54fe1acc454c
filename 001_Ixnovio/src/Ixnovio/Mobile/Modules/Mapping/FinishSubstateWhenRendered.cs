/*
 * Finds a Renderer on this object or its children at Start. Each frame after that, it logs a
 * message while that renderer is visible to any camera.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class FinishSubstateWhenRendered: MonoBehaviour
    {
        private Renderer _renderer;

        void Start()
        {
            _renderer = GetComponentInChildren<Renderer>();
        }

        void Update()
        {
            if (_renderer != null)
            {
                if (_renderer.isVisible)
                {
                    Debug.Log("visibile");
                }
            }
        }
    }
}
