/*
 * Reply to applying runes to a parcel building, using the same tags as the card-dealer reply for 1
 * to 6 and 50 to 52. It then adds the updated parcel building, the new citizen availability time
 * and the alert icons at tags 7 to 9.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Rune
{
    [ProtoContract]
    public class AppliedRunesParcelBulidingProtoResponse : IProtoResponseBase, IResourceResponse, IAlertIconResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public String ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(50)]
        public Double RequestUnitCharge { get; set; }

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
        public ParcelBuildingProto UpdatedParcelBuilding { get; set; }

        /// <summary>
        /// DateTime is a struct, so this property is never null; when the field is absent it keeps
        /// default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [ProtoMember(8)]
        public DateTime UpdatedCitizenAvailableAt { get; set; }

        [ProtoMember(9)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
    }
}
