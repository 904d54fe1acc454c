/*
 * Turns a troop type into its card illustration from the "Illustrations_Cards" sheet.
 * WaitToConvert loads the UI asset bundle, fetches the sheet, picks the sprite with SelectSprite,
 * and stores it in _spriteToUse, then resolves, or rejects if no sprite matches. Convert and
 * GetDefault return the stored sprite once it is set. Before that, GetDefault builds a transparent
 * 1x1 sprite and Convert builds a plain new 1x1 one.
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
    [Adapter(typeof(TroopTypeEnum), typeof(Sprite))]
    public class TroopTypeEnumToCardSprite : IAdapterPromiseWithDefault
    {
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
            // A new transparent sprite is built on every call while nothing is stored.
            if (_spriteToUse == null)
            {
                var tex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                tex.SetPixel(0, 0, new Color(0, 0, 0, 0));
                tex.Apply();
                var mySprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return mySprite;
            }

            return this._spriteToUse;
        }

        public object Convert(object valueIn, AdapterOptions options)
        {
            return (this._spriteToUse != null) ? this._spriteToUse : Sprite.Create(new Texture2D(1, 1), new Rect(), new Vector2(0.5f, 0.5f));
        }

        public Sprite SelectSprite(TroopTypeEnum valueAsEnum, System.Collections.Generic.IEnumerable<Sprite> sprites)
        {
            // Matches names ending in "_<troop>_FINAL" with case ignored. For example, a value X
            // matches "a_x_FINAL" but not "a_x-portrait_FINAL", so card and portrait art can share
            // one sheet.
            return sprites.FirstOrDefault(
                    (sprite) => { return sprite.name.EndsWith(string.Format("_{0}_FINAL", valueAsEnum), StringComparison.OrdinalIgnoreCase); });
        }

        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var valueAsEnum = (TroopTypeEnum)valueIn;

            AssetBundleProvider.UI()
                .Then(
                (assetBundle) =>
                {
                    return assetBundle.FetchSpritesWithSpriteSheetName("Illustrations_Cards");
                })
            .Then(
            (sprites) =>
            {
                return SelectSprite(valueAsEnum, sprites);
            })
            .Done(
                (selectedSprite) =>
                {
                    // The sprite is stored before the check, so a miss clears any sprite found by
                    // an earlier call on this instance.
                    _spriteToUse = selectedSprite;

                    if (_spriteToUse == null)
                    {
                        waitToConvertPromise.Reject(new Exception(string.Format("Could not find sprite for troop enum: {0}", valueAsEnum)));
                    }
                    else
                    {
                        waitToConvertPromise.Resolve();
                    }
                });

            return waitToConvertPromise;
        }
    }
}
