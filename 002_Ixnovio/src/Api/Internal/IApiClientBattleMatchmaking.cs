/*
 * Battle matchmaking group; its only member exposes the tile-level matchmaking interface.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal 
{     
    public interface IApiClientBattleMatchmaking 
    { 
        IApiClientBattleMatchmakingTile Tile { get; } 

    } 
} 
