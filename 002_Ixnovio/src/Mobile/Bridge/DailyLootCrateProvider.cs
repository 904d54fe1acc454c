/*
 * Caches the player's daily loot crate state and serves it through promises: the bonus stack
 * count, the next availability time, and the building type for each bonus stack. Setup loads this
 * state from a player fetch or from a given collection. Until _isSetup is true, each getter polls
 * with a PromiseTimer and answers once setup finishes. CollectDailyLootCrate posts a collection,
 * sends analytics events for new cards and refreshes the cached values. Writing the bonus stack or
 * the availability time raises its change event, and a logout signal clears _isSetup so getters
 * wait for the next setup.
 */
using System;
using Ixnovio.Api;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;
using Ixnovio.Common;
using System.Collections.Generic;

namespace Ixnovio.Mobile.Bridge
{
    public class DailyLootCrateProvider : IDailyLootCrateProvider
    {

        /// <summary>
        /// Raised from the property setters below on every write, even when the value is unchanged.
        /// </summary>
        public event DailyLootCrateAvailableAtEventHandler OnDailyLootCrateAvailableAtChanged;
        public event DailyLootCrateBonusStackEventHandler OnBonusStackChanged;

        private IApiClient _apiClient;
        private LogoutSignal _logoutSignal;

        private bool _isSetup;

        /// <summary>
        /// Maps a bonus stack value to a crate building type; Setup replaces it wholesale rather
        /// than merging into it.
        /// </summary>
        private IDictionary<uint, BuildingTypeEnum> _bonusStackTypes = new Dictionary<uint, BuildingTypeEnum>();

        /// <summary>
        /// Backed by __bonusStack. Exceptions thrown by subscribers are logged and swallowed, so a
        /// failing handler can't stop the code that is updating state.
        /// </summary>
        private uint _bonusStack
        {
            get { return __bonusStack; }
            set
            {
                __bonusStack = value;
                try
                {
                    OnBonusStackChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception($"{ex.Message} \n Stack trace: {ex.StackTrace}",
                        "DailyLootCrateProvider.OnBonusStackChanged Event Failed");
                }
            }
        }

        private uint __bonusStack;

        /// <summary>
        /// Same pattern as _bonusStack: it stores the value first, then notifies with the new
        /// value, and logs any handler exception instead of propagating it.
        /// </summary>
        private DateTime _availableAt
        {
            get { return __availableAt; }
            set
            {
                __availableAt = value;
                try
                {
                    OnDailyLootCrateAvailableAtChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception($"{ex.Message} \n Stack trace: {ex.StackTrace}",
                        "DailyLootCrateProvider.OnDailyLootCrateAvailableAtChanged Event Failed");
                }
            }
        }

        private DateTime __availableAt;


        public DailyLootCrateProvider(IApiClient apiClient, LogoutSignal logoutSignal)
        {
            _apiClient = apiClient;
            _logoutSignal = logoutSignal;

            // Subscribes for the provider's lifetime so that a logout marks the cached state as
            // not ready.
            _logoutSignal += OnLogoutSignal;
        }

        /// <summary>
        /// Resolves at once from the cache when set up. Otherwise it starts a timer that polls
        /// until _isSetup turns true, stops the timer and calls itself again, which then takes the
        /// cached branch. The returned promise stays pending for as long as setup never completes.
        /// </summary>
        public IPromise<uint> GetBonusStack()
        {
            Promise<uint> bonusStackPromise = new Promise<uint>();

            if (_isSetup)
            {
                bonusStackPromise.ReportProgress(1.0f);
                bonusStackPromise.Resolve(_bonusStack);
            }
            else
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();

                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => promiseTimer.Stop())
                    .Then(() => GetBonusStack())
                    .Finally(() => bonusStackPromise.ReportProgress(1.0f))
                    .Done(bonusStack => bonusStackPromise.Resolve(bonusStack), ex => bonusStackPromise.Reject(ex));
            }

