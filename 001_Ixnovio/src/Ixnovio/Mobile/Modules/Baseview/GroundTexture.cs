/*
 * Textures the ground renderer with the Ground sprite from the UI bundle's illustrations sheet.
 * Awake fetches the UI bundle and hands it to GetNeededSprite. That method loads the sheet's
 * sub-assets asynchronously and polls with a promise timer until the request finishes. It then
 * resolves with the sprite named Ground, or rejects when the sheet or the sprite is missing.
 * SetTexture puts the whole sheet on the shared material and crops it to the sprite's rectangle.
 */
using System;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class GroundTexture : MonoBehaviour
    {
        private Renderer _renderer;

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();

            AssetBundleProvider.UI().Then(assetBundle => GetNeededSprite(assetBundle)).Done(sprite =>
            {
                SetTexture(sprite);
            });
        }

        /// <summary>
        /// Shows only the sprite's region of the sheet by setting the material's texture scale and
        /// offset.
        /// </summary>
        private void SetTexture(Sprite sprite)
        {
            Texture2D texture2D = sprite.texture;
            
            try
            {
                Rect rect = sprite.textureRect;
                // Scale and offset are UV fractions. Example: a 256×128 rect at (512, 0) in a
                // 1024×1024 sheet gives scale (0.25, 0.125) and offset (0.5, 0).
                _renderer.sharedMaterial.mainTextureScale = new Vector2(rect.width / texture2D.width, rect.height / texture2D.height);
                _renderer.sharedMaterial.mainTextureOffset = new Vector2(rect.x / texture2D.width, rect.y / texture2D.height);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            // sharedMaterial is the material asset itself, so every renderer using it gets this
            // texture as well.
            _renderer.sharedMaterial.mainTexture = texture2D;
        }

        private IPromise<Sprite> GetNeededSprite(AssetBundle assetBundle)
        {
            PromiseTimer getNeededSpritePromiseTimer = new PromiseTimer();
            Promise<Sprite> getNeededSpritePromise = new Promise<Sprite>();

            AssetBundleRequest spriteRequest = null;
            spriteRequest = assetBundle.LoadAssetWithSubAssetsAsync<Sprite>("UI_Illustrations");

            // The runner drives the timer so that isDone is checked on each tick; the timer is
            // stopped as soon as the request completes.
            PromiseTimerRunner.Run(getNeededSpritePromiseTimer);
            getNeededSpritePromiseTimer.WaitUntil(timeData => spriteRequest.isDone).Done(() =>
            {
                PromiseTimerRunner.Stop(getNeededSpritePromiseTimer);

                // asset is the request's first loaded asset; null means the sheet produced
                // nothing.
                if (spriteRequest.asset != null)
                {
                    foreach (UnityEngine.Object o in spriteRequest.allAssets)
                    {
                        if (o.name == "Ground")
                        {
                            // The as-cast gives null if the sub-asset named Ground is not a
                            // Sprite.
                            getNeededSpritePromise.Resolve(o as Sprite);
                        }
                    }
                    
                    // Rejects only when no sub-asset named Ground was found in the loop above.
                    if (getNeededSpritePromise.CurState != PromiseState.Resolved)
                    {
                        getNeededSpritePromise.Reject(new Exception(string.Format("Could not find sprite with name {0}!", "Ground")));
                    }
                }
                else
                {
                    getNeededSpritePromise.Reject(new Exception(string.Format("Asset with name {0} not found!", "UI_Illustrations")));
                }
            });

            return getNeededSpritePromise;
        }

        private string GetSpriteSheetNameIfNeeded(string spriteName)
        {
            if (spriteName.IndexOf(".") != -1)
            {
                // Keeps the text up to the first dot plus the three characters after it, so
                // UI_Foregrounds.001_target-crosshairs_FINAL becomes UI_Foregrounds.001. At least
                // three characters must follow the dot; a name without a dot is returned
                // unchanged.
                return spriteName.Substring(0, spriteName.IndexOf(".") + 4);
            }
            
            return spriteName;
        }
    }
}
