/*
 * Reply to updating a troop in the barracks with no payload: outcome and error at tags 1 to 3,
 * then request charge, correlation id and push flag at 50 to 52.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class UpdateTroopInBarracksProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success{ get; set; }
        [ProtoMember(2)]
        public String ErrorDetails{ get; set; }
        [ProtoMember(3)]
        public uint ErrorType{ get; set; }
        [ProtoMember(50)]
        public Double RequestUnitCharge{ get; set; }
        [ProtoMember(51)]
        public String CorrelationId{ get; set; }
        [ProtoMember(52)]
        public Boolean PendingPushNotifications{ get; set; }
    }
}