            return bonusStackPromise;
        }

        /// <summary>
        /// Uses the same wait-then-retry pattern as GetBonusStack, here for the next availability
        /// time.
        /// </summary>
        public IPromise<DateTime> GetDailyLootCrateAvailableAt()
        {
            Promise<DateTime> availableAtPromise = new Promise<DateTime>();

            if (_isSetup)
            {
                availableAtPromise.ReportProgress(1.0f);
                availableAtPromise.Resolve(_availableAt);
            }
            else
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();

                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => promiseTimer.Stop())
                    .Then(() => GetDailyLootCrateAvailableAt())
                    .Finally(() => availableAtPromise.ReportProgress(1.0f))
                    .Done(availableAt => availableAtPromise.Resolve(availableAt), ex => availableAtPromise.Reject(ex));
            }

            return availableAtPromise;
        }

        public IPromise<IDictionary<uint, BuildingTypeEnum>> GetBonusStackTypes()
        {
            Promise<IDictionary<uint, BuildingTypeEnum>> promise = new Promise<IDictionary<uint, BuildingTypeEnum>>();

            if (_isSetup)
            {
                promise.ReportProgress(1.0f);
                promise.Resolve(_bonusStackTypes);
            }
            else
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();

                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => promiseTimer.Stop())
                    .Then(() => GetBonusStackTypes())
                    .Finally(() => promise.ReportProgress(1.0f))
                    .Done(bonusStackTypes => promise.Resolve(bonusStackTypes), ex => promise.Reject(ex));
            }

            return promise;
        }

        /// <summary>
        /// Looks up one bonus stack value after setup. A value with no entry rejects with
        /// KeyNotFoundException rather than returning a default type.
        /// </summary>
        public IPromise<BuildingTypeEnum> GetBonusStackType(uint bonusStack)
        {
            Promise<BuildingTypeEnum> promise = new Promise<BuildingTypeEnum>();

            if (_isSetup)
            {
                promise.ReportProgress(1.0f);

                if (_bonusStackTypes.ContainsKey(bonusStack))
                    promise.Resolve(_bonusStackTypes[bonusStack]);
                else
                    promise.Reject(new KeyNotFoundException("BonusStackTypes does not contain a type for this bonus stack!"));
            }
            else
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();

                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => promiseTimer.Stop())
                    .Then(() => GetBonusStackType(bonusStack))
                    .Finally(() => promise.ReportProgress(1.0f))
                    .Done(bonusStackType => promise.Resolve(bonusStackType), ex => promise.Reject(ex));
            }

            return promise;
        }

        /// <summary>
        /// Posts the collection and forwards request progress. On success, analytics run first
        /// inside their own try, so a failed event never blocks the state update. The new bonus
        /// stack and availability time are then stored, which raises both change events before the
        /// promise resolves.
        /// </summary>
        public IPromise<DailyLootCrateCollection> CollectDailyLootCrate()
        {
            Promise<DailyLootCrateCollection> collectPromise = new Promise<DailyLootCrateCollection>();

            _apiClient.Player.Inventory.Collect.DailyLootCrate.Post()
                .Progress(newProgress => collectPromise.ReportProgress(newProgress))
                .Done(
                    dailyLootCrateCollection =>
                    {
                        //Analytics
                        try
                        {
                            // Events are attempted only when the collection reports a new card,
                            // and then once for each collected card.
                            if (dailyLootCrateCollection.ResourcesFoundContainsNewCard)
                            {
                                foreach (Card card in dailyLootCrateCollection.CardsCollected)
                                {
                                    LogAdjustEventNewCard(card.MercenaryType);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Exception($"{ex.Message}",
                                    "DailyLootCrateProvider.CollectDailyLootCrate() - Sending Adjust event failed!");
                        }

                        _bonusStack = dailyLootCrateCollection.UpdatedBonusStack;
                        _availableAt = dailyLootCrateCollection.NextAvailableDailyCrateAt;

                        collectPromise.ReportProgress(1.0f);
                        collectPromise.Resolve(dailyLootCrateCollection);
                    },
                    ex =>
                    {
                        // On failure the cached values are left as they were.
                        collectPromise.ReportProgress(1.0f);
                        collectPromise.Reject(ex);
                    });

            return collectPromise;
        }

        /// <summary>
        /// Clears _isSetup while the fields are replaced, so the readiness flag becomes true only
        /// after all three are stored; the two setters still raise their change events along the
        /// way.
        /// </summary>
        public void Setup(DailyLootCrateCollection dailyLootCrateCollection)
        {
            _isSetup = false;
            _bonusStack = dailyLootCrateCollection.UpdatedBonusStack;
            _availableAt = dailyLootCrateCollection.NextAvailableDailyCrateAt;
            _bonusStackTypes = dailyLootCrateCollection.BonusStackTypes;
            _isSetup = true;
        }

        /// <summary>
        /// Marks the provider as not ready, fetches the player and applies its daily crate data;
        /// getters called in the meantime wait until this completes. Progress of the player request
        /// is forwarded unchanged.
        /// </summary>
        public IPromise Setup()
        {
            Promise setupPromise = new Promise();

            _isSetup = false;

            _apiClient.Player.Get()
                .Progress(playerGetPromise => setupPromise.ReportProgress(playerGetPromise))
                .Done(playerRetreive =>
                {
                    Setup(playerRetreive.DailyLootCrate);
                    setupPromise.Resolve();
                });

            return setupPromise;
        }

        private void OnLogoutSignal()
        {
            // Only the flag is cleared; the old values stay in the fields but aren't served until
            // the next Setup.
            _isSetup = false;
        }

        /// <summary>
        /// Sends appropriate Adjust events for new cards found
        /// </summary>
        private void LogAdjustEventNewCard(ItemTypeEnum cardType)
        {
            // Only the seven listed card types send an analytics event; any other type is ignored.
            switch (cardType)
            {
                case ItemTypeEnum.BERSERKER:
                    Log.Event("ADJUST_EVENT_TOKEN_BERSERKER", "Adjust");
                    break;
                case ItemTypeEnum.ELEMENTALIST:
                    Log.Event("ADJUST_EVENT_TOKEN_ELEMENTALIST", "Adjust");
                    break;
                case ItemTypeEnum.GRIFFINRIDER:
                    Log.Event("ADJUST_EVENT_TOKEN_GRIFFINRIDER", "Adjust");
                    break;
                case ItemTypeEnum.MUSKETEER:
                    Log.Event("ADJUST_EVENT_TOKEN_MUSKETEER", "Adjust");
                    break;
                case ItemTypeEnum.THIEF:
                    Log.Event("ADJUST_EVENT_TOKEN_THIEF", "Adjust");
                    break;
                case ItemTypeEnum.VENDOR:
                    Log.Event("ADJUST_EVENT_TOKEN_VENDOR", "Adjust");
                    break;
                case ItemTypeEnum.BASILISK:
                    Log.Event("ADJUST_EVENT_TOKEN_BASILISK", "Adjust");
                    break;
            }
        }
    }
}
