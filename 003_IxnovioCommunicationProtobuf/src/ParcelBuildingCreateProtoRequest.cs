/*
 * Defines the protobuf-net request to place a parcel building of a given type on a base.
 */
namespace Ixnovio.Communication.Protobuf
{
    using ProtoBuf;

    [ProtoContract()]
    public class ParcelBuildingCreateProtoRequest
    {
        [ProtoMember(1)]
        public uint ParcelBuildingType { get; set; }
        /// <summary>
        /// Nullable, so an omitted rotation reads back as null rather than 0.
        /// </summary>
        [ProtoMember(2)]
        public uint? Rotation { get; set; }
        [ProtoMember(3)]
        public string BaseId { get; set; }
    }
}
