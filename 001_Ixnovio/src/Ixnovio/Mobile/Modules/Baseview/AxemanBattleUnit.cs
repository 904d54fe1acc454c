/*
 * Drives the on-screen axeman, a melee unit that fires no projectile. Each Update places it at the
 * positioner's location and rotation, then plays one queued attack or runs the normal animation.
 * OnSuccessfulAttack only sets a flag for the next Update to consume. SetupUnitGameObject loads
 * the model and gives it a flat shadow before resolving.
 */
using RSG;
using System.Linq;
using UnityEngine;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Battle;
using Ixnovio.Mobile.Sounds;
using Zenject;
using IPromise = RSG.IPromise;

namespace Ixnovio.Mobile.Modules.Baseview {

	/// <summary>
	/// AxemanBattleUnit extends the functionality of BattleUnit and is the controller for the information that is being carried around by the axeman instance.
	/// We use it to instantiate and display the axeman graphic, and to display the unit being placed on the grid visually during battle or auto battle. This built in functionality is a melee
	/// fighting unit.
	/// </summary>
	public class AxemanBattleUnit : BattleUnit {

		protected bool _hasAttacked;


		protected override void OnDestruct() {
			_soundProvider.AxemanUnit.Done(soundsUnit => {
				_soundService.PlayEffect(soundsUnit.HurtSounds[UnityEngine.Random.Range(0, soundsUnit.HurtSounds.Length)], new Vector3(transform.position.x, 90f, transform.position.z), 0.1f);
			});
			_destroyer.Destroy(_shadow, 0f);
		}


		protected override void OnSuccessfulAttack() {
			_hasAttacked = true;
		}


		protected override void PlayPlacedSound() {
			_soundProvider.AxemanUnit.Done(soundsUnit => {
				_soundService.PlayEffect(soundsUnit.PlacedSounds[UnityEngine.Random.Range(0, soundsUnit.PlacedSounds.Length)], 0.1f);
			});
		}

		/// <summary>
		/// A null unit destroys the view object. While the unit is alive, rotation waits until the
		/// model exists. Unlike the archer, no target is cached because the attack needs none.
		/// </summary>
		protected override void Update() {
			if (_battleUnit != null) {
				if (_battleUnit.State != BattleUnitState.Dead) {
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

		/// <summary>
		/// The returned promise resolves after the model is instantiated at 1.4 scale and its
		/// shadow is added.
		/// </summary>
		protected override IPromise<GameObject> SetupUnitGameObject() {
			Promise<GameObject> setupUnitGameObjectPromise = new Promise<GameObject>();
			AssetBundleProvider.Models().Then(assetBundle => {
				return assetBundle.FetchAsset<GameObject>("Axeman");
			}).Done(axemanPrefab => {
				_unitGameObject = Instantiate(axemanPrefab);
				_unitGameObject.transform.localScale = Vector3.one * 1.4f;

				CreateUnitShadow();
				setupUnitGameObjectPromise.Resolve(_unitGameObject);
			});

			return setupUnitGameObjectPromise;
		}


		/// <summary>
		/// Virtual so that subclasses can replace the attack effect. Two attack sounds play
		/// together. The first picks an index from 2 to Length minus 1. The second uses
		/// Random.Range(0, 1), whose int upper bound is exclusive, so it is always 0. With five
		/// sounds the first gets 2, 3 or 4, and index 1 is never used.
		/// </summary>
		protected virtual void PlayAttackEffect() {
			// Play animation
			if (_animator != null) {
				_animator.SetTrigger("Attack");
			}
			// Play attack sounds
			_soundProvider.AxemanUnit.Done(soundsUnit => {
				_soundService.PlayEffect(soundsUnit.AttackSounds[UnityEngine.Random.Range(2, soundsUnit.AttackSounds.Length)], new Vector3(transform.position.x, 90f, transform.position.z), 0.2f);
			});
			_soundProvider.AxemanUnit.Done(soundsUnit => {
				_soundService.PlayEffect(soundsUnit.AttackSounds[UnityEngine.Random.Range(0, 1)], new Vector3(transform.position.x, 90f, transform.position.z), 0.2f);
			});
		}

		/// <summary>
		/// Like the archer's shadow, but scaled 0.7 by 1.1 by 0.7 in local space and tinted a
		/// neutral grey. The sprite is set when the UI bundle loads.
		/// </summary>
		private void CreateUnitShadow() {
			_shadow = new GameObject("Shadow");
			_shadow.transform.SetParent(_unitGameObject.transform);
			_shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
			_shadow.transform.localScale = new Vector3(0.7f, 1.1f, 0.7f);
			_shadow.transform.localPosition = new Vector3(0f, 0.1f, 0f);
			SpriteRenderer shadowRenderer = _shadow.AddComponent<SpriteRenderer>();
			AssetBundleProvider.UI().Then(assetBundle => {
				return assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds");
			}).Done(sprites => {
				shadowRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("glowgraphic-glow")).FirstOrDefault();
				shadowRenderer.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
			});
		}
	}
}
