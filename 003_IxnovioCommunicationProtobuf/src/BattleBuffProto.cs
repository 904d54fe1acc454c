/*
 * Holds four double multipliers plus a uint-to-uint map for one battle buff entry. protobuf-net
 * writes the four doubles under tags 1 to 4 and the map under tag 5.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BattleBuffProto
    {
        [ProtoMember(1)]
        public double HealthBuff { get; set; }

        [ProtoMember(2)]
        public double AttackBuff { get; set; }

        [ProtoMember(3)]
        public double HitSpeedBuff { get; set; }

        [ProtoMember(4)]
        public double SpeedBuff { get; set; }

        /// <summary>
        /// protobuf-net writes a dictionary as repeated key/value entries under this one tag, so
        /// the map round-trips as uint pairs.
        /// </summary>
        [ProtoMember(5)]
        public Dictionary<uint, uint> BuffType { get; set; }
    }
}
