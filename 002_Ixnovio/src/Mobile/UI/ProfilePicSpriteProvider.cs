/*
 * Collects the avatar sprites from a sprite sheet in the UI asset bundle into a dictionary keyed
 * by the number in each sprite's name, and hands them out through promises. Initialize resets the
 * state and starts the load. The load waits on the asynchronous asset request with a PromiseTimer,
 * fills the dictionary in one pass, and then sets _isDone. A caller that arrives earlier waits on
 * its own timer until _isDone is true and then repeats the request.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.UI
{
    public class ProfilePicSpriteProvider : IProfilePicSpriteProvider, IInitializable
    {
        /// <summary>
        /// Replaced in Initialize, so an id collection handed out earlier still reflects the old
        /// dictionary.
        /// </summary>
        private Dictionary<int, Sprite> _profilePicSprites = new Dictionary<int, Sprite>();
        private bool _isDone = false;

        public void Initialize()
        {
            _isDone = false;
            _profilePicSprites = new Dictionary<int, Sprite>();
            SetupProfilePicSprites();
        }

        /// <summary>
        /// Resolves with the dictionary's live Keys collection rather than a copy.
        /// </summary>
        public IPromise<IEnumerable<int>> GetProfilePicIds()
        {
            var getProfilePicIdsPromise = new Promise<IEnumerable<int>>();
            if (_isDone)
            {
                getProfilePicIdsPromise.Resolve(_profilePicSprites.Keys);
            }
            else
            {
                var getProfilePicIdsPromiseTimer = new PromiseTimer().Run();
                getProfilePicIdsPromiseTimer.WaitUntil((timeData) =>
                {
                    return _isDone;
                })
                .Then(() => getProfilePicIdsPromiseTimer.Stop())
                .Then(() => GetProfilePicIds())
                .Done((profilePicIds) => {
                    getProfilePicIdsPromise.Resolve(profilePicIds);
                }, (ex) => {
                    getProfilePicIdsPromise.Reject(ex);
                });
            }

            return getProfilePicIdsPromise;
        }

        public IPromise<Sprite> GetProfilePicSprite(int profilePicId)
        {
            var getProfilePicSpritePromise = new Promise<Sprite>();

            // A known id resolves at once. An unknown id rejects only after loading has finished;
            // before that, the call waits and tries again.
            if(_profilePicSprites.ContainsKey(profilePicId))
            {
                getProfilePicSpritePromise.Resolve(_profilePicSprites[profilePicId]);
            }
            else if (_isDone)
            {
                getProfilePicSpritePromise.Reject(new Exception("ProfilePicId does not exsist!"));
            }
            else
            {
                var getProfilePicSpritePromiseTimer = new PromiseTimer();
                PromiseTimerRunner.Run(getProfilePicSpritePromiseTimer);
                getProfilePicSpritePromiseTimer.WaitUntil((timeData) => {
                    return _isDone;
                })
                .Then(() => {
                    PromiseTimerRunner.Stop(getProfilePicSpritePromiseTimer);
                    return GetProfilePicSprite(profilePicId);
                })
                .Done((sprite) =>
                {
                    getProfilePicSpritePromise.Resolve(sprite);
                }, (ex) =>
                {
                    getProfilePicSpritePromise.Reject(ex);
                });
            }

            return getProfilePicSpritePromise;
        }

        private void SetupProfilePicSprites()
        {
            AssetBundleProvider.UI().Done((assetBundle) =>
            {
                var assetBundleTimer = new PromiseTimer();
                PromiseTimerRunner.Run(assetBundleTimer);
                var spriteSheetRequest = assetBundle.LoadAssetWithSubAssetsAsync("Illustrations_Portraits.001");
                // Waits until the request's isDone flag is true before reading allAssets.
                assetBundleTimer.WaitUntil((timeData) => spriteSheetRequest.isDone)
                .Then(() => assetBundleTimer.Stop())
                .Done(() =>
                {
                    var sprites = spriteSheetRequest.allAssets;
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        // Every asset whose name contains "avatar" is taken, not only sprites; the
                        // as cast gives null for any other type, and that null is stored under its
                        // id.
                        if (sprites[i].name.Contains("avatar"))
                        {
                            try
                            {
                                int spriteProfileId;
                                // The digits right after the first "avatar" give the id, so
                                // "avatar12" yields 12. With no digits, TryParse fails and the id
                                // is 0.
                                int.TryParse(Regex.Matches(sprites[i].name, @"avatar(\d*)")[0].Groups[1].ToString(), out spriteProfileId);
                                var profilePicSprite = sprites[i] as Sprite;

                                // The first sprite for an id wins, and later duplicates are
                                // ignored.
                                if (!_profilePicSprites.ContainsKey(spriteProfileId))
                                {
                                    _profilePicSprites.Add(spriteProfileId, profilePicSprite);
                                }
                            }
                            catch (Exception) { }
                        }
                    }

                    // Set only after the loop, so waiting callers resume only once every sprite
                    // has been stored.
                    _isDone = true;

                }, (ex) =>
                {
                    // On failure the whole load starts again, bundle fetch included, with no delay
                    // or limit on attempts; _isDone stays false until one attempt succeeds.
                    SetupProfilePicSprites();
                }
                );
            });
        }
    }
}
