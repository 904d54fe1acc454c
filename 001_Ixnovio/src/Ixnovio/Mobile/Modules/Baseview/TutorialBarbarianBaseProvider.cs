/*
 * Supplies a fixed tutorial base with a center tower and a turret. It uses the stats of sample
 * buildings from the building type provider when a matching type entry exists, and hardcoded
 * fallback values otherwise. InitializeBase builds the base, raises OnBaseLoaded and returns a
 * resolved promise, all synchronously. Adding buildings, applying runes and renaming return
 * rejected promises. Updating and upgrading resolve with the base unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class TutorialBarbarianBaseProvider : IBaseProvider {
        public IBase LoadedBase {
            get;
            private set;
        }

		public event OnBaseLoadedEventHandler OnBaseLoaded;

        public BaseInfo LoadedBaseInfo {
            get {
                // The returned info is constant and does not read LoadedBase, so it works even
                // before InitializeBase.
                return new BaseInfo(1, 2, 3, false, "Samiville", "barbarian");
            }
        }

        /// <summary>
        /// The building type list is read three times during initialization: once for each type
        /// lookup, and once more as the base's type entries.
        /// </summary>
        private readonly IBuildingTypeProvider _buildingTypeProvider;

        [Inject]
        public TutorialBarbarianBaseProvider(IBuildingTypeProvider buildingTypeProvider) {
            _buildingTypeProvider = buildingTypeProvider;
        }

        //-------------------------------BASE PROVIDER-------------------------------

        public IPromise<IBase> AddNewBuilding(ParcelBuilding building) {
            // The error reaches callers through the promise's rejection handlers, not as a thrown
            // exception.
            return Promise<IBase>.Rejected(new System.Exception("Attempting to add new building to a tutorial barbarian base"));
        }

        public IPromise<ParcelBuilding> ApplyRunes(ParcelBuilding building) {
            return Promise<ParcelBuilding>.Rejected(new System.Exception("Attempting to apply runes to a tutorial barbarian base"));
        }

        public IPromise ChangeBaseName(string newName) {
            return Promise.Rejected(new System.Exception("Attempting to change base name of a tutorial barbarian base"));
        }

        // INITIALIZE THIS BASE

        public IPromise<IBase> InitializeBase() {
            // FirstOrDefault returns null when no entry of this type exists. The ?. and ??
            // operators in the initializer then fall back to the literal values.
            ParcelBuildingTypeEntry mainBuildingType = _buildingTypeProvider.BuildingTypes
                .FirstOrDefault(bt => bt.ParcelBuildingType == Communication.Protobuf.ParcelBuildingTypeEnum.CenterTower);

            // If no turret entry is found, the turret gets size 2, 400 HP, 10 damage with a
            // one-second frequency, a 1 delay value and a range of 5. Each fallback dictionary has
            // only key 1, which matches BuildingLevel 1.
            ParcelBuildingTypeEntry defenseBuildingType = _buildingTypeProvider.BuildingTypes
                .FirstOrDefault(bt => bt.ParcelBuildingType == Communication.Protobuf.ParcelBuildingTypeEnum.Turret);

            LoadedBase = new ParcelBase {
                IsPlayers = false,
                Name = "Sami Kahn",
                ParcelBuildings = new Dictionary<Vector2, ParcelBuilding> {
                    {
                        new Vector2(13,13), new ParcelBuilding() {
                            ParcelBuildingType = Communication.Protobuf.ParcelBuildingTypeEnum.CenterTower,
                            ParcelBuildingSkin = Communication.Protobuf.BuildingSkinEnum.Default,
                            BuildingLevel = 1,
                            BuildingSize = mainBuildingType?.SampleBuilding.BuildingSize ?? 4,
                            BuildingHp = mainBuildingType?.SampleBuilding.BuildingHp ?? new Dictionary<uint, uint> { { 1,433 } },
                            StorageItems = mainBuildingType?.SampleBuilding.StorageItems ?? new Dictionary<uint, List<Resource>> {
                                {1,  new List<Resource> { new Resource { ResourceType = Communication.Protobuf.ItemTypeEnum.Wood}, new Resource{ ResourceType = Communication.Protobuf.ItemTypeEnum.Stone}, new Resource{ ResourceType = Communication.Protobuf.ItemTypeEnum.Gold}}}
                            },
                            GridPos = new Vector2(14, 14),
                            Rotation = 0
                        }
                    },{
                        new Vector2(16,13), new ParcelBuilding() {
                            ParcelBuildingType = Communication.Protobuf.ParcelBuildingTypeEnum.Turret,
                            ParcelBuildingSkin = Communication.Protobuf.BuildingSkinEnum.Default,
                            BuildingLevel = 1,
                            BuildingSize = defenseBuildingType?.SampleBuilding.BuildingSize ?? 2,
                            BuildingHp = defenseBuildingType?.SampleBuilding.BuildingHp ?? new Dictionary<uint, uint> {{ 1, 400 } },
                            StorageItems = defenseBuildingType?.SampleBuilding.StorageItems ?? new Dictionary<uint, List<Resource>> {},
                            DefenseDamageDelay = defenseBuildingType?.SampleBuilding.DefenseDamageDelay ?? new Dictionary<uint, float> {{ 1, 1 }},
                            DefenseDamageFrequency = defenseBuildingType?.SampleBuilding.DefenseDamageFrequency ?? new Dictionary<uint, System.TimeSpan> {{ 1, new System.TimeSpan( 0, 0, 1) }},
                            DefenseDamageValue = defenseBuildingType?.SampleBuilding.DefenseDamageValue ?? new Dictionary<uint, uint> {{ 1, 10 }},
                            DefenseTargetRange = defenseBuildingType?.SampleBuilding.DefenseTargetRange ?? new Dictionary<uint, float> {{ 1, 5f }},
                            GridPos = new Vector2(12, 15),
                            Rotation = 0
                        }
                    }},
                ParcelBuildingTypeEntries = _buildingTypeProvider.BuildingTypes
            };
            // The event is raised after LoadedBase is assigned, so handlers can read the new base.
            // If nobody has subscribed, the null-conditional call skips it.
            OnBaseLoaded?.Invoke();
            return Promise<IBase>.Resolved(LoadedBase);
        }

        // UPDATE THIS BASE

        public IPromise<IBase> UpdateBuilding(ParcelBuilding building, int oldCell) {
            // Both arguments are ignored, and nothing in the base changes.
            return Promise<IBase>.Resolved(LoadedBase);
        }

        public IPromise<IBase> UpgradeBuilding(ParcelBuilding building) {
            // The building is ignored, and the base resolves unchanged.
            return Promise<IBase>.Resolved(LoadedBase);
        }
    }
}
