namespace Ixnovio.Mobile.Modules.Mapping
{
    using RSG;
    using Ixnovio.Api;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;
    using Zenject;

    /// <summary>
    /// Opens a loot crate on the map through the server: POST api/player/inventory/collect/{id}
    /// with the crate's tile ("x,y") and parcel. The response handler puts the updated inventory
    /// and cards into the player's inventory.
    /// </summary>
    public class LootCrateBridge : ILootCrateProvider
    {
        private readonly IApiClient _apiClient;

        [Inject]
        public LootCrateBridge(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public IPromise<LootcrateResourceCollection> OpenLootCrate(MapEntity lootCrateMapEntity)
        {
            var request = new CollectResourceProtoRequest
            {
                Location = $"{(int)lootCrateMapEntity.Location.x},{(int)lootCrateMapEntity.Location.y}",
                ParcelId = lootCrateMapEntity.ParcelId
            };
            return _apiClient.Player.Inventory.Collect.Post(lootCrateMapEntity.EntityId, request);
        }
    }
}
