using System;
using System.Collections.Generic;

using ProtoBuf;


namespace Ixnovio.Communication.Protobuf
{
    /// <summary>
    /// Result of creating a building. It returns the new building, the updated inventories and the
    /// next vacancy cost.
    /// </summary>
    [ProtoContract]
    public class BuildingCreateProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
    {
        /// <summary>
        /// The inventory starts as an empty list. All other collections stay null until they are
        /// assigned.
        /// </summary>
        public BuildingCreateProtoResponse()
        {
            UpdatedPlayerInventory = new List<ResourceProto>();
        }
        /// <summary>
        /// Success
        /// Boolean value indicating whether or not the 
        /// request executed successfully
        /// </summary>
        [ProtoMember(1)]
        public bool Success { get; set; }
        /// <summary>
        /// ErrorType
        /// An ErrorValue indicates the type of error if the
        /// Success value if false and indicates nothing if
        /// Success is set to True
        /// 
        /// 0 - NoError
        /// 1 - UnknownError(Default)
        /// 2 - NotEnoughResources
        /// 3 - NotEnoughStorage
        /// 4 - InvlaidLocation
        /// 5 - NextVacancyCost
        /// </summary>
        [ProtoMember(2)]
        public uint ErrorType { get; set; }
        /// <summary>
        /// ErrorDetails
        /// String value containing indicating the
        /// details of the error reported to the client,
        /// should not be used directly, but can be printed
        /// or logged for error reporting purposes
        /// </summary>
        [ProtoMember(3)]
        public string ErrorDetails { get; set; }

        /// <summary>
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
        [ProtoMember(4)]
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
        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        /// <summary>
        /// InventoryQueue transactions contain container for resource queue(TransactionProto)
        /// </summary>
        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        /// <summary>
        /// ResourceProto list object is the container for the
        /// the New Vacant Cost
        /// </summary>
        [ProtoMember(7)]
        public List<ResourceProto> NextVacantCost { get; set; }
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
        /// CreatedBuilding
        /// 
        /// BuildingProto           CreatedBuilding     The type and location of the newly created
        ///                                             building on the player's tile
        ///                                             
        /// </summary>
        [ProtoMember(9)]
        public BuildingProto CreatedBuilding { get; set; }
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
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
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
        /// Member numbers 1 to 3 here are Success, ErrorType and ErrorDetails, in that order. Most
        /// other responses in this set give ErrorDetails number 2 and ErrorType number 3, so code
        /// that reads these fields by number must account for the difference.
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
