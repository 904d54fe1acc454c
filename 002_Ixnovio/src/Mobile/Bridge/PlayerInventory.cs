using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Time;
using Zenject;

namespace Ixnovio.Mobile.Bridge
{
    /// <summary>
    /// Object thats handles interactions with player inventory.
    /// </summary>
    public class PlayerInventory : IPlayerInventory, ITickable
    {

        #region Fields

        public event InventoryItemsEventHandler OnInventoryItemsChanged;
        public event CardItemsEventHandler OnCardItemsChanged;
        public event ResourceTransactionEventHandler OnResourceTransactionOccurs;

        private GoldValueSignal _goldValueSignal;
        private StoneValueSignal _stoneValueSignal;
        private WoodValueSignal _woodValueSignal;
	    private RuneValueSignal _runeValueSignal;
        private LogoutSignal _logoutSignal;
        private IJwtProvider _jwtProvider;
        private IApiClient _apiClient;

        private bool _isSetup;

        private List<ResourceTransaction> _resourceTransactionQueue = new List<ResourceTransaction>();
        private float _resourceTransactionQueueTimer = 0;

        /// <summary>
        /// Every assignment replaces the whole read-only list and raises OnInventoryItemsChanged
        /// with a copy. Callers must assign a new collection and not change one in place, or
        /// listeners will not be told.
        /// </summary>
        private ReadOnlyCollection<Resource> _resources
        {
            get
            {
                return __resources;
            }

            set
            {
                __resources = value;
                // A throwing listener is logged so that an error in a subscriber cannot undo or
                // stop the assignment that was just made.
                try { OnInventoryItemsChanged?.Invoke(value.ToList()); }
                catch (Exception ex) { Log.Exception("OnInventoryItemsChanged Event Failed: " + ex.Message + " \n StackTrace: " + ex.StackTrace, "PlayerInventory.OnInventoryItemsChanged Invoke Failed"); }
            }
        }

        /// <summary>
        /// Same replace-and-notify rule as _resources, raising OnCardItemsChanged.
        /// </summary>
        private ReadOnlyCollection<Card> _cards
        {
            get
            {
                return __cards;
            }

            set
            {
                __cards = value;
                try { OnCardItemsChanged?.Invoke(value.ToList()); }
                catch (Exception ex) { Log.Exception(ex.Message + " \n Stack trace: " + ex.StackTrace, "PlayerInventory.OnCardItemsChanged Invoke Failed"); }
            }
        }

