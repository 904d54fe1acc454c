/*
 * Parcel listing reply that holds only a success flag, error text and the available parcel
 * numbers. It lacks ErrorType and the other header fields and does not declare IProtoResponseBase.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class ParcelListProtoResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public IEnumerable<int> AvailableParcels { get; set; }
    }
}
