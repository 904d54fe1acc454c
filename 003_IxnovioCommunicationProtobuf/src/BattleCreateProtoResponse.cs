/*
 * Response returned when a battle is created. It carries the shared status header (success flag,
 * error text and type, unit charge, correlation id, push flag) along with the new battle id,
 * refreshed inventories and per-type buff maps. The header sits at tags 1 to 4 plus 51 and 52, and
 * the body uses tags 5 to 10.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BattleCreateProtoResponse : IProtoResponseBase, IResourceResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        /// <summary>
        /// Tags 51 and 52 are already taken, so any new body member must pick a number that is not
        /// used anywhere in this contract.
        /// </summary>
        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        [ProtoMember(5)]
        public string BattleId { get; set; }

        [ProtoMember(6)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        [ProtoMember(7)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        [ProtoMember(8)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

        /// <summary>
        /// Keys are uint type numbers, and each value holds a full BattleBuffProto. The building
        /// map below has the same shape under its own tag.
        /// </summary>
        [ProtoMember(9)]
        public Dictionary<uint, BattleBuffProto> TroopBuffs { get; set; }

        [ProtoMember(10)]
        public Dictionary<uint, BattleBuffProto> BuildingBuffs { get; set; }
    }
}
