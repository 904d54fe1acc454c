/*
 * Defines the protobuf-net message a client sends to log an event: session id, numeric type and
 * name, message text, app and device details, and a TimeSpan duration.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System;
    using ProtoBuf;
	
    [ProtoContract()]
	public class LogProtoRequest
	{
		[ProtoMember(1)]
		public string SessionId { get; set; }
		[ProtoMember(2)]
		public int Type { get; set; }
		/// <summary>
		/// Name is declared third but uses tag 10, and the tag alone fixes its wire position.
		/// </summary>
		[ProtoMember(10)]
		public string Name { get; set; }
		[ProtoMember(3)]
		public string Message { get; set; }
		[ProtoMember(4)]
		public string AppVersion { get; set; }
		[ProtoMember(5)]
		public string DeviceModel { get; set; }
		[ProtoMember(6)]
		public int DeviceType { get; set; }
		[ProtoMember(7)]
		public string DeviceUniqueIdentifier { get; set; }
		[ProtoMember(8)]
		public string OperatingSystem { get; set; }
		[ProtoMember(9)]
		public TimeSpan ActionExecuteTime { get; set; }
	}
}