        private ReadOnlyCollection<Resource> __resources;
        private ReadOnlyCollection<Card> __cards;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new player inventory.
        /// </summary>
        [Inject]
        public PlayerInventory(IJwtProvider jwtProvider, IApiClient apiClient, GoldValueSignal goldValueSignal, StoneValueSignal stoneValueSignal, WoodValueSignal woodValueSignal, RuneValueSignal runeValueSignal, LogoutSignal logoutSignal)
        {
            _jwtProvider = jwtProvider;
            _apiClient = apiClient;
            _goldValueSignal = goldValueSignal;
            _stoneValueSignal = stoneValueSignal;
            _woodValueSignal = woodValueSignal;
		    _runeValueSignal = runeValueSignal;
            _logoutSignal = logoutSignal;
            // Logout only clears the ready flag. Reads after that wait until the next Setup.
            _logoutSignal += OnLogoutSignal;

            // Starts empty, so listeners get an empty list before the first load.
            _resources = new ReadOnlyCollection<Resource>(new List<Resource>());
            _cards = new ReadOnlyCollection<Card>(new List<Card>());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Call to get the player's inventory.
        /// </summary>
        /// <returns>A promise containing the player's inventory which is another promise that represents the progress of the load.</returns>
        public IPromise<IEnumerable<Resource>> GetInventoryItems()
        {
            var inventoryItemsPromise = new Promise<IEnumerable<Resource>>();
            
            if (_isSetup)
            {
                inventoryItemsPromise.ReportProgress(1);
                inventoryItemsPromise.Resolve(_resources);
            }
            else
            {
                // Before setup this polls every frame until _isSetup turns true, then calls itself
                // again to take the ready path. If setup never completes, for example because the
                // load failed or a logout came first, the promise stays pending. Callers should
                // not expect a timeout.
                var promiseTimer = new PromiseTimer().Run();
                // The lambda reads _isSetup each time the timer checks it, so a later Setup call
                // releases every waiting caller.
                promiseTimer.WaitUntil(timeData => _isSetup == true)
                    .Then(() => promiseTimer.Stop())
                    .Then(() => GetInventoryItems())
                    .Finally(() => inventoryItemsPromise.ReportProgress(1))
                    .Done(inventoryItems => inventoryItemsPromise.Resolve(inventoryItems));
            }

            return inventoryItemsPromise;
        }

        /// <summary>
        /// Call to get a particular inventory item.
        /// </summary>
        /// <param name="itemType">The type of item that is to be retrieved.</param>
        /// <returns>A promise containing the inventory item with its progress of the load.</returns>
        public IPromise<Resource> GetInventoryItem(ItemTypeEnum itemType)
        {
            var inventoryItemPromise = new Promise<Resource>();

            GetInventoryItems()
                .Progress(newProgress => inventoryItemPromise.ReportProgress(newProgress * 0.9f))
                .Then(inventoryItems => { return inventoryItems.FirstOrDefault(inventoryItem => inventoryItem.ResourceType == itemType); })
                .Finally(() => inventoryItemPromise.ReportProgress(1))
                .Done(
                    inventoryItem =>
                    {
                        if (inventoryItem != null)
                        {
                            inventoryItemPromise.Resolve(inventoryItem);
                        }
                        else
                        {
                            inventoryItemPromise.Reject(new Exception("No such item!"));
                        }
                    },
                    ex => inventoryItemPromise.Reject(ex)
                );

            return inventoryItemPromise;
        }

        /// <summary>
        /// Call to set a particular inventory item.
        /// </summary>
        /// <param name="resource">The item to be set.</param>
        /// <returns>A promise with progress of the set.</returns>
        public IPromise SetInventoryItem(Resource resource)
        {
            var promise = new Promise();

            GetInventoryItem(resource.ResourceType)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Finally(() => promise.ReportProgress(1))
                .Done(
                    resourceItem =>
                    {
                        // Copy, swap and reassign, so the one setter call raises a single change
                        // event. If there are duplicate entries of one type, Remove drops only the
                        // first of them.
                        var tempResourceList = new List<Resource>(_resources);
                        tempResourceList.Remove(resourceItem);
                        tempResourceList.Add(resource);

                        _resources = new ReadOnlyCollection<Resource>(tempResourceList);
                        // The value signals fire only for gold, stone, wood and rune. Other
                        // resource types change the list without firing a signal.
                        UpdateAllResouceValues();
                        promise.Resolve();
                    },
                    ex =>
                    {
                        // No entry of this type was found, so the new resource is added instead of
                        // replaced. Setting never rejects.
                        var tempResourceList = new List<Resource>(_resources);
                        tempResourceList.Add(resource);
                        _resources = new ReadOnlyCollection<Resource>(tempResourceList);
                        UpdateAllResouceValues();
                        promise.Resolve();
                    }
                );

            return promise;
        }

        /// <summary>
        /// Sets up PlayerInventory with values
        /// </summary>
        /// <param name="inventory">Inventory retrieved from the server</param>
        public void Setup(Ixnovio.Api.Poco.Inventory inventory)
        {
            try
            {
                var resources = inventory.Resources.ToList();
                _resources = new ReadOnlyCollection<Resource>(resources);
                _cards = new ReadOnlyCollection<Card>(inventory.MercenaryCards.ToList());

                // Set only after both collections are assigned, so waiting readers never see
                // resources without cards.
                _isSetup = true;
            }
            catch (Exception ex)
            {
                // On failure the flag stays false and any pending Get calls keep waiting.
                Log.Exception(ex.Message, "PlayerInventory.Setup(Inventory) Failed!");
            }
        }

        /// <summary>
        /// Setups inventory
        /// </summary>
        /// <returns>Returns a promise for the inventory</returns>
        public IPromise Setup()
        {
            var promise = new Promise();
            // Clearing the flag first makes readers wait for the fresh server data instead of
            // getting the stock from before the reload.
            _isSetup = false;

            _apiClient.Player.Inventory.Get()
                    .Progress(newProgress => promise.ReportProgress(newProgress))
                    .Finally(() => promise.ReportProgress(1))
                    .Done(
                        inventory =>
                        {
                            Setup(inventory);
                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.Reject(ex);
                        }
                    );

            return promise;
        }

        /// <summary>
        /// Determines if an item can be afforded.
        /// </summary>
        /// <param name="inventoryItemCosts">Items and their cost.</param>
        /// <returns>A promise containing a bool indicating whether the item can be afforded with its progress.</returns>
        public IPromise<bool> CanAfford(params Resource[] inventoryItemCosts)
        {
            var canAffordPromise = new Promise<bool>();

            Promise<bool>.All(inventoryItemCosts.Select(inventoryItemCost => CanAfford(inventoryItemCost)))
                .Progress(newProgress => canAffordPromise.ReportProgress(newProgress))
                .Done(
                    canAffordList => canAffordPromise.Resolve(!canAffordList.Contains(false)),
                    ex => canAffordPromise.Reject(ex)
                );

            return canAffordPromise;
        }

        private IPromise<bool> CanAfford(Resource inventoryitemCost)
        {
            var canAffordPromise = new Promise<bool>();

            GetInventoryItem(inventoryitemCost.ResourceType)
                .Progress(newProgress => canAffordPromise.ReportProgress(newProgress))
                .Done(
                    inventoryItem => canAffordPromise.Resolve(inventoryItem.ResourceValue >= inventoryitemCost.ResourceValue),
                    ex => canAffordPromise.Resolve(false)
                );

            return canAffordPromise;
        }

        /// <summary>
        /// Updates the inventory with a new inventory.
        /// </summary>
        /// <param name="updatedInventory">The inventory to be used.</param>
        /// <returns>A promise with progress representing the update progress.</returns>
        public IPromise UpdateResources(IEnumerable<Resource> updatedInventory)
        {
            var promise = new Promise();

            Promise.All(updatedInventory.Select(inventoryItem => SetInventoryItem(inventoryItem)))
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Done(
                    () =>
                    {
                        UpdateAllResouceValues();
                        promise.Resolve();
                    },
                    (ex) =>
                    {
                        // The signals are fired on failure as well, so the display matches
                        // whatever items did get set.
                        UpdateAllResouceValues();
                        promise.Reject(ex);
                    }
                );

            return promise;
        }

        private void UpdateAllResouceValues()
        {
            GetInventoryItem(ItemTypeEnum.Gold).Done(resource => _goldValueSignal.Fire(resource));
            GetInventoryItem(ItemTypeEnum.Stone).Done(resource => _stoneValueSignal.Fire(resource));
            GetInventoryItem(ItemTypeEnum.Wood).Done(resource => _woodValueSignal.Fire(resource));
		    GetInventoryItem(ItemTypeEnum.Rune).Done(resource => _runeValueSignal.Fire(resource));
        }

        /// <summary>
        /// Call to get the player's card inventory.
        /// </summary>
        /// <returns>A promise containing the player's inventory which is another promise that represents the progress of the load.</returns>
        public IPromise<IEnumerable<Card>> GetCardItems()
        {
            var cardItemsPromise = new Promise<IEnumerable<Card>>();

            if (_isSetup)
            {
                cardItemsPromise.ReportProgress(1);
                cardItemsPromise.Resolve(_cards);
            }
            else
            {
                var promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup == true)
                    .Then(() => promiseTimer.Stop())
                    .Then(() => GetCardItems())
                    .Finally(() => cardItemsPromise.ReportProgress(1))
                    .Done(cardItems => cardItemsPromise.Resolve(cardItems));
            }

            return cardItemsPromise;
        }

