/*
 * Zenject factory that picks the battle controller subclass from the parcel building type and adds
 * it as a component to the given GameObject. The base building controller and battle building are
 * passed as extra arguments to the injection methods, and the container resolves the rest, such as
 * IBattleHandler.
 */
using Ixnovio.Battle;
using UnityEngine;
using Zenject;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public class BattleBuildingControllerFactory : Factory<GameObject, IBaseBuildingController, IBattleBuilding, BattleBuildingController>
	{
	}

	public class BattleBuildingControllerFactoryHandler : IFactory<GameObject, IBaseBuildingController, IBattleBuilding, BattleBuildingController>
	{
		DiContainer _container;

		[Inject]
		public BattleBuildingControllerFactoryHandler(DiContainer container)
		{
			_container = container;
		}

		public BattleBuildingController Create(GameObject param1, IBaseBuildingController param2, IBattleBuilding param3)
		{
			BattleBuildingController obj = null;
			

			// Mortar and BarrelRocket get their own controllers; Turret and every other type fall
			// through to the turret controller, so an unlisted type still gets a controller.
			switch(param2.ParcelBuilding.ParcelBuildingType)
			{
				case ParcelBuildingTypeEnum.Mortar:
					obj = _container.InstantiateComponent<MortarBattleBuildingController>(param1, new object[] { param2, param3 });
					break;
				case ParcelBuildingTypeEnum.BarrelRocket:
					obj = _container.InstantiateComponent<BarrelRocketBattleBuildingController>(param1, new object[] { param2, param3 });
					break;
				case ParcelBuildingTypeEnum.Turret:
				default:
					obj = _container.InstantiateComponent<TurretBattleBuildingController>(param1, new object[] { param2, param3 });
					break;
			}


			return obj;
		}
	}
}
