/*
 * Put sends a new nickname string; its promise carries no value.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerProfileNickname
    {
        IPromise Put(string newNickname);
    }
}
