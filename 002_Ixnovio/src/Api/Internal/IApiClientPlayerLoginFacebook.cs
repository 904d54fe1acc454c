/*
 * Post sends a GenerateJwtFromFbProtoRequest and resolves asynchronously to an IxnovioJwt.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerLoginFacebook
    {
        IPromise<IxnovioJwt> Post(Communication.Protobuf.GenerateJwtFromFbProtoRequest requestDto);
    }
}
