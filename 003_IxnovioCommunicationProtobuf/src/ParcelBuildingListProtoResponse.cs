/*
 * Defines the protobuf-net reply that lists parcel buildings, one ParcelBuildingListItemProto per
 * entry, along with the common status fields.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System.Collections.Generic;
    using ProtoBuf;
	
    [ProtoContract()]
	public class ParcelBuildingListProtoResponse : IProtoResponseBase
	{
        /// <summary>
        /// BuildingsList starts empty, so a reply built without filling it still holds a non-null
        /// list. An empty repeated field writes no bytes, so the receiver cannot tell it apart from
        /// an omitted list.
        /// </summary>
        public ParcelBuildingListProtoResponse()
        {
            BuildingsList = new List<ParcelBuildingListItemProto>();
        }
		
        [ProtoMember(1)]
		public bool Success { get; set; }
        [ProtoMember(2)]
		public string ErrorDetails { get; set; }
        [ProtoMember(3)]
		public uint ErrorType { get; set; }
		[ProtoMember(4)]
		public List<ParcelBuildingListItemProto> BuildingsList { get; set; }
        [ProtoMember(50)]
		public double RequestUnitCharge { get; set; }		
		[ProtoMember(51)]
		public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
