/*
 * Wraps Unity object destruction; Object here is UnityEngine.Object, because System is not
 * imported, and delayTime defaults to 0.
 */
using UnityEngine;

namespace Ixnovio.Mobile.UnityWrapper
{
    public interface IDestroyer
    {
        void Destroy(Object obj, float delayTime = 0);
    }
}
