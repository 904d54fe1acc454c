/*
 * Defines the protobuf-net reply sent when a daily crate is collected. Each property is bound to a
 * fixed field tag. The message carries the status fields, the player's updated resources, cards
 * and transaction queue, the collected resources and cards, the next crate time, the bonus stack
 * and updated achievements. Because it implements four response interfaces, code that handles any
 * of them can also take this reply.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System.Collections.Generic;
    using ProtoBuf;
    
    [ProtoContract()]
    public class CollectedDailyCrateProtoResponse : IProtoResponseBase, IResourceResponse, IAlertIconResponse, IAchievementResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
        /// <summary>
        /// Tags, not declaration order, set the wire layout, so tags 4 and up can follow 50 to 52
        /// here with no effect. Renumbering any tag breaks decoding by a peer that uses the old
        /// numbers.
        /// </summary>
        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        [ProtoMember(7)]
        public System.DateTime NextAvailableDailyCrateAt { get; set; }
        [ProtoMember(8)]
        public uint UpdatedBonusStack { get; set; }
        /// <summary>
        /// ResourcesCollected and CardsCollected are concrete lists, while the updated inventories
        /// are IEnumerable. All of them start null, because the class has no constructor.
        /// </summary>
        [ProtoMember(9)]
        public List<ResourceProto> ResourcesCollected { get; set; }
        [ProtoMember(10)]
        public List<CardProto> CardsCollected { get; set; }
        [ProtoMember(11)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
        [ProtoMember(12)]        
        public bool NewTroopCard { get; set; }
        [ProtoMember(13)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }
    }
}
