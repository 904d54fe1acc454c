/*
 * Matchmaking lookup by string tile X and Y ids, resolving asynchronously to BaseInfo.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
	public interface IApiClientBattleMatchmakingTile
    {
        IPromise<BaseInfo> Get(string tileIdX, string tileIdY);
    }
}
