/*
 * Research calls: Get reads UniversityInfo; Post takes one research type and also resolves to
 * UniversityInfo.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerInventoryResearch
    {
        IPromise<UniversityInfo> Get();
        IPromise<UniversityInfo> Post(ResearchTypeEnum itemType);
    }
}
