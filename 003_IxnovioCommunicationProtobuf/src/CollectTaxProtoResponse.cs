/*
 * Response to a tax collection. It returns the shared status header, the updated inventories, the
 * single collected resource, the tax boost window and duration, the last-collected time and the
 * remaining reserve, plus achievement and alert updates. Body tags run 5 to 15.
 */
using System.Collections.Generic;
using ProtoBuf;
using System;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class CollectTaxProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        [ProtoMember(5)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        [ProtoMember(6)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        [ProtoMember(7)]
        public ResourceProto CollectedTax { get; set; }

        [ProtoMember(8)]
        public DateTime TaxBoostStartAt { get; set; }

        [ProtoMember(9)]
        public DateTime TaxBoostEndAt { get; set; }

        /// <summary>
        /// TimeSpan is serialized by protobuf-net as its own duration value, separate from the
        /// start and end DateTimes. Readers are not forced to see the duration match end minus
        /// start.
        /// </summary>
        [ProtoMember(10)]
        public TimeSpan TaxBoostDuration { get; set; }

        [ProtoMember(11)]
        public DateTime TaxLastCollectedAt { get; set; }

        [ProtoMember(12)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

        /// <summary>
        /// This is a signed int, unlike the uint fields elsewhere, so it can carry a negative
        /// reserve. Protobuf varint encoding spends ten bytes on a negative int.
        /// </summary>
        [ProtoMember(13)]
        public int TaxReserve { get; set; }

        [ProtoMember(14)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }

        [ProtoMember(15)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
    }
}
