/*
 * Grays out four resource icons according to a fill fraction, so the number of colored icons shows
 * how full a store is.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    using UnityEngine.UI;
    using Ixnovio.Communication.Protobuf;
    public class ResourceIconsColorController : MonoBehaviour
    {
        public Image FirstImage;
        public Image SecondImage;
        public Image ThirdImage;
        public Image FourthImage;      
        public Material GrayscaleMaterial;

        private float _fillPercentage;

        public float FillPercentage
        {
            get
            {
                return _fillPercentage;
            }
            set
            {
                _fillPercentage = value;
                UpdateIcons();
            }
        }

        private void UpdateIcons()
        {
            // A null material gives the image its default rendering. For example, 0.6 colors the
            // first two icons and grays the last two, and the fourth icon is colored only at 0.999
            // or above.
            FirstImage.material = FillPercentage >= 0.25 ? null : GrayscaleMaterial;
            SecondImage.material = FillPercentage >= 0.5 ? null : GrayscaleMaterial;
            ThirdImage.material = FillPercentage >= 0.75 ? null : GrayscaleMaterial;
            FourthImage.material = FillPercentage >= 0.999 ? null : GrayscaleMaterial;
        }
    }

}
