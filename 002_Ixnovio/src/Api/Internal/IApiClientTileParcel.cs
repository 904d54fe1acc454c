/*
 * Parcel-level map calls, each addressed by tile X, tile Y and parcel id as strings. Get adds a
 * base id and yields ParcelBase; Post takes a building type and yields CreatedMapEntity; Put sends
 * a BuildingUpdateProtoRequest for a MapEntity; Patch sends a TileBuildingProtoRequest for an
 * OutpostResourceCollection; Delete adds a building id, yielding DeletedMapEntity. Lot nests
 * lot-level calls.
 */
using Ixnovio.Api.Poco;
using RSG;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientTileParcel
    {
        IPromise<ParcelBase> Get(string tileIdX, string tileIdY, string parcelId, string baseId);
        IPromise<CreatedMapEntity> Post(string tileIdX, string tileIdY, string parcelId, BuildingTypeEnum buildingType);
        IPromise<MapEntity> Put(string tileIdX, string tileIdY, string parcelId, BuildingUpdateProtoRequest buildingUpdateProtoRequest);
        IPromise<OutpostResourceCollection> Patch(string tileIdX, string tileIdY, string parcelId, TileBuildingProtoRequest tileBuildingProtoRequest);
        IPromise<DeletedMapEntity> Delete(string tileIdX, string tileIdY, string parcelId, string buildingId);

        IApiClientTileParcelLot Lot { get; }
    }
}
