/*
 * Carries daily loot crate state built from two responses that fill different properties. The
 * player retrieve conversion sets the next crate time, the bonus stack and the bonus types. The
 * crate collection conversion sets the next crate time, the bonus stack, the collected resources,
 * the collected cards and the new card flag. Properties the chosen conversion does not set stay
 * null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class DailyLootCrateCollection
    {
        public DateTime NextAvailableDailyCrateAt { get; set; }
        public uint UpdatedBonusStack { get; set; }
        public List<Resource> ResourcesCollected { get; set; }
        public List<Card> CardsCollected { get; set; }
        public IDictionary<uint, BuildingTypeEnum> BonusStackTypes { get; set; }
        public bool ResourcesFoundContainsNewCard { get; set; }        

        /// <summary>
        /// Bonus type keys stay as uint and only the values are cast to BuildingTypeEnum; a null
        /// map becomes empty.
        /// </summary>
        public static explicit operator DailyLootCrateCollection(PlayerRetrieveProtoResponse dto)
        {      
            return new DailyLootCrateCollection()
            {
                NextAvailableDailyCrateAt = dto.DailyCrateAvailableAt,
                UpdatedBonusStack = dto.DailyCrateBonusStack,
                BonusStackTypes = dto.DailyCrateBonusTypes != null ? dto.DailyCrateBonusTypes.ToDictionary(dcbt => dcbt.Key, dcbt => (BuildingTypeEnum)dcbt.Value) : new Dictionary<uint, BuildingTypeEnum>()                
            };
        }

        /// <summary>
        /// BonusStackTypes is left null here, so a result from this conversion carries no bonus
        /// types.
        /// </summary>
        public static implicit operator DailyLootCrateCollection(CollectedDailyCrateProtoResponse dto)
        {
            return new DailyLootCrateCollection()
            {
                NextAvailableDailyCrateAt = dto.NextAvailableDailyCrateAt,
                UpdatedBonusStack = dto.UpdatedBonusStack,
                ResourcesCollected = dto.ResourcesCollected != null ? dto.ResourcesCollected.Select(rp => (Resource) rp).ToList() : new List<Resource>(),
                CardsCollected = dto.CardsCollected != null ? dto.CardsCollected.Select(cp => (Card) cp).ToList() : new List<Card>(),
                ResourcesFoundContainsNewCard = dto.NewTroopCard
            };
        }
    }
}
