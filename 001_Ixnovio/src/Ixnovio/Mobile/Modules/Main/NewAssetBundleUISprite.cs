using System.Linq;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// Gives the Image on its object a sprite from the UI asset bundle, named in the inspector by
    /// sprite sheet and sprite name. AssetBundleUISpriteSetup calls Setup once the bundle is
    /// downloaded.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class NewAssetBundleUISprite : MonoBehaviour
    {
        [SerializeField]
        private SpriteSheetNames _spriteSheetName = SpriteSheetNames.None;

        [SerializeField]
        private string _spriteName;

        public void Setup()
        {
            if (_spriteSheetName == SpriteSheetNames.None || string.IsNullOrEmpty(_spriteName))
            {
                return;
            }

            var image = GetComponent<Image>();
            AssetBundleProvider.UI()
                .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName(_spriteSheetName.ToString()))
                .Done(sprites =>
                {
                    var sprite = sprites.FirstOrDefault(s => s.name == _spriteName);
                    // A sprite missing from the sheet leaves the image as the scene set it.
                    if (sprite != null && image != null)
                    {
                        image.sprite = sprite;
                    }
                }, ex =>
                {
                    Log.Exception(ex.Message, "NewAssetBundleUISprite.Setup() Failed");
                });
        }
    }
}
