/*
 * Holds a player's progress on one tiered achievement and is built from PlayerAchievementProto by
 * an explicit cast. ResponseHandler later rebuilds it from partial updates and keeps these tier
 * tables. The conversion replaces null collections with empty ones, so callers can read them
 * without null checks.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class Achievement
    {
        public uint CurrentTier { get; set; }

        public uint TierValue { get; set; }

        public Dictionary<uint, uint> TieredTasks { get; set; }

        public Dictionary<uint, List<Resource>> TieredRewards { get; set; }

        public bool CanCollect { get; set; }

        public bool BannerShown { get; set; }

        /// <summary>
        /// A missing or empty task table counts as maxed; otherwise CurrentTier is compared with
        /// the highest tier key. For example, with keys {1,2,3}, a CurrentTier of 3 gives true and
        /// a CurrentTier of 2 gives false.
        /// </summary>
        public bool IsMaxTier
        {
            get
            {
                return TieredTasks == null || 
                       TieredTasks.Keys == null ||
                       !TieredTasks.Keys.Any() ||
                       !(CurrentTier < TieredTasks.Keys.Max());
            }
        }

        #region Conversions

        public static explicit operator Achievement(PlayerAchievementProto dto)
        {
            return new Achievement
            {
                CurrentTier = dto.CurrentTier,
                TierValue = dto.TierValue,
                TieredTasks = dto.TieredTasks ?? new Dictionary<uint, uint>(),
                TieredRewards = dto.TieredRewards == null ? 
                    new Dictionary<uint, List<Resource>>() : 
                    dto.TieredRewards.ToDictionary(trkvp => trkvp.Key,
                                                   trkvp => {
                                                       // A tier whose reward list is null maps to an empty
                                                       // list. Other entries are cast one by one through
                                                       // Resource's conversion.
                                                       if(trkvp.Value == null)
                                                       {
                                                           return new List<Resource>();
                                                       }

                                                       return trkvp.Value.Select(rp => (Resource)rp).ToList();
                                                   }),
                CanCollect = dto.CanCollect,
                BannerShown = dto.BannerShown
            };
        }

        #endregion
    }
}
