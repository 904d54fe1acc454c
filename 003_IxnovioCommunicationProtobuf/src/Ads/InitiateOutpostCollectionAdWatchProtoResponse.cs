/*
 * Reply to starting an ad watch for outpost collection: the status and error fields in tags 1 to
 * 6, then the player's updated inventory, cards, transactions, achievements, alert icons and
 * outposts, the resources collected, and the ad instance id. Tag numbers, not property order,
 * identify each field on the wire, so none may be renumbered or reused.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Ads
{
    [ProtoContract]
    public class InitiateOutpostCollectionAdWatchProtoResponse :IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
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

        [ProtoMember(12)]
        public List<BuildingProto> UpdatedOutposts { get; set; }

        [ProtoMember(13)]
        public IEnumerable<ResourceProto> CollectedResources { get; set; }

        /// <summary>
        /// The ad instance id is tag 14 here but tag 15 in the tax replies, since each type numbers
        /// its own fields.
        /// </summary>
        [ProtoMember(14)]
        public String AdInstanceId { get; set; }
    }
}
