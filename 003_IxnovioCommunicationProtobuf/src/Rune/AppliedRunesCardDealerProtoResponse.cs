/*
 * Reply to applying runes at the card dealer: outcome and error fields plus the updated resource,
 * card and transaction lists. The charge, correlation and push fields are declared first but hold
 * tags 50 to 52, while the lists use 4 to 6; protobuf-net identifies fields by tag, so declaration
 * order does not change the wire form.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Rune
{
    [ProtoContract]
    public class AppliedRunesCardDealerProtoResponse : IProtoResponseBase, IResourceResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public String ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(50)]
        public Double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public String CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
    }
}
