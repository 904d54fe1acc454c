/*
 * Callback that receives the defending unit added to a battle.
 */
namespace Ixnovio.Battle {
    public delegate void OnDefendingUnitAddedEventHandler(IBattleUnit defendingBattleUnit);
}
