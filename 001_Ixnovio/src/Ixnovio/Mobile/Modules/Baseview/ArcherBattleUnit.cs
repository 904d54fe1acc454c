/*
 * Drives the on-screen archer of a battle unit. Each Update moves it to the positioner's location
 * and rotation, then either plays a queued attack or runs the normal animation. OnSuccessfulAttack
 * only sets a flag, so the projectile launch waits for the next Update. SetupUnitGameObject loads
 * the model, stores the projectile marker that PlayAttackEffect fires from, and adds a shadow.
 */
using RSG;
using System.Linq;
using UnityEngine;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Battle;
using Zenject;
using IPromise = RSG.IPromise;


namespace Ixnovio.Mobile.Modules.Baseview {

	/// <summary>
	/// ArcherBattleUnit extends the functionality of BattleUnit and is the controller for the information that is being carried around by the archer instance.
	/// We use it to instantiate and display the archer graphic, and to display the unit being placed on the grid visually during battle or auto battle. This built in functionality is 
	/// a projectile launching unit.
	/// </summary>
	public class ArcherBattleUnit : BattleUnit {

		ProjectileFactory _projectileFactory;
		ProjectileMarker _projectileMarker;
		protected bool _hasAttacked;

		/// <summary>
		/// The last non-null target seen while alive, so a queued attack can still aim after
		/// BattleTarget has been cleared.
		/// </summary>
		private IBattleEntry _lastBattleTarget;


		[Inject]
		public void ArcherInject(ProjectileFactory projectileFactory) {
			_projectileFactory = projectileFactory;
		}


		/// <summary>
		/// Random.Range with ints excludes its upper bound, so the index stays within 0 to Length
		/// minus 1. The sound plays at the archer's x and z with height fixed at 90, and the shadow
		/// is destroyed immediately.
		/// </summary>
		protected override void OnDestruct() {
			_soundProvider.ArcherUnit.Done(soundsUnit => {
				_soundService.PlayEffect(soundsUnit.HurtSounds[UnityEngine.Random.Range(0, soundsUnit.HurtSounds.Length)], new Vector3(transform.position.x, 90f, transform.position.z), 0.1f);
			});
			_destroyer.Destroy(_shadow, 0f);
		}


		protected override void OnSuccessfulAttack() {
			_hasAttacked = true;
		}


		protected override void PlayPlacedSound() {
			_soundProvider.ArcherUnit.Done(soundsUnit => {
				_soundService.PlayEffect(soundsUnit.PlacedSounds[UnityEngine.Random.Range(0, soundsUnit.PlacedSounds.Length)], 0.1f);
			});
		}


		/// <summary>
		/// A null unit destroys the whole view object. Rotation waits until the model exists. The
		/// flag is consumed once, so each attack plays one effect and skips ControlAnimation for
		/// that frame.
		/// </summary>
		protected override void Update() {
			if (_battleUnit != null) {
				if (_battleUnit.State != BattleUnitState.Dead) {
					if (_battleUnit.BattleTarget != null) {
						_lastBattleTarget = _battleUnit.BattleTarget;
					}
					Vector3 pos = _battlePositioner.GetBattleUnitPosition(_battleUnit);
					transform.localPosition = new Vector3(pos.x, GetUnitElevation(), pos.z);
					if (_unitGameObject != null) {
						transform.localRotation = _battlePositioner.GetBattleUnitRotation(_battleUnit);
					}
				}

				if (_hasAttacked) {
					_hasAttacked = false;
					PlayAttackEffect();
				} else {
					ControlAnimation();
				}
			} else {
				_destroyer.Destroy(gameObject);
			}
		}


		void PlayAttackEffect() {
			if (_lastBattleTarget == null) return;

			// Play animation
			if (_animator != null) {
				_animator.SetTrigger("Attack");
			}

			// The aim point comes from the target's BuildingHitPointMarker, measured from the
			// archer's position, or else the target's own origin. Firing sits in finally, so the
			// sound and pellet creation run even if this lookup throws. A null hitPoint then fails
			// inside the inner try, which logs it and disposes the pellet.
			HitPoint hitPoint = null;
			try {
				var targetGameObject = _battleHandler.GetBattleEntryGameObject(_lastBattleTarget);
				var hitPointMarker = targetGameObject.GetComponentInChildren<BuildingHitPointMarker>();
				hitPoint = hitPointMarker != null ? hitPointMarker.GetHitPoint(transform.position) : new HitPoint {
					HitTransform = targetGameObject.transform,
					LocalPosition = new Vector3(0f, 0f, 0f)
				};
			}
			finally {
				// play firing sound
				_soundProvider.ArcherUnit.Done(soundsUnit => {
					_soundService.PlayEffect(soundsUnit.AttackSounds[UnityEngine.Random.Range(0, soundsUnit.AttackSounds.Length)], new Vector3(transform.position.x, 90f, transform.position.z), 0.2f);
				});
				IProjectile pellet = _projectileFactory.Create(ProjectileType.Archer);
				try {
					pellet.FireProjectile(_projectileMarker.transform, hitPoint.HitTransform, Vector3.zero, hitPoint.LocalPosition, 0.25f);
				} catch (System.Exception ex) {
					Log.Trace("failed to find building gameobject for projectile: " + ex.Message);
					pellet.DisposeOfProjectile();
				}
			}
		}


		/// <summary>
		/// The returned promise resolves only after the model is instantiated, scaled by 1.4, its
		/// marker stored and its shadow added. Until then _projectileMarker is null.
		/// </summary>
		protected override IPromise<GameObject> SetupUnitGameObject() {
			Promise<GameObject> setupUnitGameObjectPromise = new Promise<GameObject>();
			AssetBundleProvider.Models().Then(assetBundle => {
				return assetBundle.FetchAsset<GameObject>("Archer");
			}).Done(archerPrefab => {
				_unitGameObject = Instantiate(archerPrefab);
				_unitGameObject.transform.localScale = Vector3.one * 1.4f;
				_projectileMarker = _unitGameObject.GetComponentInChildren<ProjectileMarker>();
				CreateUnitShadow();
				setupUnitGameObjectPromise.Resolve(_unitGameObject);
			});
			return setupUnitGameObjectPromise;
		}

		/// <summary>
		/// The shadow is a child of the model, turned 90 degrees about x to lie flat and raised
		/// 0.1. Its sprite, the first whose name contains the glow name, or none, is set once the
		/// UI bundle loads.
		/// </summary>
		void CreateUnitShadow() {
			_shadow = new GameObject("Shadow");
			_shadow.transform.SetParent(_unitGameObject.transform);
			_shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
			_shadow.transform.localPosition = new Vector3(0f, 0.1f, 0f);
			SpriteRenderer shadowRenderer = _shadow.AddComponent<SpriteRenderer>();
			AssetBundleProvider.UI().Then(assetBundle => {
				return assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds");
			}).Done(sprites => {
				shadowRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("glowgraphic-glow")).FirstOrDefault();
				shadowRenderer.color = new Color(0.2f, 0.25f, 0.2f, 0.7f);
			});
		}
	}
}
