/*
 * Request that carries one string token under tag 1 so the server can exchange it for a JWT.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class GenerateJwtFromFbProtoRequest
    {
        [ProtoMember(1)]
        public string FbToken { get; set; }
    }
}
