/*
 * Wire form of one building, serialized by protobuf-net through the numbered ProtoMember tags, so
 * a tag must keep its meaning once it is in use. It carries placement (type, location, parcel,
 * rotation), level timing, owner display data, raid and interaction times, and several uint-keyed
 * tables for cost, wait time and required levels.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;



namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class BuildingProto
    {
        [ProtoMember(1)]
        public uint BuildingType { get; set; }
        [ProtoMember(2)]
        public string Location { get; set; }
        [ProtoMember(3)]
        public uint ParcelId { get; set; }
        [ProtoMember(4)]
        public bool PlayerBuilding { get; set; }
        /// <summary>
        /// Nullable, so an unset rotation is left off the wire and reads back as null rather than
        /// 0; note that BuildingUpdateProtoRequest and TileItemProto send rotation as ushort?
        /// instead.
        /// </summary>
        [ProtoMember(5)]
        public uint? Rotation { get; set; }
        [ProtoMember(6)]
        public int BuildingLevel { get; set; }
        [ProtoMember(7)]
        public DateTime LevelStartAt { get; set; }
        [ProtoMember(8)]
        public DateTime LevelAvailableAt { get; set; }
        [ProtoMember(9)]
        public DateTime LastInteraction { get; set; }
        [ProtoMember(10)]
        public DateTime NextAvailableInteraction { get; set; }
        [ProtoMember(11)]
        public string UserNickName { get; set; }
        [ProtoMember(12)]
        public int Avatar { get; set; }
        [ProtoMember(13)]
        public string BuildingName { get; set; }
        [ProtoMember(14)]
        public ResourceProto BuildingResource { get; set; }
        [ProtoMember(15)]
        public Dictionary<uint,ResourceProto> OutpostProduction { get; set; }
        /// <summary>
        /// Each key maps to a whole list of resources, so one entry can hold several resource costs
        /// at once.
        /// </summary>
        [ProtoMember(16)]
        public Dictionary<uint,List<ResourceProto>> BuildCost { get; set; }
        [ProtoMember(17)]
        public Dictionary<uint,TimeSpan> BuildWaitTime { get; set; }
        [ProtoMember(18)]
        public Dictionary<uint, uint> GreatHallLevelRequired { get; set; }
        [ProtoMember(19)]
        public bool IsNpc { get; set; }
        [ProtoMember(20)]
        public DateTime NextAvailableRaid { get; set; }
        [ProtoMember(21)]
        public string ItemId { get; set; }
        [ProtoMember(22)]
        public string CityName { get; set; }
        [ProtoMember(23)]
        public DateTime CreatedAt { get; set; }
        [ProtoMember(24)]
        public Dictionary<uint, uint> RaidableLevelRequired { get; set; }
        [ProtoMember(25)]
        public uint BuildingSkin { get; set; }
    }
}
