/*
 * Keeps a client-side copy of one base, a parcel and its buildings, in step with the server. Base
 * coordinates arrive through a signal and are stored; InitializeBase waits for them, fetches the
 * parcel, filters its buildings and publishes the result as LoadedBase. The add, move, upgrade and
 * rune methods each send one request. On success they write the server's building into
 * LoadedBase's dictionary, on failure they write back or drop the caller's entry, and in both
 * cases LoadedBase is replaced with fresh collections. Successful replies may also pass the
 * next-citizen time and Great Hall level to the Great Hall provider and reschedule local push
 * notices. Every request is built from the stored base info, so it must have arrived before any
 * method other than InitializeBase is called.
 */
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using RSG;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using UnityEngine;
using Zenject;
using Ixnovio.Communication.Protobuf.Rune;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// All collaborators come in through the injected constructor; the only mutable state is the
    /// stored base info and LoadedBase, and the request methods read both.
    /// </summary>
    public class BaseProviderBridge : IBaseProvider
    {
        #region Properties
        

        // Per-player info on parcel
        private BaseInfo _curBaseInfo;
        
        /// <summary>
        /// Null while InitializeBase is waiting or fetching. Each mutating method replaces it with
        /// a new ParcelBase whose dictionary and entry list are new collections holding the same
        /// values, so anyone holding an earlier instance keeps the earlier collections.
        /// </summary>
        public IBase LoadedBase { get; private set; }
        
        // Info on player bases, used throughout
        public BaseInfo LoadedBaseInfo
        {
            // Returns the stored object itself, with no copy.
            get { return _curBaseInfo; }
        }
        
        // Signals
        private BaseInfoSignal _baseInfoSignal;
        /// <summary>
        /// Fired by InitializeBase, UpdateBuilding, UpgradeBuilding and AddNewBuilding when no JWT
        /// is present, right after the method's promise is rejected.
        /// </summary>
        private LogoutSignal _logoutSignal;
        
        // Dependencies
        private IJwtProvider _jwtProvider;
        private IApiClient _apiClient;
        /// <summary>
        /// Receives the next-citizen time from successful add, move, upgrade and rune replies that
        /// carry one, and the Great Hall level from rune replies.
        /// </summary>
        private IGreatHallProvider _greatHallProvider;
        /// <summary>
        /// Every call to this service sits inside a try block, so an exception from it does not
        /// prevent the surrounding promise from resolving.
        /// </summary>
        private IPushNotificationService _pushNotificationService;

        #endregion

        #region Events
        // Events
        public event OnBaseLoadedEventHandler OnBaseLoaded;
        #endregion
        
        #region Constructor
        // Constructor
        [Inject]
        public BaseProviderBridge(BaseInfoSignal baseInfoSignal, LogoutSignal logoutSignal, IJwtProvider jwtProvider, IApiClient apiClient, IGreatHallProvider greatHallProvider, IPushNotificationService pushNotificationService)
        { 
            // Sets the signals and dependencies
            _baseInfoSignal = baseInfoSignal;
            _logoutSignal = logoutSignal;
            _jwtProvider = jwtProvider;
            _apiClient = apiClient;
            _greatHallProvider = greatHallProvider;
            _pushNotificationService = pushNotificationService;
            
            // Bind signals to local functions
            BindSignals();
        }

        #endregion
        
        #region Public Methods
        // Public Methods
        public IPromise<IBase> InitializeBase()
        {
            // Cleared first so that, until the new fetch succeeds, LoadedBase does not expose the
            // previous base.
            LoadedBase = null;
            Promise<IBase> initializeBasePromise = new Promise<IBase>();

            // The base info comes from an unrelated signal, so a timer re-checks the predicate on
            // each tick until _curBaseInfo is set, then reports 25% progress.
            PromiseTimer curBaseIdPromiseTimer = new PromiseTimer();
            PromiseTimerRunner.Run(curBaseIdPromiseTimer);
            curBaseIdPromiseTimer.WaitUntil(timeData => _curBaseInfo != null)
                .Then(() => initializeBasePromise.ReportProgress(.25f))
                .Done(() =>
                {
                    // Stopped once the condition holds so the runner stops ticking this timer.
                    PromiseTimerRunner.Stop(curBaseIdPromiseTimer);

                    // Only call getBase if we have a jwt
                    if (_jwtProvider.HasJwt)
                    {
                        // Fetch progress from 0 to 1 maps onto 0.25 to 0.5: a fetch at 0.5 reports
                        // 0.25 + 0.5 / 4 = 0.375. Finally then reports 1.0 whether the fetch
                        // succeeded or failed.
                        _apiClient.Tile.Parcel.Get(_curBaseInfo.TileX.ToString(), _curBaseInfo.TileY.ToString(), _curBaseInfo.ParcelID.ToString(), _curBaseInfo.BaseID)
                            .Progress(
                                getBaseProgress => initializeBasePromise.ReportProgress(.25f + (getBaseProgress / 4.0f))
                            )
                            .Finally(() => initializeBasePromise.ReportProgress(1.0f))
                            .Done(parcelRetrieveResponse =>
                            {
                                // Entries whose type is None are dropped, and so are entries whose
                                // LotId is above 1023. LotId is unsigned, so the ">= 0" test
                                // always holds and only the upper bound filters anything.
                                IBase retreivedBase = new ParcelBase
                                {
                                    ParcelBuildings = parcelRetrieveResponse.ParcelBuildings
                                        // Filter empty buildings, keep load-able buildings
                                        .Where(pb =>
                                            pb.Value.ParcelBuildingType != ParcelBuildingTypeEnum.None
                                            && pb.Value.LotId <= 1023u
                                            && pb.Value.LotId >= 0)
                                        .ToDictionary(pb => pb.Key, pb => pb.Value),
                                    ParcelBuildingTypeEntries = parcelRetrieveResponse.ParcelBuildingTypeEntries,
                                    IsPlayers = _curBaseInfo.IsPlayers,
                                    Name = _curBaseInfo.BaseName
                                };

                                // Create a copy of the base to ensure we don't reference the original base
                                LoadedBase = new ParcelBase
                                {
                                    IsPlayers = retreivedBase.IsPlayers,
                                    Name = retreivedBase.Name,
                                    ParcelBuildings = retreivedBase.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                                    ParcelBuildingTypeEntries = retreivedBase.ParcelBuildingTypeEntries.ToList()
                                };
                                
                                // Listeners run after LoadedBase is set but before the returned
                                // promise resolves, so they can read LoadedBase directly.
                                OnBaseLoaded?.Invoke();
                                
                                // Resolve the promise with the original retreived base
                                initializeBasePromise.Resolve(retreivedBase);
                            }, ex => { initializeBasePromise.Reject(ex); });
                    }
                    else
                    {
                        // Without a JWT the promise is rejected, logout is requested and
                        // LoadedBase stays null.
                        initializeBasePromise.Reject(new Exception("No Valid login!"));
                        _logoutSignal.Fire();
                    }
                });

            return initializeBasePromise;
        }

        /// <summary>
        /// building carries the target LotId and Rotation sent in the body, while oldCell goes in
        /// the URL and is used to find and clear the building's former entry.
        /// </summary>
        public IPromise<IBase> UpdateBuilding(ParcelBuilding building, int oldCell)
        {
            Promise<IBase> updateBuildingPromise = new Promise<IBase>();

            // First we want to check if we can place the building
            if (!CanPlaceBuilding(building))
            {
                // Rejects without sending any request when the target footprint overlaps another
                // building; LoadedBase is left untouched.
                updateBuildingPromise.Reject(new Exception("Cannot overlap buildings!"));
                return updateBuildingPromise;
            }
            
            if (_jwtProvider.HasJwt)
            {
                
                var updateBuildingRequest = new ParcelBuildingUpdateProtoRequest()
                {
                    LotId = building.LotId,
                    Rotation = (uint)building.Rotation,
                    BuildingId = building.BuildingId,
                    BuildingType = (uint)building.ParcelBuildingType,
                    BaseId = _curBaseInfo.BaseID
                };
                // The lot path segment is oldCell, not building.LotId; the new lot travels only in
                // the request body.
                _apiClient.Tile.Parcel.Lot.Put(_curBaseInfo.TileX.ToString(), 
                        _curBaseInfo.TileY.ToString(), 
                        _curBaseInfo.ParcelID.ToString(), 
                        oldCell.ToString(), 
                        updateBuildingRequest)
                    .Done(updateBuildingInfo =>
                    {
                        // Create an updated parcel building and viable building collection
                        var updatedParcelBuilding = updateBuildingInfo.UpdatedParcelBuilding;
                        // Not a copy: the removes and add below mutate the dictionary of the
                        // current LoadedBase instance, and that same instance is what this promise
                        // resolves with.
                        var viableBuildings = LoadedBase;
                        
                        // A throwaway ParcelBuilding with LotId set to oldCell; only its GridPos
                        // is read, as the key of the former entry.
                        ParcelBuilding oldBuilding = new ParcelBuilding(updatedParcelBuilding.ParcelBuildingType, updatedParcelBuilding.BuildingLevel,
                            (uint)oldCell, 0, updatedParcelBuilding.BuildingSize);
                        if (viableBuildings.ParcelBuildings.ContainsKey(oldBuilding.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(oldBuilding.GridPos);
                        }

                        // Clearing the target key as well keeps Dictionary.Add from throwing when
                        // the destination already holds an entry.
                        if (viableBuildings.ParcelBuildings.ContainsKey(updatedParcelBuilding.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(updatedParcelBuilding.GridPos);
                        }

                        viableBuildings.ParcelBuildings.Add(updatedParcelBuilding.GridPos, updatedParcelBuilding);

                        // Restore state in our local base
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = viableBuildings.IsPlayers,
                            Name = viableBuildings.Name,
                            ParcelBuildings = viableBuildings.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = viableBuildings.ParcelBuildingTypeEntries.ToList()
                        };

                        // Update when the next citizen is available
                        if (updateBuildingInfo.UpdatedNextCitizenAvailableAt != default(DateTime))
                        {
                            // A default DateTime in the reply is treated as no new value, so the
                            // provider keeps its current time.
                            _greatHallProvider.SetNextCitizenAvailableAt(updateBuildingInfo.UpdatedNextCitizenAvailableAt);
                        }
                        
                        updateBuildingPromise.Resolve(viableBuildings);
                    }, ex =>
                    {
                        // Create an updated parcel building and viable building collection
                        var viableBuildings = LoadedBase;

                        // building.GridPos is read once before LotId is reset to oldCell and again
                        // for the Add after it. Nothing is restored when the building has no entry
                        // at that key.
                        if (viableBuildings.ParcelBuildings.ContainsKey(building.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(building.GridPos);

                            // ParcelBuilding is a class, so the caller's building itself gets its old
                            // cell back.
                            building.LotId = (uint)oldCell;
                            
                            viableBuildings.ParcelBuildings.Add(building.GridPos, building);
                        }

                        // Restore state in our local base
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = viableBuildings.IsPlayers,
                            Name = viableBuildings.Name,
                            ParcelBuildings = viableBuildings.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = viableBuildings.ParcelBuildingTypeEntries.ToList()
                        };
                        
                        updateBuildingPromise.Reject(ex);
                    });
            }
            else
            {
                updateBuildingPromise.Reject(new Exception("No Valid login!"));
                _logoutSignal.Fire();
            }

            return updateBuildingPromise;
        }

        /// <summary>
        /// Sends an upgrade-only body, with UpgradeLevel set and no LotId or Rotation, for the
        /// building at building.LotId. The building's key in LoadedBase does not change.
        /// </summary>
        public IPromise<IBase> UpgradeBuilding(ParcelBuilding building)
        {
            Promise<IBase> upgradeBuildingPromise = new Promise<IBase>();

            if (_jwtProvider.HasJwt)
            {
                var upgradeBuildingRequest = new ParcelBuildingUpdateProtoRequest()
                {
                    UpgradeLevel = true,
                    BuildingId = building.BuildingId,
                    BuildingType = (uint)building.ParcelBuildingType,
                    BaseId = _curBaseInfo.BaseID
                };
                _apiClient.Tile.Parcel.Lot.Put(_curBaseInfo.TileX.ToString(), 
                        _curBaseInfo.TileY.ToString(), 
                        _curBaseInfo.ParcelID.ToString(), 
                        building.LotId.ToString(), 
                        upgradeBuildingRequest)
                    .Done(upgradedBuildingInfo =>
                    {
                        // The analytics call is isolated in its own try, so a failure there is
                        // only logged and the dictionary update below still runs.
                        try
                        {
                            // Only a CenterTower upgrade logs an event, and it uses the level from
                            // the server's reply rather than the caller's building.
                            if (building.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
                            {
                                LogAdjustEventForGreatHallUpgrade(upgradedBuildingInfo.UpdatedParcelBuilding.BuildingLevel);
                            }   
                        }
                        catch (Exception ex)
                        {
                            Log.Exception(ex.Message, "BaseProviderBridge.UpgradeBuild() - Failed to log adjust event for great hall upgrade!");
                        }
                        
                        // Create an updated parcel building and viable building collection
                        var updatedBuilding = upgradedBuildingInfo.UpdatedParcelBuilding;
                        var viableBuildings = LoadedBase;
                        
                        // The server's building replaces the caller's under the caller's key, so
                        // the entry keeps its position while taking the new level and timings.
                        if (viableBuildings.ParcelBuildings.ContainsKey(building.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(building.GridPos);
                        }
                        viableBuildings.ParcelBuildings.Add(building.GridPos, updatedBuilding);

                        // Restore state in our local base
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = viableBuildings.IsPlayers,
                            Name = viableBuildings.Name,
                            ParcelBuildings = viableBuildings.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = viableBuildings.ParcelBuildingTypeEntries.ToList()
                        };

                        if (upgradedBuildingInfo.UpdatedNextCitizenAvailableAt != default(DateTime))
                        {
                            _greatHallProvider.SetNextCitizenAvailableAt(upgradedBuildingInfo.UpdatedNextCitizenAvailableAt);
                        }

                        // Cancel any existing push notice
                        try
                        {
                            // Any pending upgrade-finished notice is cancelled before deciding
                            // whether to schedule one from this reply.
                            _pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BaseBuildingFinishedUpgradingPushNotification);
                        }
                        catch (Exception ex)
                        {
                            
                        }
                        
                        try
                        {
                            // Push message
                            if (updatedBuilding.BuildingAvailableAt > IxnovioTime.UtcNow.AddMinutes(3.0))
                            {
                                // Only upgrades ending more than three minutes from now get a
                                // notice. For example, available at now + 10 min schedules one
                                // about 10 minutes out, while now + 2 min schedules none. UtcNow
                                // is read twice, so the delay is measured slightly after the test.
                                var timeTillUpgradeEnds = updatedBuilding.BuildingAvailableAt - IxnovioTime.UtcNow;
                                _pushNotificationService.CreateLocalPushNotification(
                                    LocalPushNotificationType.BaseBuildingFinishedUpgradingPushNotification,
                                    timeTillUpgradeEnds);
                            }
                        }  catch (Exception ex)
                        {
                    
                        }
                        
                        // Resolves with the instance whose dictionary was just mutated, not with
                        // the fresh LoadedBase.
                        upgradeBuildingPromise.Resolve(viableBuildings);
                    }, ex =>
                    {
                        // Create an updated parcel building and viable building collection
                        var viableBuildings = LoadedBase;
                        
                        // On failure the entry at the caller's key, whatever it holds, is replaced
                        // by the caller's own building object.
                        if (viableBuildings.ParcelBuildings.ContainsKey(building.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(building.GridPos);
                        }
                        viableBuildings.ParcelBuildings.Add(building.GridPos, building);
                        
                        // Restore state in our local base
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = viableBuildings.IsPlayers,
                            Name = viableBuildings.Name,
                            ParcelBuildings = viableBuildings.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = viableBuildings.ParcelBuildingTypeEntries.ToList()
                        };
                        
                        upgradeBuildingPromise.Reject(ex);
                    });
            }
            else
            {
                upgradeBuildingPromise.Reject(new Exception("No valid login!"));
                _logoutSignal.Fire();
            }

            return upgradeBuildingPromise;
        }

        /// <summary>
        /// The body carries only type, rotation and base, so the entry stored on success is the
        /// building returned by the server, not the caller's object.
        /// </summary>
        public IPromise<IBase> AddNewBuilding(ParcelBuilding building)
        {
            Promise<IBase> addNewBuildingPromise = new Promise<IBase>();

            if (_jwtProvider.HasJwt)
            {
                // LoadedBaseInfo returns the same stored object that supplies the URL segments
                // below.
                var addBuildingRequest = new ParcelBuildingCreateProtoRequest
                {
                    ParcelBuildingType = (uint) building.ParcelBuildingType,
                    Rotation = (uint) building.Rotation,
                    BaseId = LoadedBaseInfo.BaseID
                };
                _apiClient.Tile.Parcel.Lot.Post(_curBaseInfo.TileX.ToString(), 
                        _curBaseInfo.TileY.ToString(), 
                        _curBaseInfo.ParcelID.ToString(), 
                        building.LotId.ToString(),
                        addBuildingRequest)
                    .Done(newBuildingInfo =>
                    {
                        var newBuilding = newBuildingInfo.UpdatedParcelBuilding;
                        
                        // Create an updated parcel building and viable building collection
                        var viableBuildings = LoadedBase;
                        // An entry already at the caller's key is replaced by the created
                        // building.
                        if (viableBuildings.ParcelBuildings.ContainsKey(building.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(building.GridPos);
                        }
                        viableBuildings.ParcelBuildings.Add(building.GridPos, newBuilding);

                        // Restore state in our local base
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = viableBuildings.IsPlayers,
                            Name = viableBuildings.Name,
                            ParcelBuildings = viableBuildings.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = viableBuildings.ParcelBuildingTypeEntries.ToList()
                        };

                        // Update when the next citizen is available
                        if (newBuildingInfo.UpdatedNextCitizenAvailableAt != default(DateTime))
                        {
                            _greatHallProvider.SetNextCitizenAvailableAt(newBuildingInfo.UpdatedNextCitizenAvailableAt);
                        }
                        
                        // Cancel any existing push notice
                        try
                        {
                            // This path uses the building-finished notice type, not the upgrade
                            // one, and applies the same three-minute rule as UpgradeBuilding.
                            _pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BaseBuildingFinishedBuildingPushNotification);
                        }
                        catch (Exception ex)
                        {
                            
                        }
                        
                        try
                        {
                            // Push message
                            if (newBuilding.BuildingAvailableAt > IxnovioTime.UtcNow.AddMinutes(3.0))
                            {
                                var timeTillUpgradeEnds = newBuilding.BuildingAvailableAt - IxnovioTime.UtcNow;
                                _pushNotificationService.CreateLocalPushNotification(
                                    LocalPushNotificationType.BaseBuildingFinishedBuildingPushNotification,
                                    timeTillUpgradeEnds);
                            }
                        } catch (Exception ex)
                        {
                            
                        }
                        
                        
                        addNewBuildingPromise.Resolve(viableBuildings);
                    }, ex =>
                    {
                        // Create an updated parcel building and viable building collection
                        var viableBuildings = LoadedBase;
                        // On failure the entry at the caller's key is removed and nothing is put
                        // in its place.
                        if (viableBuildings.ParcelBuildings.ContainsKey(building.GridPos))
                        {
                            viableBuildings.ParcelBuildings.Remove(building.GridPos);
                        }

                        // Restore state in our local base
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = viableBuildings.IsPlayers,
                            Name = viableBuildings.Name,
                            ParcelBuildings = viableBuildings.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = viableBuildings.ParcelBuildingTypeEntries.ToList()
                        };
                        
                        addNewBuildingPromise.Reject(ex);
                    });
            }
            else
            {
                addNewBuildingPromise.Reject(new Exception("No Valid login!"));
                _logoutSignal.Fire();
            }

            
            return addNewBuildingPromise;
        }

        /// <summary>
        /// Renames optimistically: LoadedBase.Name changes at once and is set back to the old name
        /// if the request fails. LoadedBase must already be loaded, and no JWT check is made here.
        /// </summary>
        public IPromise ChangeBaseName(string newName)
        {
            Promise changeBaseNamePromise = new Promise();

            // Captured before the change so the failure path can restore it.
            var oldName = LoadedBase.Name;
            var request = new BuildingUpdateProtoRequest
            {
                BuildingName = newName
            };

            // Changed in place on the current instance rather than through a fresh ParcelBase, so
            // anyone holding this instance sees the new name at once.
            LoadedBase.Name = newName;
            
            _apiClient.Tile.Parcel.Put(_curBaseInfo.TileX.ToString(), _curBaseInfo.TileY.ToString(), _curBaseInfo.ParcelID.ToString(), request)
                .Done(mapEntity =>
                {
                    changeBaseNamePromise.Resolve();
                }, ex =>
                {
                    // Restores the captured name, overwriting whatever Name holds at that moment.
                    LoadedBase.Name = oldName;
                    
                    changeBaseNamePromise.Reject(ex);
                });
            
            return changeBaseNamePromise;
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Returns false when any cell of the candidate's square footprint is claimed by another
        /// building. Each building claims BuildingSize x BuildingSize cells starting at its
        /// GridPos; size 2 at (3,4) claims (3,4), (3,5), (4,4) and (4,5). An empty base or a
        /// candidate of size 0 gives true.
        /// </summary>
        private bool CanPlaceBuilding(ParcelBuilding buildingToCheck)
        {
            List<GridPosition> claimedSpaces = new List<GridPosition>();
            foreach (var building in LoadedBase.ParcelBuildings.Values)
            {
                for (int i = 0; i < building.BuildingSize; i++)
                {
                    for (int j = 0; j < building.BuildingSize; j++)
                    {
                        // Matching on BaseBuildingId rather than on the dictionary key keeps the
                        // building being moved out of the claimed set, so it never blocks its own
                        // old cells.
                        if (building.BaseBuildingId != buildingToCheck.BaseBuildingId)
                        {
                            claimedSpaces.Add(new GridPosition((int)building.GridPos.x + i, (int)building.GridPos.y + j));    
                        }
                    }
                }
            }

            bool buildingIsClear = true;
            for (int i = 0; i < buildingToCheck.BuildingSize; i++)
            {
                for (int j = 0; j < buildingToCheck.BuildingSize; j++)
                {
                    // Checking continues after the first hit; only whether any cell collided
                    // matters, and a cell claimed by two buildings is just listed twice.
                    if (claimedSpaces.Contains(new GridPosition((int)buildingToCheck.GridPos.x + i, (int)buildingToCheck.GridPos.y + j)))
                    {
                        buildingIsClear = false;
                    }
                }
            }

            return buildingIsClear;
        }
        #endregion

        #region Callback Listeners

        /// <summary>
        /// Handles the base info signal by logging the fields at trace level and replacing the
        /// stored info with the new message.
        /// </summary>
        private void OnReceiveBaseInfo(BaseInfo baseInfoResponse)
        {
            Log.Trace( 
                $"Tile ID: ({baseInfoResponse.TileX}, {baseInfoResponse.TileY})\n" +
                $" Parcel ID: {baseInfoResponse.ParcelID}\n" +
                $" IsPlayers: {baseInfoResponse.IsPlayers} \n" +
                $" BaseID: {baseInfoResponse.BaseID}", "Baseview received BaseId"
            );
            
            // Assigning this is what releases a pending InitializeBase wait.
            _curBaseInfo = baseInfoResponse;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called once from the constructor, so base info is captured from construction onward even
        /// before any base has been requested.
        /// </summary>
        private void BindSignals()
        {
            // These can come from anywhere so the Baseview / BaseProvider must be opened to receive these signals
            _baseInfoSignal += OnReceiveBaseInfo;
        }

        #endregion

        /// <summary>
        /// Posts a rune application for the building at building.LotId and resolves with the
        /// server's updated building rather than a base; no JWT check is made. On success the
        /// reply's building replaces the entry at the caller's key, which is skipped when
        /// LoadedBase is null. On failure the caller's building is put back under that key.
        /// </summary>
        public IPromise<ParcelBuilding> ApplyRunes(ParcelBuilding building)
        {
            Promise<ParcelBuilding> ApplyRunePromise = new Promise<ParcelBuilding>();
            // Tile coordinates come through LoadedBaseInfo and the parcel and base through
            // _curBaseInfo; both are the same stored object.
            _apiClient.Player.Rune.Tile.Parcel.Lot.Post(LoadedBaseInfo.TileX.ToString(),
                LoadedBaseInfo.TileY.ToString(),
                _curBaseInfo.ParcelID.ToString(),
                building.LotId.ToString(),
                new ApplyRunesParcelBuildingProtoRequest()
                {
                    ParcelBuildingType = (uint)building.ParcelBuildingType,
                    ParcelBuildingId = building.BuildingId,
                    BaseId = _curBaseInfo.BaseID
                })
                .Done(updatedParcelBuilding =>
                {
                    // Update when the next citizen is available
                    if (updatedParcelBuilding.UpdatedNextCitizenAvailableAt != default(DateTime))
                    {
                        _greatHallProvider.SetNextCitizenAvailableAt(updatedParcelBuilding.UpdatedNextCitizenAvailableAt);
                    }
                    
                    // The null test lets a reply that arrives while InitializeBase has cleared
                    // LoadedBase still resolve, just without touching the base.
                    IBase map = LoadedBase;
                    if (map != null)
                    {
                        // Update the base in the base provider
                        if (map.ParcelBuildings.ContainsKey(building.GridPos))
                            map.ParcelBuildings.Remove(building.GridPos);
                        
                        map.ParcelBuildings.Add(building.GridPos, updatedParcelBuilding.UpdatedParcelBuilding);
                        LoadedBase = new ParcelBase
                        {
                            IsPlayers = map.IsPlayers,
                            Name = map.Name,
                            ParcelBuildings = map.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                            ParcelBuildingTypeEntries = map.ParcelBuildingTypeEntries.ToList()
                        };
                    }

                    var updatedBuilding = updatedParcelBuilding.UpdatedParcelBuilding;
                    
                    // Update the great hall if it is the target of the updated building info
                    if (updatedBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower) {
                        // Only rune replies pass the Great Hall's level and availability time to
                        // the provider; the other methods send only the next-citizen time.
                        _greatHallProvider.SetGreatHallLevel(updatedBuilding.BuildingLevel,updatedBuilding.BuildingAvailableAt);
                    }

                    // Cancel any existing push notice
                    try
                    {
                        // Both notice types are cancelled and no new notice is scheduled in this
                        // method.
                        _pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BaseBuildingFinishedBuildingPushNotification);
                    }
                    catch
                    {
                    }
                        
                    try
                    {
                        _pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BaseBuildingFinishedUpgradingPushNotification);
                    }
                    catch
                    {
                        
                    }

                    ApplyRunePromise.Resolve(updatedParcelBuilding.UpdatedParcelBuilding);
                }, ex =>
                {
                    Log.Trace(ex.ToString());
                    
                    // Requires a loaded base, since LoadedBase is dereferenced here without a null
                    // test.
                    IBase map = LoadedBase;
                        
                    // Update the base in the base provider
                    if (map.ParcelBuildings.ContainsKey(building.GridPos))
                        map.ParcelBuildings.Remove(building.GridPos);
                        
                    map.ParcelBuildings.Add(building.GridPos, building);
                    LoadedBase = new ParcelBase
                    {
                        IsPlayers = map.IsPlayers,
                        Name = map.Name,
                        ParcelBuildings = map.ParcelBuildings.ToDictionary(pb => pb.Key, pb => pb.Value),
                        ParcelBuildingTypeEntries = map.ParcelBuildingTypeEntries.ToList()
                    };
                    
                    ApplyRunePromise.Reject(ex);
                });
            // Runs synchronously once the request is issued, so this event is logged on every call
            // whatever the outcome.
            Log.Event("ADJUST_TOKEN_APPLY_RUNES", "Adjust");
            
            return ApplyRunePromise;
        }
        
        /// <summary>
        /// Maps Great Hall levels 2 through 20 to one analytics event each, so level 5 logs the
        /// level-5 token. Any other level, including 1 and anything above 20, logs nothing.
        /// </summary>
        private void LogAdjustEventForGreatHallUpgrade(uint greatHallLevel)
        {
            // Each level represents the upgrading level of great hall
            switch (greatHallLevel)
            {
                case 2:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_2", "Adjust");
                    break;
                case 3:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_3", "Adjust");
                    break;
                case 4:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_4", "Adjust");
                    break;
                case 5:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_5", "Adjust");
                    break;
                case 6:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_6", "Adjust");
                    break;
                case 7:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_7", "Adjust");
                    break;
                case 8:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_8", "Adjust");
                    break;
                case 9:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_9", "Adjust");
                    break;
                case 10:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_10", "Adjust");
                    break;
                case 11:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_11", "Adjust");
                    break;
                case 12:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_12", "Adjust");
                    break;
                case 13:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_13", "Adjust");
                    break;
                case 14:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_14", "Adjust");
                    break;
                case 15:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_15", "Adjust");
                    break;
                case 16:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_16", "Adjust");
                    break;
                case 17:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_17", "Adjust");
                    break;
                case 18:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_18", "Adjust");
                    break;
                case 19:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_19", "Adjust");
                    break;
                case 20:
                    Log.Event("ADJUST_TOKEN_GREAT_HALL_LEVEL_20", "Adjust");
                    break;
            }
        }
    }
}
