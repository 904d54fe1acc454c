/*
 * Callback that receives the attacking unit added to a battle.
 */
namespace Ixnovio.Battle {
    public delegate void OnAttackingUnitAddedEventHandler(IBattleUnit attackingBattleUnit);
}
