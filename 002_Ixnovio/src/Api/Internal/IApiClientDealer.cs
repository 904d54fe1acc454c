/*
 * Dealer group; its only member leads to the tile-level dealer interface.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{ 
    public interface IApiClientDealer
    { 
        IApiClientDealerTile Tile { get; }
    }
}
