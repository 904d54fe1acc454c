/*
 * Keeps a client-side cache of the player's buildings, vacancy counts, vacancy cost and per-type
 * build menu, and raises an event each time one of these is reassigned. The no-argument Setup
 * fetches three server resources at once and passes them to the three-argument Setup, which fills
 * the cache, fires a base-info signal and then sets the readiness flag. The getters,
 * UpdateBuilding, DeleteBuilding and ApplyRunes check that flag. Until it is set they poll with a
 * promise timer and call themselves again once it turns true; logout clears it. The other mutating
 * calls send a request through the API client and, on success, put the returned entry into a fresh
 * read-only list so the change event fires. Inventory and great-hall changes from other providers
 * feed back into the vacancy counts and the base's level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RSG;
using Ixnovio.Mobile.Signals;
using UnityEngine;
using Zenject;
using Ixnovio.Api.Poco;
using Ixnovio.Api;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Common;

namespace Ixnovio.Mobile.Bridge
{
    /// <summary>
    /// Implements IPlayerBuildingsProvider over IApiClient. All cached collections are replaced as
    /// a whole, never edited in place, so every change goes through a property setter that raises
    /// the matching event.
    /// </summary>
    public class PlayerBuildingsProviderBridge : IPlayerBuildingsProvider
    {
        private IPlayerInventory _playerInventory;
        private IGreatHallProvider _greatHallProvider;
        private IApiClient _apiClient;

        /// <summary>
        /// Fired from Setup with the player base's coordinates, parcel, name and entity id once the
        /// cache is filled.
        /// </summary>
        private BaseInfoSignal _baseInfoSignal;
        private LogoutSignal _logoutSignal;

        public event MapEntityCollectionEventHandler OnAllPlayerBuildingsChange;
        public event VacanciesEventHandler OnMaxVacanciesChange;
        public event VacanciesEventHandler OnCurrentVacancyCountChange;
        public event VacancyCostEventHandler OnVacancyCostChange;
        public event MapEntityChangedEventHandler OnBuildingUpgraded;
        public event MapEntityChangedEventHandler OnOutpostCollected;
        public event MapEntityChangedEventHandler OnBuildingCreated;
        public event MapEntityChangedEventHandler OnBuildingUpdated;
        public event MapBuildingListEventHandler OnMapBuildListChange;
        public event DeletedBuildingEventHandler OnBuildingDeleted;

        /// <summary>
        /// Backing store for _buildings; always read through the property so that assignments raise
        /// OnAllPlayerBuildingsChange.
        /// </summary>
        private ReadOnlyCollection<MapEntity> __buildings;
        private ReadOnlyCollection<MapEntity> _buildings
        {
            get
            {
                return __buildings;
            }
            set
            {
                __buildings = value;

                // Every assignment raises the event, including the empty list set in the
                // constructor, even when the content is unchanged.
                if (OnAllPlayerBuildingsChange != null)
                {
                    try
                    {
                        // Subscribers get a new List copy, so changing it does not affect the
                        // cached read-only collection.
                        OnAllPlayerBuildingsChange?.Invoke(value.ToList());
                    }
                    catch (Exception e)
                    {
                        // The handler's exception is logged and swallowed, so the assignment and
                        // whatever the caller does next still go ahead.
                        Log.Exception("OnAllPlayerBuildingsChange Event Failed: " + e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnAllPlayerBuildingsChange Invoke Failed");
                    }
                }
            }
        }
        /// <summary>
        /// Vacancy limit, set from PlayerVacancy in Setup and from the LandClaim capacity in
        /// OnInventoryItemsChanged.
        /// </summary>
        private int __maxVacancies;
        private int _maxVacancies
        {
            get
            {
                return __maxVacancies;
            }
            set
            {
                __maxVacancies = value;

                // Raised on every assignment, even when the value is unchanged;
                // OnInventoryItemsChanged compares values first to avoid needless events.
                try
                {
                    OnMaxVacanciesChange?.Invoke(value);
                }
                catch (Exception e)
                {
                    Log.Exception("OnMaxVacanciesChange Event Failed: " + e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnMaxVacanciesChange Invoke Failed");
                }
            }
        }
        /// <summary>
        /// Vacancy count in use, set from PlayerVacancy in Setup and from the LandClaim value in
        /// OnInventoryItemsChanged.
        /// </summary>
        private int __currentVacancies;
        private int _currentVacancies
        {
            get
            {
                return __currentVacancies;
            }
            set
            {
                __currentVacancies = value;

                try
                {
                    OnCurrentVacancyCountChange?.Invoke(value);
                }
                catch (Exception e)
                {
                    Log.Exception("OnCurrentVacancyCountChange Event Failed: " + e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnCurrentVacancyCountChange Invoke Failed");
                }
            }
        }
        /// <summary>
        /// Price of the next vacancy. CreateBuilding may set it to null when the server sends no
        /// next cost.
        /// </summary>
        private Resource __vacancyCost;
        private Resource _vacancyCost
        {
            get
            {
                return __vacancyCost;
            }
            set
            {
                __vacancyCost = value;

                try
                {
                    OnVacancyCostChange?.Invoke(value);
                }
                catch (Exception e)
                {
                    Log.Exception("OnVacancyCostChange Event Failed: " + e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnVacancyCostChange Invoke Failed");
                }
            }
        }
        /// <summary>
        /// Per-type build entries with their CurrentBuildingCount. Create and delete change the
        /// count on the entry object itself, then rewrap the list so OnMapBuildListChange fires.
        /// </summary>
        private ReadOnlyCollection<BuildingTypeEntry> __mapBuildingList;
        private ReadOnlyCollection<BuildingTypeEntry> _mapBuildingList
        {
            get
            {
                return __mapBuildingList;
            }
            set
            {
                __mapBuildingList = value;

                try
                {
                    OnMapBuildListChange?.Invoke(value);
                }
                catch (Exception e)
                {
                    Log.Exception("OnMapBuildListChange Event Failed: " + e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnMapBuildListChange Invoke Failed");
                }
            }
        }

        /// <summary>
        /// Readiness gate: false until the three-argument Setup finishes, reset at the start of a
        /// refresh through Setup() and on logout.
        /// </summary>
        private bool _isSetup;

        /// <summary>
        /// Zenject constructor injection. It starts with an empty building list so reads never see
        /// null, and it subscribes to logout, inventory and great-hall changes for the provider's
        /// lifetime.
        /// </summary>
        [Inject]
        public PlayerBuildingsProviderBridge(IApiClient apiClient, BaseInfoSignal baseInfoSignal, IPlayerInventory playerInventory, IGreatHallProvider greatHallProvider, LogoutSignal logoutSignal)
        {
            _apiClient = apiClient;
            _baseInfoSignal = baseInfoSignal;
            _playerInventory = playerInventory;
            _greatHallProvider = greatHallProvider;
            _logoutSignal = logoutSignal;

            _buildings = new ReadOnlyCollection<MapEntity>(new List<MapEntity>());

            _logoutSignal += OnLogoutSignal;
            _playerInventory.OnInventoryItemsChanged += OnInventoryItemsChanged;
            _greatHallProvider.OnGreatHallLevelChanged += OnGreatHallLevelChanged;
        }

        /// <summary>
        /// Keeps the base's BuildingLevel in step with the great hall. It waits for readiness
        /// through GetPlayerBase, so changes that arrive before setup are applied afterwards.
        /// </summary>
        private void OnGreatHallLevelChanged(uint newGreatHallLevel)
        {
            GetPlayerBase().Done(playerBase =>
            {
                int z = (int)newGreatHallLevel;
                // Example: the base shows level 3 and the hall reports 4, so the level becomes 4
                // and the entry is reinserted. A repeated 4 makes no change and raises no event.
                if (playerBase.BuildingLevel != z)
                {
                    playerBase.BuildingLevel = z;
                    // The base object was changed in place, so UpdateBuilding finds it by its own
                    // truncated coordinates and parcel and swaps it for itself. That raises both
                    // OnAllPlayerBuildingsChange and OnBuildingUpdated.
                    UpdateBuilding((int)playerBase.Location.x, (int)playerBase.Location.y, (int)playerBase.ParcelId, playerBase);
                }
            });
        }

        /// <summary>
        /// Resolves with the cached building collection, which is the read-only snapshot current
        /// when the promise resolves.
        /// </summary>
        public IPromise<IEnumerable<MapEntity>> GetAllPlayerBuildings()
        {
            var allPlayerBuildingsPromise = new Promise<IEnumerable<MapEntity>>();
            // Progress is reported as complete before resolving, so progress listeners always see
            // 1 first.
            if (_isSetup)
            {
                allPlayerBuildingsPromise.ReportProgress(1f);
                allPlayerBuildingsPromise.Resolve(_buildings);
            }
            else
            {
                // Waiting path, shared by the other gated methods: a running PromiseTimer polls
                // the flag. Once it is set, the timer is stopped and the method is called again,
                // which now takes the ready branch. Its result is forwarded to the outer promise.
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetAllPlayerBuildings())
                .Finally(() => allPlayerBuildingsPromise.ReportProgress(1f))
                .Done(playerBuildings =>
                {
                    allPlayerBuildingsPromise.Resolve(playerBuildings);
                });
            }
            return allPlayerBuildingsPromise;
        }

        /// <summary>
        /// Resolves with entries whose type is LumberMillOutpost or StoneQuarryOutpost.
        /// </summary>
        public IPromise<IEnumerable<MapEntity>> GetPlayerOutposts()
        {
            var playerOutpostsPromise = new Promise<IEnumerable<MapEntity>>();
            if (_isSetup)
            {
                // Where is deferred, but it reads the collection held at this moment. Later
                // replacements of _buildings do not show up when the caller enumerates.
                IEnumerable<MapEntity> outpostsEnumerator = _buildings.Where(building => building.BuildingType == BuildingTypeEnum.LumberMillOutpost
                || building.BuildingType == BuildingTypeEnum.StoneQuarryOutpost);

                playerOutpostsPromise.ReportProgress(1f);
                playerOutpostsPromise.Resolve(outpostsEnumerator);
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetPlayerOutposts())
                .Finally(() => playerOutpostsPromise.ReportProgress(1f))
                .Done(playerBuildings =>
                {
                    playerOutpostsPromise.Resolve(playerBuildings);
                });
            }
            return playerOutpostsPromise;
        }

        /// <summary>
        /// Finds the first entry of type Base. It rejects with "No base!" when there is none, and
        /// the rejection is forwarded through the waiting path as well.
        /// </summary>
        public IPromise<MapEntity> GetPlayerBase()
        {
            var playerBasePromise = new Promise<MapEntity>();
            if (_isSetup)
            {
                MapEntity playerBase = _buildings.FirstOrDefault(building => building.BuildingType == BuildingTypeEnum.Base);

                playerBasePromise.ReportProgress(1f);

                if (playerBase != null)
                {
                    // Marks the base as the player's own each time it is looked up.
                    playerBase.IsPlayers = true;
                    playerBasePromise.Resolve(playerBase);
                }
                else
                {
                    playerBasePromise.Reject(new System.Exception("No base!"));
                }
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetPlayerBase())
                .Finally(() => playerBasePromise.ReportProgress(1f))
                .Done(playerBase =>
                {
                    playerBasePromise.Resolve(playerBase);
                }, ex =>
                {
                    playerBasePromise.Reject(ex);
                });
            }
            return playerBasePromise;
        }

        /// <summary>
        /// Resolves with the cached entries of type Vacancy, filtered lazily over the current
        /// snapshot like GetPlayerOutposts.
        /// </summary>
        public IPromise<IEnumerable<MapEntity>> GetPlayerVacancies()
        {
            var playerVacanciesPromise = new Promise<IEnumerable<MapEntity>>();
            if (_isSetup)
            {
                playerVacanciesPromise.ReportProgress(1f);
                IEnumerable<MapEntity> buildingList = _buildings.Where(building => building.BuildingType == BuildingTypeEnum.Vacancy);
                playerVacanciesPromise.Resolve(buildingList);
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetPlayerVacancies())
                .Finally(() => playerVacanciesPromise.ReportProgress(1f))
                .Done(playerBuildings =>
                {
                    playerVacanciesPromise.Resolve(playerBuildings);
                }, ex =>
                {
                    playerVacanciesPromise.Reject(ex);
                });
            }
            return playerVacanciesPromise;
        }

        /// <summary>
        /// Resolves with the cached vacancy limit once setup is done.
        /// </summary>
        public IPromise<int> GetMaxVacancies()
        {
            var maxVacanciesPromise = new Promise<int>();
            if (_isSetup)
            {
                maxVacanciesPromise.ReportProgress(1);
                maxVacanciesPromise.Resolve(_maxVacancies);
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetMaxVacancies())
                .Finally(() => maxVacanciesPromise.ReportProgress(1))
                .Done(maxVacancies =>
                {
                    maxVacanciesPromise.Resolve(maxVacancies);
                }, ex =>
                {
                    maxVacanciesPromise.Reject(ex);
                });
            }
            return maxVacanciesPromise;
        }

        /// <summary>
        /// Resolves with the cached count of vacancies in use once setup is done.
        /// </summary>
        public IPromise<int> GetCurrentVacancyCount()
        {
            var currentVacanciesPromise = new Promise<int>();
            if (_isSetup)
            {
                currentVacanciesPromise.ReportProgress(1);
                currentVacanciesPromise.Resolve(_currentVacancies);
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetCurrentVacancyCount())
                .Finally(() => currentVacanciesPromise.ReportProgress(1))
                .Done(maxVacancies =>
                {
                    currentVacanciesPromise.Resolve(maxVacancies);
                }, ex =>
                {
                    currentVacanciesPromise.Reject(ex);
                });
            }
            return currentVacanciesPromise;
        }

        /// <summary>
        /// Resolves with the cached vacancy purchase cost, which may be null after CreateBuilding.
        /// </summary>
        public IPromise<Resource> GetVacancyCost()
        {
            var vacancyCostPromise = new Promise<Resource>();
            if (_isSetup)
            {
                vacancyCostPromise.ReportProgress(1);
                vacancyCostPromise.Resolve(_vacancyCost);
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetVacancyCost())
                .Finally(() => vacancyCostPromise.ReportProgress(1))
                .Done(vacancyCost =>
                {
                    vacancyCostPromise.Resolve(vacancyCost);
                }, ex =>
                {
                    vacancyCostPromise.Reject(ex);
                });
            }
            return vacancyCostPromise;
        }

        /// <summary>
        /// Resolves with the cached build-menu entries once setup is done.
        /// </summary>
        public IPromise<IEnumerable<BuildingTypeEntry>> GetMapBuildingList()
        {
            var mapBuildingListPromise = new Promise<IEnumerable<BuildingTypeEntry>>();
            if (_isSetup)
            {
                mapBuildingListPromise.ReportProgress(1);
                mapBuildingListPromise.Resolve(_mapBuildingList);
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => GetMapBuildingList())
                .Finally(() => mapBuildingListPromise.ReportProgress(1))
                .Done(mapBuildingList =>
                {
                    mapBuildingListPromise.Resolve(mapBuildingList);
                }, ex =>
                {
                    mapBuildingListPromise.Reject(ex);
                });
            }
            return mapBuildingListPromise;
        }

        /// <summary>
        /// Loads the cache from server payloads. Each assignment raises its event, and the
        /// readiness flag is set only after every value is in place.
        /// </summary>
        public void Setup(PlayerBuildings playerBuildings, PlayerVacancy playerVacancy, MapBuildingList mapBuildingList)
        {
            if (playerBuildings.Buildings != null)
            {
                // Each entity is flagged as the player's own while being copied into a new list.
                _buildings = new ReadOnlyCollection<MapEntity>(playerBuildings.Buildings.Select(me => { me.IsPlayers = true; return me; }).ToList());
            }
            else
            {
                _buildings = new ReadOnlyCollection<MapEntity>(new List<MapEntity>());
            }

            // A null list from the server becomes an empty collection, so later FirstOrDefault
            // lookups never hit null.
            if (mapBuildingList.BuildingsList != null)
            {
                _mapBuildingList = new ReadOnlyCollection<BuildingTypeEntry>(mapBuildingList.BuildingsList);
            }
            else
            {
                _mapBuildingList = new ReadOnlyCollection<BuildingTypeEntry>(new List<BuildingTypeEntry>());
            }

            // The three vacancy assignments each raise their own event, in this order: max,
            // current, cost.
            _maxVacancies = playerVacancy.MaxVacancies;
            _currentVacancies = playerVacancy.CurrentVacancies;
            _vacancyCost = playerVacancy.PurchaseCost;

            // The flag is still false here, so this lookup takes the waiting path. The signal
            // fires on a later timer tick, after the flag below is set. If no base exists, no
            // signal is fired.
            GetPlayerBase().Done(playerBase =>
            {
                _baseInfoSignal.Fire(new BaseInfo((int)playerBase.Location.x, (int)playerBase.Location.y, (int)playerBase.ParcelId, true, playerBase.BuildingName, playerBase.EntityId));
            });
            _isSetup = true;
        }

        /// <summary>
        /// Refreshes the cache from the server. The returned promise resolves after the
        /// three-argument Setup has run, or rejects with the first request failure.
        /// </summary>
        public IPromise Setup()
        {
            // Clearing the flag first makes gated calls made during the refresh wait for the new
            // data.
            _isSetup = false;

            Promise promise = new Promise();

            PlayerBuildings curPlayerBuildings = null;
            PlayerVacancy curPlayerVacancy = null;
            MapBuildingList curMapBuildingList = null;

            float playerBuildingsProgress = 0f;
            float playerVacancyProgress = 0f;
            float mapBuildingListProgress = 0f;
            
            // The three requests run at the same time. Each success only stores its payload, and
            // the timer below decides when all three have arrived.
            _apiClient.Player.Building.Get()
                .Progress(newPlayerBuildingsProgress =>
                {
                    playerBuildingsProgress = newPlayerBuildingsProgress / 3;
                })
                .Done(playerBuildings =>
                {
                    curPlayerBuildings = playerBuildings;

                }, ex =>
                {
                    // The first failure rejects the shared promise. A later failure from another
                    // request is ignored because the promise is no longer pending.
                    if (promise.CurState == PromiseState.Pending) promise.Reject(ex);
                });

            _apiClient.Player.Vacancy.Get()
                .Progress(newPlayerVacancyProgress =>
                {
                    playerVacancyProgress = newPlayerVacancyProgress / 3;
                })
                .Done(playerVacancy =>
                {
                    curPlayerVacancy = playerVacancy;

                }, ex =>
                {
                    if (promise.CurState == PromiseState.Pending) promise.Reject(ex);
                });

            _apiClient.Player.Building.TileBuildMenu.Get()
                .Progress(newMapBuildingListProgress =>
                {
                    mapBuildingListProgress = newMapBuildingListProgress / 3;
                })
                .Done(mapBuildingList =>
                {
                    curMapBuildingList = mapBuildingList;

                }, ex =>
                {
                    if (promise.CurState == PromiseState.Pending) promise.Reject(ex);
                });

            // The timer stops once all three payloads are present or the promise has been
            // rejected. Without the rejection check, it would keep polling forever after a
            // failure.
            IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

            setupPromiseTimer.WaitUntil(timeData => (curPlayerBuildings != null && curPlayerVacancy != null && curMapBuildingList != null) || promise.CurState == PromiseState.Rejected)
            .Then(() => setupPromiseTimer.Stop())
            .Finally(() => promise.ReportProgress(1f))
            .Done(() =>
            {
                // After a rejection the state is no longer Pending, so the cache is left as it was
                // and the flag stays false.
                if (promise.CurState == PromiseState.Pending)
                {
                    Setup(curPlayerBuildings, curPlayerVacancy, curMapBuildingList);

                    promise.Resolve();
                }
            });

            return promise;
        }

        /// <summary>
        /// Creates a building through a POST to the parcel. The server's created entry goes into
        /// the cache and the build-menu count for the type is incremented.
        /// </summary>
        public IPromise<MapEntity> CreateBuilding(int tileIdX, int tileIdY, int parcelId, BuildingTypeEnum buildingType)
        {
            Promise<MapEntity> promise = new Promise<MapEntity>();

            _apiClient.Tile.Parcel.Post(tileIdX.ToString(), tileIdY.ToString(), parcelId.ToString(), buildingType)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Finally(() => promise.ReportProgress(1f))
                .Done(createdMapEntity =>
                {
                    List<Resource> nextVacancyCost = createdMapEntity.NextVacancyCost;
                    // The first entry of NextVacancyCost becomes the new cost. A null list or an
                    // empty list both set the cost to null.
                    _vacancyCost = (nextVacancyCost == null) ? null : nextVacancyCost.FirstOrDefault();

                    MapEntity newMapEntity = createdMapEntity.CreatedBuilding;
                    newMapEntity.IsPlayers = true;

                    // Any cached entry at the same Location and ParcelId is replaced, so one slot
                    // never holds two entries. For example, an entry at (4, 7) parcel 2 is swapped
                    // for the new building rather than joined by it.
                    MapEntity oldEntity = _buildings.FirstOrDefault(mapEntity => mapEntity.Location == newMapEntity.Location && mapEntity.ParcelId == newMapEntity.ParcelId);

                    List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);

                    if (oldEntity != null)
                    {
                        updatedBuildingsList.Remove(oldEntity);
                    }

                    updatedBuildingsList.Add(newMapEntity);

                    _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                    // The promise is resolved before OnBuildingCreated fires, so promise handlers
                    // see the updated list first.
                    promise.Resolve(newMapEntity);

                    try
                    {
                        OnBuildingCreated?.Invoke(newMapEntity);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnBuildingCreated event failed");
                    }

                    // Only types already present in the build menu are counted. An unknown type
                    // leaves the menu untouched.
                    BuildingTypeEntry buildingTypeEntry = _mapBuildingList.FirstOrDefault(bte => bte.BuildingType == buildingType);
                    if (buildingTypeEntry != null)
                    {
                        buildingTypeEntry.CurrentBuildingCount++;

                        List<BuildingTypeEntry> updatedMapBuildingList = new List<BuildingTypeEntry>(_mapBuildingList);

                        // The list is rewrapped only so the setter raises OnMapBuildListChange;
                        // the incremented count is already on the shared entry object.
                        _mapBuildingList = new ReadOnlyCollection<BuildingTypeEntry>(updatedMapBuildingList);
                    }
                    // Logs the event only when the list holds exactly two entries after the
                    // insert. A replacement of an existing entry leaves the count unchanged.
                    if(_buildings.Count == 2)
                    {
                        Log.Event("FIRST_BUILDING_EVENT_TOKEN", "Adjust");
                    }
                }, ex =>
                {
                    promise.Reject(ex);
                });

            return promise;
        }

        /// <summary>
        /// Sends a PUT with the new rotation for the given building and replaces the cached entry
        /// at the returned Location and ParcelId. Only OnAllPlayerBuildingsChange is raised.
        /// </summary>
        public IPromise<MapEntity> UpdateRotation(int tileIdX, int tileIdY, int parcelId, int rotation, string buildingId)
        {
            Promise<MapEntity> promise = new Promise<MapEntity>();

            // The cast to ushort is unchecked, so values outside 0 to 65535 wrap; for example, -1
            // becomes 65535.
            BuildingUpdateProtoRequest request = new BuildingUpdateProtoRequest()
            {
                Rotation = (ushort)rotation,
                BuildingId = buildingId
            };

            _apiClient.Tile.Parcel.Put(tileIdX.ToString(), tileIdY.ToString(), parcelId.ToString(), request)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Finally(() => promise.ReportProgress(1f))
                .Done(newMapEntity =>
                {
                    // The match uses the returned entity's position, not the tile arguments, so
                    // the server's data decides which entry is replaced.
                    MapEntity oldEntity = _buildings.FirstOrDefault(mapEntity => mapEntity.Location == newMapEntity.Location && mapEntity.ParcelId == newMapEntity.ParcelId);

                    List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);

                    if (oldEntity != null)
                    {
                        updatedBuildingsList.Remove(oldEntity);
                    }

                    updatedBuildingsList.Add(newMapEntity);

                    _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                    promise.Resolve(newMapEntity);
                }, ex =>
                {
                    promise.Reject(ex);
                });

            return promise;
        }

        /// <summary>
        /// Sends a PUT with UpgradeLevel set. The returned entity replaces the cached one at the
        /// same Location and ParcelId, and OnBuildingUpgraded follows after the promise resolves.
        /// </summary>
        public IPromise<MapEntity> UpgradeBuilding(int tileIdX, int tileIdY, int parcelId, string buildingId)
        {
            Promise<MapEntity> promise = new Promise<MapEntity>();

            BuildingUpdateProtoRequest request = new BuildingUpdateProtoRequest()
            {
                UpgradeLevel = true,
                BuildingId = buildingId
            };

            _apiClient.Tile.Parcel.Put(tileIdX.ToString(), tileIdY.ToString(), parcelId.ToString(), request)
                .Progress(newProgress => promise.ReportProgress(newProgress))
                .Finally(() => promise.ReportProgress(1f))
                .Done(newMapEntity =>
                {
                    MapEntity oldEntity = _buildings.FirstOrDefault(mapEntity => mapEntity.Location == newMapEntity.Location && mapEntity.ParcelId == newMapEntity.ParcelId);

                    List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);

                    if (oldEntity != null)
                    {
                        updatedBuildingsList.Remove(oldEntity);
                    }

                    updatedBuildingsList.Add(newMapEntity);

                    _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                    promise.Resolve(newMapEntity);

                    // The null check makes the direct call safe when nothing is subscribed;
                    // handler exceptions are logged without the stack trace.
                    if (OnBuildingUpgraded != null)
                    {
                        try
                        {
                            OnBuildingUpgraded(newMapEntity);
                        }
                        catch (Exception e)
                        {
                            Log.Exception("OnBuildingUpgraded Event Failed: " + e.Message, "PlayerBuildingsProviderBridge.OnBuildingUpgraded Invoke Failed");
                        }
                    }
                }, ex =>
                {
                    promise.Reject(ex);
                });

            return promise;
        }

        /// <summary>
        /// Collects resources from one outpost with a PATCH. The promise resolves with the full
        /// collection result whether or not the cache changed.
        /// </summary>
        public IPromise<OutpostResourceCollection> CollectOutpost(int tildIdX, int tileIdY, int parcelId, string buildingId)
        {
            Promise<OutpostResourceCollection> collectOutpostPromise = new Promise<OutpostResourceCollection>();

            TileBuildingProtoRequest request = new TileBuildingProtoRequest()
            {
                BuildingId = buildingId
            };

            _apiClient.Tile.Parcel.Patch(tildIdX.ToString(), tileIdY.ToString(), parcelId.ToString(), request)
                .Progress(newProgress => collectOutpostPromise.ReportProgress(newProgress))
                .Finally(() => collectOutpostPromise.ReportProgress(1f))
                .Done(resourceCollection =>
                {
                    // Only the first updated building is applied to the cache, even if the
                    // response lists more.
                    MapEntity updatedOutpost = resourceCollection.UpdatedBuildings.FirstOrDefault();

                    // Entries not flagged as the player's own are skipped, so they never enter the
                    // player's cache.
                    if (updatedOutpost != null && updatedOutpost.IsPlayers)
                    {
                        List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);
                        MapEntity oldMapEntity = updatedBuildingsList.FirstOrDefault(me => me.Location == updatedOutpost.Location && me.ParcelId == updatedOutpost.ParcelId);
                        if (oldMapEntity != null)
                        {
                            updatedBuildingsList.Remove(oldMapEntity);
                        }
                        updatedBuildingsList.Add(updatedOutpost);

                        _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                        if (OnOutpostCollected != null)
                        {
                            try
                            {
                                OnOutpostCollected(updatedOutpost);
                            }
                            catch (Exception e)
                            {
                                Log.Exception("OnOutpostCollected Event Failed: " + e.Message, "PlayerBuildingsProviderBridge.OnOutpostCollected Invoke Failed");
                            }
                        }
                    }

                    // Resolved after OnOutpostCollected, unlike create and upgrade, which resolve
                    // before their events.
                    collectOutpostPromise.Resolve(resourceCollection);
                }, ex =>
                {
                    collectOutpostPromise.Reject(ex);
                });

            return collectOutpostPromise;
        }

        /// <summary>
        /// Collects from all outposts in one PUT and applies every returned player-owned outpost to
        /// the cache.
        /// </summary>
        public IPromise<OutpostResourceCollection> CollectAllOutposts()
        {
            Promise<OutpostResourceCollection> collectOutpostPromise = new Promise<OutpostResourceCollection>();

            _apiClient.Tile.CollectFromAllOutposts.Put()
                .Progress(newProgress => collectOutpostPromise.ReportProgress(newProgress))
                .Finally(() => collectOutpostPromise.ReportProgress(1f))
                .Done(resourceCollection =>
                {
                    // Each outpost rebuilds and reassigns the list. Three updated outposts give
                    // three OnAllPlayerBuildingsChange events and three OnOutpostCollected events,
                    // in response order.
                    foreach (MapEntity updatedOutpost in resourceCollection.UpdatedBuildings)
                    {
                        if (updatedOutpost != null && updatedOutpost.IsPlayers)
                        {
                            List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);
                            MapEntity oldMapEntity = updatedBuildingsList.FirstOrDefault(me => me.Location == updatedOutpost.Location && me.ParcelId == updatedOutpost.ParcelId);
                            if (oldMapEntity != null)
                            {
                                updatedBuildingsList.Remove(oldMapEntity);
                            }
                            updatedBuildingsList.Add(updatedOutpost);

                            _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                            if (OnOutpostCollected != null)
                            {
                                try
                                {
                                    OnOutpostCollected(updatedOutpost);
                                }
                                catch (Exception e)
                                {
                                    Log.Exception("OnOutpostCollected Event Failed: " + e.Message, "PlayerBuildingsProviderBridge.OnOutpostCollected Invoke Failed");
                                }
                            }
                        }
                    }

                    collectOutpostPromise.Resolve(resourceCollection);
                }, ex =>
                {
                    collectOutpostPromise.Reject(ex);
                });

            return collectOutpostPromise;
        }

        /// <summary>
        /// Posts an ad of type BoostOutpostCollection and applies the outposts it returns to the
        /// cache, the same way CollectAllOutposts does.
        /// </summary>
        public IPromise<AdInstance> BoostCollectAllOutposts()
        {
            Promise<AdInstance> boostCollectAllOutposts = new Promise<AdInstance>();

            _apiClient.Player.Ad.Post(AdTypeEnum.BoostOutpostCollection)
                .Progress(newProgress => boostCollectAllOutposts.ReportProgress(newProgress))
                .Finally(() => boostCollectAllOutposts.ReportProgress(1f))
                .Done(adInstance =>
                {
                    // UpdatedOutposts from the ad response take the same per-outpost path: replace
                    // by Location and ParcelId, reassign, then raise OnOutpostCollected.
                    foreach (MapEntity updatedOutpost in adInstance.UpdatedOutposts)
                    {
                        if (updatedOutpost != null && updatedOutpost.IsPlayers)
                        {
                            List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);
                            MapEntity oldMapEntity = updatedBuildingsList.FirstOrDefault(me => me.Location == updatedOutpost.Location && me.ParcelId == updatedOutpost.ParcelId);
                            if (oldMapEntity != null)
                            {
                                updatedBuildingsList.Remove(oldMapEntity);
                            }
                            updatedBuildingsList.Add(updatedOutpost);

                            _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                            if (OnOutpostCollected != null)
                            {
                                try
                                {
                                    OnOutpostCollected(updatedOutpost);
                                }
                                catch (Exception e)
                                {
                                    Log.Exception("OnOutpostCollected Event Failed: " + e.Message, "PlayerBuildingsProviderBridge.OnOutpostCollected Invoke Failed");
                                }
                            }
                        }
                    }

                    boostCollectAllOutposts.Resolve(adInstance);
                }, ex =>
                {
                    boostCollectAllOutposts.Reject(ex);
                });

            return boostCollectAllOutposts;
        }

        /// <summary>
        /// Replaces a cached entry with the given one without contacting the server. It rejects
        /// when no entry matches the tile and parcel.
        /// </summary>
        public IPromise UpdateBuilding(int tileIdX, int tileIdY, int parcelId, MapEntity mapEntity)
        {
            Promise promise = new Promise();
            if (_isSetup)
            {
                promise.ReportProgress(1f);

                // Coordinates are matched after truncating Location to int. For example, a stored
                // x of 4.9 matches tileIdX 4.
                MapEntity curBuilding = _buildings.FirstOrDefault(me => (int)me.Location.x == tileIdX && (int)me.Location.y == tileIdY && me.ParcelId == parcelId);
                if (curBuilding != null)
                {
                    List<MapEntity> updatedBuildings = new List<MapEntity>(_buildings);
                    updatedBuildings.Remove(curBuilding);
                    updatedBuildings.Add(mapEntity);

                    _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildings);

                    // Resolved before OnBuildingUpdated fires, so a failing handler cannot turn
                    // the call into a rejection.
                    promise.Resolve();

                    try
                    {
                        OnBuildingUpdated?.Invoke(mapEntity);
                    }
                    catch (Exception e)
                    {
                        Log.Exception(e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnBuildingUpdated event failed");
                    }
                }
                else
                {
                    promise.Reject(new System.ArgumentException("No MapEntity exists with the same tileIdX, tileIdY and parcelId"));
                }
            }
            else
            {
                // Waits for setup and then calls itself again; an ArgumentException from the ready
                // branch reaches the outer promise through the reject handler.
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                .Then(() => setupPromiseTimer.Stop())
                .Then(() => UpdateBuilding(tileIdX, tileIdY, parcelId, mapEntity))
                .Finally(() => promise.ReportProgress(1f))
                .Done(() =>
                {
                    promise.Resolve();
                }, ex =>
                {
                    promise.Reject(ex);
                });
            }
            return promise;
        }

        /// <summary>
        /// Deletes a building on the server, then removes it from the cache, raises
        /// OnBuildingDeleted and decrements the build-menu count for its type.
        /// </summary>
        public IPromise DeleteBuilding(int tileIdX, int tileIdY, int parcelId, string buildingId)
        {
            Promise promise = new Promise();
            if (_isSetup)
            {
                _apiClient.Tile.Parcel.Delete(tileIdX.ToString(), tileIdY.ToString(), parcelId.ToString(), buildingId)
                    .Progress(newProgress => promise.ReportProgress(newProgress))
                    .Finally(() => promise.ReportProgress(1f))
                    .Done(deletedMapEntity =>
                    {
                        // The cost is changed only when the list has a non-null first entry;
                        // otherwise the old cost stays.
                        if (deletedMapEntity.UpdatedVacantCost.Count > 0)
                        {
                            Resource updatedVacancyCost = deletedMapEntity.UpdatedVacantCost.FirstOrDefault();
                            if (updatedVacancyCost != null)
                            {
                                _vacancyCost = updatedVacancyCost;
                            }
                        }

                        // Matches on Location equal to a Vector2 built from the tile arguments,
                        // which uses Unity's Vector2 equality.
                        MapEntity oldEntity = _buildings.FirstOrDefault(mapEntity => mapEntity.Location == new Vector2(tileIdX, tileIdY) && mapEntity.ParcelId == parcelId);

                        List<MapEntity> updatedBuildingsList = new List<MapEntity>(_buildings);

                        if (oldEntity != null)
                        {
                            updatedBuildingsList.Remove(oldEntity);
                        }

                        // Reassigned even when nothing was removed, so OnAllPlayerBuildingsChange
                        // fires on every successful delete.
                        _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildingsList);

                        try
                        {
                            OnBuildingDeleted?.Invoke(tileIdX, tileIdY, parcelId);
                        }
                        catch (Exception e)
                        {
                            Log.Exception(e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnBuildingDeleted event failed");
                        }

                        promise.Resolve();

                        // The type comes from the removed cache entry, since the delete response
                        // is used here only for the vacancy cost.
                        BuildingTypeEntry buildingTypeEntry = _mapBuildingList.FirstOrDefault(bte => bte.BuildingType == oldEntity.BuildingType);
                        if (buildingTypeEntry != null)
                        {
                            buildingTypeEntry.CurrentBuildingCount--;

                            List<BuildingTypeEntry> updatedMapBuildingList = new List<BuildingTypeEntry>(_mapBuildingList);

                            _mapBuildingList = new ReadOnlyCollection<BuildingTypeEntry>(updatedMapBuildingList);
                        }


                    }, ex =>
                    {
                        promise.Reject(ex);
                    });
            }
            else
            {
                // Waiting path; progress from the later call is forwarded as well as its outcome.
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => setupPromiseTimer.Stop())
                    .Then(() => DeleteBuilding(tileIdX, tileIdY, parcelId, buildingId))
                    .Progress(newProgress => promise.ReportProgress(newProgress))
                    .Finally(() => promise.ReportProgress(1f))
                    .Done(() => promise.Resolve(), ex => promise.Reject(ex));
            }
            return promise;
        }

        /// <summary>
        /// Applies runes to the building on the given parcel, sending baseId as the building id.
        /// The returned entity replaces the cached one found by truncated tile coordinates.
        /// </summary>
        public IPromise<MapEntity> ApplyRunes(int tileIdX, int tileIdY, int parcelId, string baseId)
        {
            Promise<MapEntity> promise = new Promise<MapEntity>();
            TileBuildingProtoRequest request = new TileBuildingProtoRequest()
            {
                BuildingId = baseId
            };

            if (_isSetup)
            {
                // On success the cached entry is swapped, the promise resolves, then
                // OnBuildingUpdated fires; if no cached entry matches, it rejects with
                // ArgumentException.
                _apiClient.Player.Rune.Tile.Parcel.Post(tileIdX.ToString(), tileIdY.ToString(), parcelId.ToString(), request)
                    .Progress(newProgress => promise.ReportProgress(newProgress))
                    .Finally(() => promise.ReportProgress(1f))
                    .Done(updatedMapEntity =>
                    {
                        MapEntity curBuilding = _buildings.FirstOrDefault(me => (int)me.Location.x == tileIdX && (int)me.Location.y == tileIdY && me.ParcelId == parcelId);
                        if (curBuilding != null)
                        {
                            List<MapEntity> updatedBuildings = new List<MapEntity>(_buildings);
                            updatedBuildings.Remove(curBuilding);
                            updatedBuildings.Add(updatedMapEntity);

                            _buildings = new ReadOnlyCollection<MapEntity>(updatedBuildings);

                            promise.Resolve(updatedMapEntity);

                            try
                            {
                                OnBuildingUpdated?.Invoke(updatedMapEntity);
                            }
                            catch (Exception e)
                            {
                                Log.Exception(e.Message + " \n Stack trace: " + e.StackTrace, "PlayerBuildingsProviderBridge.OnBuildingUpdated event failed");
                            }
                        }
                        else
                        {
                            promise.Reject(new System.ArgumentException("No MapEntity exists with the same tileIdX, tileIdY and parcelId"));
                        }
                    }, ex =>
                    {
                        promise.Reject(ex);
                    });
                // Logged as soon as the request is sent, before its result is known, on every
                // ready-path call.
                Log.Event("FIRST_RUNE_APPLIED_EVENT_TOKEN", "Adjust");
            }
            else
            {
                IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();

                setupPromiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => setupPromiseTimer.Stop())
                    .Then(() => ApplyRunes(tileIdX, tileIdY, parcelId, baseId))
                    .Progress(newProgress => promise.ReportProgress(newProgress))
                    .Finally(() => promise.ReportProgress(1f))
                    .Done(updatedMapEntity =>
                    {
                        promise.Resolve(updatedMapEntity);
                    }, ex =>
                    {
                        promise.Reject(ex);
                    });
            }

            return promise;
        }

        /// <summary>
        /// Mirrors the LandClaim inventory item into the vacancy fields: its ResourceValue becomes
        /// the vacancy count in use and its ResourceMaxCapacity becomes the limit.
        /// </summary>
        private void OnInventoryItemsChanged(IEnumerable<Resource> newInventoryItems)
        {
            // Only the first LandClaim entry is read; without one, nothing changes.
            Resource vs = newInventoryItems.FirstOrDefault(rp => rp.ResourceType == ItemTypeEnum.LandClaim);
            if (vs != null)
            {
                // Comparing first keeps the always-firing setters quiet. For example, value 3
                // against a cached 3 raises nothing, while 4 raises OnCurrentVacancyCountChange
                // once.
                if (_currentVacancies != vs.ResourceValue)
                {
                    _currentVacancies = vs.ResourceValue;
                }

                if (_maxVacancies != vs.ResourceMaxCapacity)
                {
                    _maxVacancies = vs.ResourceMaxCapacity;
                }
            }
        }

        /// <summary>
        /// Clearing the flag makes later gated calls wait until the next Setup; the cached values
        /// stay until then.
        /// </summary>
        private void OnLogoutSignal()
        {
            _isSetup = false;
        }
    }
}
