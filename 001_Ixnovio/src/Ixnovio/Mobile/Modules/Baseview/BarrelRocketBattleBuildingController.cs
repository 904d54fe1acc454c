/*
 * Plays the battle visuals of a barrel rocket building. An attack event from the battle model only
 * sets a flag, and the next Update turns it into a launch sound, launch particles and one or more
 * projectiles aimed at the game object of the current target. The shot depends on building level:
 * up to 5 it is a single rocket fired after a delay, from 6 to 10 a single angled rocket fired at
 * once, and above 10 a volley from every projectile marker, staggered in time. Above level 5 the
 * yaw and pitch parts also turn toward the target each frame, eased with Slerp.
 */
using System;
using System.Collections.Generic;
using Ixnovio.Common;
using UnityEngine;
using UnityEngine.Experimental.UIElements;
using Ixnovio.Battle;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Extensions;
using Zenject;
using RSG;
using Log = Ixnovio.Common.Log;
using System.Linq;

namespace Ixnovio.Mobile.Modules.Baseview
{
	/// <summary>
	/// Uses _battleBuilding, _battleHandler and _baseBuildingController, which the base class fills
	/// through its own injection method when the component is instantiated.
	/// </summary>
	public class BarrelRocketBattleBuildingController : BattleBuildingController
	{
		[Inject]
		public void BarrelRocketInject(ProjectileFactory projectileFactory, IVfxProvider vfxProvider, ISoundProvider soundProvider, ISoundService soundService)
		{
			_projectileFactory = projectileFactory;
			_vfxProvider = vfxProvider;
			_soundProvider = soundProvider;
			_soundService = soundService;
		}

		/// <summary>
		/// Does no visual work here and only raises a flag for the next Update, so several attacks
		/// reported between two frames produce a single PlayAttack.
		/// </summary>
		protected override void OnSuccessfulAttack()
		{
			_hasAttacked = true;
		}



		private void Start()
		{
			// Only models above level 5 are searched for yaw and pitch markers; below that both
			// transforms stay null, and the null checks in Update skip rotation.
			if (_baseBuildingController.ParcelBuilding.BuildingLevel > 5)
			{
				_yawTransform = gameObject.GetComponentInChildren<YawRotationMarker>().transform;
				_pitchTransform = gameObject.GetComponentInChildren<PitchRotationMarker>().transform;
			}

			// The launch effect for this level loads asynchronously and is parented under the
			// first ProjectileMarker. It is paused right away so it shows only when PlayAttack
			// calls Play. A failed load is only traced and leaves _launchEffect null.
			_vfxProvider.BarrelRocketLaunch(_baseBuildingController.ParcelBuilding.BuildingLevel)
			.Done(launchEffect =>
			{
				var launchEffectGameObject = Instantiate(launchEffect, gameObject.GetComponentInChildren<ProjectileMarker>().transform);
				_launchEffect = launchEffectGameObject.GetComponentInChildren<ParticleSystem>();
				_launchEffect.Pause();
			}, ex =>
			{
				Log.Trace(ex.ToString());
			});
		}

		protected override void Update()
		{
			base.Update();

			// Retargets every frame while a target exists, so the barrel follows a moving unit.
			// RotateTowardsTarget reads both marker transforms, which are looked up only above
			// level 5.
			if (_battleBuilding.BattleTarget != null && _baseBuildingController.ParcelBuilding.BuildingLevel > 5)
			{
				var unitGameObject = _battleHandler.GetBattleEntryGameObject(_battleBuilding.BattleTarget);
				RotateTowardsTarget(unitGameObject.transform);
			}

			if (_isRotating)
			{
				if (_yawTransform != null)
				{
					// Slerp with t = 0.3 covers 30% of the remaining angle each frame: with 90
					// degrees left it turns 27 degrees, and 63 remain for the next frame, so the
					// motion eases out.
					_yawTransform.transform.rotation = Quaternion.Slerp(_yawTransform.transform.rotation, _setYawRotation, 0.3f);
				}
				if (_pitchTransform != null)
				{
					_pitchTransform.transform.rotation = Quaternion.Slerp(_pitchTransform.transform.rotation, _setPitchRotation, 0.3f);

					// Rotation stops once the yaw is within 0.1 degrees of its goal; the pitch is
					// not compared.
					if (Mathf.Abs(_yawTransform.transform.rotation.eulerAngles.y - _setYawRotation.eulerAngles.y) <= 0.1)
					{
						_isRotating = false;
					}
				}
			}

			if (_hasAttacked)
			{
				// The flag is cleared before firing, so an attack event that arrives during
				// PlayAttack is kept for the next frame.
				_hasAttacked = false;
				PlayAttack();
			}
		}

