using RSG;
using System;
using System.Linq;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using Zenject;
using UnityEngine;


namespace Ixnovio.Mobile.Modules.Baseview {
	/// <summary>
	/// MortarBattleBuildingController extends the functionality of BattleBuildingController and is the controller for the information carried around
	/// the mortar building instance. We use it to define the prefab that is used to visually LaunchProjectiles from the mortar when used. This built in functionality
	/// is where projectiles launch off of the Markers attached to the building.
	/// </summary>
	public class MortarBattleBuildingController : BattleBuildingController {

		/// <summary>
		/// The Animator is looked up once at injection, so an animator added to the model later is
		/// never found.
		/// </summary>
		private Animator _mortarAnimator;
		/// <summary>
		/// Set by the attack callback and consumed on the next Update, so at most one attack is
		/// played per frame however often the callback fires.
		/// </summary>
		private bool _hasAttacked;

		ParticleSystem _launchSmoke;
		Renderer _fakeBomb;

		uint _mortarTier;

		IBaseViewer _baseViewer;
		IVfxProvider _vfxProvider;
		ISoundService _soundService;
		ISoundProvider _soundProvider;

		ProjectileFactory _projectileFactory;


		[Inject]
		public void MortarInject(ProjectileFactory projectileFactory, IBaseViewer baseViewer, IVfxProvider vfxProvider, ISoundService soundService, ISoundProvider soundProvider) {
			_projectileFactory = projectileFactory;
			_baseViewer = baseViewer;
			_vfxProvider = vfxProvider;
			_soundService = soundService;
			_soundProvider = soundProvider;
			_mortarAnimator = gameObject.GetComponentInChildren<Animator>();
		}


		/// <summary>
		/// Only raises a flag; the visuals run later from Update.
		/// </summary>
		protected override void OnSuccessfulAttack() {
			_hasAttacked = true;
		}


		void Start() {
			// Levels 1-5 map to tier 1, 6-10 to tier 2 and 11 upward to tier 3; the tier later
			// indexes the launch sound array as tier - 1, so it must stay between 1 and 3.
			if (_baseBuildingController.ParcelBuilding.BuildingLevel < 6) {
				// Tier 1
				_mortarTier = 1;
			} else if  (_baseBuildingController.ParcelBuilding.BuildingLevel < 11) {
				// Tier 2
				_mortarTier = 2;
			} else {
				// Max tier
				_mortarTier = 3;
			}
			// The smoke is created asynchronously, so an attack played before this resolves finds
			// _launchSmoke and _fakeBomb still null; both are null-checked for that reason.
			_vfxProvider.MortarLaunch(_mortarTier).Done(launchSmoke => {
				ProjectileMarker ammoMarker = gameObject.GetComponentInChildren<ProjectileMarker>();
				_fakeBomb = ammoMarker.gameObject.GetComponentInChildren<Renderer>();
				GameObject launchSmokeGameObject = Instantiate(launchSmoke, ammoMarker.transform);
				launchSmokeGameObject.transform.localPosition = Vector3.zero;
				_launchSmoke = launchSmokeGameObject.GetComponentInChildren<ParticleSystem>();
				// Paused so the smoke only shows when a shot is fired.
				_launchSmoke.Pause();
			});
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
				GridPosition gridPosToLand = _battleBuilding.BattleTarget.GridPosition;

				// Get the rotating part of the mortar
				Transform target = gameObject.GetComponentInChildren<SpringMarker>().transform;

				// Rotate Mortar to face target
				GameObject unitGameObject = _battleHandler.GetBattleEntryGameObject(_battleBuilding.BattleTarget);
				if (unitGameObject != null) {
					// Height is dropped so the mortar only turns about the vertical axis. The
					// vector points from the target toward the mortar, not toward the target.
					Vector3 direction = new Vector3(target.transform.position.x, 0, target.transform.position.z) - new Vector3(unitGameObject.transform.position.x, 0, unitGameObject.transform.position.z);

					// A zero z component leaves the previous rotation in place, including when the
					// two positions coincide on the ground plane.
					if (direction.z != 0) {
						Quaternion targetRotation = new Quaternion();
						if (direction.z > 0) {
							targetRotation = Quaternion.LookRotation(direction, Vector3.right);
						} else {
							targetRotation = Quaternion.LookRotation(direction, Vector3.left);
						}
						// Set rotation as mortar rotation
						target.transform.rotation = targetRotation;
					}
				}


				// Setup bomb
				IProjectile projectile = _projectileFactory.Create(ProjectileType.Mortar);
				// The returned marker is the launch point used once the one-second delay ends.
				Transform projectileMarker = projectile.AttachToProjectileMarker(transform, 0);
				projectile.ProjectileGameObject().transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				if (_fakeBomb != null) {
					// The bomb resting in the barrel is hidden while the real projectile is in
					// flight; nothing here shows it again.
					_fakeBomb.enabled = false;
				}

				try {
					// Play launch animation
					if (_mortarAnimator != null) {
						_mortarAnimator.Play("Fire");
					}

					// Wait for animation to start
					IPromiseTimer timer = new PromiseTimer().Run();
					// Exceptions inside this delayed callback are not caught by the surrounding
					// try, because it runs later on the timer.
					timer.WaitFor(1f).Done(() => {
						// Play effect
						if (_launchSmoke != null) _launchSmoke.Play();

						// Play launching sound
						try {
							_soundProvider.MortarBuilding.Done(soundsBuilding => {
								// Index _mortarTier - 1 needs at least three launch sounds to
								// cover tier 3.
								_soundService.PlayEffect(soundsBuilding.ProjectileLaunchSounds[_mortarTier - 1], new Vector3(gameObject.transform.position.x, 90f, gameObject.transform.position.z), 0f);
							});
						} catch (Exception ex) {
							Log.Trace("Failed to play sound for the Mortar at tier " + _mortarTier + ": " + ex.Message);
						}

						// Get projectile target
						GameObject gridOutline;
						_baseViewer.GridOutlines.TryGetValue(gridPosToLand, out gridOutline);

						// Fire project to land on grid outline or unit
						projectile.FireProjectile(projectileMarker, gridOutline != null ? gridOutline.transform : unitGameObject.transform, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1);
					});
				} catch (Exception ex) {
					Log.Trace("failed to find building gameobject for projectile: " + ex.Message);
					projectile.DisposeOfProjectile();

				}
			}
		}

		/// <summary>
		/// Falls back to the building's own transform when it has no markers; with several, the one
		/// nearest the target wins.
		/// </summary>
		private Transform ClosestProjectileMarker(Transform target) {
			ProjectileMarker[] markers = gameObject.transform.GetComponentsInChildren<ProjectileMarker>();
			return markers.Length > 0 ? (markers.Length > 1 ? markers.OrderBy(projectileMarker => Vector3.Distance(projectileMarker.transform.position, target.position)).First().transform : markers[0].transform) : gameObject.transform;
		}
	}
}
