/*
 * One cumulative research bonus: the enum type and values it targets, the bonus as a double, and
 * the operator and stat as raw uints.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class ResearchBonusProto
    {
        [ProtoMember(1)]
        public uint EnumType { get; set; }
        [ProtoMember(2)]
        public List<uint> EnumValues { get; set; }
        [ProtoMember(3)]
        public double CummulativeResearchBonus { get; set; }
        [ProtoMember(4)]
        public uint BonusOperator { get; set; }
        [ProtoMember(5)]
        public uint StatApplied { get; set; }
    }
}
