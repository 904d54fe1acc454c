/*
 * Resolves which API base route the app should use and hands out the injected response handler.
 * GetBaseApiUri tries these sources in order: a route it has cached, then an existing nested
 * bridge, then a route built from Configuration.CurBaseAPIUrl, and only then a new bridge that
 * downloads a per-version JSON manifest. The nested bridge caches its route, retries failed
 * downloads, and makes concurrent callers wait for the one request in flight instead of sending
 * another. A download that finally fails becomes a fallback route that requires an upgrade.
 */
using BestHTTP;
using Newtonsoft.Json;
using RSG;
using System;
using Ixnovio.Api.Exceptions;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;
using Ixnovio.Common;

namespace Ixnovio.Api
{
    public class RequestInfoServiceBridge : IRequestInfoService
    {
        #region Members

        private readonly IResponseHandler _responseHandler;
        private ApiRoute _baseApiRoute;
        private BaseApiUriBridge _uriBridge;

        #endregion

        [Inject]
        public RequestInfoServiceBridge(IResponseHandler responseHandler)
        {
            _responseHandler = responseHandler;
        }

        #region Public Methods

        /// <summary>
        /// Gets the URI of the API
        /// </summary>
        /// <returns></returns>
        public IPromise<ApiRoute> GetBaseApiUri()
        {
            // Only the configuration branch below fills this cache; routes fetched through the
            // bridge are cached inside the bridge instead.
            if(_baseApiRoute != null)
            {
                return Promise<ApiRoute>.Resolved(_baseApiRoute);
            }

            // Once a bridge exists it is used on every later call, ahead of any configured URL, so
            // the manifest route keeps being served.
            if(_uriBridge != null)
            {
                return _uriBridge.Retreive()
                                 .Catch((Exception ex) => {
                                     // A failed manifest fetch still resolves, with
                                     // UpgradeRequired set, so callers get an upgrade prompt
                                     // rather than a rejected promise.
                                     return new ApiRoute
                                     {
                                         Route = "https://api.example",
                                         UpgradeRequired = true,
                                         AdjustProduction = false,
                                         AppleAppStoreUri = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID",
                                         GooglePlayStoreUri = $"market://details?id={Application.identifier}"
                                     };
                                 });
            }

            // A configured URL skips the manifest entirely and never asks for an upgrade.
            if(!string.IsNullOrEmpty(Configuration.CurBaseAPIUrl))
            {
                _baseApiRoute = new ApiRoute
                {
                    Route = Configuration.CurBaseAPIUrl,
                    UpgradeRequired = false,
                    AdjustProduction = false,
                    AppleAppStoreUri = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID",
                    GooglePlayStoreUri = $"market://details?id={Application.identifier}"
                };

                return Promise<ApiRoute>.Resolved(_baseApiRoute);
            }

            // The bridge is created on first need and kept, so its stored route and retry count
            // persist across calls.
            if(_uriBridge == null)
            {
                _uriBridge = new BaseApiUriBridge();
            }

            // This is the same fallback as above, for the call that first creates the bridge.
            return _uriBridge.Retreive()
                             .Catch((Exception ex) => {
                                 return new ApiRoute
                                 {
                                     Route = "https://api.example",
                                     UpgradeRequired = true,
                                     AdjustProduction = false,
                                     AppleAppStoreUri = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID",
                                     GooglePlayStoreUri = $"market://details?id={Application.identifier}"
                                 };
                             });
        }

        /// <summary>
        /// Returns the handler injected in the constructor; this class never calls it itself.
        /// </summary>
        public IResponseHandler GetResponseHandler()
        {
            return _responseHandler;
        }
        #endregion

        #region Nested Class

        /// <summary>
        /// Keeps at most one manifest request in flight, guarded by _isSendingRequest, and stores
        /// the first successfully parsed route for every later call.
        /// </summary>
        private class BaseApiUriBridge
        {
            #region Members

            /// <summary>
            /// This caps re-sends of a failing request. The count lives on the instance and is
            /// never reset, so five retries are allowed over the bridge's lifetime, not five per
            /// call.
            /// </summary>
            private const uint _maxRetryAmount = 5;
            private uint _retryCount = 0;
            private bool _isSendingRequest = false;
            private ApiRoute _baseApiRoute;

