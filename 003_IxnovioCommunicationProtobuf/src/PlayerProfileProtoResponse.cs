/*
 * Defines the protobuf-net reply carrying a player's nickname and numeric avatar, along with the
 * status fields under tags 1 to 3 and 50 to 52.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{

    [ProtoContract()]

    public class PlayerProfileProtoResponse : IProtoResponseBase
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

        [ProtoMember(4)]
        public string NickName { get; set; }

        /// <summary>
        /// Avatar is a signed int, and protobuf-net writes a negative int as a ten-byte varint by
        /// default.
        /// </summary>
        [ProtoMember(5)]
        public int Avatar { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
