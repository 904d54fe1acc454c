/*
 * Carries the notification id to remove, as protobuf field 1.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class RemoveNotificationIdentifierProtoRequest
    {
        [ProtoMember(1)]
        public string NotificationId { get; set; }

    }
}