        /// <summary>
        /// Call to get a particular card in the inventory.
        /// </summary>
        /// <param name="itemType">The type of card that is to be retrieved</param>
        /// <returns>A promise containing the card in the inventory and its progress.</returns>
        public IPromise<Card> GetCard(ItemTypeEnum itemType)
        {
            var cardItemPromise = new Promise<Card>();

            GetCardItems()
                .Progress(newProgress => cardItemPromise.ReportProgress(newProgress))
                .Then(cardItems => { return cardItems.FirstOrDefault(cardItem => cardItem.MercenaryType == itemType); })
                .Done(
                    cardItem =>
                    {
                        if (cardItem != null)
                        {
                            cardItemPromise.Resolve(cardItem);
                        }
                        else
                        {
                            cardItemPromise.Reject(new Exception("No such item!"));
                        }
                    }
                );

            return cardItemPromise;
        }

        /// <summary>
        /// Call to set a particular card item in the card inventory
        /// </summary>
        /// <param name="card">The card to be set in the inventory.</param>
        /// <returns>A promise with progress of the set.</returns>
        public IPromise SetCard(Card card)
        {
            var promise = new Promise();

            GetCard(card.MercenaryType)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Done(
                    cardItem =>
                    {
                        var tempCardsList = new List<Card>(_cards);
                        tempCardsList.Remove(cardItem);
                        tempCardsList.Add(card);

                        _cards = new ReadOnlyCollection<Card>(tempCardsList);
                        promise.Resolve();
                    },
                    ex =>
                    {
                        var tempResourceList = new List<Card>(_cards);
                        tempResourceList.Add(card);
                        _cards = new ReadOnlyCollection<Card>(tempResourceList);
                        promise.Resolve();
                    }
                );

            return promise;
        }

