/*
 * Single argument-less Get that resolves asynchronously to a MapBuildingList.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerBuildingTileBuildMenu
    {
        IPromise<MapBuildingList> Get();
    }
}
