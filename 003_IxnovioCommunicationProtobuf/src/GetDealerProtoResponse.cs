/*
 * Dealer info response. It adds the next reset time and the current cost list to the shared status
 * header, using body tags 5 and 6.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class GetDealerProtoResponse: IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        [ProtoMember(5)]
        public System.DateTime NextReset { get; set; }

        /// <summary>
        /// PurchaseDealerProtoResponse uses tags 5 and 6 for the same NextReset and Cost pair, so
        /// both responses lay out these fields the same way.
        /// </summary>
        [ProtoMember(6)]
        public List<ResourceProto> Cost { get; set; }
    }
}
