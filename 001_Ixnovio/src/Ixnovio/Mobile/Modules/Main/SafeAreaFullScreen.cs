/*
 * Stretches a RectTransform to fill its parent, then pushes each edge outward by the gap between
 * its earlier screen rectangle and the main camera's pixel rect. Awake caches both components and
 * runs Refresh once, and Refresh can be called again later.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaFullScreen : MonoBehaviour
    {
        private Camera _cameraToUse;
        private RectTransform _rectTransform;

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _cameraToUse = Camera.main;

            Refresh();
        }

        public void Refresh()
        {
            if (_cameraToUse != null && _rectTransform != null)
            {
                // Measured before the anchors are reset, since afterwards the rect would already
                // fill the parent.
                var currentRect = RectTransformToScreenSpace(_rectTransform);

                _rectTransform.anchorMin = new Vector2(0, 0);
                _rectTransform.anchorMax = new Vector2(1, 1);
                _rectTransform.offsetMax = new Vector2(0, 0);
                _rectTransform.offsetMin = new Vector2(0, 0);


                var cameraRect = _cameraToUse.pixelRect;

                var xMinTaken = Mathf.Abs(cameraRect.xMin - currentRect.xMin);
                var xMaxTaken = Mathf.Abs(cameraRect.xMax - currentRect.xMax);
                var yMinTaken = Mathf.Abs(cameraRect.yMin - currentRect.yMin);
                var yMaxTaken = Mathf.Abs(cameraRect.yMax - currentRect.yMax);

                // The y pairing is crossed: yMaxTaken goes to the bottom offset and yMinTaken to
                // the top, and RectTransformToScreenSpace measures y down from the screen top.
                _rectTransform.offsetMin = new Vector2(-xMinTaken, -yMaxTaken);
                _rectTransform.offsetMax = new Vector2(xMaxTaken, yMinTaken);
            }
        }

// https://forum.unity.com/threads/rect-transform-screen-to-canvas-space.488871/
        private Rect RectTransformToScreenSpace(RectTransform rectTransform)
        {
            // Example: size 200x100, pivot (0.5, 0.5), position (300, 400) and screen height 1000
            // give x 200 and y 550, the top edge measured from the top.
            var size = Vector2.Scale(rectTransform.rect.size, rectTransform.lossyScale);

            var rect = new Rect(rectTransform.position.x, Screen.height - rectTransform.position.y, size.x, size.y);
            rect.x -= (rectTransform.pivot.x * size.x);
            rect.y -= ((1.0f - rectTransform.pivot.y) * size.y);

            return rect;
        }
    }
}