        /// <summary>
        /// Updates the card inventory with a new card item.
        /// </summary>
        /// <param name="updatedCards">The card to be set in the inventory.</param>
        /// <returns>A promise with progress representing the update progress.</returns>
        public IPromise UpdateCards(IEnumerable<Card> updatedCards)
        {
            // Cards are set one by one, and each raises its own OnCardItemsChanged event.
            return Promise.All(updatedCards.Select(cardItem => SetCard(cardItem)));
        }

        /// <summary>
        /// Requests for an item in the inventory to be upgraded.
        /// </summary>
        /// <param name="itemType">The type of item to be upgraded.</param>
        /// <returns>A promise reporting the progress of the request.</returns>
        public IPromise<Card> UpgradeCard(ItemTypeEnum itemType)
        {
            var promise = new Promise<Card>();

            _apiClient.Player.Inventory.Put(itemType)
                .Progress(newProgress => promise.ReportProgress(newProgress * 0.9f))
                .Then(() => GetCard(itemType))
                .Progress(newProgress => promise.ReportProgress(0.9f + newProgress * 0.1f))
                .Finally(() => promise.ReportProgress(1))
                .Done(
                    (newCard) => promise.Resolve(newCard),
                    (ex) => promise.Reject(ex)
                );

            return promise;
        }

        /// <summary>
        /// Requests for an item in the card inventory to be bought and available for recruitment.
        /// </summary>
        /// <param name="troopType">The troop in the card inventory that's to be boughted.</param>
        /// <returns>A promise reporting the progress of the request.</returns>
        public IPromise SetRecruitInBarracks(TroopTypeEnum troopType)
        {
            var setTroopInBarracksPromise = new Promise();

            _apiClient.Player.Inventory.Troop.InBarracks.Put(troopType)
                .Done(
                    () =>
                    {
                        var mercenaries = _cards.ToList();
                        // Troop and mercenary enums are matched by their numeric values, so the
                        // two enums must keep the same numbering.
                        var card = mercenaries.FirstOrDefault(card2 => (int)card2.MercenaryType == (int)troopType);
                        if (card != null)
                        {
                            // This changes the Card object that the old collection shares.
                            // Reassigning afterward is what raises the change event.
                            card.InBarracks = true;
                        }

                        _cards = new ReadOnlyCollection<Card>(mercenaries);
                        setTroopInBarracksPromise.Resolve();
                    },
                    (ex) =>
                    {
                        Log.Exception(ex.Message, "PlayerInventory.SetTroopInBarracks");
                        setTroopInBarracksPromise.Reject(ex);
                    }
                );

            return setTroopInBarracksPromise;
        }

