 /*
  * Holds a list of building type entries, built from a building list response through an implicit
  * operator or from a player retrieve response's tile building list through an explicit one. Both
  * operators call ToList, so entries are converted once, and a null source gives an empty list.
  */
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf;

 namespace Ixnovio.Api.Poco
 {
     public class MapBuildingList
     {
         public MapBuildingList()
         {
             BuildingsList = new List<BuildingTypeEntry>();
         }

         public List<BuildingTypeEntry> BuildingsList { get; set; }

         public static implicit operator MapBuildingList(BuildingListProtoResponse dto)
         {
             return new MapBuildingList{
                 BuildingsList = dto.BuildingsList != null ? dto.BuildingsList.Select(blpr => (BuildingTypeEntry) blpr).ToList() : new List<BuildingTypeEntry>()
             };
         }

         public static explicit operator MapBuildingList(PlayerRetrieveProtoResponse dto)
         {
             return new MapBuildingList{
                 BuildingsList = dto.TileBuildingList != null ? dto.TileBuildingList.Select(blpr => (BuildingTypeEntry) blpr).ToList() : new List<BuildingTypeEntry>()
             };
         }
     }
 }
