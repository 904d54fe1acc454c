using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    /// <summary>
    /// Response to a vacancy request. It implements the resource, achievement and alert-icon
    /// interfaces, so shared client handling can apply the inventory, achievement and icon updates
    /// it carries.
    /// </summary>
    [ProtoContract]
    public class PlayerVacancyProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        /// <summary>
        /// The bookkeeping members are declared first here, but protobuf-net orders fields by
        /// member number, not by declaration order, so the wire layout is the same as in the other
        /// responses.
        /// </summary>
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        /// <summary>
        /// UpdatedPlayerInventory
        /// Container for updated 
        /// Player Inventory Resource contents following
        /// the structure defined below
        /// 
        /// ResourceTypes
        /// 0 - Wood
        /// 1 - Stone
        /// 2 - Gold
        /// 3 - Storage
        /// </summary>
        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        /// <summary>
        /// UpdatedCardInventory
        /// Container for updated Player Card Inventory containing:
        /// 
        /// UInt32      MercenaryType       Each unique card is identified by type id
        ///                                 which is an index into the card database
        ///                                 
        /// UInt32      CurrentLevel        Player's current card level.
        /// </summary>
        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        /// <summary>
        /// Queued resource transactions, each with the time at which its amount becomes available.
        /// </summary>
        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        /// <summary>
        /// Resource cost for the vacancy, as a list of resource type and amount pairs. Other
        /// responses carry a similar list at their own member numbers, for example member 7 of
        /// BuildingCreateProtoResponse and BuildingDeleteProtoResponse.
        /// </summary>
        [ProtoMember(7)]
        public List<ResourceProto> VacantCost { get; set; }
        /// <summary>
        /// UpdatedAchievements
        /// Container for updated Achievement containing the following values:
        /// 
        /// AchievementTypeProto    AchievementType     Each unique achievement is individually identified 
        ///                                             by its AchievementType (description below)
        ///       
        /// UInt32                  AchievementLevel    Integer containing the value of the achievement's
        ///                                             next level, which indexes into a per-
        ///                                             Achievement type array of progress thresholds
        ///                                             
        /// UInt32                  ScaledProgress      Integer containing the current progress
        ///                                             towards the next level of this achievement,
        ///                                             scaled per-achievement type as defined
        ///                                             in the Achievements conf
        /// </summary>
        [ProtoMember(8)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }
        /// <summary>
        /// AlertIcons
        /// Container for updated alert icon statuses containing:
        /// 
        /// AlertIconTypeProto      AlertIconType       Identifier for the icon in question,
        ///                                             identified as above
        ///                                             
        /// Boolean                 IsVisible           Boolean containing whether or not
        ///                                             the icon should be currently displayed
        /// </summary>
        [ProtoMember(9)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
        /// <summary>
        /// When true, the client should fetch pending push notifications with the retrieve request.
        /// </summary>
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
