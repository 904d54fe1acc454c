using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api
{
    /// <summary>
    /// Each application needs to determine a way for the url to be
    /// injected to the world.
    /// </summary>
    public interface IRequestInfoService
    {
        /// <summary>
        /// The url of the api that the app interfaces with.
        /// </summary>
        IPromise<ApiRoute> GetBaseApiUri();

        /// <summary>
        /// Gives the handler that receives shared response data and messages returned alongside
        /// requests.
        /// </summary>
        IResponseHandler GetResponseHandler();
    }
}
