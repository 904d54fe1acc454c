/*
 * Places one item on a tile: a string id, a type id, a parcel id, and a rotation left off the wire
 * when null.
 */
using ProtoBuf;



namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class TileItemProto
    {
        [ProtoMember(1)]
        public string ItemId { get; set; }
        [ProtoMember(2)]
        public uint ItemType { get; set; }
        [ProtoMember(3)]
        public uint ParcelId { get; set; }
        [ProtoMember(4)]
        public ushort? Rotation { get; set; }
    }
}
