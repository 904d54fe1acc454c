/*
 * Queued resource change: the same type, value and capacity fields as ResourceProto, plus an
 * AvailableAt timestamp at tag 4.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class TransactionProto
    {
        [ProtoMember(1)]
        public uint ResourceType { get; set; }
        [ProtoMember(2)]
        public int ResourceValue { get; set; }
        [ProtoMember(3)]
        public int MaxCapacityValue { get; set; }
        [ProtoMember(4)]
        public DateTime AvailableAt { get; set; }
    }
}
