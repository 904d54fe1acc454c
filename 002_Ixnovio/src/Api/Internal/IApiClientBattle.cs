/*
 * Battle calls: Put sends a validation request for a battle id and resolves to BattleValidation;
 * Tile and Matchmaking lead to nested interfaces.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientBattle
    {
        IPromise<BattleValidation> Put(string battleId, Communication.Protobuf.BattleValidateProtoRequest requestDto);

        IApiClientBattleTile Tile { get; }
        IApiClientBattleMatchmaking Matchmaking { get; }
    }
}
