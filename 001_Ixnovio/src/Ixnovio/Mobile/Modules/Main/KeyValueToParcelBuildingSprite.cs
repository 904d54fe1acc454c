/*
 * Turns a pair of parcel building type and level into a sprite from one of three illustration
 * sheets, in two steps. WaitToConvert loads the UI asset bundle, picks the sheet from the
 * building's list entry, and stores the match found by SelectSprite in _spriteToUse before it
 * resolves its promise. Convert and GetDefault then read that one field. Once it is set they
 * return it, and until then they build a new 1x1 sprite instead. The field belongs to the
 * instance, so each finished WaitToConvert replaces the sprite that an earlier call stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    [Adapter(typeof(System.Collections.Generic.KeyValuePair<ParcelBuildingTypeEntry, int>), typeof(Sprite))]
    public class KeyValueToParcelBuildingSprite : IAdapterPromiseWithDefault
    {
        /// <summary>
        /// Result of the latest WaitToConvert: null until a lookup finds a sprite, and null again
        /// after a lookup that finds none.
        /// </summary>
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
            // While nothing is stored, a fully transparent 1x1 texture is built so the bound image
            // shows nothing; a new one is made on every such call.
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
            // Returns the stored sprite if WaitToConvert found one; otherwise it returns a new
            // sprite on a fresh 1x1 texture with an empty rect.
            return (this._spriteToUse != null) ? this._spriteToUse : Sprite.Create(new Texture2D(1, 1), new Rect(), new Vector2(0.5f, 0.5f));
        }

        public Sprite SelectSprite(KeyValuePair<ParcelBuildingTypeEntry, int> valueAsKeyValPair, System.Collections.Generic.IEnumerable<Sprite> sprites)
        {
            // Searches from the given level down to 1 and returns the first sprite whose name
            // contains "<type>-lvl<NN>", so a missing level falls back to the nearest lower one.
            // Example: level 3 tries "-lvl03", then "-lvl02", then "-lvl01", while level 12 starts
            // at "-lvl12". The level is padded only to two digits, so 100 stays "100". A level of
            // 0 or less, or a non-null _spriteToUse on entry, skips the search and returns null.
            for(var level = valueAsKeyValPair.Value; _spriteToUse == null && level > 0; level--)
            {
                for(var i = 0; i < sprites.Count(); i++)
                {
                    if (sprites.ToList()[i].name.Contains(string.Format("{0}-lvl{1}",
                        valueAsKeyValPair.Key.ParcelBuildingType.ToString().ToLower(),
                        level.ToString().PadLeft(2,'0'))))
                    {
                        return sprites.ToList()[i];
                    }
                }
            }

            return null;
        }

        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var valueAsKeyValPair = (KeyValuePair<ParcelBuildingTypeEntry, int>)valueIn;

            AssetBundleProvider.UI().Done(
                (assetBundle) =>
                {
                    var promiseTimer = new PromiseTimer();
                    PromiseTimerRunner.Run(promiseTimer);

                    var spriteSheetName = String.Empty;
                    // Only Resource, Base and Defense choose a sheet; any other entry leaves the
                    // name empty.
                    switch (valueAsKeyValPair.Key.BuildingListEntry)
                    {   
                        case Communication.Protobuf.ParcelBuildingListEntryEnum.Resource:
                            spriteSheetName = "Illustrations_BldgsResource";
                            break;
                        case Communication.Protobuf.ParcelBuildingListEntryEnum.Base:
                            spriteSheetName = "Illustrations_BldgsUtility";
                            break;
                        case Communication.Protobuf.ParcelBuildingListEntryEnum.Defense:
                            spriteSheetName = "Illustrations_BldgsDefense";
                            break;
                    }

                    assetBundle.FetchSpritesWithSpriteSheetName(spriteSheetName).Done(
                    (sprites) =>
                    {
                        // The field must be cleared first because SelectSprite searches only while
                        // _spriteToUse is null; otherwise a second lookup on this instance would
                        // get null back.
                        _spriteToUse = null;
                        _spriteToUse = SelectSprite(valueAsKeyValPair, sprites);

                        // A missing sprite is only traced and the promise still resolves, so
                        // Convert falls back to its placeholder.
                        if (_spriteToUse == null)
                        {
                            Log.Trace(string.Format("Could not find Parcel Building sprite for: {0} level {1}", valueAsKeyValPair.Key.ParcelBuildingType, valueAsKeyValPair.Value), "KeyValueToParcelBuildingSprite.WaitToConvert");
                        }

                        waitToConvertPromise.Resolve();
                    },
                    (ex) =>
                    {
                        Log.Trace(ex.Message, "KeyValueToParcelBuildingSprite.WaitToConvert");
                    });
                });

            return waitToConvertPromise;
        }
    }
}
