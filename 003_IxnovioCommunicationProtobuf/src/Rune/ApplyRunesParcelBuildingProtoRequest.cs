/*
 * Asks to apply runes to one parcel building, given by its numeric type, its id and its base id.
 */
using System.Text;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Rune
{
    [ProtoContract]
    public class ApplyRunesParcelBuildingProtoRequest
    {
        [ProtoMember(1)]
        public uint ParcelBuildingType { get; set; }

        [ProtoMember(2)]
        public string ParcelBuildingId { get; set; }

        [ProtoMember(3)]
        public string BaseId { get; set; }
    }
}
