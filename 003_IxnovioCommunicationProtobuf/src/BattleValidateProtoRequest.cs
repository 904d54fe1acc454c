/*
 * Request body for battle validation. It lists every unit deployment, giving each one a type, a
 * deploy time as a float and a lot number. It also holds an optional surrender time.
 * DeployedBattleUnit is a nested contract with its own tag space starting at 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BattleValidateProtoRequest
    {
        [ProtoMember(1)]
        public List<DeployedBattleUnit> DeployedBattleUnits { get; set; }

        /// <summary>
        /// The float is nullable. A null value is not written to the wire and reads back as null,
        /// so "no surrender" stays distinct from a surrender at 0.
        /// </summary>
        [ProtoMember(2)]
        public float? SurrenderAt { get; set; }
    }

    [ProtoContract]
    public class DeployedBattleUnit
    {
        [ProtoMember(1)]
        public uint UnitType { get; set; }

        [ProtoMember(2)]
        public float DeployAt { get; set; }

        [ProtoMember(3)]
        public uint LotPlacement { get; set; }
    }
}
