/*
 * Lot-level rune call: Post adds a lot id to tile X, tile Y and parcel id, sends an
 * ApplyRunesParcelBuildingProtoRequest, and resolves to ParcelBuildingUpdateInfo.
 */
using Ixnovio.Api.Poco;
using RSG;
using Ixnovio.Communication.Protobuf.Rune;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerRuneTileParcelLot
    {
        IPromise<ParcelBuildingUpdateInfo> Post(
            string tileIdX,
            string tileIdY,
            string parcelId,
            string lotId,
          ApplyRunesParcelBuildingProtoRequest applyRunesParcelBuildingProtoRequest);

    }
}
