/*
 * Holds one research item of the university, built from its proto by an explicit conversion. That
 * conversion casts numeric codes to enums and fills a null list or a null cost with an empty list
 * or a zero-Gold cost. DoneResearching derives completion from AvailableAt and the shared
 * IxnovioTime clock, while ResearchAvailable is taken as sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.University;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Api.Poco
{
    public class ResearchItem
    {
        public TimeSpan WaitTime { get; set; }

        public List<ResearchTypeEnum> ParentTypes { get; set; }

        public uint UniversityLevelRequirement { get; set; }

        public DateTime AvailableAt { get; set; }

        public DateTime StartedAt { get; set; }

        public ResearchTypeEnum ItemType { get; set; }

        public ResearchCategoryEnum Category { get; set; }

        public double ResearchBonus { get; set; }

        public BuffOperatorEnum BonusOperator { get; set; }

        public BuffTypeEnum StatApplied { get; set; }

        public EnumCategory EnumType { get; set; }

        public List<uint> EnumValues { get; set; }

        /// <summary>
        /// True only when AvailableAt has been set and lies strictly in the past; an unset
        /// AvailableAt (the DateTime default) reads as not done, and an AvailableAt equal to the
        /// current time is also not done yet.
        /// </summary>
        public bool DoneResearching
        {
            get
            {
                // Compared against IxnovioTime.UtcNow rather than the device clock, so AvailableAt
                // is taken to be UTC.
                var result = AvailableAt != default(DateTime) &&
                             AvailableAt < IxnovioTime.UtcNow;
                return result;
            }
        }

        public bool ResearchAvailable { get; set; }

        public Resource ResearchCost { get; set; }

        /// <summary>
        /// Starts ParentTypes empty so an instance built without the conversion has no null parent
        /// list; EnumValues and ResearchCost stay null here.
        /// </summary>
        public ResearchItem()
        {
            this.ParentTypes = new List<ResearchTypeEnum>();
        }

        public static explicit operator ResearchItem(ResearchItemProto dto)
        {
            // Each ParentIds entry is cast to ResearchTypeEnum, and UniversityLevelRequired fills
            // UniversityLevelRequirement. A null ResearchCost becomes a zero Gold cost, so a
            // converted item never holds a null ResearchCost.
            var result = new ResearchItem
            {
                AvailableAt = dto.AvailableAt,
                ItemType = (ResearchTypeEnum)dto.ItemType,
                Category = (ResearchCategoryEnum)dto.Category,
                ResearchBonus = dto.ResearchBonus,
                BonusOperator = (BuffOperatorEnum)dto.BonusOperator,
                StatApplied = (BuffTypeEnum)dto.StatApplied,
                EnumType = (EnumCategory)dto.EnumType,
                EnumValues = dto.EnumValues ?? new List<uint>(),
                ParentTypes = dto.ParentIds != null ? dto.ParentIds.Select(pid => (ResearchTypeEnum)pid).ToList() : new List<ResearchTypeEnum>(),
                ResearchAvailable = dto.ResearchAvailable,
                StartedAt = dto.StartedAt,
                WaitTime = dto.WaitTime,
                ResearchCost = dto.ResearchCost != null ? (Resource) dto.ResearchCost : new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = 0 },
                UniversityLevelRequirement = dto.UniversityLevelRequired
            };

            return result;
        }
    }
}
