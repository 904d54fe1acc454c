/*
 * Describes one entry of the building list: its type, the research it needs, how many exist and
 * the limits, plus a sample MapEntity, converted from the building list item proto.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Api.Poco
{
    public class BuildingTypeEntry
    {
        /// <summary>
        /// The constructor starts both collections empty, so a default entry can be read without
        /// null checks.
        /// </summary>
        public BuildingTypeEntry()
        {
            MaxBuildingCount = new Dictionary<uint, uint>();
            RequiredResearch = new List<ResearchTypeEnum>();
        }

        public BuildingTypeEnum BuildingType { get; set; }
        public List<ResearchTypeEnum> RequiredResearch { get; set; }
        public int CurrentBuildingCount { get; set; }
        /// <summary>
        /// Description and BlurbDescription are not set by the conversion, so they stay null unless
        /// assigned after it.
        /// </summary>
        public string Description { get; set; }
        public string BlurbDescription { get; set; }
        public Dictionary<uint, uint> MaxBuildingCount { get; set; }
        public MapEntity SampleBuilding { get; set; }

        /// <summary>
        /// Null required research becomes an empty list and a null sample building becomes a
        /// default MapEntity; the MaxBuildingCount map is taken from the proto when present.
        /// </summary>
        public static explicit operator BuildingTypeEntry(BuildingListItemProto dto)
        {
            var buildingTypeEntry = new BuildingTypeEntry
            {
                RequiredResearch = dto.RequiredResearches != null ? dto.RequiredResearches.Select(blip => (ResearchTypeEnum) blip).ToList() : new List<ResearchTypeEnum>(),
                BuildingType = (BuildingTypeEnum) dto.BuildingType,
                CurrentBuildingCount = dto.CurrentBuildingCount,
                MaxBuildingCount = dto.MaxBuildingCount != null ? dto.MaxBuildingCount : new Dictionary<uint, uint>(),
                SampleBuilding = dto.SampleBuilding != null ? (MapEntity) dto.SampleBuilding : new MapEntity()                
            };

            return buildingTypeEntry;
        }
    }
}
