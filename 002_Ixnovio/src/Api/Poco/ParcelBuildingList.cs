/*
 * Wraps the building-type entries of a building list response. The explicit conversion turns each
 * proto item into a ParcelBuildingTypeEntry through that type's own conversion and gives an empty
 * list when the response has none.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class ParcelBuildingList
    {
        public ParcelBuildingList()
        {
            BuildingsList = new List<ParcelBuildingTypeEntry>();
        }

        public List<ParcelBuildingTypeEntry> BuildingsList { get; set; }

        public static explicit operator ParcelBuildingList(ParcelBuildingListProtoResponse dto)
        {
            return new ParcelBuildingList
            {
                BuildingsList = dto.BuildingsList == null ? new List<ParcelBuildingTypeEntry>() : dto.BuildingsList.Select(pblip => { return (ParcelBuildingTypeEntry)pblip; }).ToList()
            };
        }
    }
}
