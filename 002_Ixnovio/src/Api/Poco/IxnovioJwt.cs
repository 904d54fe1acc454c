/*
 * Converts a JWT-generation response implicitly into a plain holder of its token string and copies
 * nothing else.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class IxnovioJwt
    {
        public string Jwt { get; set; }

        public static implicit operator IxnovioJwt(GenerateJwtFromFbProtoResponse dto)
        {
            return new IxnovioJwt
            {
                Jwt = dto.Jwt
            };
        }
    }
}
