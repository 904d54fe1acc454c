/*
 * Put sends the new avatar as an int; its promise carries no value.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerProfileAvatar
    {
        IPromise Put(int newAvatar);
    }
}
