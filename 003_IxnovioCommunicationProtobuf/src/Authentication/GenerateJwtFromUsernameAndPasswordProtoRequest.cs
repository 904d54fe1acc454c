/*
 * Request to issue a JWT from credentials, sending username, password and the user's first and
 * last names as protobuf fields 1 to 4.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Authentication
{
    [ProtoContract]
    public class GenerateJwtFromUsernameAndPasswordProtoRequest
    {
        [ProtoMember(1)]
        public string Username { get; set; }

        [ProtoMember(2)]
        public string Password { get; set; }

        [ProtoMember(3)]
        public string FirstName { get; set; }

        [ProtoMember(4)]
        public string LastName { get; set; }
    }
}
