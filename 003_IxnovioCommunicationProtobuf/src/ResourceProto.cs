/*
 * Amount of one resource type, as a signed value plus a signed maximum capacity.
 */
using ProtoBuf;


namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class ResourceProto
    {
        [ProtoMember(1)]
        public uint ResourceType { get; set; }
        [ProtoMember(2)]
        public int ResourceValue { get; set; }
        [ProtoMember(3)]
        public int MaxCapacityValue { get; set; }
    }
}
