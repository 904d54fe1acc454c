/*
 * Parcel-level battle calls addressed by tile X, tile Y and parcel id: Get adds a base id and
 * yields ScoutRetrieve; Post sends a building request, yielding BattleCreation.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal 
{   
    public interface IApiClientBattleTileParcel 
    {
        IPromise<ScoutRetrieve> Get(string tileIdX, string tileIdY, string parcelId, string baseId);
        IPromise<BattleCreation> Post(string tileIdX, string tileIdY, string parcelId, Communication.Protobuf.TileBuildingProtoRequest tileBuildingProtoRequest);
    } 
} 
