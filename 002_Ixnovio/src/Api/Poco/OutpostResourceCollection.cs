 /*
  * Carries what a collection from outposts returned: the resources collected, the player's updated
  * resources and the buildings that changed. One implicit operator reads a single-building patch
  * response and the other a collect-from-all response; both turn null lists into empty ones.
  */
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf;

 namespace Ixnovio.Api.Poco
 {
     public class OutpostResourceCollection
     {
         public OutpostResourceCollection()
         {
             ResourcesFound = new List<Resource>();
             UpdatedPlayerInventory = new List<Resource>();
         }

         public IEnumerable<Resource> ResourcesFound { get; set; }
         public IEnumerable<Resource> UpdatedPlayerInventory { get; set; }
         /// <summary>
         /// The constructor leaves this null, so an instance made with new has no buildings list
         /// until one is assigned; both operators set it.
         /// </summary>
         public IEnumerable<MapEntity> UpdatedBuildings { get; set; }

         public static implicit operator OutpostResourceCollection(BuildingPatchProtoResponse dto)
         {
             // The one updated building is converted once and wrapped in a one-item list, so both
             // responses give the same shape; a null building gives an empty list.
             return new OutpostResourceCollection{
                ResourcesFound = dto.CollectedResources == null ? new List<Resource>() : dto.CollectedResources.Select(rp => (Resource) rp),
                UpdatedPlayerInventory = dto.UpdatedPlayerInventory == null ? new List<Resource>() : dto.UpdatedPlayerInventory.Select(rp => (Resource) rp),
                UpdatedBuildings = dto.UpdatedBuilding == null ? new List<MapEntity>() : new List<MapEntity>{ (MapEntity) dto.UpdatedBuilding }
             };
         }

         public static implicit operator OutpostResourceCollection(CollectFromAllOutpostsProtoResponse dto)
         {
             // Here the outposts are cast lazily inside Select, so they are converted again on
             // each enumeration, unlike the single building above.
             return new OutpostResourceCollection{
                 ResourcesFound = dto.CollectedResources == null ? new List<Resource>() : dto.CollectedResources.Select(rp => (Resource) rp),
                 UpdatedPlayerInventory = dto.UpdatedPlayerInventory == null ? new List<Resource>() : dto.UpdatedPlayerInventory.Select(rp => (Resource) rp),
                 UpdatedBuildings = dto.UpdatedOutposts == null ? new List<MapEntity>() : dto.UpdatedOutposts.Select(uo => (MapEntity) uo)
             };
         }
     }
 }
