/*
 * Player inventory group. Post and Put each take only an item type and resolve without a value;
 * Get resolves to the Inventory; four properties nest collect, citizen, research and troop calls.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;

    public interface IApiClientPlayerInventory
    {
        IPromise Post(ItemTypeEnum itemType);
        IPromise Put(ItemTypeEnum itemType);

        IPromise<Inventory> Get();

        IApiClientPlayerInventoryCollect Collect { get; }
        IApiClientPlayerInventoryCitizen Citizen { get; }
        IApiClientPlayerInventoryResearch Research { get; }
        IApiClientPlayerInventoryTroop Troop { get; }
    }
}
