/*
 * Post sends a LogProtoRequest; its promise resolves without a result value.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerLog
    {
        IPromise Post(Communication.Protobuf.LogProtoRequest reqestDto);
    }
}
