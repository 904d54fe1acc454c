/*
 * Exchanges a Facebook access token for a promise of a string.
 */
using RSG;

namespace Ixnovio.Mobile.Bridge {
    public interface IAuthenticationBridge {
        IPromise<string> LoginWithFacebook(string facebookAccessToken);
    }
}
