/*
 * Keeps a client-side copy of the player's great hall state and hands it out through promises.
 * Setup(GreatHallInfo) fills every cached field and then sets _isSetup; it is called directly or
 * by Setup() after a player fetch. The Get methods resolve at once when _isSetup is true and
 * otherwise poll until it becomes true. Most cached values sit behind private properties whose
 * setters store the value and raise a matching change event, so server responses from
 * CreateCitizen, CollectTax and the boost calls also notify subscribers. A logout clears _isSetup,
 * so later reads wait for the next Setup.
 */
using System;
using System.Collections.Generic;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Time;
using RSG;
using Zenject;

namespace Ixnovio.Mobile.Bridge
{
    public class GreatHallProviderBridge : IGreatHallProvider
    {
        /// <summary>
        /// Used only by CreateCitizen, CollectTax, the two boost calls and Setup(); the getters
        /// read cached fields and never call it.
        /// </summary>
        private IApiClient _apiClient;

        private LogoutSignal _logoutSignal;

        #region Proxy Variables

        /// <summary>
        /// Number of seconds SetNextCitizenAvailableAt adds to the server's next-citizen time;
        /// fixed at 1.
        /// </summary>
        public int SecondsOfPadding { get; } = 1;

        public event NextCitizenAvailableAtEventHandler OnNextCitizenAvailableAtChanged;

        /// <summary>
        /// Backing flag with no change event; only SetGreatHallLevel and Setup(GreatHallInfo) write
        /// it.
        /// </summary>
        private bool __hasGreatHall;

        private bool _hasGreatHall
        {
            get { return __hasGreatHall; }
            set { __hasGreatHall = value; }
        }

        private uint __citizenCount;

        private uint _citizenCount
        {
            get { return __citizenCount; }
            set
            {
                __citizenCount = value;
                // The value is stored before the event fires, and handler exceptions are caught
                // and logged, so a failing subscriber cannot abort the caller partway through,
                // such as a Setup that is assigning many fields. The event fires on every
                // assignment, even when the value is unchanged.
                try
                {
                    OnCitizenCountChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnCitizenCountChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnCitizenCountChanged Invoke Failed");
                }
            }
        }

        public event CitizenCountEventHandler OnCitizenCountChanged;

        private DateTime __nextCitizenAvailableAt;

        /// <summary>
        /// Holds the padded time produced by SetNextCitizenAvailableAt, which is the only code that
        /// assigns it.
        /// </summary>
        private DateTime _nextCitizenAvailableAt
        {
            get { return __nextCitizenAvailableAt; }
            set
            {
                __nextCitizenAvailableAt = value;
                try
                {
                    OnNextCitizenAvailableAtChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnNextCitizenAvailableAtChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnNextCitizenAvailableAtChanged Invoke Failed");
                }
            }
        }


        public event GreatHallLevelEventHandler OnGreatHallLevelChanged;

        /// <summary>
        /// Time after which the stored level counts as finished. It must be assigned before
        /// _greatHallLevel, because both the getter and the setter of _greatHallLevel compare it
        /// with IxnovioTime.UtcNow.
        /// </summary>
        private DateTime _greatHallLevelConstruction;

        private uint __greatHallLevel;

        public event NextTaxBoostAvailableAtEventHandler OnNextTaxBoostAvailableAtChanged;
        public event TaxBoostStartedAtEventHandler OnTaxBoostStartedAtChanged;

        private DateTime __nextTaxBoostAvailableAt;
        private DateTime __taxBoostStartedAt;

