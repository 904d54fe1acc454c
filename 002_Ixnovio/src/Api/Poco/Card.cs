/*
 * Holds one mercenary card's level, count, count needed for the next level, upgrade cost and
 * barracks flag, converted from the card proto.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class Card
    {
        public ItemTypeEnum MercenaryType { get; set; }
        public uint CurrentLevel { get; set; }
        public uint Count { get; set; }
        public uint NextLevelCount { get; set; }
        public List<Resource> UpgradeCost { get; set; }
        public bool InBarracks { get; set; }
        
        /// <summary>
        /// Numeric fields pass through unchanged and MercenaryType is cast to ItemTypeEnum; only
        /// UpgradeCost gets a fallback, an empty list when the proto has none.
        /// </summary>
        public static explicit operator Card(CardProto dto) {
            var card = new Card
            {
                MercenaryType = (ItemTypeEnum)dto.MercenaryType,
                CurrentLevel = dto.CurrentLevel,
                Count = dto.Count,
                NextLevelCount = dto.NextLevelCount,
                UpgradeCost = dto.UpgradeCost != null ? dto.UpgradeCost.Select(rp => (Resource) rp).ToList() : new List<Resource>(),
                InBarracks = dto.InBarracks
            };

            return card;
        }
    }
}
