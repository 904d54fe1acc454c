/*
 * Root of the API client tree: four read-only properties expose the player, tile, dealer and
 * battle sub-interfaces.
 */
namespace Ixnovio.Api
{
    using Ixnovio.Api.Internal;

    public interface IApiClient
    {
        IApiClientPlayer Player { get; }
        IApiClientTile Tile { get; }
        IApiClientDealer Dealer { get; }
        IApiClientBattle Battle { get; }
    }
}
