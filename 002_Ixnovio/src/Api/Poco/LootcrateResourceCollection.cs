 /*
  * Carries what a lootcrate collection returned: the resources and cards found, the player's
  * updated resources and a flag for a new troop card. The implicit operator maps a
  * CollectResourceProtoResponse and turns each null list into an empty one.
  */
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf;

 namespace Ixnovio.Api.Poco
 {
     public class LootcrateResourceCollection
     {
         public LootcrateResourceCollection()
         {
             ResourcesFound = new List<Resource>();
             CardsFound = new List<Card>();
             UpdatedPlayerInventory = new List<Resource>();
         }

         public IEnumerable<Resource> ResourcesFound { get; set; }
         public IEnumerable<Card> CardsFound { get; set; }
         public IEnumerable<Resource> UpdatedPlayerInventory { get; set; }
         public bool ResourcesFoundContainsNewCard { get; set; }

         /// <summary>
         /// Unlike the Inventory operators, null elements inside a list are not replaced before the
         /// Resource or Card cast, and the Select is lazy, so each enumeration casts again.
         /// </summary>
         public static implicit operator LootcrateResourceCollection(CollectResourceProtoResponse dto)
         {
            return new LootcrateResourceCollection{
                ResourcesFound = dto.ResourcesFound == null ? new List<Resource>() : dto.ResourcesFound.Select(rp => (Resource) rp),
                CardsFound = dto.CardsFound == null ? new List<Card>() : dto.CardsFound.Select(cp => (Card) cp),
                UpdatedPlayerInventory = dto.UpdatedPlayerInventory == null ? new List<Resource>() : dto.UpdatedPlayerInventory.Select(rp => (Resource) rp),
                ResourcesFoundContainsNewCard = dto.NewTroopCard
            };
         }
     }
 }
