/*
 * Five double-valued troop modifiers for attack, defense, health, speed and hit speed, tagged 1 to
 * 5 for protobuf serialization.
 */
using ProtoBuf;


namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class TroopBuffProto
    {
        [ProtoMember(1)]
        public double AttackBuff { get; set; }

        [ProtoMember(2)]
        public double DefenseBuff { get; set; }
        [ProtoMember(3)]
        public double HealthBuff { get; set; }

        [ProtoMember(4)]
        public double SpeedBuff { get; set; }

        [ProtoMember(5)]
        public double HitSpeedBuff { get; set; }

    }
}
