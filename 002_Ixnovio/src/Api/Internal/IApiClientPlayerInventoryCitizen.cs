/*
 * Three argument-less calls: Get and Post resolve to GreatHallInfo, while Patch resolves to
 * CollectedTax.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerInventoryCitizen
    {
        IPromise<GreatHallInfo> Get();
        IPromise<GreatHallInfo> Post();
        IPromise<CollectedTax> Patch();
    }
}
