/*
 * Client request to change the building named by BuildingId. Nullable type and rotation are sent
 * only when set, with flags to raise or lower its level and a new name.
 */
using ProtoBuf;


namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BuildingUpdateProtoRequest
    {
        [ProtoMember(1)]
        public uint? BuildingType { get; set; }
        [ProtoMember(2)]
        public ushort? Rotation { get; set; }
        [ProtoMember(3)]
        public string BuildingName { get; set; }
        [ProtoMember(4)]
        public bool UpgradeLevel { get; set; }
        [ProtoMember(5)]
        public bool DowngradeLevel { get; set; }
        [ProtoMember(6)]
        public string BuildingId { get; set; }
    }
}
