/*
 * Put sends a PlayerTutorialUpdateProtoRequest; its promise resolves without a value.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerTutorial
    {
        IPromise Put(PlayerTutorialUpdateProtoRequest requestDto);
    }
}
