/*
 * Callback that receives a star event id and the battle outcome at that moment.
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Battle;

namespace Ixnovio.Battle {
    public delegate void OnStarEarnedEventHandler(int starEventId, BattleOutcome curBattleOutcome);
}
