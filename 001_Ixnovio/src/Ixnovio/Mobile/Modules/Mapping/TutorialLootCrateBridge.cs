namespace Ixnovio.Mobile.Modules.Mapping
{
    using System.Collections.Generic;
    using System.Linq;
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Mobile.Bridge;
    using Zenject;

    /// <summary>
    /// Scripted loot crate for the tutorial: always some gold and wood, no cards, and no server
    /// call; the loot is added to the local inventory so the crate's bars count up to it.
    /// </summary>
    public class TutorialLootCrateBridge : ILootCrateProvider
    {
        private const int LootAmount = 100;

        private readonly IPlayerInventory _playerInventory;

        [Inject]
        public TutorialLootCrateBridge(IPlayerInventory playerInventory)
        {
            _playerInventory = playerInventory;
        }

        public IPromise<LootcrateResourceCollection> OpenLootCrate(MapEntity lootCrateMapEntity)
        {
            var loot = new List<Resource>
            {
                new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = LootAmount },
                new Resource { ResourceType = ItemTypeEnum.Wood, ResourceValue = LootAmount }
            };

            return Promise<Resource>.All(loot.Select(item => _playerInventory.GetInventoryItem(item.ResourceType)))
                .Then(owned =>
                {
                    var updated = owned.Zip(loot, (current, found) => new Resource
                    {
                        ResourceType = current.ResourceType,
                        ResourceValue = current.ResourceValue + found.ResourceValue,
                        ResourceMaxCapacity = current.ResourceMaxCapacity
                    }).ToList();
                    return _playerInventory.UpdateResources(updated)
                        .Then(() => Promise<LootcrateResourceCollection>.Resolved(new LootcrateResourceCollection
                        {
                            ResourcesFound = loot,
                            CardsFound = new List<Card>(),
                            UpdatedPlayerInventory = updated
                        }));
                });
        }
    }
}
