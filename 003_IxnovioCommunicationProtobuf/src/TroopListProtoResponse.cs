/*
 * Reply listing troop unit definitions. Its tags differ from most other replies here:
 * RequestUnitCharge is at 4 and TroopUnits at 5, while CorrelationId and PendingPushNotifications
 * use 51 and 52.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class TroopListProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public String ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(4)]
        public Double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public String CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
        [ProtoMember(5)]
        public List<TroopUnitProto> TroopUnits { get; set; }
       

        /// <summary>
        /// TroopUnits starts empty so a reply with no troops decodes to an empty list, not null.
        /// </summary>
        public TroopListProtoResponse()
        {
            TroopUnits = new List<TroopUnitProto>();
         
        }
        
    }
}
