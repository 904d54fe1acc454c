/*
 * Post takes an item id plus a CollectResourceProtoRequest and yields a
 * LootcrateResourceCollection; DailyLootCrate nests a separate argument-less call.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;

    public interface IApiClientPlayerInventoryCollect
    {
        IPromise<LootcrateResourceCollection> Post(string itemId, CollectResourceProtoRequest requestDto);

        IApiClientPlayerInventoryCollectDailyLootCrate DailyLootCrate { get; }
    }
}
