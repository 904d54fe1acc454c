using System;
using System.Collections.Generic;
using ProtoBuf;



namespace Ixnovio.Communication.Protobuf

{
    /// <summary>
    /// Result of deleting a building. It implements IResourceResponse and IProtoResponseBase, but
    /// not the achievement or alert-icon interfaces.
    /// </summary>
    [ProtoContract]
    public class BuildingDeleteProtoResponse : IResourceResponse, IProtoResponseBase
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
        /// 
        /// Delete Building 
        /// 2 - EmptyPlayerSession
        /// 3 - TileDoesnotExist
        /// 4 - UpdatePlayerResourcesRollback
        /// 5 - BuildingsPlayerNotFound
        /// 6 - BuildingDeleteSelfNotFound
        /// 7 - BuildingItemNotFound
        /// 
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

        /// <summary>
        /// The inventory fields are declared after the bookkeeping fields but use the low numbers 4
        /// to 7, so the wire order follows the numbers and not the declaration order.
        /// </summary>
        [ProtoMember(4)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(5)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        [ProtoMember(6)]
        public IEnumerable<TransactionProto> InventoryQueue { get; set; }
        /// <summary>
        /// The vacancy cost after the deletion. No constructor exists here, so every collection is
        /// null unless the sender assigns it.
        /// </summary>
        [ProtoMember(7)]
        public List<ResourceProto> UpdatedVacantCost { get; set; }
    }
}
