/*
 * Bare status response with no body. It holds the success flag, error text and type, unit charge,
 * correlation id and push flag, numbered consecutively from 1 to 6.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class ProtoResponseBase : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        /// <summary>
        /// Many typed responses place these two fields at 51 and 52, so this class cannot decode
        /// them.
        /// </summary>
        [ProtoMember(5)]
        public string CorrelationId { get; set; }

        [ProtoMember(6)]
        public bool PendingPushNotifications { get; set; }
    }
}
