/*
 * Base class for the battle visuals of a building. Injection stores the base building controller,
 * the battle building and the battle handler for subclasses, and subscribes the subclass's
 * OnSuccessfulAttack to the battle building's attack event. OnDestroy removes that subscription
 * again.
 */
using RSG;
using Ixnovio.Battle;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public abstract class BattleBuildingController : MonoBehaviour
	{
		[Inject]
		public void Inject(IBaseBuildingController baseBuildingController, IBattleBuilding battleBuilding, IBattleHandler battleHandler)
		{
			_battleBuilding = battleBuilding;
			_battleHandler = battleHandler;
			_baseBuildingController = baseBuildingController;

			this._battleBuilding.OnSuccessfulAttack += OnSuccessfulAttack;
		}

		protected abstract void OnSuccessfulAttack();

		/// <summary>
		/// Empty and virtual so subclasses can call base.Update() in their own Update.
		/// </summary>
		protected virtual void Update(){}

		void OnDestroy()
		{
			this._battleBuilding.OnSuccessfulAttack -= OnSuccessfulAttack;
		}

		protected IBattleHandler _battleHandler;
		protected IBattleBuilding _battleBuilding;
		protected IBaseBuildingController _baseBuildingController;

	}
}
