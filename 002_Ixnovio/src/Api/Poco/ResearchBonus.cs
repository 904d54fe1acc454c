/*
 * Turns a research bonus proto into a typed bonus by casting its numeric codes to their enums,
 * which C# does without range checks. A null EnumValues list becomes an empty list, and the
 * cumulative bonus value is copied as sent.
 */
using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class ResearchBonus
    {
        public EnumCategory EnumType { get; set; }

        public List<uint> EnumValues { get; set; }

        public double CummulativeResearchBonus { get; set; }

        public BuffOperatorEnum BonusOperator { get; set; }

        public BuffTypeEnum StatApplied { get; set; }

        public static explicit operator ResearchBonus(ResearchBonusProto dto)
        {
            return new ResearchBonus
            {
                EnumType = (EnumCategory)dto.EnumType,
                EnumValues = dto.EnumValues ?? new List<uint>(),
                CummulativeResearchBonus = dto.CummulativeResearchBonus,
                BonusOperator = (BuffOperatorEnum)dto.BonusOperator,
                StatApplied = (BuffTypeEnum)dto.StatApplied
            };
        }
    }
}