        /// <summary>
        /// Written by Setup and by BoostTaxProduction, which sets it to the end time of the boost
        /// it started.
        /// </summary>
        private DateTime _nextTaxBoostAvailableAt
        {
            get { return __nextTaxBoostAvailableAt; }
            set
            {
                __nextTaxBoostAvailableAt = value;
                try
                {
                    OnNextTaxBoostAvailableAtChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnNextTaxBoostAvailableAtChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnNextTaxBoostAvailableAtChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// Start time of the current boost, written by Setup and BoostTaxProduction.
        /// </summary>
        private DateTime _taxBoostStartedAt
        {
            get { return __taxBoostStartedAt; }
            set
            {
                __taxBoostStartedAt = value;
                try
                {
                    OnTaxBoostStartedAtChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnTaxBoostStartedAtChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnTaxBoostStartedAtChanged Invoke Failed");
                }
            }
        }

        private uint _greatHallLevel
        {
            get
            {
                // Until construction ends, the previous level is reported. A stored level of 3
                // whose end time is still ahead reads as 2, and it reads as 3 once that time has
                // passed.
                return _greatHallLevelConstruction <= IxnovioTime.UtcNow
                    ? __greatHallLevel
                    : __greatHallLevel - 1;
            }
            set
            {
                __greatHallLevel = value;
                try
                {
                    if (_greatHallLevelConstruction <= IxnovioTime.UtcNow)
                    {
                        OnGreatHallLevelChanged?.Invoke(value);
                    }
                    else
                    {
                        // While construction is pending, subscribers first receive the level below
                        // the stored one.
                        OnGreatHallLevelChanged?.Invoke(value - 1);
                        // A PromiseTimer polls until the construction time passes, then stops and
                        // assigns the stored level back to this property. That re-runs this setter
                        // on the finished branch and raises the event with the full level. Each
                        // assignment made while construction is pending starts its own timer.
                        var timer = new PromiseTimer().Run();
                        timer.WaitUntil(timeData => _greatHallLevelConstruction <= IxnovioTime.UtcNow)
                            .Then(() => { timer.Stop(); })
                            .Done(() => { _greatHallLevel = __greatHallLevel; });
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnGreatHallLevelChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnGreatHallLevelChanged Invoke Failed");
                }
            }
        }

        public event CitizenCountEventHandler OnCitizenTaxRateChanged;

        private uint __citizenTaxRate;
        /// <summary>
        /// Plain fields with no change events. Only Setup(GreatHallInfo) writes _taxMaxDuration;
        /// BoostTaxProduction also writes _taxBoostMultiplier.
        /// </summary>
        private uint _taxBoostMultiplier;
        private DateTime __taxLastCollectedAt;
        private float _taxMaxDuration;

        private uint _citizenTaxRate
        {
            get { return __citizenTaxRate; }
            set
            {
                __citizenTaxRate = value;
                try
                {
                    // Passes the backing field, which holds the value just stored.
                    OnCitizenTaxRateChanged?.Invoke(__citizenTaxRate);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnCitizenTaxRateChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnCitizenTaxRateChanged Invoke Failed");
                }
            }
        }

        public event TaxReserveEventHandler OnTaxReserveChanged;
        public event LastTaxCollectionEventhandler OnLastTaxCollectionChanged;
        public event ScoutCostEventHanlder OnScoutCostChanged ;

        private DateTime _taxLastCollectedAt
        {
            get { return __taxLastCollectedAt; }
            set
            {
                __taxLastCollectedAt = value;
                try
                {
                    OnLastTaxCollectionChanged?.Invoke(__taxLastCollectedAt);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnLastTaxCollectionChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnLastTaxCollectionChanged Invoke Failed");
                }
            }
        }

        private int __taxReserve;

        /// <summary>
        /// Signed, unlike the other counts. It is written by Setup, CreateCitizen, CollectTax, both
        /// boost calls and SetTaxReserve.
        /// </summary>
        private int _taxReserve
        {
            get { return __taxReserve; }
            set
            {
                __taxReserve = value;
                try
                {
                    OnTaxReserveChanged?.Invoke(__taxReserve);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnTaxReserveChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnTaxReserveChanged Invoke Failed");
                }
            }
        }

        private List<Resource> __scoutCost = new List<Resource>();
        /// <summary>
        /// Starts as an empty list until Setup or CreateCitizen assigns the list from the server
        /// response.
        /// </summary>
        private List<Resource> _scoutCost
        {
            get { return __scoutCost; }
            set
            {
                __scoutCost = value;
                try
                {
                    OnScoutCostChanged?.Invoke(__scoutCost);
                }
                catch (Exception ex)
                {
                    Log.Exception(
                        "OnScoutCostChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace,
                        "GreatHallProviderBridge.OnScoutCostChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// True only from the end of Setup(GreatHallInfo) until the next Setup() call or logout;
        /// every Get method checks it.
        /// </summary>
        bool _isSetup;

        #endregion

        /// <summary>
        /// Zenject supplies both dependencies.
        /// </summary>
        [Inject]
        public GreatHallProviderBridge(IApiClient apiClient, LogoutSignal logoutSiganl)
        {
            _apiClient = apiClient;
            _logoutSignal = logoutSiganl;
            // Registers OnLogoutSignal so that a logout marks the cached state as not ready.
            _logoutSignal += OnLogoutSignal;
        }

        public IPromise<uint> GetCitizenCount()
        {
            var promise = new Promise<uint>();
            // Ready path: progress is reported as complete and the promise is resolved
            // synchronously with the cached value.
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_citizenCount);
            }
            else
            {
                // Not-ready path: a PromiseTimer polls until _isSetup is true, stops itself, and
                // calls this method again, which now takes the ready path; its result is forwarded
                // to the returned promise. Every getter below repeats this pattern.
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetCitizenCount)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        public IPromise<DateTime> GetNextTaxBoostAvailableAt()
        {
            var promise = new Promise<DateTime>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_nextTaxBoostAvailableAt);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetNextTaxBoostAvailableAt)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        public IPromise<DateTime> GetTaxBoostStartedAt()
        {
            var promise = new Promise<DateTime>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_taxBoostStartedAt);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetTaxBoostStartedAt)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        public IPromise<DateTime> GetTaxLastCollectedAt()
        {
            var promise = new Promise<DateTime>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_taxLastCollectedAt);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetTaxLastCollectedAt)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve, ex => { promise.Reject(ex); });
            }

            return promise;
        }

        public IPromise<uint> GetCitizenTaxRate()
        {
            var promise = new Promise<uint>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_citizenTaxRate);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetCitizenTaxRate)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve, ex => { promise.Reject(ex); });
            }
            

            return promise;
        }

        public IPromise<uint> GetTaxBoostMultiplier()
        {
            var promise = new Promise<uint>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_taxBoostMultiplier);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetTaxBoostMultiplier)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve, ex => { promise.Reject(ex); });
            }
            

            return promise;
        }

        public IPromise<DateTime> GetNextCitizenAvailableAt()
        {
            var promise = new Promise<DateTime>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_nextCitizenAvailableAt);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetNextCitizenAvailableAt)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        public IPromise CreateCitizen()
        {
            var promise = new Promise();

            // Posts a new citizen to the player's inventory. API progress is forwarded, and
            // progress 1 is reported once the request settles, whether it succeeds or fails.
            _apiClient.Player.Inventory.Citizen.Post()
                .Progress(newProgress => { promise.ReportProgress(newProgress); })
                .Finally(() => { promise.ReportProgress(1f); })
                .Done(greathallinfo =>
                {
                    // Routed through SetNextCitizenAvailableAt so the one-second padding applies;
                    // the other fields are assigned directly. Each assignment raises its change
                    // event before the promise resolves.
                    SetNextCitizenAvailableAt(greathallinfo.NextCitizenAvailableAt);
                    _citizenCount = greathallinfo.CitizenCount;
                    _citizenTaxRate = greathallinfo.CitizenTaxRate;
                    _taxReserve = greathallinfo.TaxReserve;
                    _taxLastCollectedAt = greathallinfo.TaxLastCollectedAt;
                    _scoutCost = greathallinfo.ScoutCost;
                    promise.Resolve();
                    // The event is logged only when the count returned by the server is exactly 1.
                    if (_citizenCount == 1)
                    {
                        Log.Event("ADJUST_EVENT_TOKEN", "Adjust");
                    }
                }, ex => { promise.Reject(ex); });

            return promise;
        }

        public IPromise<uint> GetGreatHallLevel()
        {
            var promise = new Promise<uint>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                // Resolves with the effective level, which is one below the stored level while
                // construction is pending.
                promise.Resolve(_greatHallLevel);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetGreatHallLevel)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        /// <summary>
        /// Reads _hasGreatHall, which SetGreatHallLevel and Setup derive from the level and the
        /// construction time.
        /// </summary>
        public IPromise<bool> PlayerHasGreatHall()
        {
            var promise = new Promise<bool>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_hasGreatHall);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(PlayerHasGreatHall)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        public IPromise<List<Resource>> GetScoutCost()
        {
            var promise = new Promise<List<Resource>>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_scoutCost);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetScoutCost)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(scoutCost => { promise.Resolve(_scoutCost); }, ex => { promise.Reject(ex); });
            }
            
            return promise;
        }

        public void SetGreatHallLevel(uint newLevel, DateTime levelAvailableAfter)
        {
            // The construction time is stored first so the level setter below chooses between
            // immediate and delayed notification against the new time.
            _greatHallLevelConstruction = levelAvailableAfter;
            _greatHallLevel = newLevel;
            // Level 1 with its end time still ahead gives false, and level 1 after that time gives
            // true. Any level above 1 gives true even while its construction is pending.
            _hasGreatHall = (newLevel > 0 && levelAvailableAfter < IxnovioTime.UtcNow) || newLevel > 1;
        }

        public IPromise<CollectedTax> CollectTax()
        {
            var collectTaxPromise = new Promise<CollectedTax>();

            // A patch on the citizen inventory collects tax. The returned last-collection time and
            // reserve overwrite the cache and raise their events before the promise resolves with
            // the server result.
            _apiClient.Player.Inventory.Citizen.Patch()
                .Progress(newProgress => { collectTaxPromise.ReportProgress(newProgress); })
                .Finally(() => { collectTaxPromise.ReportProgress(1f); })
                .Done(collectedTax =>
                {
                    _taxLastCollectedAt = collectedTax.TaxLastCollectedAt;
                    _taxReserve = collectedTax.TaxReserve;
                    collectTaxPromise.Resolve(collectedTax);
                }, ex => { collectTaxPromise.Reject(ex); });

            return collectTaxPromise;
        }

        public IPromise<AdInstance> BoostCollectTax()
        {
            var boostTaxCollectionPromise = new Promise<AdInstance>();

            // Requests an ad of type BoostTaxCollection. The returned instance carries the new
            // collection time and reserve, which replace the cached ones.
            _apiClient.Player.Ad.Post(Communication.Protobuf.AdTypeEnum.BoostTaxCollection)
                .Progress(newProgress => { boostTaxCollectionPromise.ReportProgress(newProgress); })
                .Finally(() => { boostTaxCollectionPromise.ReportProgress(1f); })
                .Done(adInstance =>
                {
                    _taxLastCollectedAt = adInstance.TaxLastCollectedAt;
                    _taxReserve = adInstance.TaxReserve;
                    boostTaxCollectionPromise.Resolve(adInstance);
                }, ex => { boostTaxCollectionPromise.Reject(ex); });

            return boostTaxCollectionPromise;
        }

        public IPromise<AdInstance> BoostTaxProduction()
        {
            var boostTaxesPromise = new Promise<AdInstance>();

            _apiClient.Player.Ad.Post(Communication.Protobuf.AdTypeEnum.BoostTaxProduction)
                .Progress(newProgress => { boostTaxesPromise.ReportProgress(newProgress); })
                .Finally(() => { boostTaxesPromise.ReportProgress(1f); })
                .Done(adInstance =>
                {
                    // The boost start and end come from the ad instance, and the end time becomes
                    // the next time a boost is available. The multiplier has no event, so
                    // subscribers see the new value only through GetTaxBoostMultiplier.
                    _taxBoostStartedAt = adInstance.TaxBoostStartAt;
                    _nextTaxBoostAvailableAt = adInstance.TaxBoostEndAt;
                    _taxBoostMultiplier = adInstance.TaxBoostMultiplier;
                    _taxLastCollectedAt = adInstance.TaxLastCollectedAt;
                    _taxReserve = adInstance.TaxReserve;
                    boostTaxesPromise.Resolve(adInstance);
                }, ex => { boostTaxesPromise.Reject(ex); });

            return boostTaxesPromise;
        }

        /// <summary>
        /// _taxMaxDuration is written only by Setup(GreatHallInfo), so this value changes only on a
        /// new setup.
        /// </summary>
        public IPromise<float> GetTaxMaxDuration()
        {
            var promise = new Promise<float>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_taxMaxDuration);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetTaxMaxDuration)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }
            

            return promise;
        }

        public IPromise<int> GetTaxReserve()
        {
            var promise = new Promise<int>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                promise.Resolve(_taxReserve);
            }
            else
            {
                var timer = new PromiseTimer().Run();
                timer.WaitUntil(timeData => _isSetup)
                    .Then(() => { timer.Stop(); })
                    .Then(GetTaxReserve)
                    .Finally(() => { promise.ReportProgress(1f); })
                    .Done(promise.Resolve);
            }

            return promise;
        }

        public void SetTaxReserve(int newTaxReserve)
        {
            // Raises OnTaxReserveChanged like any other assignment to the reserve.
            _taxReserve = newTaxReserve;
        }

        public void SetNextCitizenAvailableAt(DateTime nextCitizenAvailableAt)
        {
            // Adds SecondsOfPadding and clamps at the top of the range. A time T becomes T plus
            // one second, while any time later than DateTime.MaxValue minus one second, including
            // MaxValue itself, becomes DateTime.MaxValue, so AddSeconds is never asked to leave
            // the valid range.
            _nextCitizenAvailableAt = nextCitizenAvailableAt <= DateTime.MaxValue.AddSeconds(-SecondsOfPadding)
                ? nextCitizenAvailableAt.AddSeconds(SecondsOfPadding)
                : DateTime.MaxValue;
        }

        /// <summary>
        /// Each field assignment raises that field's change event as it goes. _isSetup is set last,
        /// so waiting getters proceed only once all values are in place.
        /// </summary>
        public void Setup(GreatHallInfo greatHallInfo)
        {
            _citizenCount = greatHallInfo.CitizenCount;
            SetNextCitizenAvailableAt(greatHallInfo.NextCitizenAvailableAt);
            _greatHallLevelConstruction = greatHallInfo.GreatHallLevelAvailable;
            _greatHallLevel = greatHallInfo.GreatHallLevel;
            // Uses the effective level from the getter, so a first level still under construction
            // (stored 1, effective 0) gives false.
            _hasGreatHall = _greatHallLevel != 0;
            _citizenTaxRate = greatHallInfo.CitizenTaxRate;
            _taxBoostMultiplier = greatHallInfo.TaxBoostMultiplier;
            _taxLastCollectedAt = greatHallInfo.TaxLastCollectedAt;
            _taxReserve = greatHallInfo.TaxReserve;
            _taxMaxDuration = greatHallInfo.TaxMaxDuration;
            _nextTaxBoostAvailableAt = greatHallInfo.NextTaxBoostAvailableAt;
            _taxBoostStartedAt = greatHallInfo.TaxBoostStartedAt;
            _scoutCost = greatHallInfo.ScoutCost;
            _isSetup = true;
        }

        public IPromise Setup()
        {
            // Cleared first so getters called during the fetch wait for the new data instead of
            // serving the old. If the fetch fails, the flag stays false and those getters keep
            // polling.
            _isSetup = false;
            var promise = new Promise();
            _apiClient.Player.Get()
                .Progress(newProgress => { promise.ReportProgress(newProgress); })
                .Finally(() => { promise.ReportProgress(1f); })
                .Done(playerRetrieve =>
                {
                    // Setup(GreatHallInfo) sets _isSetup before the promise resolves, so
                    // continuations can read the getters at once.
                    Setup(playerRetrieve.GreatHallInfo);
                    promise.Resolve();
                }, ex => { promise.Reject(ex); });
            return promise;
        }

        private void OnLogoutSignal()
        {
            // Only the ready flag is reset; cached values stay until the next Setup overwrites
            // them.
            _isSetup = false;
        }
    }
}
