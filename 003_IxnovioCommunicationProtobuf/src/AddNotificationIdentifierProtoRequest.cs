/*
 * Carries one notification identifier for the server to add, in protobuf field 1.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class AddNotificationIdentifierProtoRequest
    {
        [ProtoMember(1)]
        public string NotificationIdentifier { get; set; }

    }
}
