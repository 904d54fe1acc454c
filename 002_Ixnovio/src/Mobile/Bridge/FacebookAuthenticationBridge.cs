/*
 * Exchanges a Facebook access token for the game's JWT through the API client and returns it in a
 * promise, logging an analytics event on success.
 */
using System;
using Ixnovio.Api;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Zenject;

namespace Ixnovio.Mobile.Bridge
{
    public class FacebookAuthenticationBridge : IAuthenticationBridge
    {
        private IApiClient _apiClient;

        /// <summary>
        /// Zenject factory so that callers can create instances with the API client injected.
        /// </summary>
        public class Factory : Factory<FacebookAuthenticationBridge>
        {
        }

        [Inject]
        public FacebookAuthenticationBridge(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public IPromise<string> LoginWithFacebook(string facebookAccessToken)
        {
            GenerateJwtFromFbProtoRequest fbLoginRequest = new GenerateJwtFromFbProtoRequest()
            {
                FbToken = facebookAccessToken
            };

            Promise<string> loginWithFacebookPromise = new Promise<string>();

            // Finally runs before Done on either outcome, so progress reaches 1.0 before the
            // promise resolves with the JWT or rejects with the request error. The analytics event
            // is logged only on success.
            _apiClient.Player.Login.Facebook.Post(fbLoginRequest)
                .Progress(loginProgress => loginWithFacebookPromise.ReportProgress(loginProgress))
                .Finally(() => loginWithFacebookPromise.ReportProgress(1.0f))
                .Done(response =>
                {
                    Log.Event("ADJUST_EVENT_TOKEN_FACEBOOK_LOGIN", "Adjust");
                    loginWithFacebookPromise.Resolve(response.Jwt);
                }, exception => loginWithFacebookPromise.Reject(exception));

            return loginWithFacebookPromise;
        }
    }
}
