/*
 * Describes one research item: wait time, parent item ids, availability and start times, cost,
 * required university level and category. It also carries the same bonus fields as
 * ResearchBonusProto, but at tags 10 to 14 instead of 1 to 5.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class ResearchItemProto
    {
        [ProtoMember(1)]
        public TimeSpan WaitTime { get; set; }
        [ProtoMember(2)]
        public List<uint> ParentIds { get; set; }
        [ProtoMember(3)]
        public DateTime AvailableAt { get; set; }
        [ProtoMember(4)]
        public DateTime StartedAt { get; set; }
        [ProtoMember(5)]
        public uint ItemType { get; set; }
        [ProtoMember(6)]
        public bool ResearchAvailable { get; set; }
        [ProtoMember(7)]
        public ResourceProto ResearchCost { get; set; }
        [ProtoMember(8)]
        public uint UniversityLevelRequired { get; set; }
        [ProtoMember(9)]
        public uint Category { get; set; }
        [ProtoMember(10)]
        public double ResearchBonus { get; set; }
        [ProtoMember(11)]
        public uint BonusOperator { get; set; }
        [ProtoMember(12)]
        public uint StatApplied { get; set; }
        [ProtoMember(13)]
        public uint EnumType { get; set; }
        [ProtoMember(14)]
        public List<uint> EnumValues { get; set; }

        /// <summary>
        /// ParentIds starts empty so an item with no parents decodes to an empty list; protobuf-net
        /// runs this constructor before adding decoded entries. EnumValues is not created here and
        /// stays null unless it is set.
        /// </summary>
        public ResearchItemProto()
        {
            ParentIds = new List<uint>();
        }
    }
}
