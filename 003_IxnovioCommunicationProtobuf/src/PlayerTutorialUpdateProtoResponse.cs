/*
 * Defines the protobuf-net reply to a tutorial update. It holds only the status fields, under tags
 * 1 to 3 and 50 to 52.
 */
namespace Ixnovio.Communication.Protobuf
{
    using ProtoBuf;

    [ProtoContract()]    
	public class PlayerTutorialUpdateProtoResponse : IProtoResponseBase
	{        
        [ProtoMember(1)]
		public bool Success { get; set; }
        [ProtoMember(2)]
		public string ErrorDetails { get; set; }
        [ProtoMember(3)]
		public uint ErrorType { get; set; }
        [ProtoMember(50)]
		public double RequestUnitCharge { get; set; }		
		[ProtoMember(51)]
		public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
	}
}
