/*
 * Request that lists the numeric alert types to deactivate, stored as a single repeated uint
 * field.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class DeactivateAlertIconsProtoRequest
    {
        [ProtoMember(1)]
        public List<uint> AlertTypes { get; set; }
    }
}
