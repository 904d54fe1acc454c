/*
 * Single argument-less Post that resolves asynchronously to an Army.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerRuneTroop
    {
        IPromise<Army> Post();
    }
}
