/*
 * Moves chosen anchor edges of a RectTransform onto the device safe area. Four serialized flags
 * pick which edges follow Screen.safeArea, and the other edges keep their current anchors. Refresh
 * runs once in Awake and can be called again after the flags change.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaRectTransform : MonoBehaviour
    {
        [SerializeField] private bool _useMaxYSafeArea;
        [SerializeField] private bool _useMinYSafeArea;
        [SerializeField] private bool _useMaxXSafeArea;
        [SerializeField] private bool _useMinXSafeArea;

        private RectTransform _rectTransform;

        public bool UseMaxYSafeArea
        {
            get { return _useMaxYSafeArea; }
            set { _useMaxYSafeArea = value; }
        }

        public bool UseMinYSafeArea
        {
            get { return _useMinYSafeArea; }
            set { _useMinYSafeArea = value; }
        }

        public bool UseMaxXSafeArea
        {
            get { return _useMaxXSafeArea; }
            set { _useMaxXSafeArea = value; }
        }

        public bool UseMinXSafeArea
        {
            get { return _useMinXSafeArea; }
            set { _useMinXSafeArea = value; }
        }

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();

            Refresh();
        }

        public void Refresh()
        {
            if (_rectTransform != null)
            {
                var safeArea = Screen.safeArea;
                var minPos = safeArea.position;
                var maxPos = safeArea.position + safeArea.size;

                // Converts pixels to 0 to 1 fractions of the screen. Example: height 2000 and a
                // safe area from y 100 with height 1800 give minY 0.05 and maxY 0.95.
                minPos.x /= Screen.width;
                minPos.y /= Screen.height;
                maxPos.x /= Screen.width;
                maxPos.y /= Screen.height;

                // Anchors are fractions of the parent rect, so these values match the safe area
                // when the parent covers the whole screen.
                _rectTransform.anchorMin = new Vector2(UseMinXSafeArea ? minPos.x : _rectTransform.anchorMin.x,
                    UseMinYSafeArea ? minPos.y : _rectTransform.anchorMin.y);
                _rectTransform.anchorMax = new Vector2(UseMaxXSafeArea ? maxPos.x : _rectTransform.anchorMax.x,
                    _useMaxYSafeArea ? maxPos.y : _rectTransform.anchorMax.y);
            }
        }
    }
}
