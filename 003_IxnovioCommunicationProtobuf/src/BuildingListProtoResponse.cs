using System;
using System.Collections.Generic;
using ProtoBuf;



namespace Ixnovio.Communication.Protobuf

{
    /// <summary>
    /// The list of buildings available at a location. The error codes include InvalidLocation.
    /// </summary>
    [ProtoContract]
    public class BuildingListProtoResponse : IProtoResponseBase
    {
        /// <summary>
        /// The list starts empty, so a response with no entries still holds an empty list instead
        /// of null.
        /// </summary>
        public BuildingListProtoResponse()
        {
            BuildingsList = new List<BuildingListItemProto>();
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
        /// 2 - InvalidLocation
        /// 
        /// </summary>
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        /// <summary>
        /// BuildingsList contains building list item protos 
        /// </summary>
        [ProtoMember(4)]
        public List<BuildingListItemProto> BuildingsList { get; set; }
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
