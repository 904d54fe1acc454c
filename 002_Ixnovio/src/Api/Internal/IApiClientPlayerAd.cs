/*
 * Post sends one ad type and resolves asynchronously to an AdInstance.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;

    public interface IApiClientPlayerAd
    {
        IPromise<AdInstance> Post(AdTypeEnum adType);
    }
}
