/*
 * Reply to applying runes to a troop unit, with the same status and inventory layout as the other
 * rune replies, then two BarrackUnitProto lists at tags 7 and 8 for available and training troops.
 * It has no alert icons, and its tags 7 and 8 hold different data from those in the building
 * replies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Rune
{
    [ProtoContract]
    public class AppliedRunesTroopUnitProtoResponse : IProtoResponseBase, IResourceResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public String ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public String CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        [ProtoMember(7)]
        public IEnumerable<BarrackUnitProto> AvailableTroopUnits{ get; set; }
        [ProtoMember(8)]
        public IEnumerable<BarrackUnitProto> TrainingTroopUnits{ get; set; }
    }
}
