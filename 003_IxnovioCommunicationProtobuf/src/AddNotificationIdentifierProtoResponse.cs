/*
 * Reply to an add-notification-identifier request, with success, error details and error type at
 * tags 1 to 3, and request charge, correlation id and a pending-push flag at tags 50 to 52.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class AddNotificationIdentifierProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
