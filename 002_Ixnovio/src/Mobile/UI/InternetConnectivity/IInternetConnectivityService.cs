/*
 * Checks connectivity asynchronously; the promise resolves to a bool.
 */
using RSG;

namespace Ixnovio.Mobile.UI.InternetConnectivity
{
    public interface IInternetConnectivityService
    {
        IPromise<bool> CheckConnection();
    }
}
