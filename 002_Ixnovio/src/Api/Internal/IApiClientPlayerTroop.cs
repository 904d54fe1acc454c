/*
 * Single argument-less Get that resolves asynchronously to an Army.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerTroop
    {
        IPromise<Army> Get();
    }
}
