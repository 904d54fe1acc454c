/*
 * Card inventory entry: a mercenary type id with its current level, a count, a next-level count,
 * an upgrade cost as resources, and an in-barracks flag.
 */
using System.Collections.Generic;
using ProtoBuf;


namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class CardProto
    {
        [ProtoMember(1)]
        public uint MercenaryType { get; set; }
        [ProtoMember(2)]
        public uint CurrentLevel { get; set; }
        [ProtoMember(3)]
        public uint Count { get; set; }
        [ProtoMember(4)]
        public uint NextLevelCount { get; set; }
        [ProtoMember(5)]
        public List<ResourceProto> UpgradeCost { get; set; }
        [ProtoMember(6)]
        public bool InBarracks { get; set; }
    }
}
