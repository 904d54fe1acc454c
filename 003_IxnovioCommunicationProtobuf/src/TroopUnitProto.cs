/*
 * Describes one troop kind's costs and combat stats as protobuf fields 1 to 14. AttackType,
 * PreferredTarget and TroopType are plain ints rather than enums, so the receiver interprets the
 * numbers itself.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class TroopUnitProto
    {
        [ProtoMember(1)]
        public List<ResourceProto> InventoryCost { get; set; }
        /// <summary>
        /// Maps a uint key to a wait TimeSpan, sent as repeated key/value entries; the Dictionary
        /// holds at most one wait per key.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<uint, TimeSpan> WaitTime { get; set; }
        [ProtoMember(3)]
        public int AttackType { get; set; }
        [ProtoMember(4)]
        public Int32 PreferredTarget { get; set; }
        [ProtoMember(5)]
        public Int32 ArmySpace { get; set; }
        [ProtoMember(6)]
        public Double Speed { get; set; }
        [ProtoMember(7)]
        public Double Range { get; set; }
        [ProtoMember(8)]
        public Double Damage { get; set; }
        [ProtoMember(9)]
        public Int32 Hp { get; set; }
        [ProtoMember(10)]
        public Int32 TroopType { get; set; }
        [ProtoMember(11)]
        public Double HitSpeed { get; set; }
        [ProtoMember(12)]
        public Boolean IsMercenary { get; set; }
        [ProtoMember(13)]
        public Double DamageDelay { get; set; }
        [ProtoMember(14)]
        public uint Level { get; set; }
    }
}
