/*
 * Downloads manifest.json from the asset base URL once, parses it and caches it, then resolves
 * later calls from the cache. A call made while a download is running waits until the in-flight
 * flag clears, then calls Retreive again. That second call returns the cached manifest, or starts
 * a new download if the first one failed.
 */
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.AssetBundles.Poco;
using RSG;
using System;
using Newtonsoft.Json;
using BestHTTP;

using Ixnovio.Api;
using Ixnovio.Api.Exceptions;

namespace Ixnovio.Mobile.AssetBundles
{
	/// <summary>
	/// Asset bundle manifest provider
	/// </summary>
	public class AssetBundleManifestProviderBridge : IAssetBundleManifestProvider
	{
		/// <summary>
		/// Resends allowed after the first attempt, so a request is tried up to six times.
		/// _retryCount is shared by every call on this instance.
		/// </summary>
		private const uint _maxRetryAmount = 5;
		private uint _retryCount = 0;
		private bool _isGettingAssetBundleManifest = false;
		private AssetBundleManifest _assetBundleManifest = null;

		/// <summary>
		/// Retreives the asset bundle manifest from the asset server
		/// </summary>
		public IPromise<AssetBundleManifest> Retreive()
		{
			RSG.Promise<AssetBundleManifest> retreiveManifestPromise = new RSG.Promise<AssetBundleManifest>();

			// The in-flight flag makes a concurrent caller wait rather than send a second request.
			if (_assetBundleManifest == null && _isGettingAssetBundleManifest == false)
			{
				_isGettingAssetBundleManifest = true;

				// Standard Uri resolution replaces the last path segment of the base unless the
				// base ends with a slash.
				var request = new HTTPRequest(new Uri(new Uri(Configuration.CurBaseAssetUrl), "manifest.json"), HTTPMethods.Get, (oldRequest, response) =>
					{
						if (response != null && oldRequest.State == HTTPRequestStates.Finished && response.IsSuccess)
						{
							try
							{
								var assetBundleManifest = JsonConvert.DeserializeObject<Ixnovio.Mobile.AssetBundles.Poco.AssetBundleManifest>(response.DataAsText);
								_assetBundleManifest = assetBundleManifest;
								retreiveManifestPromise.Resolve(assetBundleManifest);
							}
							catch (Exception ex)
							{
								// A parse failure rejects at once without retrying, and leaves the
								// cache empty.
								retreiveManifestPromise.Reject(ex);
							}

							// Clearing the flag after success or parse failure releases waiting
							// callers.
							_isGettingAssetBundleManifest = false;
						}
						else
						{
							//Retry 5 times
							if (_retryCount < _maxRetryAmount)
							{
								_retryCount++;
								// The same request object is resent, and this callback runs again
								// for it.
								oldRequest.Send();
							}
							else
							{
								//Ultimate Fail
								HTTPRequestErrorHandler errorHandler = new HTTPRequestErrorHandler(oldRequest.State, 200);

								if (response != null)
								{
									errorHandler = new HTTPRequestErrorHandler(oldRequest.State, response?.StatusCode);
								}

								// With no response, the status code passed on is 0.
								retreiveManifestPromise.Reject(new HTTPErrorException(response != null ? response.StatusCode : 0, errorHandler.Message));
								_isGettingAssetBundleManifest = false;
							}
						}
					});

				request.Send();
			}
			else if (_assetBundleManifest == null && _isGettingAssetBundleManifest == true)
			{
				// Polls until the running download finishes, then repeats the whole lookup.
				IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
				waitForInstallTimer.WaitUntil(timeData => _isGettingAssetBundleManifest == false).Then(() => waitForInstallTimer.Stop()).
					Then(() => Retreive()).
						Done(assetBundleManifest => retreiveManifestPromise.Resolve(assetBundleManifest), ex => retreiveManifestPromise.Reject(ex));
			}
			else
			{
				retreiveManifestPromise.Resolve(_assetBundleManifest);
			}

			return retreiveManifestPromise;
		}
	}
}
