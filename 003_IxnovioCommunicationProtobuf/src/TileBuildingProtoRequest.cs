/*
 * Names a single building by its string id for a tile request.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class TileBuildingProtoRequest
    {
        [ProtoMember(1)]
        public string BuildingId { get; set; }
    }
}
