/*
 * One argument-less Post that resolves asynchronously to a DailyLootCrateCollection.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerInventoryCollectDailyLootCrate
    {
        IPromise<DailyLootCrateCollection> Post();
    }
}
