/*
 * Defines the protobuf-net reply carrying a player's resources and mercenary cards, along with the
 * status fields.
 */
namespace Ixnovio.Communication.Protobuf
{
	using System.Collections.Generic;
	using ProtoBuf;

	[ProtoContract()]
	public class PlayerInventoryProtoResponse : IProtoResponseBase
	{

		/// <summary>
		/// Only Resources is given an empty list, so MercenaryCards stays null unless it is set.
		/// </summary>
		public PlayerInventoryProtoResponse()
	{
		Resources = new List<ResourceProto>();
	}
		[ProtoMember(1)]
		public bool Success { get; set; }
		[ProtoMember(2)]
		public string ErrorDetails { get; set; }
		[ProtoMember(3)]
		public uint ErrorType { get; set; }

		[ProtoMember(4)]
		public IEnumerable<ResourceProto> Resources { get; set; }
	    [ProtoMember(5)]
	    public IEnumerable<CardProto> MercenaryCards { get; set; }
        [ProtoMember(50)]
		public double RequestUnitCharge { get; set; }
		[ProtoMember(51)]
		public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
