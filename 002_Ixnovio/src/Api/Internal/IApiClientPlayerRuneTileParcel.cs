/*
 * Rune parcel call addressed by tile X, tile Y and parcel id: Post sends a
 * TileBuildingProtoRequest and resolves to a MapEntity; Lot nests the lot-level call.
 */
using Ixnovio.Api.Poco;
using RSG;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Rune;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerRuneTileParcel
    {
        IPromise<MapEntity> Post(
            string tileIdX,
            string tileIdY,
            string parcelId,
            TileBuildingProtoRequest applyRunesParcelBuildingProtoRequest);

        IApiClientPlayerRuneTileParcelLot Lot { get; }
    }
}
