/*
 * Defines the protobuf-net reply that lists a player's base buildings as BuildingProto entries,
 * with alert icons and the status fields.
 */
namespace Ixnovio.Communication.Protobuf
{
	using System.Collections.Generic;
    using ProtoBuf;
	
    [ProtoContract()]
	public class PlayerBuildingProtoResponse : IProtoResponseBase, IAlertIconResponse
    {
		/// <summary>
		/// BaseBuildings is typed IEnumerable but starts as an empty List, so it reads as empty
		/// rather than null until it is replaced.
		/// </summary>
		public PlayerBuildingProtoResponse()
		{
			BaseBuildings = new List<BuildingProto>();
		}

        [ProtoMember(1)]
		public bool Success { get; set; }
        [ProtoMember(2)]
		public string ErrorDetails { get; set; }
        [ProtoMember(3)]
		public uint ErrorType { get; set; }
        [ProtoMember(4)]
        public IEnumerable<BuildingProto> BaseBuildings { get; set; }
        [ProtoMember(5)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
