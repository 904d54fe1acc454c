/*
 * Gathers the player's university state from a player retrieve response: all research items, the
 * accumulated bonuses, the item in progress, and the scholar costs and count. Each proto entry
 * goes through the ResearchItem, ResearchBonus or Resource conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class UniversityInfo
    {
        /// <summary>
        /// The lists start empty so that an instance built directly has no null lists, while
        /// CurrentResearchItem stays null.
        /// </summary>
        public UniversityInfo()
        {
            this.ResearchItems = new List<ResearchItem>();
            this.ResearchBonuses = new List<ResearchBonus>();
            this.ScholarCostList = new List<Resource>();
        }

        public List<ResearchItem> ResearchItems { get; set; }
        public List<ResearchBonus> ResearchBonuses { get; set; }
        public ResearchItem CurrentResearchItem { get; set; }
        public List<Resource> ScholarCostList { get; set; }
        public uint ScholarCount { get; set; }

        public static implicit operator UniversityInfo(PlayerRetrieveProtoResponse dto)
        {
            // Null lists become empty lists, but a missing current research item stays null, so
            // callers must check CurrentResearchItem before using it.
            var result = new UniversityInfo
            {
                ResearchItems = dto.ResearchItems != null ? dto.ResearchItems.Select(rip => (ResearchItem)rip).ToList() : new List<ResearchItem>(),
                ResearchBonuses = dto.ResearchBonuses != null ? dto.ResearchBonuses.Select(rip => (ResearchBonus)rip).ToList() : new List<ResearchBonus>(),
                CurrentResearchItem = dto.CurrentResearchItem != null ? (ResearchItem) dto.CurrentResearchItem : null,
                ScholarCostList = dto.ScholarCostList != null ? dto.ScholarCostList.Select(rp => (Resource) rp).ToList() : new List<Resource>(),
                ScholarCount = dto.ScholarCount
            };

            return result;
        }

    }
}
