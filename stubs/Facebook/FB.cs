// Stand-in for the Facebook SDK for Unity (Facebook.Unity), sign-in only. Nothing is contacted:
// logging in hands back an access token made from FacebookHost.UserId, or a cancelled result when
// FacebookHost.CancelLogin is set. Callbacks run at once.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    /// <summary>
    /// Host side (ours, not the SDK's): what the start or a test decides about the next sign-in.
    /// </summary>
    public static class FacebookHost
    {
        // The user signed in as; the token handed back is "fb-token-" + UserId.
        public static string UserId = "1000000000000001";

        // When set, the user refuses: the login result is cancelled and nobody is logged in.
        public static bool CancelLogin;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LoginResult result;
            if (FacebookHost.CancelLogin)
            {
                result = new LoginResult(null, true, null);
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken("fb-token-" + FacebookHost.UserId, FacebookHost.UserId);
                result = new LoginResult(null, false, AccessToken.CurrentAccessToken);
            }

            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        private class LoginResult : ILoginResult
        {
            public LoginResult(string error, bool cancelled, AccessToken accessToken)
            {
                Error = error;
                Cancelled = cancelled;
                AccessToken = accessToken;
            }

            public string Error { get; private set; }

            public bool Cancelled { get; private set; }

            public AccessToken AccessToken { get; private set; }
        }
    }
}
