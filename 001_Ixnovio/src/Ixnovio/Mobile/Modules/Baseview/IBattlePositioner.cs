/*
 * Maps a battle unit to its world position, rotation and BattleUnitState, one query each.
 */
using UnityEngine;
using Ixnovio.Battle;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IBattlePositioner
    {
        Vector3 GetBattleUnitPosition(IBattleUnit battleUnit);

        Quaternion GetBattleUnitRotation(IBattleUnit battleUnit);

        BattleUnitState GetBattleUnitState(IBattleUnit battleUnit);
    }
}
