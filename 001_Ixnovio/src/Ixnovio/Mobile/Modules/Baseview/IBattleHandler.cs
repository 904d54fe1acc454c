/*
 * Sets up and tears down a battle through promises, places units at 2D grid positions and maps
 * battle entries to GameObjects.
 */
using RSG;
using Ixnovio.Battle;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IBattleHandler
    {
        IPromise Initialize(IBattle battle);

        IPromise Deinitialize();

        void PlaceUnit(Vector2 gridPos);

        IPromise FinishBattle();

        GameObject GetBattleEntryGameObject(IBattleEntry battleEntry);
    }
}
