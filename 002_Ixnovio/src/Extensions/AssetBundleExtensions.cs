using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Ixnovio.Extensions
{
    public static class AssetBundleExtensions
    {
        /// <summary>
        /// Resolves with a lazy cast sequence, so a wrong type throws when enumerated, not inside
        /// this try.
        /// </summary>
        public static IPromise<IEnumerable<T>> FetchAssetWithSubAssets<T>(this AssetBundle assetBundle,
            string assetName)
            where T : Object
        {
            var fetchAssetWithSubAssetsPromise = new Promise<IEnumerable<T>>();

            var request = assetBundle.LoadAssetWithSubAssetsAsync<T>(assetName);
            // Finally reports 1 even on failure, before Done resolves or rejects.
            request.WaitUntilDone()
                .Progress(requestProgress => { fetchAssetWithSubAssetsPromise.ReportProgress(requestProgress); })
                .Finally(() => { fetchAssetWithSubAssetsPromise.ReportProgress(1f); })
                .Done(() =>
                {
                    if (request.allAssets != null)
                    {
                        try
                        {
                            var spritesArray = request.allAssets.Select(subAsset => (T) subAsset);
                            if (spritesArray != null)
                            {
                                fetchAssetWithSubAssetsPromise.Resolve(spritesArray);
                            }
                            else
                            {
                                fetchAssetWithSubAssetsPromise.Reject(new Exception(
                                    $"Cannot cast AssetBundle({assetBundle.name}) subassets of asset: {assetName} to type {typeof(T).ToString()}"));
                            }
                        }
                        catch (Exception e)
                        {
                            fetchAssetWithSubAssetsPromise.Reject(new Exception(
                                $"Cannot cast AssetBundle({assetBundle.name}) subassets of asset: {assetName} to type {typeof(T).ToString()}. Reason: {e.Message}"));
                        }
                    }
                    else
                    {
                        fetchAssetWithSubAssetsPromise.Reject(new Exception(
                            $"Cannot find subassets in asset: {assetName} in AssetBundle({assetBundle.name})"));
                    }
                }, ex => { fetchAssetWithSubAssetsPromise.Reject(ex); });
            return fetchAssetWithSubAssetsPromise;
        }

        /// <summary>
        /// Loads sheets named name.001, name.002 up to the count of bundle names containing the
        /// lowercased name; names that don't follow this scheme fail to load.
        /// </summary>
        public static IPromise<IEnumerable<Sprite>> FetchSpritesWithSpriteSheetName(this AssetBundle assetBundle,
            string spriteSheetName)
        {
            var fetchSpritesWithSpriteSheetNamePromise = new Promise<IEnumerable<Sprite>>();
            // Bundle asset names are lowercase paths, hence the lowercase match.
            var spriteSheetNames = assetBundle.GetAllAssetNames().Where(name => name.Contains(spriteSheetName.ToLower())).ToArray();
            var spritesToReturn = new List<Sprite>();
            var loadedSpriteSheets = 0;

            // Polls until every sheet is counted; if a load fails the timer stops and this waits
            // forever, leaving the promise rejected.
            var loadPromiseTimer = new PromiseTimer().Run();

            // With no matching sheets the count is already met, so it resolves empty.
            loadPromiseTimer
                .WaitUntil(timeData => loadedSpriteSheets == spriteSheetNames.Length)
                .Then(() =>
                {
                    loadPromiseTimer.Stop();
                })
                .Done(() =>
                {
                    fetchSpritesWithSpriteSheetNamePromise.ReportProgress(1f);
                    fetchSpritesWithSpriteSheetNamePromise.Resolve(spritesToReturn);
                });
            
            for (var i = 1; i <= spriteSheetNames.Length; i++)
            {
                var spriteName = $"{spriteSheetName}.{i.ToString().PadLeft(3, '0')}";

                var spriteSheetRequest = assetBundle.LoadAssetWithSubAssetsAsync(spriteName);

                // Each sheet reports its own share, so progress jumps rather than adding up across
                // sheets.
                spriteSheetRequest.WaitUntilDone()
                    .Progress(spriteSheetRequestProgress =>
                    {
                        fetchSpritesWithSpriteSheetNamePromise.ReportProgress(
                            spriteSheetRequestProgress / spriteSheetNames.Length);
                    })
                    .Done(() =>
                        {
                            // Non-sprite subassets, such as the texture itself, are dropped.
                            var newSprites = spriteSheetRequest.allAssets.OfType<Sprite>();
                            spritesToReturn.AddRange(newSprites);
                            loadedSpriteSheets++;

                        }, ex =>
                        {
                            fetchSpritesWithSpriteSheetNamePromise.Reject(ex);
                            loadPromiseTimer.Stop();
                        });
            }

            return fetchSpritesWithSpriteSheetNamePromise;
        }

        /// <summary>
        /// A wrong type makes the cast throw, caught below and turned into a rejection.
        /// </summary>
        public static IPromise<T> FetchAsset<T>(this AssetBundle assetBundle, string assetName) where T : Object
        {
            var loadModelPromise = new Promise<T>();

            var request = assetBundle.LoadAssetAsync<T>(assetName);

            request.WaitUntilDone()
                .Progress(requestProgress => { loadModelPromise.ReportProgress(requestProgress); })
                .Finally(() => { loadModelPromise.ReportProgress(1f); })
                .Done(() =>
                {
                    if (request.asset != null)
                    {
                        try
                        {
                            var model = (T) request.asset;
                            if (model != null)
                            {
                                loadModelPromise.Resolve(model);
                            }
                            else
                            {
                                loadModelPromise.Reject(new Exception(
                                    $"Cannot cast AssetBundle({assetBundle.name}) asset: {assetName} to type {typeof(T).ToString()}"));
                            }
                        }
                        catch (Exception e)
                        {
                            loadModelPromise.Reject(new Exception(
                                $"Cannot cast AssetBundle({assetBundle.name}) asset: {assetName} to type {typeof(T).ToString()}. Reason: {e.Message}"));
                        }
                    }
                    else
                    {
                        loadModelPromise.Reject(new Exception(
                            $"Cannot find asset: {assetName} in AssetBundle({assetBundle.name})"));
                    }
                }, ex => { loadModelPromise.Reject(ex); });

            return loadModelPromise;
        }

        /// <summary>
        /// Same lazy cast as above: errors surface when the caller enumerates.
        /// </summary>
        public static IPromise<IEnumerable<T>> FetchAllAssets<T>(this AssetBundle assetBundle) where T : Object
        {
            var fetchAllAssetsPromise = new Promise<IEnumerable<T>>();

            var request = assetBundle.LoadAllAssetsAsync<T>();

            request.WaitUntilDone()
                .Progress(requestProgress => { fetchAllAssetsPromise.ReportProgress(requestProgress); })
                .Finally(() => { fetchAllAssetsPromise.ReportProgress(1f); })
                .Done(() =>
                {
                    if (request.allAssets != null)
                    {
                        try
                        {
                            var spritesArray = request.allAssets.Select(subAsset => (T) subAsset);
                            if (spritesArray != null)
                            {
                                fetchAllAssetsPromise.Resolve(spritesArray);
                            }
                            else
                            {
                                fetchAllAssetsPromise.Reject(new Exception(
                                    $"Cannot cast AssetBundle({assetBundle.name}) assets to type {typeof(T).ToString()}"));
                            }
                        }
                        catch (Exception e)
                        {
                            fetchAllAssetsPromise.Reject(new Exception(
                                $"Cannot cast AssetBundle({assetBundle.name}) assets to type {typeof(T).ToString()}. Reason: {e.Message}"));
                        }
                    }
                    else
                    {
                        fetchAllAssetsPromise.Reject(new Exception(
                            $"Cannot find any assets of type: {typeof(T).ToString()} in AssetBundle({assetBundle.name})"));
                    }
                }, ex => { fetchAllAssetsPromise.Reject(ex); });

            return fetchAllAssetsPromise;
        }
    }
}
