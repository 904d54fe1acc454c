using System.Linq;
using Ixnovio.Battle;
using Ixnovio.Common;
using UnityEngine;
using Zenject;
using System;

namespace Ixnovio.Mobile.Modules.Baseview {
	/// <summary>
	/// StaticBarrelRocketBattleBuildingController extends the functionality of BattleBuildingController and is the controller for the information carried around
	/// the single barrel rocket building instance. We use it to define the prefab that is used to visually LaunchProjectiles from the single barrel rocket when used. This built in functionality
	/// is where projectiles launch off of the Markers attached to the building.
	/// </summary>
	public class StaticBarrelRocketBattleBuildingController : BattleBuildingController {

		ProjectileFactory _projectileFactory;

		/// <summary>
		/// Set by the attack callback and consumed once in Update.
		/// </summary>
		bool _hasAttacked;


		[Inject]
		public void BarrelRocketInject(ProjectileFactory projectileFactory) {
			_projectileFactory = projectileFactory;
		}


		protected override void OnSuccessfulAttack() {
			_hasAttacked = true;
		}


		protected override void Update() {
			base.Update();
			if (_hasAttacked) {
				_hasAttacked = false;
				PlayAttack();
			}
		}


		private void PlayAttack() {
			if (_battleBuilding.BattleTarget != null) {
				// Declared outside the try so the catch can reach it; if creation itself throws,
				// it is still null there.
				IProjectile projectile = null;
				try {
					GameObject unitGameObject = _battleHandler.GetBattleEntryGameObject(_battleBuilding.BattleTarget);
					projectile = _projectileFactory.Create(ProjectileType.BarrelRocketSingle);
					projectile.AttachToProjectileMarker(transform, 0);
					// Launches from the first ProjectileMarker found, not the nearest one, with a
					// vertical offset of 10 and a 0.6 duration.
					projectile.FireProjectile(gameObject.transform.GetComponentInChildren<ProjectileMarker>().transform, unitGameObject.transform, new Vector3(0f, 0f, 0f), new Vector3(0f, 10f, 0f), 0.6f);
				} catch (Exception ex) {
					projectile.DisposeOfProjectile();
					Log.Trace("Failed to fire projectile: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Same nearest-marker rule as the other buildings, falling back to the building transform.
		/// </summary>
		private Transform ClosestProjectileMarker(Transform target) {
			ProjectileMarker[] markers = gameObject.transform.GetComponentsInChildren<ProjectileMarker>();
			return markers.Length > 0 ? (markers.Length > 1 ? markers.OrderBy(projectileMarker => Vector3.Distance(projectileMarker.transform.position, target.position)).First().transform : markers[0].transform) : gameObject.transform;
		}
	}
}
