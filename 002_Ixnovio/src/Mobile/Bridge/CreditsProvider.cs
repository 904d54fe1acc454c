/*
 * Downloads the credits list as JSON from a location next to the current API manifest and hands it
 * back through a promise. The promise rejects when the manifest URL is missing, the request fails
 * or the data can't be parsed.
 */
using System;
using BestHTTP;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using RSG;
using Ixnovio.Common;
using System.Collections.Generic;
using Newtonsoft.Json;
using Ixnovio.Api.Exceptions;

namespace Ixnovio.Mobile.Bridge
{
    public class CreditsProvider : ICreditsProvider
    {
        public IPromise<IEnumerable<Credit>> GetAllCredits()
        {
            Promise<IEnumerable<Credit>> promise = new Promise<IEnumerable<Credit>>();

            if (Configuration.CurApiManifestUrl != null)
            {
                // credits.json is resolved relative to the manifest URL, so it replaces the
                // manifest's last path segment unless that URL ends with a slash.
                HTTPRequest request = new HTTPRequest(new Uri(new Uri(Configuration.CurApiManifestUrl), "credits.json"), HTTPMethods.Get,
                    (oldRequest, response) =>
                    {
                        // Success needs both a response and the Finished state; any other request
                        // state, or a null response, goes to the error branch.
                        if (response != null && oldRequest.State == HTTPRequestStates.Finished)
                        {
                            try
                            {
                                List<Credit> credits = JsonConvert.DeserializeObject<List<Credit>>(response.DataAsText);
                                promise.Resolve(credits);
                            }
                            catch (Exception ex)
                            {
                                promise.Reject(ex);
                            }
                        }
                        else
                        {
                            HTTPRequestErrorHandler requestErrorHandler =
                                new HTTPRequestErrorHandler(oldRequest.State, response?.StatusCode);

                            // Without a response the status code is reported as 0, and the message
                            // comes from the handler built from the request state.
                            promise.Reject(new HTTPErrorException(response?.StatusCode ?? 0, requestErrorHandler.Message));
                        }
                    });

                request.Timeout = TimeSpan.FromSeconds(10);
                request.Send();
            }
            else
            {
                promise.Reject(new Exception("CurApiManifestUrl is null"));
            }

            return promise;
        }
    }
}
