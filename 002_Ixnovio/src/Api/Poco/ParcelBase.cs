 /*
  * Holds a parcel's buildings keyed by grid position and the building types its menu offers, built
  * from a ParcelRetrieveProtoResponse through an implicit operator. That operator leaves Name and
  * IsPlayers unset.
  */
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf;
 using Ixnovio.Mobile.Modules.Baseview;
 using UnityEngine;

 namespace Ixnovio.Api.Poco
 {
     public class ParcelBase : IBase
     {
         public ParcelBase()
         {
             ParcelBuildings = new Dictionary<Vector2, ParcelBuilding>();
         }

         public string   Name { get; set; }
         public bool     IsPlayers { get; set; }
         public Dictionary<Vector2, ParcelBuilding>      ParcelBuildings { get; set; }
         /// <summary>
         /// The constructor leaves this null, so an instance made with new has no entry list until
         /// one is assigned.
         /// </summary>
         public List<ParcelBuildingTypeEntry>            ParcelBuildingTypeEntries { get; set; }

         public static implicit operator ParcelBase(ParcelRetrieveProtoResponse dto)
         {
             // Buildings are keyed by GridPos through ToDictionary, which throws if two buildings
             // share a grid position; null source lists become empty collections.
             return new ParcelBase{
                 ParcelBuildings = dto.ParcelBuildings == null ? new Dictionary<Vector2,ParcelBuilding>() : dto.ParcelBuildings.Select(pb => (ParcelBuilding) pb).ToDictionary(pb => pb.GridPos),
                 ParcelBuildingTypeEntries = dto.ParcelBuildingMenuItems != null ? dto.ParcelBuildingMenuItems.Select(pbli => (ParcelBuildingTypeEntry) pbli).ToList() : new List<ParcelBuildingTypeEntry>()
             };
         }
     }
 }
