/*
 * Turns a research type into its icon from the "Icons_Research" sheet. WaitToConvert loads the UI
 * asset bundle, finds the icon with SelectSprite, and stores it in _spriteToUse, then resolves, or
 * rejects when no icon matches. Convert and GetDefault return that stored sprite once it is set.
 * Before that, GetDefault builds a transparent 1x1 sprite once and keeps it in _invisibleSprite,
 * and Convert returns _invisibleSprite as it stands, which is null if GetDefault has not run yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    [Adapter(typeof(ResearchTypeEnum), typeof(Sprite))]
    public class ResearchEnumToResearchSprite : IAdapterPromiseWithDefault
    {
        /// <summary>
        /// Built lazily by GetDefault, then reused on later calls.
        /// </summary>
        private Sprite _invisibleSprite;
        private Sprite _spriteToUse;

        public bool UseDefault
        {
            get
            {
                return true;
            }
        }

        public object GetDefault(object valueIn, AdapterOptions options)
        {
            if (_spriteToUse == null)
            {
                if (_invisibleSprite == null)
                {
                    var tex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                    tex.SetPixel(0, 0, new Color(0, 0, 0, 0));
                    tex.Apply();
                    _invisibleSprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }

                return _invisibleSprite;
            }

            return this._spriteToUse;
        }

        public object Convert(object valueIn, AdapterOptions options)
        {
            return (this._spriteToUse != null) ? this._spriteToUse : this._invisibleSprite;
        }

        public Sprite SelectSprite(ResearchTypeEnum valueAsEnum, IEnumerable<Sprite> sprites)
        {
            // Example: a value X gives "_X_FINAL", which is matched at the end of the name with
            // case ignored.
            var researchSpriteName = string.Format("_{0}_FINAL", valueAsEnum);

            return sprites.FirstOrDefault(
                    (sprite) => { return sprite.name.EndsWith(researchSpriteName, StringComparison.InvariantCultureIgnoreCase); });
        }

        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var valueAsEnum = (ResearchTypeEnum)valueIn;

            AssetBundleProvider.UI().Done(
            (assetBundle) =>
            {
                assetBundle.FetchSpritesWithSpriteSheetName("Icons_Research").Done(
                (sprites) =>
                {
                    _spriteToUse = SelectSprite(valueAsEnum, sprites);

                    if (_spriteToUse == null)
                    {
                        // A failed lookup also leaves _spriteToUse null, so a sprite from an
                        // earlier call on this instance is dropped.
                        waitToConvertPromise.Reject(new Exception(string.Format("Could not find sprite for research enum: {0}", valueAsEnum)));
                    }
                    else
                    {
                        waitToConvertPromise.Resolve();
                    }
                });
            });

            return waitToConvertPromise;
        }
    }
}
