/*
 * Keeps a star count rounded up from a float, e.g. 3.2 gives 4; StarCount's setter changes
 * nothing.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    public class RateGameViewStarController : MonoBehaviour
    {
        private int _starCount;

        public int StarCount
        {
            get { return _starCount; }
            set { }
        }

        public void SetStarCountFromFloat(float starCount)
        {
            _starCount = Mathf.CeilToInt(starCount);
        }
    }
}
