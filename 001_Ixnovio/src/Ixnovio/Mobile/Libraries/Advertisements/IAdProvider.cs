using RSG;

namespace Ixnovio.Mobile.Libraries.Advertisements
{
    /// <summary>
    /// Interface to handle logic for initializing and showing ads
    ///     - (TV Style ADs, not clickable, ad must be viewed in 30 Second entirety.
    /// </summary>
    public interface IAdProvider
    {
        IPromise<bool> HasAdReady();
        /// <summary>
        /// Non-generic promise: ShowAd reports only completion or rejection, no result.
        /// </summary>
        IPromise ShowAd(string adInstanceId);
    }
}
