/*
 * Reply to applying runes to a tile building, with the parcel-building reply's tags 1 to 6 and 50
 * to 52, then the updated building at tag 7 and the alert icons at tag 8.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Rune
{
    [ProtoContract]
    public class AppliedRunesTileBuildingProtoResponse : IProtoResponseBase, IResourceResponse, IAlertIconResponse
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

        /// <summary>
        /// Tag 7 holds a BuildingProto here but a ParcelBuildingProto in the parcel reply, so each
        /// reply must be decoded with its own type.
        /// </summary>
        [ProtoMember(7)]
        public BuildingProto UpdatedBuilding { get; set; }

        [ProtoMember(8)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
    }
}