        /// <summary>
        /// Sets teh inventory queue.
        /// </summary>
        /// <param name="resourceTransactionQueue">The resource transactions that are to happen over time</param>
        public void SetInvetoryQueue(IEnumerable<ResourceTransaction> resourceTransactionQueue)
        {
            // The old list is replaced, not added to, so transactions not yet delivered from an
            // earlier queue are dropped.
            _resourceTransactionQueue.Clear();
            _resourceTransactionQueue = resourceTransactionQueue.ToList();
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Called every frame; processes the resource transaction queue.
        /// </summary>
        public void Tick()
        {
            TickResourceTransactionQueue();
        }

        /// <summary>
        /// Applies queued resource transactions that have become available, checking about once per second.
        /// </summary>
        private void TickResourceTransactionQueue()
        {
            // An empty queue costs nothing per frame and leaves the timer where it is.
            if (_resourceTransactionQueue != null && _resourceTransactionQueue.Count > 0)
            {
                _resourceTransactionQueueTimer += UnityEngine.Time.deltaTime;

                // The queue is scanned at most about once per second rather than every frame. The
                // timer only builds up while the queue has entries, and it goes back to 0 after
                // each scan.
                if (_resourceTransactionQueueTimer >= 1)
                {
                    for (var i = 0; i < _resourceTransactionQueue.Count; i++)
                    {
                        var resourceTransaction = _resourceTransactionQueue[i];
                        // Due when its AvailableAt is at or before the game clock's UTC time.
                        // Entries not yet due stay queued and are checked again on the next
                        // one-second pass.
                        if (resourceTransaction.AvailableAt <= IxnovioTime.UtcNow)
                        {
                            // The lookup may finish after this loop goes on, so the delivery can
                            // land after the event below has fired. The closure captures this
                            // iteration's resourceTransaction, so each callback adds its own
                            // transaction.
                            GetInventoryItem(resourceTransaction.ResourceType)
                                .Done(resourceItem =>
                                    {
                                        // Value and capacity are both added. For example, 120
                                        // stone with capacity 500 plus a delivery of 30 and 100
                                        // gives 150 with capacity 600.
                                        var newResource = new Resource()
                                        {
                                            ResourceType = resourceItem.ResourceType,
                                            ResourceValue = resourceItem.ResourceValue + resourceTransaction.ResourceValue,
                                            ResourceMaxCapacity = resourceItem.ResourceMaxCapacity + resourceTransaction.MaxCapacityValue
                                        };

                                        SetInventoryItem(newResource);
                                    },
                                    ex =>
                                    {
                                        // The player has no entry of this type yet, so the
                                        // delivery itself becomes the starting stock.
                                        var newResource = new Resource()
                                        {
                                            ResourceType = resourceTransaction.ResourceType,
                                            ResourceValue = resourceTransaction.ResourceValue,
                                            ResourceMaxCapacity = resourceTransaction.MaxCapacityValue
                                        };

                                        SetInventoryItem(newResource);
                                    }
                                );
                            // A failing listener is logged and the transaction is still removed,
                            // so a delivery is never applied twice.
                            try { OnResourceTransactionOccurs?.Invoke(resourceTransaction); }
                            catch (Exception ex) { Log.Exception(ex.Message + " \n Stack trace: " + ex.StackTrace, "PlayerInventory.OnReourceTreansactionOccurs event failed! - TickResourceTransactionQueue()"); }

                            // Removing shifts the later entries down by one. Stepping i back keeps
                            // the loop from skipping the entry that moved into this slot.
                            _resourceTransactionQueue.Remove(resourceTransaction);
                            i--;
                        }
                    }

                    _resourceTransactionQueueTimer = 0;
                }
            }
        }

        #endregion

        #region Listener Methods

        private void OnLogoutSignal()
        {
            _isSetup = false;
        }

        #endregion

    }
}
