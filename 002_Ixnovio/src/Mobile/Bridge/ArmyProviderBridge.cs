/*
 * Caches the player's army in memory: units ready in the barracks, units still being recruited,
 * and troop stats keyed by troop type and level. Setup() fetches troop stats and the inventory in
 * parallel, merges them into one Army and passes it to Setup(Army), which fills the cache and sets
 * _isSetup. Getters called before that poll with a PromiseTimer until the flag is set, then call
 * themselves again. Server calls that change the inventory replace both unit lists from the
 * response. Each replacement goes through a property setter that raises the matching change event.
 * Logout clears the flag, so later reads wait for the next Setup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RSG;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;
using Zenject;

namespace Ixnovio.Mobile.Bridge
{
    public class ArmyProviderBridge : IArmyProvider
    {
        public event BarrackUnitCollectionEventHandler OnAvailableBarrackUnitsChanged;
        public event BarrackUnitCollectionEventHandler OnRecruitingBarrackUnitsChanged;
        public event TroopUnitCollectionEventHandler OnTroopStatsChanged;

        private readonly IApiClient _apiClient;
        private LogoutSignal _logoutSignal;

        /// <summary>
        /// The setter stores the collection and then raises the event with a new list built by
        /// ToList(). A handler that throws is logged and swallowed, so a failing subscriber cannot
        /// stop the promise chain that assigned the list.
        /// </summary>
        private ReadOnlyCollection<BarrackUnit> _availableBarrackUnits
        {
            get => __availableBarrackUnits;
            set
            {
                __availableBarrackUnits = value;
                try
                {
                    OnAvailableBarrackUnitsChanged?.Invoke(value.ToList());
                }
                catch (Exception ex)
                {
                    Log.Exception("OnAvailableTroopUnitsChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "ArmyProviderBridge.OnAvailableTroopUnitsChanged Invoke Failed");
                }
            }
        }
        private ReadOnlyCollection<BarrackUnit> __availableBarrackUnits;

        /// <summary>
        /// Works like the available list: the event receives a copied list, and any exception from
        /// a handler is logged instead of being rethrown.
        /// </summary>
        private ReadOnlyCollection<BarrackUnit> _recruitingBarrackUnits
        {
            get => __recruitingBarrackUnits;
            set
            {
                __recruitingBarrackUnits = value;
                try
                {
                    OnRecruitingBarrackUnitsChanged?.Invoke(value.ToList());
                }
                catch (Exception ex)
                {
                    Log.Exception("OnTrainingTroopUnitsChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "ArmyProviderBridge.OnTrainingTroopUnitsChanged Invoke Failed");
                }
            }
        }
        private ReadOnlyCollection<BarrackUnit> __recruitingBarrackUnits;

        /// <summary>
        /// Unlike the two unit lists, the event receives the stored dictionary itself, not a copy.
        /// Subscribers share the same instance that later Setup(Army) calls may clear.
        /// </summary>
        private Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>> _troopStats
        {
            get => __troopStats;
            set
            {
                __troopStats = value;
                try
                {
                    OnTroopStatsChanged?.Invoke(value);
                }
                catch (Exception ex)
                {
                    Log.Exception("OnTroopStatsChanged Event Failed: " + ex.Message + " \n Stack trace: " + ex.StackTrace, "ArmyProviderBridge.OnTroopStatsChanged Invoke Failed");
                }
            }
        }

        private Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>> __troopStats = new Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>();

        /// <summary>
        /// Gate for every getter: while false they wait and do not read the cache. Setup() sets it
        /// false, Setup(Army) sets it true and OnLogoutSignal clears it.
        /// </summary>
        private bool _isSetup;
        /// <summary>
        /// Set false only for the duration of a move in UpdateTroopUnitsLists.
        /// </summary>
        private bool _canUpdateTroopLists = true;

        [Inject]
        public ArmyProviderBridge(IApiClient apiClient, LogoutSignal logoutSignal)
        {
            _apiClient = apiClient;
            _logoutSignal = logoutSignal;
            // Registers for logout so a finished session marks the cache as not set up.
            _logoutSignal += OnLogoutSignal;
            // Both lists start empty, not null, so UpdateTroopUnitsLists and the getters can
            // enumerate them before the first Setup.
            _availableBarrackUnits = new List<BarrackUnit>().AsReadOnly();
            _recruitingBarrackUnits = new List<BarrackUnit>().AsReadOnly();
        }

        public IPromise<IEnumerable<BarrackUnit>> GetAvailableBarrackUnits()
        {
            var promise = new Promise<IEnumerable<BarrackUnit>>();
            // When set up, finished recruits are first moved into the available list, so the
            // result includes them. The caller gets a copy of the list.
            if (_isSetup)
            {
                UpdateTroopUnitsLists();
                promise.ReportProgress(1f);
                promise.Resolve(_availableBarrackUnits.ToList());
            }
            else
            {
                // Polls until another caller completes Setup, then stops the timer and recurses.
                // The recursive call takes the branch above, and its result is passed on. If Setup
                // never succeeds, this promise stays pending.
                var setupPromiseTimer = new PromiseTimer().Run();
                setupPromiseTimer.WaitUntil((timeData) => _isSetup)
                    .Then(() => setupPromiseTimer.Stop())
                    .Then(() => GetAvailableBarrackUnits())
                    .Done((availableTroops) =>
                        {
                            promise.ReportProgress(1f);
                            promise.Resolve(availableTroops);
                        }
                    );
            }

            return promise;
        }

        public IPromise<IEnumerable<BarrackUnit>> GetRecruitingBarrackUnits()
        {
            var promise = new Promise<IEnumerable<BarrackUnit>>();

            if (_isSetup)
            {
                UpdateTroopUnitsLists();
                promise.ReportProgress(1f);
                // Resolves with the stored read-only collection itself rather than a copy. The
                // list was just updated, so units that finished recruiting are already gone from
                // it.
                promise.Resolve(_recruitingBarrackUnits);
            }
            else
            {
                var setupPromiseTimer = new PromiseTimer().Run();
                setupPromiseTimer.WaitUntil((timeData) => _isSetup)
                    .Then(() => setupPromiseTimer.Stop())
                    .Then(() => GetRecruitingBarrackUnits())
                    .Done((trainingTroops) =>
                        {
                            promise.ReportProgress(1f);
                            promise.Resolve(trainingTroops);
                        }
                    );
            }

            return promise;
        }

        public IPromise<Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>> GetTroopStats()
        {
            var promise = new Promise<Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>>>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                // Shallow copy: callers may add or remove troop types without touching the cache,
                // but the per-level dictionaries inside are shared.
                promise.Resolve(_troopStats.ToDictionary(ts => ts.Key, ts => ts.Value));
            }
            else
            {
                var setupPromiseTimer = new PromiseTimer().Run();
                setupPromiseTimer.WaitUntil((timeData) => _isSetup)
                    .Then(() => setupPromiseTimer.Stop())
                    .Then(() => GetTroopStats())
                    .Done((troopStats) =>
                        {
                            promise.ReportProgress(1f);
                            promise.Resolve(troopStats);
                        }
                    );
            }

            return promise;
        }

        /// <summary>
        /// Rejects when the troop type has no entry, or when the type exists but has no stats for
        /// the level. For example, asking for level 7 of a type that only has levels 1 to 5 gives
        /// "No stats for level!".
        /// </summary>
        public IPromise<TroopUnit> GetTroopStat(TroopTypeEnum troopType, uint level)
        {
            var promise = new Promise<TroopUnit>();
            if (_isSetup)
            {
                promise.ReportProgress(1f);
                if (_troopStats.ContainsKey(troopType))
                {
                    if (_troopStats.TryGetValue(troopType, out Dictionary<uint, TroopUnit> levelToStats))
                    {
                        if (levelToStats.TryGetValue(level, out TroopUnit stats))
                        {
                            promise.Resolve(stats);
                        }
                        else
                        {
                            promise.Reject(new Exception("No stats for level!"));
                        }
                    }
                    else
                    {
                        promise.Reject(new Exception("No stats for troop!"));
                    }
                }
                else
                {
                    promise.Reject(new Exception("No stats for troop!"));
                }
            }
            else
            {
                var setupPromiseTimer = new PromiseTimer().Run();
                setupPromiseTimer.WaitUntil((timeData) => _isSetup)
                    .Then(() => setupPromiseTimer.Stop())
                    .Then(() => GetTroopStat(troopType, level))
                    .Finally(() => promise.ReportProgress(1f))
                    .Done((troopStat) =>
                        {
                            promise.Resolve(troopStat);
                        }, (ex) =>
                        {
                            promise.Reject(ex);
                        }
                    );
            }

            return promise;
        }

        public IPromise<Army> CreateBarrackUnits(IEnumerable<TroopTypeEnum> troopTypes)
        {
            var promise = new Promise<Army>();

            // Each enum value is sent as its uint value. Duplicates are kept, so passing the same
            // type twice requests two units.
            var payload = new AddTroopsProtoRequest
            {
                TroopTypes = troopTypes.Select(tt => (uint)tt).ToList()
            };

            _apiClient.Player.Inventory.Troop.Post(payload)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Done(
                    armyResponse =>
                {
                    // The server response is treated as the whole inventory. Both lists are
                    // replaced, and the available event fires before the recruiting event.
                    _availableBarrackUnits = armyResponse.AvailableTroopUnits.ToList().AsReadOnly();
                    _recruitingBarrackUnits = armyResponse.TrainingTroopUnits.ToList().AsReadOnly();

                    promise.ReportProgress(1f);
                    promise.Resolve(armyResponse);
                }, ex =>
                {
                    promise.ReportProgress(1f);
                    promise.Reject(ex);
                }
            );

            return promise;
        }

        /// <summary>
        /// Removes one unit still in training, identified by id. Like the other calls, both cached
        /// lists are replaced, but the caller receives only the training list from the response.
        /// </summary>
        public IPromise<IEnumerable<BarrackUnit>> RemoveRecruitingBarrackUnit(string id)
        {
            var promise = new Promise<IEnumerable<BarrackUnit>>();

            _apiClient.Player.Inventory.Troop.Delete(id)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Done(
                    armyResponse =>
                {
                    _availableBarrackUnits = armyResponse.AvailableTroopUnits.ToList().AsReadOnly();
                    _recruitingBarrackUnits = armyResponse.TrainingTroopUnits.ToList().AsReadOnly();

                    promise.ReportProgress(1f);
                    promise.Resolve(armyResponse.TrainingTroopUnits);
                }, ex =>
                {
                    promise.ReportProgress(1f);
                    promise.Reject(ex);
                }
            );

            return promise;
        }

        /// <summary>
        /// Removes an available unit by troop type. Both cached lists are still refreshed, and the
        /// caller receives only the available list.
        /// </summary>
        public IPromise<IEnumerable<BarrackUnit>> RemoveAvailableBarrackUnit(TroopTypeEnum troopType)
        {
            var promise = new Promise<IEnumerable<BarrackUnit>>();

            _apiClient.Player.Inventory.Troop.Delete(troopType)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Done(
                    armyResponse =>
                {
                    _availableBarrackUnits = armyResponse.AvailableTroopUnits.ToList().AsReadOnly();
                    _recruitingBarrackUnits = armyResponse.TrainingTroopUnits.ToList().AsReadOnly();

                    promise.ReportProgress(1f);
                    promise.Resolve(armyResponse.AvailableTroopUnits);
                }, ex =>
                {
                    promise.ReportProgress(1f);
                    promise.Reject(ex);
                }
            );

            return promise;
        }

        public IPromise<Army> ApplyRunesOnRecruitingBarrackUnits()
        {
            var promise = new Promise<Army>();

            _apiClient.Player.Rune.Troop.Post()
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Done(
                    armyResponse =>
                    {
                        _availableBarrackUnits = armyResponse.AvailableTroopUnits.ToList().AsReadOnly();
                        _recruitingBarrackUnits = armyResponse.TrainingTroopUnits.ToList().AsReadOnly();
                        // The response's TroopStats is overwritten with a shallow copy of the
                        // cached stats. The caller therefore gets stats from the local cache,
                        // whatever the response carried.
                        armyResponse.TroopStats = _troopStats.ToDictionary(ts => ts.Key, ts => ts.Value);

                        promise.ReportProgress(1f);
                        promise.Resolve(armyResponse);
                    }, ex =>
                    {
                        promise.ReportProgress(1f);
                        promise.Reject(ex);
                    }
                );

            // Runs as soon as the request is started, not when it succeeds, so the event is logged
            // even when the call fails.
            Log.Event("z8gepo", "Adjust");
            return promise;
        }

        /// <summary>
        /// A null argument is ignored and the current list is kept. Otherwise a copy replaces it
        /// and the recruiting event fires.
        /// </summary>
        public void ReSetupRecruitingBarrackUnits(IEnumerable<BarrackUnit> newRecruitingBarrackUnits)
        {
            if (newRecruitingBarrackUnits != null)
            {
                _recruitingBarrackUnits = newRecruitingBarrackUnits.ToList().AsReadOnly();
            }
        }

        public void ReSetupAvailableBarrackUnits(IEnumerable<BarrackUnit> newAvailableBarrackUnits)
        {
            if (newAvailableBarrackUnits != null)
            {
                _availableBarrackUnits = newAvailableBarrackUnits.ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Null lists in the Army become empty lists, so the invariant that both caches are
        /// non-null still holds. Troop stats are the last data step, and the flag is set only after
        /// all three caches are filled. Waiting getters therefore never see half-updated state.
        /// </summary>
        public void Setup(Army army)
        {
            if (army.AvailableTroopUnits != null)
            {
                _availableBarrackUnits = army.AvailableTroopUnits.ToList().AsReadOnly();
            }
            else
            {
                _availableBarrackUnits = new List<BarrackUnit>().AsReadOnly();
            }

            if (army.TrainingTroopUnits != null)
            {
                _recruitingBarrackUnits = army.TrainingTroopUnits.ToList().AsReadOnly();
            }
            else
            {
                _recruitingBarrackUnits = new List<BarrackUnit>().AsReadOnly();
            }

            // Clear goes directly to the backing field and raises no event. If army.TroopStats is
            // null, the old dictionary stays in place but empty. If it is not null, the Army's own
            // dictionary is stored by reference and OnTroopStatsChanged fires.
            _troopStats.Clear();
            if (army.TroopStats != null)
            {
                _troopStats = army.TroopStats;
            }

            _isSetup = true;
        }

        public IPromise Setup()
        {
            // Clearing the flag first makes every getter called during the reload wait for fresh
            // data instead of reading the old cache.
            _isSetup = false;

            var promise = new Promise();

            var troopStatsArmyProgress = 0f;
            var unitArmyProgress = 0f;

            Army troopStatsArmy = null;
            Army unitArmy = null;

            // The two requests run at the same time. This one supplies only TroopStats, and the
            // inventory request below supplies only the two unit lists.
            _apiClient.Player.Troop.Get()
                .Progress(newProgress =>
                {
                    troopStatsArmyProgress = newProgress / 2;
                }).Done(responseTroopStatsArmy =>
                {
                    troopStatsArmy = responseTroopStatsArmy;
                }, ex =>
                {
                    // A failure in either request rejects the outer promise at once. The polling
                    // condition below then stops waiting.
                    promise.Reject(ex);
                }
            );

            _apiClient.Player.Inventory.Troop.Get()
                .Progress(newProgress =>
                {
                    unitArmyProgress = newProgress / 2;
                }).Done(responseUnitArmy =>
                {
                    unitArmy = responseUnitArmy;
                }, ex =>
                {
                    promise.Reject(ex);
                }
            );

            var setupPromiseTimer = new PromiseTimer().Run();
            setupPromiseTimer.WaitUntil(
                    timeData => unitArmy != null && troopStatsArmy != null || promise.CurState == PromiseState.Rejected
                )
                .Then(() => setupPromiseTimer.Stop())
                .Finally(() => promise.ReportProgress(1f))
                .Done(() => {
                        // The check on Pending keeps a rejected setup from also calling
                        // Setup(Army) and Resolve.
                        if (promise.CurState == PromiseState.Pending)
                        {
                            var newArmy = new Army
                            {
                                AvailableTroopUnits = unitArmy.AvailableTroopUnits,
                                TrainingTroopUnits = unitArmy.TrainingTroopUnits,
                                TroopStats = troopStatsArmy.TroopStats
                            };
                            this.Setup(newArmy);
                            promise.Resolve();
                        }
                    }
                );

            return promise;
        }

        /// <summary>
        /// Moves units whose IsFinished is true from the recruiting list to the available list. For
        /// example, available [A] with recruiting [B finished, C not finished] becomes available
        /// [A, B] and recruiting [C]. Nothing changes when no recruit is finished.
        /// </summary>
        private void UpdateTroopUnitsLists()
        {
            var newAvailableTroops = new List<BarrackUnit>(_availableBarrackUnits);
            // This is a lazy query over the recruiting list as it was when the query was built. It
            // is evaluated by Any and AddRange before the recruiting list is replaced.
            var visibleTroops = _recruitingBarrackUnits.Where(barrackUnit => barrackUnit.IsFinished);
            if (visibleTroops.Any() && _canUpdateTroopLists)
            {
                // The flag is cleared before either setter fires. If a subscriber to the first
                // change event calls back into a getter, that call skips the move instead of
                // repeating it.
                _canUpdateTroopLists = false;

                newAvailableTroops.AddRange(visibleTroops);
                this._availableBarrackUnits = newAvailableTroops.AsReadOnly();

                var newTrainingTroops = new List<BarrackUnit>(_recruitingBarrackUnits);
                // Removes exactly the units that the same IsFinished test just added to the
                // available list, so no unit ends up in both lists.
                newTrainingTroops.RemoveAll(barrackUnit => barrackUnit.IsFinished);
                this._recruitingBarrackUnits = newTrainingTroops.AsReadOnly();
            }

            // Reset on every path, including the path where nothing moved, so the next getter call
            // can move units again.
            _canUpdateTroopLists = true;
        }

        private void OnLogoutSignal()
        {
            // Only the flag is cleared: the cached lists and stats remain, but getters wait until
            // a later Setup before they return them.
            _isSetup = false;
        }
    }
}
