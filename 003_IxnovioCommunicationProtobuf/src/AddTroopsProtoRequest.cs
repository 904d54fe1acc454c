/*
 * Sends a list of troop type ids to add, as repeated protobuf field 1.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class AddTroopsProtoRequest
    {
        [ProtoMember(1)]
        public List<uint> TroopTypes { get; set; }
    }
}
