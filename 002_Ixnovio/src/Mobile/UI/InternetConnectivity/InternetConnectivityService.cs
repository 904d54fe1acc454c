/*
 * Resolves a promise with whether the internet is reachable: false at once when the device reports
 * no network, otherwise the outcome of a HEAD request to a ping address derived from the API
 * manifest URL.
 */
using BestHTTP;
using RSG;
using System;
using Ixnovio.Common;
using UnityEngine;

namespace Ixnovio.Mobile.UI.InternetConnectivity 
{
    public class InternetConnectivityService : IInternetConnectivityService
    {
        public IPromise<Boolean> CheckConnection()
        {
            var promise = new Promise<bool>();
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                promise.Resolve(false);
            } else {
            
                // The relative "ping" replaces the manifest URL's last path segment unless that
                // URL ends with a slash, so a path ending /a/manifest becomes /a/ping.
                var request = new HTTPRequest(new Uri(new Uri(Configuration.CurApiManifestUrl), "ping"), HTTPMethods.Head) {
                    DisableCache = true,
                    Timeout = new TimeSpan(0, 0, 10)
                };
            
                request.Callback = (oldRequest, response) => {
                    if (response != null) {
                        // Any finished request counts as connected, whatever its status code; a
                        // null response or any other state resolves false.
                        if (oldRequest.State == HTTPRequestStates.Finished) {
                            promise.Resolve(true);
                            return;
                        }
                    }
                    promise.Resolve(false);          
                };
                request.Send();
            }
            return promise;
        }
    }
}
