/*
 * Returns the buildings of a tile together with the outcome fields and the communication fields at
 * tags 50 to 52.
 */
using System.Collections.Generic;
using ProtoBuf;



namespace Ixnovio.Communication.Protobuf

{
    [ProtoContract]
    public class TileRetrieveProtoResponse : IProtoResponseBase
    {
        public TileRetrieveProtoResponse()
        {
            // Defaults to an empty list, so a response with no buildings still exposes a non-null,
            // empty sequence and writes no field 4 entries.
            Buildings = new List<BuildingProto>();
        }
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(4)]
        public IEnumerable<BuildingProto> Buildings { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
