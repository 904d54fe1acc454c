/*
 * Reply to the token exchange. It holds a success flag, the issued JWT and the usual error,
 * charge, correlation and push fields.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class GenerateJwtFromFbProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        /// <summary>
        /// Jwt takes tag 2, so ErrorDetails shifts to 3 and ErrorType to 4. This layout does not
        /// match the other responses and has to be decoded with this class.
        /// </summary>
        [ProtoMember(2)]
        public string Jwt { get; set; }

        [ProtoMember(3)]
        public string ErrorDetails { get; set; }

        [ProtoMember(4)]
        public uint ErrorType { get; set; }

        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
