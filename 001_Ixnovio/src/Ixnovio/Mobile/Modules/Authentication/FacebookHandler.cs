using System;
using System.Collections.Generic;
using Facebook.Unity;
using RSG;

namespace Ixnovio.Mobile.Modules.Authentication
{
    /// <summary>
    /// The Facebook SDK behind promises: initialization before the login choices are shown, then
    /// the sign-in that yields the access token the game server exchanges for its JWT.
    /// </summary>
    public static class FacebookHandler
    {
        private static readonly List<string> ReadPermissions = new List<string> { "public_profile" };

        public static IPromise Initialize()
        {
            var promise = new Promise();
            if (FB.IsInitialized)
            {
                promise.Resolve();
                return promise;
            }

            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    promise.Resolve();
                }
                else
                {
                    promise.Reject(new Exception("Facebook failed to initialize."));
                }
            });
            return promise;
        }

        /// <summary>
        /// Resolves with the Facebook access token. A sign-in the user refuses rejects with an
        /// OperationCanceledException, any other failure with the SDK's error.
        /// </summary>
        public static IPromise<string> Login()
        {
            var promise = new Promise<string>();
            FB.LogInWithReadPermissions(ReadPermissions, result =>
            {
                if (result == null)
                {
                    promise.Reject(new Exception("Facebook login returned no result."));
                }
                else if (result.Cancelled)
                {
                    promise.Reject(new OperationCanceledException("Facebook login was cancelled."));
                }
                else if (!string.IsNullOrEmpty(result.Error) || result.AccessToken == null)
                {
                    promise.Reject(new Exception(string.IsNullOrEmpty(result.Error) ? "Facebook login returned no access token." : result.Error));
                }
                else
                {
                    promise.Resolve(result.AccessToken.TokenString);
                }
            });
            return promise;
        }

        public static void Logout()
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
            }
        }
    }
}
