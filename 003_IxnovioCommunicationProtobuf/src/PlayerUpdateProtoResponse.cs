/*
 * Holds two contracts: a request that reports a tutorial id with a numeric checkpoint, and a reply
 * carrying only the outcome fields plus the request charge, correlation id and pending-push flag
 * at tags 50 to 52.
 */
using ProtoBuf;


namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class PlayerTutorialUpdateProtoRequest
    {
        [ProtoMember(1)]
        public string TutorialId { get; set; }
        [ProtoMember(2)]
        public uint TutorialCheckpoint { get; set; }
    }

    [ProtoContract]
    public class PlayerUpdateProtoResponse : IProtoResponseBase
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
