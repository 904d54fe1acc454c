using UnityEngine;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Grid layout whose cells grow with the container: a fixed number of rows shares the
    /// container's height (less padding and spacing) and each cell keeps its width-to-height
    /// ratio. The recruit list lays its cards out with it.
    /// </summary>
    public class DynamicGridLayoutGroup : GridLayoutGroup
    {
        public int rowCount = 2;
        public float cellAspectRatio = 1f;

        private void Update()
        {
            var rectTransform = transform as RectTransform;
            if (rectTransform == null || rowCount <= 0)
            {
                return;
            }

            // Two rows in a 420 high container with padding 10 + 10 and spacing 20 give cells 190
            // high.
            float height = (rectTransform.rect.height - padding.top - padding.bottom - spacing.y * (rowCount - 1)) / rowCount;
            if (height > 0f)
            {
                cellSize = new Vector2(height * cellAspectRatio, height);
            }
        }
    }
}
