/*
 * Describes one entry of a building list: a building type, the research ids it needs, a current
 * count, a uint-to-uint map of maximum counts, and a sample BuildingProto.
 */
using System.Collections.Generic;
using ProtoBuf;



namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class BuildingListItemProto
    {
        [ProtoMember(1)]
        public uint BuildingType { get; set; }
        [ProtoMember(2)]
        public List<uint> RequiredResearches{get;set;}
        [ProtoMember(3)]
        public uint BuildingListEntry { get; set; }
        [ProtoMember(4)]
        public int CurrentBuildingCount{get;set;}
        [ProtoMember(5)]
        public Dictionary<uint,uint> MaxBuildingCount { get; set; }

        [ProtoMember(6)]
        public BuildingProto SampleBuilding { get; set; }
    }
}
