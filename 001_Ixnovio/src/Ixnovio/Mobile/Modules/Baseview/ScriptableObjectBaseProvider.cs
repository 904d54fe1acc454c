/*
 * Provides a base built from buildings set on a Unity asset instead of data from a server.
 * InitializeBase turns each FakeBuilding in the serialized list into a ParcelBuilding, keyed by
 * its grid position, and resolves at once. UpdateBuilding and AddNewBuilding only log a message
 * and return the unchanged base. ChangeBaseName edits the in-memory base only. FakeBuilding
 * converts between a cell number and a 16-wide grid position, and it can also be built from a real
 * building and turned back into one.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using UnityEngine;
using ParcelBuilding = Ixnovio.Api.Poco.ParcelBuilding;

namespace Ixnovio.Mobile.Modules.Baseview {
    [CreateAssetMenu(menuName = "ScriptableObjects/Baseview/Base Provider")]
    public class ScriptableObjectBaseProvider : ScriptableObject, IBaseProvider {
        public IBase LoadedBase {
            get { return _loadedBase; }
            set { _loadedBase = value; }
        }

		public event OnBaseLoadedEventHandler OnBaseLoaded;

        public BaseInfo LoadedBaseInfo {
            get {
                // A new BaseInfo is built on every read, with zero tile and parcel values and the
                // base name passed twice. It needs LoadedBase to be set, so it throws before
                // InitializeBase.
                return new BaseInfo(0, 0, 0, LoadedBase.IsPlayers, LoadedBase.Name, LoadedBase.Name);
            }
        }

        private IBase _loadedBase;


        /// <summary>
        /// Unity serializes these public fields, so they hold the values set on the asset.
        /// </summary>
        public string baseName;
        public List<FakeBuilding> buildings;

        public IPromise<IBase> InitializeBase() {
            var initializeBasePromise = new Promise<IBase>();

            // Each call builds a fresh base from the asset fields, which drops any earlier rename
            // of the loaded base.
            LoadedBase = CreateBase(baseName, buildings);

            initializeBasePromise.Resolve(LoadedBase);

            return initializeBasePromise;
        }

        private IBase CreateBase(string baseName, List<FakeBuilding> buildings) {
            IBase testBase = new ParcelBase();

            testBase.Name = baseName;
            testBase.ParcelBuildings = CreateBuildingDictionary(buildings);

            return testBase;
        }

        private Dictionary<Vector2, ParcelBuilding> CreateBuildingDictionary(List<FakeBuilding> buildings) {
            Dictionary<Vector2, ParcelBuilding> buildingDictionary = new Dictionary<Vector2, ParcelBuilding>();

            // Dictionary.Add throws if two entries share a GridPos. The last constructor argument
            // is always 1 here, whatever the entry's Size field holds.
            buildings.ForEach(b => buildingDictionary.Add(b.GridPos, new ParcelBuilding(
                (Communication.Protobuf.ParcelBuildingTypeEnum)b.BuildingType,
                b.Level,
                b.Cell,
                b.Rotation,
                1)));

            return buildingDictionary;
        }

        public IPromise<IBase> UpdateBuilding(ParcelBuilding building, int oldCell) {
            Debug.Log("Cannot add new building to Scriptable Object!");
            // The building argument is ignored, and callers get the same base back unchanged.
            return Promise<IBase>.Resolved(LoadedBase);
        }

        public IPromise<IBase> AddNewBuilding(ParcelBuilding building) {
            Debug.Log("Cannot add new building to Scriptable Object!");
            return Promise<IBase>.Resolved(LoadedBase);
        }

        public IPromise ChangeBaseName(string newName) {
            LoadedBase.Name = newName;
            return Promise.Resolved();
        }

        public IPromise<IBase> UpgradeBuilding(ParcelBuilding building) {
            throw new System.NotImplementedException();
        }

        public IPromise<ParcelBuilding> ApplyRunes(ParcelBuilding building) {
            throw new System.NotImplementedException();
        }
    }

    [System.Serializable]
    public class FakeBuilding {
        public int BuildingType;
        public uint Cell;
        public uint Size;
        public uint Level;
        public int Rotation;

        public System.Guid BaseBuildingId;

        /// <summary>
        /// Copies the fields of a real building so that it can be stored in the serialized list.
        /// </summary>
        public FakeBuilding(ParcelBuilding realBuilding) {
            BuildingType = (int)realBuilding.ParcelBuildingType;
            Cell = realBuilding.LotId;
            Level = realBuilding.BuildingLevel;
            Rotation = realBuilding.Rotation;
            Size = realBuilding.BuildingSize;
            BaseBuildingId = realBuilding.BaseBuildingId;
        }

        public Vector2 GridPos {
            get {
                // Cell is unsigned, so the division is integer division done before conversion to
                // float: cell 37 gives (2, 5).
                return new Vector2(Cell / 16, Cell % 16);
            }
            set {
                // This is the reverse of the getter: (2, 5) gives 2 * 16 + 5 = 37. Rounding
                // absorbs float error in the position.
                Cell = (uint)Mathf.RoundToInt(value.x * 16 + value.y);
            }
        }

        /// <summary>
        /// BaseBuildingId is set through the initializer after construction, because the
        /// constructor call does not take it.
        /// </summary>
        public ParcelBuilding ToRealBuilding() {
            return new ParcelBuilding(
                (Communication.Protobuf.ParcelBuildingTypeEnum)BuildingType,
                Level,
                Cell,
                Rotation,
                Size) {
                BaseBuildingId = BaseBuildingId
            };
        }
    }
}
