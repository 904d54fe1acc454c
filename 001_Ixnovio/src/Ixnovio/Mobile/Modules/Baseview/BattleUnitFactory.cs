/*
 * Creates the battle view for a troop. BattleUnitFactory is the Zenject factory type taking an
 * IBattleUnit and a TroopTypeEnum, and BattleUnitFactoryHandler performs the creation. The handler
 * picks the BattleUnit subclass from the troop type and makes a new GameObject named after that
 * type. It adds the component through the container, which injects the two arguments together with
 * the services bound there.
 */
using UnityEngine;
using Ixnovio.Battle;
using Ixnovio.Common;
using Zenject;
using Ixnovio.Communication.Protobuf;


namespace Ixnovio.Mobile.Modules.Baseview
{

    /// <summary>
    /// Adds no members to Zenject's Factory base; it only fixes the parameter and result types.
    /// </summary>
    public class BattleUnitFactory : Factory<IBattleUnit, TroopTypeEnum, BattleUnit>
    {
    }

    public class BattleUnitFactoryHandler :
        IFactory<IBattleUnit, TroopTypeEnum, BattleUnit>
    {
        DiContainer _container;

        [Inject]
        public BattleUnitFactoryHandler(
            DiContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// param1 and param2 go to the container as extra arguments, where they fill the battleUnit
        /// and troopType parameters of BattleUnit.Inject. The game object takes the enum name, so a
        /// Catapult troop gives an object called "Catapult".
        /// </summary>
        public BattleUnit Create(IBattleUnit param1, TroopTypeEnum param2)
        {
            BattleUnit unit = null;
            var name = param2.ToString();
            switch (param2)
            {
                case TroopTypeEnum.Axeman:
                // default shares the Axeman branch, so any troop type not listed gets an
                // AxemanBattleUnit and unit is never returned null.
                default:
                    unit = _container.InstantiateComponentOnNewGameObject<AxemanBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.Archer:
                    unit = _container.InstantiateComponentOnNewGameObject<ArcherBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.Catapult:
                    unit = _container.InstantiateComponentOnNewGameObject<CatapultBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.SentryUnit:
                    unit = _container.InstantiateComponentOnNewGameObject<SentryBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.Dragon:
                    unit = _container.InstantiateComponentOnNewGameObject<DragonBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.Raider:
                    unit = _container.InstantiateComponentOnNewGameObject<RaiderBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.Sorceress:
                    unit = _container.InstantiateComponentOnNewGameObject<SorceressBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.BatteringRam:
                    unit = _container.InstantiateComponentOnNewGameObject<BatteringRamBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
                case TroopTypeEnum.WarElephant:
                    unit = _container.InstantiateComponentOnNewGameObject<WarElephantBattleUnit>(
                        name,
                        new object[] { param1, param2 });
                    break;
            }
            return unit;
        }
    }
}
