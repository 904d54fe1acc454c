/*
 * Holds the player's resources and cards. Each can be read as a collection or by item type, set
 * one at a time or updated in bulk, with change events. Cards can be upgraded, and a troop type
 * can be set to recruit in barracks. A transaction queue is set, and each transaction is reported
 * by an event.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public interface IPlayerInventory {
        IPromise<IEnumerable<Resource>> GetInventoryItems();
        event InventoryItemsEventHandler OnInventoryItemsChanged;

        IPromise<Resource> GetInventoryItem(ItemTypeEnum itemType);
        IPromise SetInventoryItem(Resource resource);
        /// <summary>
        /// Because the parameter is params, any number of costs can be passed, including none; the
        /// promise resolves to a bool.
        /// </summary>
        IPromise<bool> CanAfford(params Resource[] inventoryItemCosts);
        IPromise UpdateResources(IEnumerable<Resource> updatedInventory);

        IPromise<IEnumerable<Card>> GetCardItems();
        event CardItemsEventHandler OnCardItemsChanged;
        IPromise<Card> GetCard(ItemTypeEnum itemType);
        IPromise SetCard(Card card);
        IPromise UpdateCards(IEnumerable<Card> updatedCards);

        IPromise<Card> UpgradeCard(ItemTypeEnum itemType);
        IPromise SetRecruitInBarracks(TroopTypeEnum troopType);

        void SetInvetoryQueue(IEnumerable<ResourceTransaction> resourceTransactionQueue);

        event ResourceTransactionEventHandler OnResourceTransactionOccurs;
        void Setup(Inventory inventory);
        IPromise Setup();
    }
}
