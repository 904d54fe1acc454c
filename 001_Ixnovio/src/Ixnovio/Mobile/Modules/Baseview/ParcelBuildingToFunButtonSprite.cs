/*
 * Binding adapter that turns a parcel building type into its button sprite in two steps.
 * WaitToConvert loads the sprite from the UI asset bundle and stores it, and Convert then returns
 * the stored sprite. Until one has been stored, Convert hands back a blank one-pixel placeholder
 * instead.
 */
using RSG;
using System;
using System.Linq;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Adapter(typeof(ParcelBuildingTypeEnum), typeof(Sprite))]
    public class ParcelBuildingToFunButtonSprite : IAdapterPromise
    {
        #region Fields

        /// <summary>
        /// Shared by both steps. It keeps the last loaded sprite, or null when the name matched
        /// nothing in the bundle.
        /// </summary>
        private Sprite _spriteToUse;

        #endregion


        #region Public methods

        public object Convert(object valueIn, AdapterOptions options)
        {
            return _spriteToUse != null ?
                _spriteToUse :
                Sprite.Create(new Texture2D(1, 1), new Rect(), new Vector2(.5f, .5f));
        }


        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var parcelBuildingType = (ParcelBuildingTypeEnum) valueIn;

            // Only four building types have a button sprite; every other type gets an empty name.
            var spriteName =
                parcelBuildingType == ParcelBuildingTypeEnum.Barrack ?
                "UI_Buttons.001_building-recruit_FINAL" :
                parcelBuildingType == ParcelBuildingTypeEnum.CenterTower ?
                "UI_Buttons.001_building-greathall_FINAL" :
                parcelBuildingType == ParcelBuildingTypeEnum.TrainingGround ?
                "UI_Buttons.001_building-train_FINAL" :
                parcelBuildingType == ParcelBuildingTypeEnum.University ?
                "UI_Buttons.001_building-research_FINAL" :
                string.Empty;

            if (!string.IsNullOrEmpty(spriteName))
            {
                AssetBundleProvider.UI().Done(assetBundle =>
                {
                    // The first 14 characters, "UI_Buttons.001", name the asset whose sub-assets
                    // include all four sprites. The full name then selects one of them.
                    var prefix = spriteName.Substring(0, 14);

#pragma warning disable 618
                    assetBundle
                        .FetchAssetWithSubAssets<Sprite>(prefix)
                        .Then(sprites => sprites
                            .FirstOrDefault(sprite => sprite.name == spriteName))
#pragma warning restore 618
                        .Done
                        (funButtonSprite =>
                        {
                            _spriteToUse = funButtonSprite;
                            waitToConvertPromise.Resolve();
                        });
                });
            }
            else
            {
                // With no sprite to load, the promise resolves at once and Convert falls back to
                // whatever is already stored.
                waitToConvertPromise.Resolve();
            }

            return waitToConvertPromise;
        }

        #endregion
    }
}
