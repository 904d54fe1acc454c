/*
 * Reply to a dealer purchase. It carries the status header, updated inventories, the dealer's next
 * reset and cost, the purchased card and its type, a new-card flag, and queue, achievement and
 * alert updates under body tags 5 to 14.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class PurchaseDealerProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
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
        public System.DateTime NextReset { get; set; }

        [ProtoMember(8)]
        public List<ResourceProto> Cost { get; set; }

        /// <summary>
        /// CardType at tag 14 is a separate field from Card, so it is still present as its own
        /// value even when Card is null.
        /// </summary>
        [ProtoMember(9)]
        public CardProto Card { get; set; }

        [ProtoMember(10)]
        public bool NewCard { get; set; }

        [ProtoMember(11)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

        [ProtoMember(12)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }

        [ProtoMember(13)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }

        [ProtoMember(14)]
        public uint CardType { get; set; }
    }
}
