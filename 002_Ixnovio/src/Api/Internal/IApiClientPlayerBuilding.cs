/*
 * Player building queries: Get resolves to PlayerBuildings, either with no argument or for one
 * building type; TileBuildMenu nests a further lookup.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerBuilding
    {
        IPromise<PlayerBuildings> Get();
        IPromise<PlayerBuildings> Get(BuildingTypeEnum buildingType);

        IApiClientPlayerBuildingTileBuildMenu TileBuildMenu { get; }
    }
}
