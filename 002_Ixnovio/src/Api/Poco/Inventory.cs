 /*
  * Holds a player's resources and mercenary cards, built from one of two protobuf responses
  * through conversion operators. Both operators turn a null list into an empty one and a null
  * element into a default Resource or Card, so readers never meet null collections or null items.
  * The Select results are lazy, so elements are converted again each time a property is
  * enumerated.
  */
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf;

 namespace Ixnovio.Api.Poco
 {
     public class Inventory
     {
         public Inventory()
         {
             Resources = new List<Resource>();
             MercenaryCards = new List<Card>();
         }

         public IEnumerable<Resource> Resources { get; set; }
         public IEnumerable<Card> MercenaryCards { get; set; }

         public static explicit operator Inventory(PlayerInventoryProtoResponse dto)
         {
             return new Inventory{
                 Resources = dto.Resources == null ? new List<Resource>() : dto.Resources.Select(rp=>rp != null ? (Resource) rp : new Resource()),
                 MercenaryCards = dto.MercenaryCards == null ? new List<Card>() : dto.MercenaryCards.Select(cp=>cp != null ? (Card) cp : new Card())
             };
         }

         /// <summary>
         /// Implicit, unlike the operator above, so a PlayerRetrieveProtoResponse can be assigned
         /// straight to an Inventory; it reads the updated player and card inventories.
         /// </summary>
         public static implicit operator Inventory(PlayerRetrieveProtoResponse dto)
         {
             return new Inventory{
                 Resources = dto.UpdatedPlayerInventory == null ? new List<Resource>() : dto.UpdatedPlayerInventory.Select(rp => rp != null ? (Resource) rp : new Resource()),
                 MercenaryCards = dto.UpdatedCardInventory == null ? new List<Card>() : dto.UpdatedCardInventory.Select(cp => cp != null ? (Card) cp : new Card())
             };
         }
     }
 }