            #endregion

            #region Public Methods

            /// <summary>
            /// Retreives the Base API URI for the current app.
            /// </summary>
            /// <returns></returns>
            public IPromise<ApiRoute> Retreive()
            {
                var retreivePromise = new Promise<ApiRoute>();
                // There are three cases: with nothing stored and no request running, a request
                // starts; with a request in flight, this call waits for it; otherwise the stored
                // route resolves at once.
                if(_baseApiRoute == null && !_isSendingRequest)
                {
                    _isSendingRequest = true;

                    // The app version plus ".json" is resolved against the manifest base URL by
                    // standard relative-URI rules. For version 1.4.2 and a base ending in a slash
                    // this gives ".../1.4.2.json"; a base without a trailing slash has its last
                    // path segment replaced.
                    var manifestUri = new Uri(new Uri(Configuration.CurApiManifestUrl), $"{Application.version}.json");

                    new HTTPRequest(manifestUri, HTTPMethods.Get, (oldRequest, response) => {
                        // Success needs a response, the Finished state and a success status.
                        // Anything else counts as a failure and goes to the retry branch.
                        if(response != null && oldRequest.State == HTTPRequestStates.Finished
                           && response.IsSuccess)
                        {
                            try
                            {
                                // A body that fails to parse rejects the promise without a retry.
                                // So does the JSON literal null, which yields a null object and
                                // then throws when its property is read.
                                var apiRoute = JsonConvert.DeserializeObject<ApiRoute>(response.DataAsText);

                                // Missing store links are filled with defaults, so a route taken
                                // from the manifest carries both links.
                                if(string.IsNullOrEmpty(apiRoute.GooglePlayStoreUri))
                                {
                                    apiRoute.GooglePlayStoreUri = $"market://details?id={Application.identifier}";
                                }

                                if(string.IsNullOrEmpty(apiRoute.AppleAppStoreUri))
                                {
                                    apiRoute.AppleAppStoreUri = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";
                                }

                                _baseApiRoute = apiRoute;

                                retreivePromise.Resolve(apiRoute);
                            }
                            catch(Exception ex)
                            {
                                retreivePromise.Reject(ex);
                            }

                            // The flag is cleared only after resolve or reject, so waiting callers
                            // wake once the outcome is settled.
                            _isSendingRequest = false;
                        }
                        else
                        {
                            // The same request object is sent again, and this callback runs again
                            // for its result. The promise stays pending until a success or until
                            // the cap is reached.
                            if(_retryCount < _maxRetryAmount)
                            {
                                _retryCount++;
                                oldRequest.Send();
                            }
                            else
                            {
                                // The handler is first built from the state alone, giving a
                                // message with no code, and is rebuilt with the status code when a
                                // response exists.
                                var handler = new HTTPRequestErrorHandler(oldRequest.State);

                                if(response != null)
                                {
                                    handler = new HTTPRequestErrorHandler(oldRequest.State, response?.StatusCode);
                                }

                                // With no response, the exception carries status 0.
                                retreivePromise.Reject(new HTTPErrorException(response != null ? response.StatusCode : 0,
                                                                              handler.Message));
                                _isSendingRequest = false;
                            }
                        }
                    }).Send();
                }
                else
                {
                    // A request is already in flight, so this caller polls until the flag clears
                    // and then calls Retreive again. That call returns the stored route or, after
                    // a failure, starts a fresh request, which gets only one attempt once the
                    // retries are used up.
                    if(_isSendingRequest)
                    {
                        var promiseTimer = new PromiseTimer().Run();

                        promiseTimer.WaitUntil(timeData => {
                                            return !_isSendingRequest;
                                        })
                                        .Then(() => {
                                            // The timer is stopped once the wait ends, so it does
                                            // not keep polling.
                                            promiseTimer.Stop();
                                            return;
                                        })
                                        .Then(() => Retreive())
                                        .Done(apiRoute => {
                                            retreivePromise.Resolve(apiRoute);
                                        }, (ex) => {
                                            retreivePromise.Reject(ex);
                                        });

                    }
                    else
                    {
                        // Reached only when a route is stored and no request is running.
                        retreivePromise.Resolve(_baseApiRoute);
                    }
                }
                
                return retreivePromise;
            }

            #endregion
        }

        #endregion
    }
}
