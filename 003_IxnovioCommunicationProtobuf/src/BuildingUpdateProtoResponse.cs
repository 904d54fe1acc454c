using System;
using System.Collections.Generic;
using ProtoBuf;





namespace Ixnovio.Communication.Protobuf

{
    /// <summary>
    /// Result of upgrading a building. It implements the resource and alert-icon interfaces but not
    /// IAchievementResponse, and it has no achievements field.
    /// </summary>
    [ProtoContract]
    public class BuildingUpdateProtoResponse : IProtoResponseBase, IResourceResponse, IAlertIconResponse
    {
        /// <summary>
        /// The inventory starts as an empty list. All other collections stay null until they are
        /// assigned.
        /// </summary>
        public BuildingUpdateProtoResponse()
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
        /// 
        /// Upgrade Building 
        /// 2 - EmptyPlayerSession
        /// 3 - UpdatePlayerResourcesRollback
        /// 4 - BuildingsPlayerNotFound
        /// 5 - InvalidLocation
        /// 6 - BuildingUpgradeIdNotFound
        /// 
        /// </summary>
        [ProtoMember(3)]
        public uint ErrorType { get; set; }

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
        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }

        /// <summary>
        /// Updated BuildingProto
        /// Building object updated in the
        /// process of performing the action requested
        /// </summary>
        [ProtoMember(5)]
        public BuildingProto UpdatedBuilding{get;set;}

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
        /// InventoryQueue transactions contain container for resource queue(TransactionProto)
        /// </summary>
        [ProtoMember(7)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }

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
        [ProtoMember(8)]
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
        /// Correlation id for matching this response to server log entries.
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
