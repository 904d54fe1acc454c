/*
 * Builds the player's land-claim vacancy figures from either a vacancy response or a player
 * retrieve response, and both conversions apply the same mapping. The current and maximum counts
 * come from the LandClaim entry in the updated inventory, and the purchase cost comes from the
 * first vacant-cost entry.
 */
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class PlayerVacancy
    {
        public int MaxVacancies {get; set;}

        public Resource PurchaseCost {get; set;}

        public int CurrentVacancies {get; set;}

        public static implicit operator PlayerVacancy (PlayerVacancyProtoResponse dto)
        {
            // ResourceType is a uint on the wire, so the enum is cast to match it; with no
            // LandClaim entry, both counts fall back to 0.
            var vacancyPlayerInventory = dto.UpdatedPlayerInventory.FirstOrDefault(rp => rp.ResourceType == (uint)ItemTypeEnum.LandClaim);
            // Only the first VacantCost entry is kept, and an empty or null list yields a zero
            // Gold cost rather than a null PurchaseCost.
            return new PlayerVacancy
            {
                CurrentVacancies = vacancyPlayerInventory?.ResourceValue ?? 0,
                MaxVacancies = vacancyPlayerInventory?.MaxCapacityValue ?? 0,

                PurchaseCost = dto.VacantCost != null && dto.VacantCost.Count > 0
                    ? (Resource)dto.VacantCost.FirstOrDefault()
                    : new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = 0 }
            };
        }

        // Get retrieve data since post response contains retrieve data as well
        public static explicit operator PlayerVacancy(PlayerRetrieveProtoResponse dto)
        {
            // Same LandClaim lookup as the implicit conversion, so with no such entry both counts
            // are again 0.
            var vacancyPlayerInventory = dto.UpdatedPlayerInventory.FirstOrDefault(rp => rp.ResourceType == (uint)ItemTypeEnum.LandClaim);
            return new PlayerVacancy
            {
                CurrentVacancies = vacancyPlayerInventory?.ResourceValue ?? 0,
                MaxVacancies = vacancyPlayerInventory?.MaxCapacityValue ?? 0,

                PurchaseCost = dto.VacantCost != null && dto.VacantCost.Count > 0
                    ? (Resource)dto.VacantCost.FirstOrDefault()
                    : new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = 0 }
            };
        }
    }
}
