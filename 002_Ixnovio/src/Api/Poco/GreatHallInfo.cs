/*
 * Collects the great hall, citizen and tax state from the player retrieve response, the same
 * response DailyLootCrateCollection reads for crate data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class GreatHallInfo
    {        
        public DateTime NextCitizenAvailableAt { get; set; }
        public uint CitizenCount { get; set; }
        public uint GreatHallLevel { get; set; }
        public DateTime GreatHallLevelAvailable { get; set; }
        public DateTime NextTaxBoostAvailableAt { get; set; }
        public DateTime TaxBoostStartedAt { get; set; }
        public uint CitizenTaxRate { get; set; }
        public uint TaxBoostMultiplier { get; set; }
        public DateTime TaxLastCollectedAt { get; set; }
        public float TaxMaxDuration { get; set; }
        public int TaxReserve { get; set; }
        /// <summary>
        /// ScoutCost is a public field that starts as an empty list; the conversion replaces it
        /// with the converted MatchMakingCost or a new empty list.
        /// </summary>
        public List<Resource> ScoutCost = new List<Resource>();

        /// <summary>
        /// Several properties take differently named proto fields: GreatHallLevelAvailable comes
        /// from GhLevelEndAt, NextTaxBoostAvailableAt from TaxBoostEndAt and CitizenTaxRate from
        /// CitizenTaxProductionRate. All other values pass through as received.
        /// </summary>
        public static implicit operator GreatHallInfo(PlayerRetrieveProtoResponse dto) {
            return new GreatHallInfo()
            {
                NextCitizenAvailableAt = dto.NextCitizenAvailableAt,
                CitizenCount = dto.CitizenCount,
                GreatHallLevel = dto.GreatHallLevel,
                GreatHallLevelAvailable = dto.GhLevelEndAt,
                NextTaxBoostAvailableAt = dto.TaxBoostEndAt,
                TaxBoostStartedAt = dto.TaxBoostStartAt,
                CitizenTaxRate = dto.CitizenTaxProductionRate,
                TaxBoostMultiplier = dto.TaxBoostMultiplier,
                TaxLastCollectedAt = dto.TaxLastCollectedAt,
                TaxMaxDuration = dto.TaxMaxDuration,
                TaxReserve = dto.TaxReserve,
                ScoutCost = dto.MatchMakingCost != null ? dto.MatchMakingCost.Select(rp => (Resource) rp).ToList() : new List<Resource>()
            };
        }        
    }
}
