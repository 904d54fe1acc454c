/*
 * Reply to a JWT request with the outcome, the token at tag 2 and the error details at tags 3 and
 * 4. The request charge, correlation id and push flag sit at tags 50 to 52, leaving the low tags
 * for the payload.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Authentication
{
    [ProtoContract]
    public class GenerateJwtFromUsernameAndPasswordProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string Jwt { get; set; }

        [ProtoMember(3)]
        public string ErrorDetails { get; set; }

        [ProtoMember(4)]
        public uint ErrorType { get; set; }

        [ProtoMember(50)]
        public Double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