		private void PlayAttack()
		{
			if (_battleBuilding.BattleTarget != null)
			{
				// Collects every projectile made for this shot so the catch block can dispose of
				// all of them if any later step throws.
				var projectiles = new List<IProjectile>();
				
				try
				{
					var unitGameObject = _battleHandler.GetBattleEntryGameObject(_battleBuilding.BattleTarget);

					var level = _baseBuildingController.ParcelBuilding.BuildingLevel;
					if (level <= 5)
					{
						var projectileOne = _projectileFactory.Create(ProjectileType.BarrelRocketSingle);
						projectileOne.AttachToProjectileMarker(this.transform, 0);
						projectiles.Add(projectileOne);

						TryToPlaySoundFromBuildingLevel(level);
						_launchEffect.Play();

						// The single rocket flies 0.7 seconds after the sound and launch effect
						// start. PromiseTimerRunner drives the timer, and the callback stops it.
						var promiseTimer = new PromiseTimer();
						PromiseTimerRunner.Run(promiseTimer);
						promiseTimer.WaitFor(0.7f)
						.Then(() =>
						{
							promiseTimer.Stop();
							projectileOne.FireProjectile(this.transform.GetComponentInChildren<ProjectileMarker>().transform, unitGameObject.transform, new Vector3(0, 0, 0), new Vector3(0, 10, 0), 0.45f);
						});

					}
					else if (level <= 10)
					{
						var projectileAngledOne = _projectileFactory.Create(ProjectileType.BarrelRocketAngledSingle);
						projectileAngledOne.AttachToProjectileMarker(this.transform, 0);
						projectiles.Add(projectileAngledOne);

						TryToPlaySoundFromBuildingLevel(level);
						_launchEffect.Play();
						projectileAngledOne.FireProjectile(this.transform.GetComponentInChildren<ProjectileMarker>().transform, unitGameObject.transform, new Vector3(0, 0, 0), new Vector3(0, 10, 0), 0.45f);
					}
					else
					{
						// Sets the rotation goals at once before the volley, not only on the next
						// Update.
						RotateTowardsTarget(unitGameObject.transform);

						var projectileMarkers = this.transform.GetComponentsInChildren<ProjectileMarker>();
						// Builds four rounds over every marker, each at 0.8 scale and attached by
						// its marker index. With 3 markers that makes 12 projectiles, attached to
						// markers 0, 1 and 2 in each round.
						for (int i = 0; i < 4; i++)
						{
							var projectileIndex = 0;
							foreach(var projectileMarker in projectileMarkers)
							{

								var newProjectileMultiple = _projectileFactory.Create(ProjectileType.BarrelRocketMultiple);
								newProjectileMultiple.ProjectileGameObject().transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
								newProjectileMultiple.AttachToProjectileMarker(this.transform, projectileIndex);
								projectiles.Add(newProjectileMultiple);

								projectileIndex++;
							}
						}
						

						TryToPlaySoundFromBuildingLevel(level);

						// Each projectile waits 0.15 seconds times its list index, so with 12
						// projectiles the first fires at once and the last after 1.65 seconds.
						// Each one fires from its own current transform, not from the marker.
						foreach(var projectile in projectiles)
						{
							var promiseTimer = new PromiseTimer();
							promiseTimer.Run();
							promiseTimer.WaitFor(0.15f * projectiles.IndexOf(projectile))
							.Done(() =>
							{
								projectile.FireProjectile(projectile.ProjectileGameObject().transform, unitGameObject.transform, new Vector3(0f, 0f, 0f), new Vector3(0, 10, 0), 0.55f);
								promiseTimer.Stop();
							});
						}

						
					}


					

				}
				catch(Exception ex)
				{
					// Disposes of everything created so far and only traces the error, so a failed
					// shot leaves no rockets behind.
					foreach(var projectile in projectiles)
					{
						projectile.DisposeOfProjectile();
					}
					projectiles.Clear();
					Log.Trace("Failed to fire projectile: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Stores goal rotations for Update to ease toward and starts that easing. The yaw
		/// direction drops the height difference, so yaw turns only about the vertical axis. The
		/// pitch aims at a point 10 units above the target, and then 90 degrees are added to its x
		/// angle.
		/// </summary>
		private void RotateTowardsTarget(Transform unitTransform)
		{
			_isRotating = true;

			//create yaw rotation
			var yawLookPos = new Vector3(unitTransform.position.x, 0f, unitTransform.position.z) - new Vector3(_yawTransform.position.x, 0f, _yawTransform.position.z);
			var yawRotation = Quaternion.LookRotation(yawLookPos, Vector3.up);
			_setYawRotation = yawRotation;

			//create pitch rotation
			var pitchLookPos = new Vector3(unitTransform.position.x, unitTransform.position.y + 10, unitTransform.position.z) - new Vector3(_pitchTransform.position.x, _pitchTransform.position.y, _pitchTransform.position.z);
			var pitchRotation = Quaternion.LookRotation(pitchLookPos, Vector3.up);
			_setPitchRotation = pitchRotation;
			_setPitchRotation.eulerAngles = new Vector3(_setPitchRotation.eulerAngles.x+90, _setPitchRotation.eulerAngles.y, _setPitchRotation.eulerAngles.z);
			
		}

		/// <summary>
		/// Orders the markers by distance to the target and returns the nearest one. Without any
		/// markers it returns the building's own transform.
		/// </summary>
		private Transform ClosestProjectileMarker(Transform target)
		{
			var projectileMarkers = this.transform.GetComponentsInChildren<ProjectileMarker>();
			if(projectileMarkers.Length > 0)
			{
				return projectileMarkers.OrderBy(projectileMarker => Vector3.Distance(projectileMarker.transform.position, target.position) ).First().transform;
			}
			return this.transform;
		}

		/// <summary>
		/// Maps the level to a sound tier: 1 to 5 is 0, 6 to 10 is 1, 11 to 19 is 2, and 20 or more
		/// is 3. When there are fewer sounds than the tier needs, the last one plays: with 2
		/// sounds, level 15 gives tier 2 and plays index 1. The sound is placed at the building's x
		/// and z with y fixed at 90.
		/// </summary>
		private void TryToPlaySoundFromBuildingLevel(uint level)
		{
			uint tier;
			if (level <= 5)
			{
				tier = 0;
			}
			else if (level <= 10)
			{
				tier = 1;
			}
			else if(level <= 19)
			{
				tier = 2;
			}
			else
			{
				tier = 3;
			}

			// The try surrounds only the call that starts the sound lookup.
			try
			{
				_soundProvider.BarrelRocketBuilding
				.Done(soundsBuilding =>
				{
					if (soundsBuilding.ProjectileLaunchSounds.Length > 0)
					{
						if (soundsBuilding.ProjectileLaunchSounds.Length > tier)
						{
							_soundService.PlayEffect(soundsBuilding.ProjectileLaunchSounds[tier], new Vector3(transform.position.x, 90f, transform.position.z), looping: false);
						}
						else
						{
							_soundService.PlayEffect(soundsBuilding.ProjectileLaunchSounds.Last(), new Vector3(transform.position.x, 90f, transform.position.z), looping: false);
						}
					}
					else
					{
						Log.Trace("No barrel rocket sounds available!");
					}
				});
			}
			catch (Exception ex)
			{
				Log.Trace("Failed to play sound for the Barrel Rocket at level " + level + ": " + ex.Message);
			}
		}

		ProjectileFactory _projectileFactory;
		IVfxProvider _vfxProvider;
		ISoundProvider _soundProvider;
		ISoundService _soundService;
		/// <summary>
		/// Stays null until the asynchronous load in Start completes; PlayAttack calls Play on it.
		/// </summary>
		ParticleSystem _launchEffect;

        /// <summary>
        /// Set by OnSuccessfulAttack and consumed by Update.
        /// </summary>
        bool _hasAttacked;

        /// <summary>
        /// While set, Update eases the yaw and pitch transforms toward the stored goal rotations.
        /// </summary>
        bool _isRotating;
		Transform _yawTransform;
		Quaternion _setYawRotation;
		Transform _pitchTransform;
		Quaternion _setPitchRotation;
	}
}
