/*
 * Purchase request that holds a numeric purchase type and a receipt string under tags 1 and 2.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class InAppPurchaseCreateProtoRequest
    {
        [ProtoMember(1)]
        public uint PurchaseType { get; set; }

        [ProtoMember(2)]
        public string Receipt { get; set; }
    }
}
