/*
 * Dealer tile group whose only member exposes the parcel-level dealer calls.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{ 
    public interface IApiClientDealerTile
    {
		IApiClientDealerTileParcel Parcel { get; }
    }
}
