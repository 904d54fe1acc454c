/*
 * Dealer calls addressed by tile X, tile Y and parcel id, all strings: Get adds a dealer id and
 * yields CardDealerRetrieve; Post sends a TileBuildingProtoRequest, yielding CardDealerPurchase.
 */
using Ixnovio.Api.Poco;
using RSG;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientDealerTileParcel
    {
        IPromise<CardDealerRetrieve> Get(string tileIdX, string tileIdY, string parcelId, string dealerId);
        IPromise<CardDealerPurchase> Post(string tileIdX, string tileIdY, string parcelId,
                                          TileBuildingProtoRequest tileBuildingProtoRequest);
    }
}
