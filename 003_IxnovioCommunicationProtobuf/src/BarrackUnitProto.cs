/*
 * Serializable record of one unit entry. It carries a numeric unit type, two timestamps and a
 * string id, and each one is bound to a fixed protobuf tag.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BarrackUnitProto
    {
        [ProtoMember(1)]
        public uint UnitType { get; set; }

        [ProtoMember(2)]
        public DateTime AvailableAfter { get; set; }

        [ProtoMember(3)]
        public DateTime CreatedAt { get; set; }

        [ProtoMember(4)]
        public string Id { get; set; }
    }
}
