using System.Collections.Generic;
using ProtoBuf;
using Ixnovio.Communication.Protobuf.NotificationData;


namespace Ixnovio.Communication.Protobuf

{
    /// <summary>
    /// Returns the player's pending push notifications, split into notifications for the main city
    /// and for the outposts.
    /// </summary>
    [ProtoContract]
    public class RetrievePendingPushNotificationsProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        /// <summary>
        /// BaseNotifications contiains push notifications for events that occured 
        /// at the main city
        /// </summary>
        [ProtoMember(4)]
        public List<NotificationDataProto> BaseNotifications { get; set; }
        /// <summary>
        /// OutpostNotifications contains push notifications for events that occured 
        /// at the player's outposts 
        /// </summary> 
        [ProtoMember(5)]
        public List<NotificationDataProto> OutpostNotifications { get; set; }
        /// <summary>
        /// The bookkeeping fields keep the numbers 50 to 52 here as well, so they stay clear of the
        /// two notification lists at 4 and 5.
        /// </summary>
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
