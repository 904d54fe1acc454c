using System;
using System.Collections.Generic;
using BestHTTP;
using Ixnovio.Api;
using Ixnovio.Api.Exceptions;
using Ixnovio.Extensions;
using Ixnovio.Mobile.AssetBundles;
using RSG;
using UnityEngine;

namespace Ixnovio.Common
{
    /// <summary>
    /// Downloads each asset bundle once, from CurBaseAssetUrl + "{platform}/{bundle version}/{name}",
    /// the version being the one the bundle manifest maps this client version to. The bundles are
    /// static, so every scene shares them; the static methods are the form most callers use. The
    /// instance Zenject makes hands its manifest provider to them; until then they fetch the
    /// manifest themselves. A failed download is forgotten, so a later call tries again.
    /// </summary>
    public class AssetBundleProvider : IAssetBundleProvider, Zenject.IInitializable
    {
        private const string UIBundleName = "ui";
        private const string MappingBundleName = "mapping";
        private const string ModelsBundleName = "models";
        private const string SoundsBundleName = "sounds";
        private const string TextBundleName = "text";
        private const string TutorialBundleName = "tutorial";

        /// <summary>
        /// Resends after the first attempt before the download fails.
        /// </summary>
        private const uint MaxRetryAmount = 3;

        private static readonly Dictionary<string, Promise<AssetBundle>> _bundlePromises = new Dictionary<string, Promise<AssetBundle>>();
        private static IAssetBundleManifestProvider _manifestProvider;

        private readonly IAssetBundleManifestProvider _injectedManifestProvider;

        [Zenject.Inject]
        public AssetBundleProvider(IAssetBundleManifestProvider assetBundleManifestProvider)
        {
            _injectedManifestProvider = assetBundleManifestProvider;
        }

        public void Initialize()
        {
            _manifestProvider = _injectedManifestProvider;
        }

        public static IPromise<AssetBundle> UI()
        {
            return Fetch(UIBundleName);
        }

        public static IPromise<AssetBundle> Mapping()
        {
            return Fetch(MappingBundleName);
        }

        public static IPromise<AssetBundle> Models()
        {
            return Fetch(ModelsBundleName);
        }

        public static IPromise<AssetBundle> Sounds()
        {
            return Fetch(SoundsBundleName);
        }

        public static IPromise<AssetBundle> Text()
        {
            return Fetch(TextBundleName);
        }

        public static IPromise<AssetBundle> Tutorial()
        {
            return Fetch(TutorialBundleName);
        }

        /// <summary>
        /// On a device the materials come with the shaders of its own platform, so there is nothing
        /// to re-assign; only an editor running device bundles must re-find each shader by name.
        /// Callers pass the request once it is done.
        /// </summary>
        public static void FixMaterials(AssetBundleRequest materialsRequest)
        {
            if (materialsRequest == null || !materialsRequest.isDone)
            {
                Log.Exception("FixMaterials was given a request that has not finished", "AssetBundleProvider.FixMaterials");
            }
        }

        IPromise<AssetBundle> IAssetBundleProvider.UI() => UI();
        IPromise<AssetBundle> IAssetBundleProvider.Mapping() => Mapping();
        IPromise<AssetBundle> IAssetBundleProvider.Models() => Models();
        IPromise<AssetBundle> IAssetBundleProvider.Sounds() => Sounds();
        IPromise<AssetBundle> IAssetBundleProvider.Text() => Text();
        void IAssetBundleProvider.FixMaterials(AssetBundleRequest materialsRequest) => FixMaterials(materialsRequest);

        private static AssetBundlePlatform Platform
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return AssetBundlePlatform.Android;
                    case RuntimePlatform.IPhonePlayer:
                        return AssetBundlePlatform.iOS;
                    default:
                        return AssetBundlePlatform.Windows;
                }
            }
        }

        private static IAssetBundleManifestProvider ManifestProvider
        {
            get { return _manifestProvider ?? (_manifestProvider = new AssetBundleManifestProviderBridge()); }
        }

        private static IPromise<AssetBundle> Fetch(string bundleName)
        {
            if (_bundlePromises.TryGetValue(bundleName, out var cachedPromise))
            {
                return cachedPromise;
            }

            var promise = new Promise<AssetBundle>();
            _bundlePromises.Add(bundleName, promise);

            ManifestProvider.Retreive()
                .Then(manifest =>
                {
                    var manifestEntry = manifest.AssetBundleManifests == null ? null : manifest.GetManifestEntryForAssetBundle(bundleName);
                    if (manifestEntry == null)
                    {
                        throw new Exception($"The asset bundle manifest has no bundle named {bundleName}");
                    }

                    return manifestEntry.GetVersionMapForGameVersion(ClientVersion()).AssetBundleVersion;
                })
                .Done(bundleVersion => Download(bundleName, bundleVersion, promise), ex => Fail(bundleName, promise, ex));

            return promise;
        }

        private static void Download(string bundleName, string bundleVersion, Promise<AssetBundle> promise)
        {
            var uri = new Uri(new Uri(Configuration.CurBaseAssetUrl), $"{Platform}/{bundleVersion}/{bundleName}");
            uint retryCount = 0;

            var request = new HTTPRequest(uri, HTTPMethods.Get, (finishedRequest, response) =>
            {
                if (response != null && finishedRequest.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    AssetBundle assetBundle;
                    try
                    {
                        assetBundle = AssetBundle.LoadFromMemory(response.Data);
                    }
                    catch (Exception ex)
                    {
                        Fail(bundleName, promise, ex);
                        return;
                    }

                    if (assetBundle == null)
                    {
                        Fail(bundleName, promise, new Exception($"The asset bundle {bundleName} could not be loaded from {uri}"));
                        return;
                    }

                    promise.ReportProgress(1f);
                    promise.Resolve(assetBundle);
                }
                else if (retryCount < MaxRetryAmount)
                {
                    retryCount++;
                    finishedRequest.Send();
                }
                else
                {
                    var statusCode = response != null ? response.StatusCode : 0;
                    var errorHandler = new HTTPRequestErrorHandler(finishedRequest.State, statusCode);
                    Fail(bundleName, promise, new HTTPErrorException(statusCode, $"Asset bundle {bundleName}: {errorHandler.Message}"));
                }
            });

            request.OnProgress = (progressRequest, downloaded, downloadLength) =>
            {
                // The last step is reported once the bundle is loaded.
                if (downloadLength > 0 && promise.CurState == PromiseState.Pending)
                {
                    promise.ReportProgress(Math.Min(0.99f, (float)downloaded / downloadLength));
                }
            };

            request.Send();
        }

        private static void Fail(string bundleName, Promise<AssetBundle> promise, Exception ex)
        {
            _bundlePromises.Remove(bundleName);
            promise.Reject(ex);
        }

        /// <summary>
        /// Application.version with three parts, as the manifest's version maps compare it; an
        /// unreadable version counts as 0.0.0.
        /// </summary>
        private static Version ClientVersion()
        {
            if (!Version.TryParse(Application.version, out var version))
            {
                return new Version(0, 0, 0);
            }

            return new Version(version.Major, version.Minor, Math.Max(0, version.Build));
        }
    }
}
