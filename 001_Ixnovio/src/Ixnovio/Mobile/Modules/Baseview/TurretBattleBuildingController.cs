using RSG;
using System.Linq;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;
using System;

namespace Ixnovio.Mobile.Modules.Baseview {
	/// <summary>
	/// TurretBattleBuildingController extends the functionality of BattleBuildingController and is the controller for the information carried around
	/// the turret building instance. We use it to define the prefab that is used to visually LaunchProjectiles from the turret when used. This built in functionality
	/// is where projectiles launch off of the Markers attached to the building.
	/// </summary>
	public class TurretBattleBuildingController : BattleBuildingController {

		ProjectileFactory _projectileFactory;

		/// <summary>
		/// Set by the attack callback and consumed once in Update.
		/// </summary>
		bool _hasAttacked;


		[Inject]
		public void TurretInject(ProjectileFactory projectileFactory) {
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


		void PlayAttack() {
			if (_battleBuilding.BattleTarget != null) {
				GameObject unitGameObject = _battleHandler.GetBattleEntryGameObject(_battleBuilding.BattleTarget);
				IProjectile projectile = _projectileFactory.Create(ProjectileType.Turret);
				projectile.AttachToProjectileMarker(transform, 0);
				try {
					// The quarter-second delay runs on a fresh timer; the catch only covers
					// scheduling, not the delayed fire call.
					new PromiseTimer().Run().WaitFor(0.25f).Done(() => {
						// The launch marker is picked when the delay ends, nearest to the target's
						// position at that moment.
						projectile.FireProjectile(ClosestProjectileMarker(unitGameObject.transform), unitGameObject.transform, new Vector3(0, 0, 0), new Vector3(0, 3f, 0), 0.25f);
					});
				} catch (Exception ex) {
					projectile.DisposeOfProjectile();
					Log.Trace("failed to find building gameobject for projectile: " + ex.Message);
				}
			}
		}

		Transform ClosestProjectileMarker(Transform target) {
			ProjectileMarker[] markers = gameObject.transform.GetComponentsInChildren<ProjectileMarker>();
			// Returns the building transform if there are no markers, so a shot always has a start
			// point.
			return markers.Length > 0 ? (markers.Length > 1 ? markers.OrderBy(projectileMarker => Vector3.Distance(projectileMarker.transform.position, target.position)).First().transform : markers[0].transform) : gameObject.transform;
		}

	}

}
