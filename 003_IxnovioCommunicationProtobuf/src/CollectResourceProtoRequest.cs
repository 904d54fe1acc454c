/*
 * Identifies where to collect resources by a location string and a parcel id.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class CollectResourceProtoRequest
    {
        [ProtoMember(1)]
        public string Location { get; set; }
        [ProtoMember(2)]
        public uint ParcelId { get; set; }
    }
}
