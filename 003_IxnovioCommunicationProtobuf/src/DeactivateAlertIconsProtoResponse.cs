/*
 * Reply to alert deactivation. It holds the status header at tags 1 to 6 (the ProtoResponseBase
 * layout) and the resulting alert icons at tag 7.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class DeactivateAlertIconsProtoResponse : IProtoResponseBase, IAlertIconResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(5)]
        public string CorrelationId { get; set; }

        [ProtoMember(6)]
        public bool PendingPushNotifications { get; set; }

        /// <summary>
        /// Each entry pairs an alert type with its activation times, which lets the client rebuild
        /// its icon state from this list.
        /// </summary>
        [ProtoMember(7)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
    }
}
