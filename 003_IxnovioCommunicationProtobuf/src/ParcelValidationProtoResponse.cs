/*
 * Parcel check reply made of a success flag, error text and a validity bool. Like the parcel list,
 * it has no full status header.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class ParcelValidationProtoResponse
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public bool IsParcelValid { get; set; }
    }
}
