using UnityEngine;

namespace Ixnovio.Mobile.UnityWrapper
{
    /// <summary>
    /// Destroys through the engine, so code that destroys objects can be given another IDestroyer.
    /// </summary>
    public class UnityDestroyer : IDestroyer
    {
        public void Destroy(Object obj, float delayTime = 0)
        {
            Object.Destroy(obj, delayTime);
        }
    }
}
