/*
 * Builds an in-memory base once base info arrives through a signal, then edits that base's
 * building dictionary in place. The constructor subscribes OnReceiveBaseInfo to the base-info
 * signal, so info sent before InitializeBase runs is kept in _curBaseInfo. InitializeBase polls
 * with a promise timer until that field is set, then creates a base holding one center tower and
 * copies the player flag and name from the stored info. The building and rename methods change
 * LoadedBase directly and return promises that are already resolved. They need InitializeBase to
 * have resolved first, because LoadedBase reads null until then.
 */
using System;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class DiskBaseProvider : IBaseProvider {
        public IBase LoadedBase {
            get;
            private set;
        }

        public BaseInfo LoadedBaseInfo {
            get {
                return _curBaseInfo;
            }
        }

		public event OnBaseLoadedEventHandler OnBaseLoaded;

        private BaseInfoSignal _baseInfoSignal;
        private LogoutSignal _logoutSignal;
        private IJwtProvider _jwtProvider;

        private BaseInfo _curBaseInfo;

        [Inject]
        public DiskBaseProvider(
            BaseInfoSignal baseInfoSignal,
            LogoutSignal logoutSignal,
            IJwtProvider jwtProvider) {
            _baseInfoSignal = baseInfoSignal;
            _logoutSignal = logoutSignal;
            _jwtProvider = jwtProvider;
            BindSignals();
        }

        //-------------------------------BASE PROVIDER-------------------------------\\ 

        public IPromise<IBase> InitializeBase() {
            // Clearing the base first means any caller reading LoadedBase while the timer waits
            // gets null, not a base built from earlier info.
            LoadedBase = null;
            var initializeBasePromise = new Promise<IBase>();
            var curBaseIdPromiseTimer = new PromiseTimer();
            // The timer gets no ticks until it is registered with the runner; the Done callback
            // stops it once the condition is met.
            PromiseTimerRunner.Run(curBaseIdPromiseTimer);
            // Polls every tick until OnReceiveBaseInfo has stored base info; the promise never
            // settles if no signal comes.
            curBaseIdPromiseTimer.WaitUntil(timeData => _curBaseInfo != null)
                           .Done(() => {
                               // _curBaseInfo is never cleared, so a later InitializeBase call
                               // passes this wait on its first check and reuses the stored info
                               // without waiting for a new signal.
                               PromiseTimerRunner.Stop(curBaseIdPromiseTimer);

                               IBase b = new ParcelBase();

                               // The dictionary key and the building's position are built from the
                               // same cell, 462, so calling UpdateBuilding with oldCell 462 finds
                               // and removes this entry.
                               b.ParcelBuildings.Add(new GridPosition(462, 32, 32), new ParcelBuilding(Communication.Protobuf.ParcelBuildingTypeEnum.CenterTower, 1, new GridPosition(462, 32, 32), 0, 2));

                               b.IsPlayers = _curBaseInfo.IsPlayers;
                               b.Name = _curBaseInfo.BaseName;

                               LoadedBase = b;

                               initializeBasePromise.Resolve(b);
                           });

            return initializeBasePromise;
        }

        public IPromise<IBase> UpdateBuilding(ParcelBuilding building, int oldCell) {
            var updateResponsePromise = new Promise<IBase>();

            // ib is the same object as LoadedBase, so the dictionary edits below change the loaded
            // base itself.
            IBase ib = LoadedBase;
            // Drops the entry at oldCell, then stores the building at its current position,
            // replacing any building already there.
            Vector2 oldPos = new GridPosition(oldCell, 32, 32);
            if (ib.ParcelBuildings.ContainsKey(oldPos)) {
                ib.ParcelBuildings.Remove(oldPos);
            }
            ib.ParcelBuildings[building.GridPos] = building;

            LoadedBase = ib;
            updateResponsePromise.Resolve(LoadedBase);
            return updateResponsePromise;
        }

        public IPromise<IBase> AddNewBuilding(ParcelBuilding building) {
            var newBuildingPromise = new Promise<IBase>();

            IBase ib = LoadedBase;
            // Removing any building at the target position first stops the Add below from throwing
            // on a duplicate key, so a new building replaces an old one there.
            if (ib.ParcelBuildings.ContainsKey(building.GridPos)) {
                ib.ParcelBuildings.Remove(building.GridPos);
            }

            // The availability time is set one minute before the current time, so it has already
            // passed when the building is stored.
            building.BuildingAvailableAt = Time.IxnovioTime.UtcNow.AddMinutes(-1);

            ib.ParcelBuildings.Add(building.GridPos, building);

            LoadedBase = ib;

            newBuildingPromise.Resolve(ib);

            return newBuildingPromise;
        }

        public IPromise ChangeBaseName(string newName) {
            // If InitializeBase has not resolved yet, LoadedBase is null and this throws
            // NullReferenceException.
            LoadedBase.Name = newName;

            return Promise.Resolved();
        }

        //-------------------------------BIND SIGNALS-------------------------------

        private void BindSignals() {
            _baseInfoSignal += OnReceiveBaseInfo;
        }

        //-------------------------------HELPERS-------------------------------
        private void OnReceiveBaseInfo(BaseInfo baseInfoResponse) {
            Log.Trace($"Tile ID: ({baseInfoResponse.TileX}, {baseInfoResponse.TileY})" +
                      $"\n Parcel ID: {baseInfoResponse.ParcelID}" +
                      $"\n IsPlayers: {baseInfoResponse.IsPlayers}", "Baseview received BaseId");
            // Each new signal replaces the stored info, and InitializeBase reads whatever is
            // stored when its wait ends.
            _curBaseInfo = baseInfoResponse;
        }

        public IPromise<IBase> UpgradeBuilding(ParcelBuilding building) {
            // These two methods throw when called instead of returning a rejected promise.
            throw new NotImplementedException();
        }

        public IPromise<ParcelBuilding> ApplyRunes(ParcelBuilding building) {
            throw new NotImplementedException();
        }
    }
}
