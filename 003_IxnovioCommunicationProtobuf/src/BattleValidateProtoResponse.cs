/*
 * Result of validating a battle. After the shared status header, it carries the changed
 * inventories, the troop lists, the resources gained, the outcome code, achievement and alert-icon
 * updates, and the battle's participants, times and tile locations. The class implements four
 * response interfaces, so a single object can supply resource, achievement and alert data to
 * whatever consumes those interfaces. Body tags run 5 to 20 without gaps.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BattleValidateProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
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

        /// <summary>
        /// Both troop lists share the BarrackUnitProto type, so only the tag (7 or 8) tells
        /// available units apart from units still in training.
        /// </summary>
        [ProtoMember(7)]
        public IEnumerable<BarrackUnitProto> AvailableTroopUnits { get; set; }

        [ProtoMember(8)]
        public IEnumerable<BarrackUnitProto> TrainingTroopUnits { get; set; }

        [ProtoMember(9)]
        public List<ResourceProto> ResourcesGained { get; set; }

        [ProtoMember(10)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

        /// <summary>
        /// The outcome is a bare uint code, so its meaning depends on numbering that lives outside
        /// this contract.
        /// </summary>
        [ProtoMember(11)]
        public uint BattleOutcome { get; set; }

        [ProtoMember(12)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }

        [ProtoMember(13)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }

        [ProtoMember(14)]
        public string AttackerUsername { get; set; }

        [ProtoMember(15)]
        public string DefenderUsername { get; set; }

        [ProtoMember(16)]
        public System.DateTime BattleStartAt { get; set; }

        [ProtoMember(17)]
        public System.DateTime BattleEndAt { get; set; }

        [ProtoMember(18)]
        public string AttackerTileLocation { get; set; }

        [ProtoMember(19)]
        public string DefenderTileLocation { get; set; }

        /// <summary>
        /// A plain bool defaults to false, so a sender that never sets it produces a response with
        /// PublishEvent false.
        /// </summary>
        [ProtoMember(20)]
        public bool PublishEvent { get; set; }
    }
}
