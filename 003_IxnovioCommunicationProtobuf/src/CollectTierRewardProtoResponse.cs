/*
 * Response to collecting a tier reward. It holds only the shared status header and the inventory,
 * queue, achievement and alert-icon updates. The body begins at tag 4 because RequestUnitCharge
 * has been moved to tag 50.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class CollectTierRewardProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        /// <summary>
        /// The unit charge uses tag 50 here, not tag 4 as in ProtoResponseBase, so this payload
        /// must be read with this class and not with the base contract.
        /// </summary>
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

        [ProtoMember(7)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }

        [ProtoMember(8)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
    }
}
