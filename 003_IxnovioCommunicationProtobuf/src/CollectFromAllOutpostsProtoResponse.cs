using System;
using System.Collections.Generic;
using ProtoBuf;


namespace Ixnovio.Communication.Protobuf
{
    /// <summary>
    /// Collects resources from every outpost in one request. It places RequestUnitCharge,
    /// CorrelationId and PendingPushNotifications at 4, 5 and 6 instead of 50, 51 and 52, so its
    /// wire layout differs from the other responses from member 4 onward.
    /// </summary>
    [ProtoContract]
    public class CollectFromAllOutpostsProtoResponse:IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        /// <summary>
        /// Success
        /// Boolean value indicating whether or not the 
        /// request executed successfully
        /// </summary>
        [ProtoMember(1)]
        public bool Success { get; set; }
        /// <summary>
        /// ErrorDetails
        /// String value containing indicating the
        /// details of the error reported to the client,
        /// should not be used directly, but can be printed
        /// or logged for error reporting purposes
        /// </summary>
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        /// <summary>
        /// ErrorType
        /// An ErrorValue indicates the type of error if the
        /// Success value if false and indicates nothing if
        /// Success is set to True
        /// 
        /// 0 - NoError
        /// 1 - UnknownError(Default)
        /// 1 - RollBackFailure
        /// </summary>
        [ProtoMember(3)]
        public uint ErrorType { get; set; }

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
        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }
        /// <summary>
        /// The correlation id is member 5 in this message, not member 51.
        /// </summary>
        [ProtoMember(5)]
        public string CorrelationId { get; set; }
        /// <summary>
        /// The pending push notification flag is member 6 in this message, not member 52.
        /// </summary>
        [ProtoMember(6)]
        public bool PendingPushNotifications { get; set; }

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
        /// </summary>
        [ProtoMember(7)]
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
        [ProtoMember(8)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        /// <summary>
        /// InventoryQueue transactions contain container for resource queue(TransactionProto)
        /// </summary>
        [ProtoMember(9)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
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
        [ProtoMember(10)]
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
        [ProtoMember(11)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
        /// <summary>
        /// UpdatedOutposts
        /// </summary>
        [ProtoMember(12)]
        public List<BuildingProto> UpdatedOutposts { get; set; }
        /// <summary>
        /// Container for collected resources containing the following values:
        /// 
        /// UInt32      ResourceType        Type id of the resource in question
        /// 
        /// ResourceTypes
        /// 0 - Wood
        /// 1 - Stone
        /// 2 - Gold
        /// </summary>
        [ProtoMember(13)]
        public IEnumerable<ResourceProto> CollectedResources { get; set; }
    }
}
