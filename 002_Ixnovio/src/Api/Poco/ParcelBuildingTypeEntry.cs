/*
 * Describes one kind of building the player can place: its required research, current and maximum
 * counts, list entry, a sample building carrying the per-level stats, and prefabs per level and
 * skin. The proto conversion fills everything except the prefab table. That table is assigned
 * separately and can only be read through RetrieveBuildingGameObject. That method clamps a
 * building level onto the available prefab keys and falls back to the Default skin.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Api.Poco
{
    public class ParcelBuildingTypeEntry
    {
        public ParcelBuildingTypeEntry()
        {
            MaxBuildingCount = new Dictionary<uint, uint>();
            BuildingGameObjectsByLevel = new Dictionary<int, Dictionary<BuildingSkinEnum, GameObject>>();
            SampleBuilding = new ParcelBuilding();
            RequiredResearch = new List<ResearchTypeEnum>();
        }

        public ParcelBuildingTypeEnum ParcelBuildingType { get; set; }

        public List<ResearchTypeEnum> RequiredResearch { get; set; }

        public int CurrentBuildingCount { get; set; }

        public Dictionary<uint, uint> MaxBuildingCount { get; set; }

        public ParcelBuildingListEntryEnum BuildingListEntry { get; set; }

        /// <summary>
        /// The getter is private, so outside code can assign the prefab table but can read it only
        /// through RetrieveBuildingGameObject.
        /// </summary>
        public Dictionary<int, Dictionary<BuildingSkinEnum, GameObject>> BuildingGameObjectsByLevel { private get; set; }
        public ParcelBuilding SampleBuilding { get; set; }

        /// <summary>
        /// Levels above the highest key use the highest key, and levels at or below the lowest key
        /// use the lowest key. All other levels use key level - 1. With keys 0..4, level 5 maps to
        /// key 4, level 3 to key 2, and level 0 or 1 to key 0. The middle case needs key level - 1
        /// to exist. Any skin not found falls back to BuildingSkinEnum.Default, which must then be
        /// present for that level, or the indexer throws KeyNotFoundException.
        /// </summary>
        public GameObject RetrieveBuildingGameObject(int level, BuildingSkinEnum parcelBuildingSkin)
        {
            // Returns null before Keys.Max or Keys.Min run, because both would throw on an empty
            // table.
            if (BuildingGameObjectsByLevel.Count <= 0)
                return null;

            Dictionary<BuildingSkinEnum, GameObject> skinsForCurrentLevel;
            GameObject retrievedGameObject;
            if (level > BuildingGameObjectsByLevel.Keys.Max())
            {
                skinsForCurrentLevel = BuildingGameObjectsByLevel[BuildingGameObjectsByLevel.Keys.Max()];
                return skinsForCurrentLevel.TryGetValue(parcelBuildingSkin, out retrievedGameObject) ? retrievedGameObject : skinsForCurrentLevel[BuildingSkinEnum.Default];
            }

            if (level <= BuildingGameObjectsByLevel.Keys.Min())
            {
                skinsForCurrentLevel = BuildingGameObjectsByLevel[BuildingGameObjectsByLevel.Keys.Min()];
                return skinsForCurrentLevel.TryGetValue(parcelBuildingSkin, out retrievedGameObject) ? retrievedGameObject : skinsForCurrentLevel[BuildingSkinEnum.Default];
            }

            skinsForCurrentLevel = BuildingGameObjectsByLevel[level - 1];
            return skinsForCurrentLevel.TryGetValue(parcelBuildingSkin, out retrievedGameObject) ? retrievedGameObject : skinsForCurrentLevel[BuildingSkinEnum.Default];
        }

        /// <summary>
        /// Proto enums and counts are cast directly. A null research list or count map becomes
        /// empty. A missing sample building becomes a default ParcelBuilding, and the prefab table
        /// stays empty.
        /// </summary>
        public static explicit operator ParcelBuildingTypeEntry(ParcelBuildingListItemProto dto)
        {
            return new ParcelBuildingTypeEntry
            {
                RequiredResearch = dto.RequiredResearches != null ? dto.RequiredResearches.Select(rr => (ResearchTypeEnum)rr).ToList() : new List<ResearchTypeEnum>(),
                BuildingListEntry = (ParcelBuildingListEntryEnum)dto.BuildingListEntry,
                ParcelBuildingType = (ParcelBuildingTypeEnum)dto.ParcelBuildingType,
                CurrentBuildingCount = (int)dto.CurrentBuildingCount,
                MaxBuildingCount = dto.MaxBuildingCount ?? new Dictionary<uint, uint>(),
                SampleBuilding = dto.SampleBuilding != null ? (ParcelBuilding)dto.SampleBuilding : new ParcelBuilding(),
            };
        }
    }
}
