/*
 * Response to creating an ad instance. It combines the status header with inventory, achievement
 * and alert updates, updated outpost buildings, collected resources, the full tax state including
 * a boost multiplier, and the new ad instance id. All twenty tags are consecutive, from 1 to 20.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class CreateAdInstanceProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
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
        /// Correlation id and push flag use tags 5 and 6 here, as in ProtoResponseBase, while most
        /// other responses place them at 51 and 52. Code that reads these headers generically has
        /// to use the matching class.
        /// </summary>
        [ProtoMember(5)]
        public string CorrelationId { get; set; }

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

        [ProtoMember(12)]
        public List<BuildingProto> UpdatedOutposts { get; set; }

        [ProtoMember(13)]
        public IEnumerable<ResourceProto> CollectedResources { get; set; }

        [ProtoMember(14)]
        public System.DateTime TaxLastCollectedAt { get; set; }

        [ProtoMember(15)]
        public int TaxReserve { get; set; }

        [ProtoMember(16)]
        public System.DateTime TaxBoostStartAt { get; set; }

        [ProtoMember(17)]
        public System.DateTime TaxBoostEndAt { get; set; }

        /// <summary>
        /// Only this response carries a boost multiplier, and CollectTaxProtoResponse has no such
        /// field.
        /// </summary>
        [ProtoMember(18)]
        public uint TaxBoostMultiplier { get; set; }

        [ProtoMember(19)]
        public System.TimeSpan TaxBoostDuration { get; set; }

        [ProtoMember(20)]
        public string AdInstanceId { get; set; }
    }
}
