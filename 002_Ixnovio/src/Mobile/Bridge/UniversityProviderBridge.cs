/*
 * Caches a player's university state from the API: research items, cumulative research bonuses,
 * the current research item, the scholar cost list and the scholar count. Each cached value is
 * held in a private property whose setter stores it and raises the matching event. Handler
 * exceptions are logged and swallowed, so the assignment always completes. Setup() fetches the
 * player and calls Setup(UniversityInfo), which sets _isSetup last. Every getter either answers at
 * once or waits until _isSetup is true and then calls itself again. A logout clears _isSetup, so
 * getters wait for the next Setup. Tick watches the current item, and when it finishes, folds its
 * bonus into the bonuses once and raises the finish event.
 */
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenject;
using RSG;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;
using UnityEngine;

namespace Ixnovio.Mobile.Bridge
{
    /// <summary>
    /// Responsible for serving University info to the rest of the client
    /// </summary>
    public class UniversityProviderBridge : IUniversityProvider, ITickable
    {
        /// <summary>
        /// Used for the player fetch, the scholar purchase and the start of research.
        /// </summary>
        private IApiClient _apiClient;
        private LogoutSignal _logoutSignal;

        /// <summary>
        /// Listeners get a new List copy, not the cached collection. The event fires on every
        /// assignment, even when the same instance is assigned again.
        /// </summary>
        private ReadOnlyCollection<ResearchItem> _researchItems
        {
            get { return __researchItems; }
            set
            {
                __researchItems = value;
                try
                {
                    if (OnResearchItemsChanged != null)
                    {
                        OnResearchItemsChanged(_researchItems.ToList());
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception("OnResearchItemsChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "UniversityProviderBridge.OnResearchItemsChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// Assigning the same instance again, as UpdateResearchBonusesFromCurrentResearch does,
        /// raises OnResearchBonusesChanged after an in-place change.
        /// </summary>
        private ReadOnlyCollection<ResearchBonus> _researchBonuses
        {
            get { return __researchBonuses; }
            set
            {
                __researchBonuses = value;
                try
                {
                    if (OnResearchBonusesChanged != null)
                    {
                        OnResearchBonusesChanged(_researchBonuses.ToList());
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception("OnResearchBonusesChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "UniversityProvider.OnResearchBonusesChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// These events are raised from the property setters and from Tick, never from the backing
        /// fields directly.
        /// </summary>
        public event ResearchItemsEventHandler OnResearchItemsChanged;
        public event ResearchBonusesEventHandler OnResearchBonusesChanged;
        public event CurrentResearchItemEventHandler OnCurrentResearchItemChanged;
        /// <summary>
        /// Raised only by Tick, once per finished research item.
        /// </summary>
        public event CurrentResearchItemEventHandler OnCurrentResearchItemFinishResearching;
        public event ScholarCostCollectionEventHandler OnScholarCostChanged;
        public event ScholarCountEventHandler OnScholarCountChanged;

        /// <summary>
        /// Listeners also receive null when the current item is cleared.
        /// </summary>
        private ResearchItem _currentResearchItem
        {
            get { return __currentResearchItem; }
            set
            {
                __currentResearchItem = value;

                try
                {
                    if (OnCurrentResearchItemChanged != null)
                    {
                        OnCurrentResearchItemChanged(_currentResearchItem);
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception("OnCurrentResearchItemChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "UniversityProviderBridge.OnCurrentResearchItemChanged Invoke Failed");
                }
            }
        }
        /// <summary>
        /// Index 0 is the cost of the next scholar to buy, so PurchaseScholar removes that entry
        /// after each purchase.
        /// </summary>
        private ReadOnlyCollection<Resource> _scholarCostList
        {
            get { return __scholarCostList; }
            set
            {
                __scholarCostList = value;

                try
                {
                    if (OnScholarCostChanged != null)
                    {
                        OnScholarCostChanged(_scholarCostList.ToList());
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception("OnScholarCostChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "UniversityProviderBridge.OnScholarCostChanged Invoke Failed");
                }
            }
        }
        /// <summary>
        /// The event carries the new count.
        /// </summary>
        private uint _scholarCount
        {
            get { return __scholarCount; }
            set
            {
                __scholarCount = value;
                try
                {
                    if (OnScholarCountChanged != null)
                    {
                        OnScholarCountChanged(value);
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception("OnScholarCountChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "UniversityProviderBridge.OnScholarCountChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// These backing fields are written only through the properties above, so every change
        /// raises its event.
        /// </summary>
        private ReadOnlyCollection<ResearchItem> __researchItems = null;
        private ReadOnlyCollection<ResearchBonus> __researchBonuses = null; 
        private ResearchItem __currentResearchItem = null;
        private ReadOnlyCollection<Resource> __scholarCostList = null;
        private uint __scholarCount = 0;

        /// <summary>
        /// Gates every getter. Setup(UniversityInfo) sets it true as its last step. Setup() and
        /// logout set it false.
        /// </summary>
        private bool _isSetup = false;
        /// <summary>
        /// Set by Tick once it has handled the current item's completion, so the bonus is added
        /// only once. StartResearch resets it, and so does any Tick that finds no setup or no
        /// current item.
        /// </summary>
        private bool _currentResearchHasFinished = false;


        [Inject]
        public UniversityProviderBridge(IApiClient apiClient, LogoutSignal logoutSignal)
        {
            _apiClient = apiClient;
            _logoutSignal = logoutSignal;

            // Subscribes to logout so the cached state is treated as stale until the next Setup.
            _logoutSignal += OnLogoutSignal;

            // Starts with empty collections, so the getters and HasResearched have something to
            // enumerate. No handler can be attached yet, so no event fires here.
            _researchItems = new ReadOnlyCollection<ResearchItem>(new List<ResearchItem>());
            _researchBonuses = new ReadOnlyCollection<ResearchBonus>(new List<ResearchBonus>());
        }

        // Methods
        public IPromise<ResearchItem> GetCurrentResearchItem()
        {
            // Resolves only when an item is set and not yet done. Otherwise it rejects, and
            // callers must handle that rejection as "not researching".
            RSG.Promise<ResearchItem> promise = new RSG.Promise<ResearchItem>();

            if (_isSetup)
            {
                promise.ReportProgress(1f);
                // A finished item counts as not researching: once Tick has handled it, it is cleared
                // here, and the promise is rejected, the same as when nothing is set.
                if(_currentResearchItem != null && !(_currentResearchItem.DoneResearching))
                {
                    promise.Resolve(_currentResearchItem);
                }
                else
                {
                    // A done item is kept until Tick has handled it, so its bonus is still
                    // applied. It is cleared here only after that.
                    if (_currentResearchItem != null && _currentResearchItem.DoneResearching && _currentResearchHasFinished)
                    {
                        _currentResearchItem = null;
                    }
                    promise.Reject(new Exception("Not currently researching"));
                }
            }
            else
            {
                // Before setup, waits on a timer until _isSetup is true, stops the timer and calls
                // this method again. Both the result and a rejection are forwarded to the outer
                // promise.
                IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
                waitForInstallTimer.WaitUntil(timeData => _isSetup)
                .Then(() => waitForInstallTimer.Stop())
                .Then(() => GetCurrentResearchItem())
                .Finally(() => promise.ReportProgress(1f))
                .Done(researchItem => promise.Resolve(researchItem), 
                      ex => promise.Reject(ex));
            }

            return promise;
        }

        /// <summary>
        /// Returns a promise that will resolve with all the research items
        /// </summary>
        public IPromise<List<ResearchItem>> GetResearchItems()
        {
            RSG.Promise<List<ResearchItem>> promise = new RSG.Promise<List<ResearchItem>>();

            if (_isSetup)
            {
                promise.ReportProgress(1f);
                // Returns a copy, so callers can change the list without touching the cache.
                promise.Resolve(_researchItems.ToList());
            }
            else
            {
                // Same wait-then-retry pattern. Only the resolved value is forwarded to the outer
                // promise.
                IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
                waitForInstallTimer.WaitUntil(timeData => _isSetup)
                .Then(() => waitForInstallTimer.Stop())
                .Then(() => GetResearchItems())
                .Finally(() => promise.ReportProgress(1f))
                .Done(researchItems => promise.Resolve(researchItems));
            }

            return promise;
        }

        /// <summary>
        /// Returns a promise that will resolve with all the research bonuses
        /// </summary>
        public IPromise<List<ResearchBonus>> GetResearchBonuses()
        {
            RSG.Promise<List<ResearchBonus>> promise = new RSG.Promise<List<ResearchBonus>>();

            if(_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_researchBonuses.ToList());
            }
            else
            {
                IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
                waitForInstallTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => waitForInstallTimer.Stop())
                    .Then(() => GetResearchBonuses())
                    .Finally(() => promise.ReportProgress(1f))
                    .Done(researchBonuses => promise.Resolve(researchBonuses));
            }

            return promise;
        }

        /// <summary>
        /// Returns a promise that will resolve with the list of costs for a single scholar, in order of purchasing cost
        /// </summary>
        public IPromise<List<Resource>> GetScholarCostList()
        {
            RSG.Promise<List<Resource>> promise = new RSG.Promise<List<Resource>>();

            if (_isSetup)
            {
                promise.ReportProgress(1f);
                // Setup always assigns this list, so it is not null once _isSetup is true.
                promise.Resolve(_scholarCostList.ToList());
            }
            else
            {
                IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
                waitForInstallTimer.WaitUntil(timeData => _isSetup)
                .Then(() => waitForInstallTimer.Stop())
                .Then(() => GetScholarCostList())
                .Finally(() => promise.ReportProgress(1f))
                .Done(scholarCostList => promise.Resolve(scholarCostList));
            }

            return promise;
        }

        /// <summary>
        /// Returns a promise that will resolve with the number of scholars the player has
        /// </summary>
        public IPromise<uint> GetScholarCount()
        {
            RSG.Promise<uint> promise = new RSG.Promise<uint>();

            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_scholarCount);
            }
            else
            {
                IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
                waitForInstallTimer.WaitUntil(timeData => _isSetup)
                .Then(() => waitForInstallTimer.Stop())
                .Then(() => GetScholarCount())
                .Finally(() => promise.ReportProgress(1f))
                .Done(scholarCount => promise.Resolve(scholarCount));
            }

            return promise;
        }

        /// <summary>
        /// Returns a promise that resolves with a bool that tells us if all the research items user input is done
        /// </summary>
        /// <param name="researchItemTypes"></param>
        public IPromise<bool> HasResearched(params ResearchTypeEnum[] researchItemTypes)
        {
            RSG.Promise<bool> promise = new RSG.Promise<bool>();

            if (_isSetup)
            {
                promise.ReportProgress(1f);
                // An item fails the check only if its type is requested and it is not done.
                // Requested types with no matching item are ignored. For example, requesting A and
                // B with A done and B not done gives false. Requesting A and B when only a done A
                // exists gives true. Requesting nothing gives true.
                bool hasResearched = _researchItems.All(ri => !researchItemTypes.Contains(ri.ItemType) 
                                                              || (researchItemTypes.Contains(ri.ItemType) 
                                                                  && ri.DoneResearching));
                promise.Resolve(hasResearched);
            }
            else
            {
                IPromiseTimer waitForInstallTimer = new PromiseTimer().Run();
                // Retries with the same params array once setup is done.
                waitForInstallTimer.WaitUntil(timeData => _isSetup)
                .Then(() => waitForInstallTimer.Stop())
                .Then(() => HasResearched(researchItemTypes))
                .Finally(() => promise.ReportProgress(1f))
                .Done(hasResearched => promise.Resolve(hasResearched));
            }

            return promise;
        }

        /// <summary>
        /// Purchases another scholar
        /// </summary>
        public IPromise PurchaseScholar()
        {
            RSG.Promise promise = new RSG.Promise();

            // Posts a scholar purchase, forwards its progress and reports 1 when it settles. The
            // local state changes only after the server accepts the purchase.
            _apiClient.Player.Inventory.Post(ItemTypeEnum.Scholar).Progress(newProgress =>
            {
                promise.ReportProgress(newProgress);
            }).Finally(() =>
            {
                promise.ReportProgress(1.0f);
            }).Done(() =>
            {
                // Goes through the setter, so OnScholarCountChanged fires before
                // OnScholarCostChanged.
                _scholarCount += 1;

                // ReadOnlyCollection cannot be changed, so a changed copy is built and assigned,
                // which raises OnScholarCostChanged.
                List<Resource> newScholarCost = new List<Resource>(_scholarCostList);
                newScholarCost.RemoveAt(0);  //Remove the Resource at index 0 because that is always the cost of the latest scholar
                _scholarCostList = new ReadOnlyCollection<Resource>(newScholarCost);

                promise.Resolve();
            }, ex =>
            {
                promise.Reject(ex);
            });


            return promise;
        }


        /// <summary>
        /// Begins the research of the specified item.
        /// </summary>
        /// <param name="researchItemType">Research item type.</param>
        public IPromise StartResearch(ResearchTypeEnum researchItemType)
        {
            RSG.Promise promise = new RSG.Promise();

            // The server reply replaces both the research items and the current item, so local
            // state follows the server.
            _apiClient.Player.Inventory.Research.Post(researchItemType).Progress(newProgress =>
            {
                promise.ReportProgress(newProgress);
            }).Finally(() =>
            {
                promise.ReportProgress(1f);
            }).Done(universityInfo =>
            {
                _researchItems = new ReadOnlyCollection<ResearchItem>(universityInfo.ResearchItems);
                _currentResearchItem = universityInfo.CurrentResearchItem;

                if(_researchItems == null || _currentResearchItem == null)
                {
                    Debug.LogError("Returning null on StartResearch");
                }

                // A new item starts unhandled, so Tick will process its completion.
                _currentResearchHasFinished = false;
                promise.Resolve();
            }, ex =>
            {
                promise.Reject(ex);
            });

            return promise;
        }

        /// <summary>
        /// Setup the specified universityInfo.
        /// </summary>
        /// <param name="universityInfo">University info.</param>
        public void Setup(UniversityInfo universityInfo)
        {
            // Null lists from the server become empty collections, so later ToList, All and
            // RemoveAt calls work on a collection rather than null. Each assignment raises its
            // event.
            if(universityInfo.ScholarCostList != null)
            {
                _scholarCostList = new ReadOnlyCollection<Resource>(universityInfo.ScholarCostList);
            }
            else
            {
                _scholarCostList = new ReadOnlyCollection<Resource>(new List<Resource>());
            }

            // Raises OnScholarCountChanged.
            _scholarCount = universityInfo.ScholarCount;

            if(universityInfo.ResearchItems != null)
            {
                _researchItems = new ReadOnlyCollection<ResearchItem>(universityInfo.ResearchItems);
            }
            else
            {
                _researchItems = new ReadOnlyCollection<ResearchItem>(new List<ResearchItem>());
            }

            if(universityInfo.ResearchBonuses != null)
            {
                _researchBonuses = new ReadOnlyCollection<ResearchBonus>(universityInfo.ResearchBonuses);
            }
            else
            {
                _researchBonuses = new ReadOnlyCollection<ResearchBonus>(new List<ResearchBonus>());
            }

            if(universityInfo.CurrentResearchItem != null)
            {
                _currentResearchItem = universityInfo.CurrentResearchItem;
            }
            else
            {
                _currentResearchItem = null;
            }

            // Set last, so a waiting getter only runs after every field above is filled.
            _isSetup = true;
        }

        /// <summary>
        /// Setup this instance.
        /// </summary>
        public IPromise Setup()
        {
            // Clearing first makes getters called during the fetch wait for fresh data. If the
            // request is rejected, _isSetup stays false and the getters keep waiting until a later
            // successful Setup.
            _isSetup = false;
            RSG.Promise promise = new RSG.Promise();

            _apiClient.Player.Get().Progress(newProgress =>
            {
                promise.ReportProgress(newProgress);
            }).Finally(() =>
            {
                promise.ReportProgress(1f);
            }).Done(playerRetrieve =>
            {
                // Fills the cache and sets _isSetup, which releases any waiting getters.
                Setup(playerRetrieve.UniversityInfo);
                promise.Resolve();
            }, ex =>
            {
                promise.Reject(ex);
            });

            return promise;
        }


        /// <summary>
        /// Ticks the current research item to see if it is complete or not
        /// </summary>
        public void Tick()
        {
            // Runs each frame through Zenject's ITickable. It acts when the current item turns
            // done and has not yet been handled.
            if (_isSetup && _currentResearchItem != null)
            {
                if(_currentResearchItem.DoneResearching && !_currentResearchHasFinished)
                {
                    _currentResearchHasFinished = true;
                    // Applies the bonus before the event, so listeners see the updated bonuses.
                    UpdateResearchBonusesFromCurrentResearch();

                    if (OnCurrentResearchItemFinishResearching != null)
                    {
                        try
                        {
                            OnCurrentResearchItemFinishResearching(_currentResearchItem);
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(ex.Message, "UniversityProviderBridge.OnCurrentResearchitemFinishResearching Failed!");
                        }

                        // The item is cleared here only if a finish handler is subscribed.
                        // Otherwise it stays set until GetCurrentResearchItem clears it.
                        _currentResearchItem = null;
                    }
                }
            }
            else
            {
                // Resets the handled flag whenever there is nothing to watch, ready for the next
                // research item.
                _currentResearchHasFinished = false;
            }
        }

        /// <summary>
        /// Updates the research bonuses from current research
        /// </summary>
        private void UpdateResearchBonusesFromCurrentResearch()
        {
            // A bonus matches only when all four fields agree. SequenceEqual also needs the enum
            // values in the same order.
            ResearchBonus currentResearchBonus = _researchBonuses.FirstOrDefault(rb => rb.EnumType == _currentResearchItem.EnumType
                                                                                      && rb.EnumValues.SequenceEqual(_currentResearchItem.EnumValues)
                                                                                      && rb.StatApplied == _currentResearchItem.StatApplied
                                                                                      && rb.BonusOperator == _currentResearchItem.BonusOperator);

            if (currentResearchBonus != null)
            {
                // Adds in place. For example, a cumulative bonus of 5 plus an item bonus of 3
                // becomes 8.
                currentResearchBonus.CummulativeResearchBonus += _currentResearchItem.ResearchBonus;
                // Assigning the same instance to itself raises OnResearchBonusesChanged for the
                // in-place change.
                _researchBonuses = _researchBonuses;
            }
            else
            {
                // With no match, a new bonus entry starts at the item's own bonus, and a new
                // collection is assigned.
                List<ResearchBonus> researchBonuses = _researchBonuses.ToList();
                researchBonuses.Add(new ResearchBonus
                {
                    BonusOperator = _currentResearchItem.BonusOperator,
                    CummulativeResearchBonus = _currentResearchItem.ResearchBonus,
                    EnumType = _currentResearchItem.EnumType,
                    EnumValues = _currentResearchItem.EnumValues,
                    StatApplied = _currentResearchItem.StatApplied
                });

                _researchBonuses = new ReadOnlyCollection<ResearchBonus>(researchBonuses);
            }
        }

        /// <summary>
        /// Keeps the cached data. Getters wait, and Tick resets the handled flag, until the next
        /// Setup.
        /// </summary>
        private void OnLogoutSignal()
        {
            _isSetup = false;
        }
    }
}
