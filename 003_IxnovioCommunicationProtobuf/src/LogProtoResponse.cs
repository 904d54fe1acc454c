/*
 * Defines the protobuf-net reply to a log request. It holds only the status fields: success, error
 * details and type, request unit charge, correlation id and the pending push flag.
 */
namespace Ixnovio.Communication.Protobuf
{
    using ProtoBuf;

    [ProtoContract()]
    public class LogProtoResponse : IProtoResponseBase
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
