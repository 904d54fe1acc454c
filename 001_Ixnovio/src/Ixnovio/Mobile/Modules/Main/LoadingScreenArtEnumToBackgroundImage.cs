/*
 * Turns a loading screen art value into a background sprite. It prefers art preloaded from the
 * "UI_Backgrounds" sheet and falls back to the sprite set in the options asset. The constructor
 * starts one asynchronous fetch per non-Default value, and each fetch that finds a match adds it
 * to _backgroundImages when it completes. WaitToConvert decides at once from what that dictionary
 * holds at call time, stores the choice in _spriteToUse, and resolves or rejects right away;
 * Convert and GetDefault then read that field. The methods that take options cast them to
 * LoadingScreenArtEnumToBackgroundImageOptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    [Adapter(typeof(LoadingScreenArtType), typeof(Sprite), typeof(LoadingScreenArtEnumToBackgroundImageOptions))]
    public class LoadingScreenArtEnumToBackgroundImage : IAdapterPromiseWithDefault
    {
        /// <summary>
        /// Filled by the SetupBackgrounds callbacks: a value appears only after its sheet fetch
        /// completes, and values with no matching sprite never appear.
        /// </summary>
        private Dictionary<LoadingScreenArtType, Sprite> _backgroundImages = new Dictionary<LoadingScreenArtType, Sprite>();
        private Sprite _spriteToUse;

        public LoadingScreenArtEnumToBackgroundImage()
        {
            SetupBackgrounds();
        }

        public bool UseDefault
        {
            get
            {
                return true;
            }
        }

        public object GetDefault(object valueIn, AdapterOptions options)
        {
            return GetDefaultSprite(options);
        }

        public object Convert(object valueIn, AdapterOptions options)
        {
            var loadingArtTypeOptions = (LoadingScreenArtEnumToBackgroundImageOptions)options;

            // Falls back to the configured DefaultBackground, which is itself null when none is
            // set.
            return (this._spriteToUse != null) ? this._spriteToUse : loadingArtTypeOptions.DefaultBackground;
        }

        public Sprite SelectSprite(LoadingScreenArtType valueAsEnum, IEnumerable<Sprite> sprites)
        {
            // Matches names ending in "_loadingscreen-<value>_FINAL" with case ignored; for
            // example, a value X matches "a_loadingscreen-x_FINAL". Returns null when nothing
            // matches.
            return sprites.FirstOrDefault(
                    (sprite) => {
                        return sprite.name.EndsWith(string.Format("_loadingscreen-{0}_FINAL", valueAsEnum.ToString()), StringComparison.OrdinalIgnoreCase);
                    });
        }

        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var valueAsEnum = (LoadingScreenArtType)valueIn;
            var loadingArtTypeOptions = (LoadingScreenArtEnumToBackgroundImageOptions)options;

            // Default never has art of its own, so it always goes to the default.
            if (valueAsEnum == LoadingScreenArtType.Default)
            {
                // GetDefaultSprite returns _spriteToUse when it is already set, so a Default value
                // after an earlier lookup on this instance keeps the earlier sprite.
                this._spriteToUse = GetDefaultSprite(loadingArtTypeOptions);
                waitToConvertPromise.Resolve();
            }
            else
            {
                Sprite background;
                
                // A miss here can also mean that the fetch for this value has not completed yet.
                if(this._backgroundImages.TryGetValue(valueAsEnum, out background))
                {
                    this._spriteToUse = background;
                    waitToConvertPromise.Resolve();
                }
                else
                {
                    // With no art and no configured default, the promise is rejected instead of
                    // resolving with a placeholder.
                    if (loadingArtTypeOptions.DefaultBackground != null)
                    {
                        this._spriteToUse = GetDefaultSprite(loadingArtTypeOptions);
                        waitToConvertPromise.Resolve();
                    }
                    else
                    {
                        waitToConvertPromise.Reject(new Exception(string.Format("Could not find background image for LoadingScreenArtType enum: {0}", valueAsEnum)));
                    }
                }
            }

            return waitToConvertPromise;
        }

        private void SetupBackgrounds()
        {
            foreach (LoadingScreenArtType loadingScreenType in Enum.GetValues(typeof(LoadingScreenArtType)))
            {
                // Default is skipped because it never has art of its own; every other value starts
                // its own fetch of the whole sheet.
                if (loadingScreenType != LoadingScreenArtType.Default)
                {
                    AssetBundleProvider.UI()
                        .Then(
                        (assetBundle) =>
                        {
                            return assetBundle.FetchSpritesWithSpriteSheetName("UI_Backgrounds");
                        })
                    .Then(
                    (sprites) =>
                    {
                        return SelectSprite(loadingScreenType, sprites);
                    })
                    .Done(
                        (selectedSprite) =>
                        {
                            // Values with no matching sprite are left out, so WaitToConvert sends
                            // them to the default.
                            if (selectedSprite != null)
                            {
                                _backgroundImages.Add(loadingScreenType, selectedSprite);
                            }
                        });
                }
            }
        }

        private Sprite GetDefaultSprite(AdapterOptions options)
        {
            var loadingArtTypeOptions = (LoadingScreenArtEnumToBackgroundImageOptions)options;

            // A sprite already chosen comes first; next comes the configured default; if neither
            // exists, a new opaque black 1x1 sprite is built.
            if (this._spriteToUse == null)
            {
                if (loadingArtTypeOptions.DefaultBackground == null)
                {
                    var tex = new Texture2D(1, 1, TextureFormat.RGBA4444, false);
                    tex.SetPixel(0, 0, Color.black);
                    tex.Apply();
                    var mySprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    return mySprite;
                }

                return loadingArtTypeOptions.DefaultBackground;
            }

            return this._spriteToUse;
        }
    }
}
