/*
 * Applies the serialized frame-rate value to Unity's global target frame rate when the component
 * wakes.
 */
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    public class FpsLimiter : MonoBehaviour
    {
        [SerializeField]
        private int _targetFrameRate;

        private void Awake()
        {
            Application.targetFrameRate = _targetFrameRate;
        }
    }
}
