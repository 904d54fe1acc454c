using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    /// <summary>
    /// Result of a resource collection. It can also grant cards, achievements and a one-time troop
    /// card.
    /// </summary>
    [ProtoContract]
    public class CollectResourceProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        /// <summary>
        /// The found resources and the inventory start as empty lists, so a response built with no
        /// entries still hands callers a list instead of null. RequestUnitCharge is already 0 by
        /// default, so setting it changes nothing.
        /// </summary>
        public CollectResourceProtoResponse()
        {
            ResourcesFound = new List<ResourceProto>();
            UpdatedPlayerInventory = new List<ResourceProto>();
            RequestUnitCharge = 0;
        }
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        /// <summary>
        /// ResourcesFound
        /// Container for found resources containing the
        /// values structed as defined below:
        /// 
        /// ResourceTypes
        /// 0 - Wood
        /// 1 - Stone
        /// 2 - Gold
        /// 
        /// resourceAmts
        /// 0 - default size
        /// 1 - small
        /// 3 - large
        /// </summary>
        [ProtoMember(4)]
        public IEnumerable<ResourceProto> ResourcesFound { get; set; }

        /// <summary>
        /// UpdatedPlayerInventory
        /// Container for updated 
        /// Player Inventory Resource containing the following values:
        /// 
        /// UInt32      ResourceType        Type id of the resource in question
        /// 
        /// ResourceTypes
        /// 0 - Wood
        /// 1 - Stone
        /// 2 - Gold
        /// 3 - Food
        /// </summary>
        [ProtoMember(5)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        /// <summary>
        /// UpdatedCardInventory
        /// Container for updated 
        /// Player Card Inventory containing:
        /// 
        /// UInt32      MercenaryType       Each unique card is identified by type id
        ///                                 which is an index into the card database
        ///                                 
        /// UInt32      CurrentLevel        Player's current card level.
        /// </summary>
        [ProtoMember(6)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }

        /// <summary>
        /// CardsFound
        /// Container for newly found card rewards containing:
        /// 
        /// UInt32      MercenaryType       Each unique card is identified by type id
        ///                                 which is an index into the card database
        ///                                 
        /// UInt32      CurrentLevel        Player's current card level.
        /// </summary>
        [ProtoMember(7)]
        public List<CardProto> CardsFound { get; set; }
        /// <summary>
        /// InventoryQueue transactions contain container for resource queue(TransactionProto)
        /// </summary>
        [ProtoMember(8)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        /// <summary>
        /// UpdatedAchievements
        /// 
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
        [ProtoMember(9)]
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
        [ProtoMember(10)]
        public IEnumerable<AlertIconProto> AlertIcons {get; set;}
        /// <summary>
        /// NewTroopCard - To indicate if user is entitled to get NewTroopCard once
        /// </summary>

        [ProtoMember(11)]
        public bool NewTroopCard { get; set; }
        /// <summary>
        /// Communication Update Fields
        /// 
        /// These fields provide details about the request which the client sent, they are used by the
        /// client to process/analyze communications with the server. RequestUnitCharge is used to time the
        /// request and response, in theory this can be used to update the app usage screen.
        /// 
        /// CorrelationId is used to find out which requests/responses are accounted for on the server by
        /// looking through the log files.
        /// </summary>
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        /// <summary>
        /// The bookkeeping fields at 50 to 52 match the other responses except
        /// CollectFromAllOutpostsProtoResponse, which uses 4 to 6.
        /// </summary>
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        /// <summary>
        /// When true, the client should fetch pending push notifications.
        /// </summary>
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
