/*
 * Reply to starting a tax-collection ad watch, with the status fields, the updated inventory,
 * card, transaction, achievement and alert-icon lists, then the tax collected and the new tax
 * state. Tags 1 to 11 match InitiateOutpostCollectionAdWatchProtoResponse property for property,
 * while tags 12 to 15 hold different data in each reply.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Ads
{
    [ProtoContract]
    public class InitiateTaxCollectionAdWatchProtoResponse :IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public String ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(4)]
        public Double RequestUnitCharge { get; set; }
        [ProtoMember(5)]
        public String CorrelationId { get; set; }
        [ProtoMember(6)]
        public bool PendingPushNotifications { get; set; }
        [ProtoMember(7)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(8)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        [ProtoMember(9)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        [ProtoMember(10)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }
        [ProtoMember(11)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
        /// <summary>
        /// A single ResourceProto, whereas the outpost reply sends a sequence of collected
        /// resources at its tag 13.
        /// </summary>
        [ProtoMember(12)]
        public ResourceProto CollectedTax { get; set; }
        [ProtoMember(13)]
        public DateTime TaxLastCollectedAt { get; set; }
        /// <summary>
        /// TaxReserve is a signed Int32, so unlike the uint fields in the tax-boost reply it can
        /// carry a negative value.
        /// </summary>
        [ProtoMember(14)]
        public Int32 TaxReserve { get; set; }
        [ProtoMember(15)]
        public String AdInstanceId { get; set; }
    }
}
