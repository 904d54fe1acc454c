/*
 * Defines the protobuf-net reply that retrieves a parcel. It carries the placed buildings as full
 * ParcelBuildingProto entries, the building menu items and the status fields.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System.Collections.Generic;
    using ProtoBuf;

	[ProtoContract()]
	public class ParcelRetrieveProtoResponse : IProtoResponseBase
	{
	    /// <summary>
	    /// ParcelBuildings starts as an empty list, while ParcelBuildingMenuItems starts null until
	    /// assigned.
	    /// </summary>
	    public ParcelRetrieveProtoResponse ()
		{
			ParcelBuildings = new List<ParcelBuildingProto>();
		}  

		[ProtoMember(1)]
		public bool Success { get; set; }
		[ProtoMember(2)]
		public string ErrorDetails { get; set; }
		[ProtoMember(3)]
		public uint ErrorType { get; set; }		
		/// <summary>
		/// RequestUnitCharge uses tag 4 here, not 50 as in most responses, which moves
		/// ParcelBuildings and the menu items to tags 5 and 6.
		/// </summary>
		[ProtoMember(4)]
        public double RequestUnitCharge { get; set; }		
		[ProtoMember(51)]
		public string CorrelationId { get; set; }
		[ProtoMember(5)]
		public List<ParcelBuildingProto> ParcelBuildings { get; set; }		
		[ProtoMember(6)]
		public List<ParcelBuildingListItemProto> ParcelBuildingMenuItems { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
