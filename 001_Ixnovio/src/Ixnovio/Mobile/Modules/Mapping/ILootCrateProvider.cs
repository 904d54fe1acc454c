/*
 * Opens a loot crate map entity, resolving with its resources.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using RSG;
    using Ixnovio.Api.Poco;

    public interface ILootCrateProvider
    {
        IPromise<LootcrateResourceCollection> OpenLootCrate(MapEntity lootCrateMapEntity);
    }
}
