/*
 * Renders a flying dragon unit on the base view and drives its sounds and fire-breath effect.
 * SetupUnitGameObject loads the model from the models asset bundle, builds a shadow, starts
 * building the fire-breath particles under the model's ProjectileMarker, and starts the wing
 * sound. Each Update copies position and rotation from the battle positioner at a fixed flight
 * height and remembers the latest non-null target. It also consumes the flag that
 * OnSuccessfulAttack sets, so the attack effect runs once, on the next frame. OnDestruct plays a
 * sound, stops the fire, fades the wing sound and removes the shadow.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Battle;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class DragonBattleUnit : BattleUnit
    {
        private ProjectileFactory _projectileFactory;
        private IVfxProvider _vfxProvider;
        private IBaseViewer _baseViewer;

        /// <summary>
        /// Child of the loaded model that the fire-breath effect is parented under; null until the
        /// model prefab has been instantiated.
        /// </summary>
        private ProjectileMarker _projectileMarker;

        /// <summary>
        /// Set by OnSuccessfulAttack and cleared by the next Update, which then plays the attack
        /// effect; several attacks before one Update collapse into a single effect.
        /// </summary>
        private bool _hasAttacked;

        /// <summary>
        /// First particle system of the fire-breath effect; stays null until the asset fetch in
        /// SetupDragonFire completes, which can be after the model promise resolves.
        /// </summary>
        private ParticleSystem _fireBreath;
        private Dictionary<GameObject, ParticleSystem> _fires;

        private Sound _wingFlappingSFX;

        private OnBuildingDamagedSignal _onBuildingDamagedSignal;
        /// <summary>
        /// Only overwritten with non-null targets, so it still holds the last target after
        /// BattleTarget becomes null.
        /// </summary>
        private IBattleEntry _lastBattleTarget;

        public DragonBattleUnit() {}

        /// <summary>
        /// Zenject method injection; these fields stay unset until it runs.
        /// </summary>
        [Inject]
        public void DragonInject(
            ProjectileFactory projectileFactory,
            IVfxProvider vfxProvider,
            IBaseViewer baseViewer,
            OnBuildingDamagedSignal onBuildingDamagedSignal
        )
        {
            _projectileFactory = projectileFactory;
            _baseViewer = baseViewer;
            _vfxProvider = vfxProvider;
            _onBuildingDamagedSignal = onBuildingDamagedSignal;
        }

        /// <summary>
        /// Fixed flight height used as the unit's local y every frame and to offset the shadow back
        /// toward the ground.
        /// </summary>
        protected override float GetUnitElevation()
        {
            return 10.001f;
        }

        protected override void OnDestruct()
        {
            // Played at the unit's x/z but at height 90; Random.Range with int bounds excludes the
            // upper bound, so any index is valid, but PlacedSounds must have at least one entry.
            _soundProvider.DragonUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(soundsUnit.PlacedSounds[Random.Range(0, soundsUnit.PlacedSounds.Length)],
                        new Vector3(transform.position.x, 90.0f, transform.position.z), 0.2f);
                }
            );

            _fireBreath.Stop();
            // Fades the wing sound over 1 second instead of cutting it off.
            _soundService.FadeOut(_wingFlappingSFX, 1.0f);
            _destroyer.Destroy(_shadow);
        }

        protected override void PlayPlacedSound()
        {
            _soundProvider.DragonUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(
                        soundsUnit.PlacedSounds[Random.Range(0, soundsUnit.PlacedSounds.Length)],
                        0.1f
                    );
                }
            );
        }

        protected override void OnSuccessfulAttack()
        {
            _hasAttacked = true;
        }

        /// <summary>
        /// Runs every frame: follows the battle unit while it is alive, then either plays a pending
        /// attack effect or hands off to ControlAnimation.
        /// </summary>
        protected override void Update()
        {
            if (_battleUnit != null)
            {
                // Dead units stop being moved but still go through the attack/animation branch
                // below.
                if (_battleUnit.State != BattleUnitState.Dead)
                {
                    if (_battleUnit.BattleTarget != null)
                    {
                        _lastBattleTarget = _battleUnit.BattleTarget;
                    }

                    Vector3 newPosition = _battlePositioner.GetBattleUnitPosition(_battleUnit);
                    // The positioner's y is discarded and replaced by the flight height.
                    transform.localPosition = new Vector3(newPosition.x, GetUnitElevation(), newPosition.z);

                    if (_unitGameObject != null)
                    {
                        transform.localRotation = _battlePositioner.GetBattleUnitRotation(_battleUnit);
                    }
                }

                // ControlAnimation and the idle fire-stop are skipped on the frame that plays the
                // attack.
                if (_hasAttacked)
                {
                    _hasAttacked = false;
                    PlayAttackEffect();
                }
                else
                {
                    ControlAnimation();

                    // Once the unit is idle the breath is stopped; the null check covers frames
                    // before SetupDragonFire has finished.
                    if (_fireBreath != null && _battleUnit.State == BattleUnitState.Idle)
                    {
                        _fireBreath.Stop();
                    }
                }
            }
            else
            {
                // With no battle unit attached, this view object destroys itself.
                _destroyer.Destroy(gameObject);
            }
        }

        /// <summary>
        /// Attack sequence: the first attack sound and the Attack trigger fire immediately, then
        /// after a 0.01 second timer come the second sound, the breath particles and the
        /// building-damaged signal; AttackSounds needs at least two entries.
        /// </summary>
        protected void PlayAttackEffect()
        {
            // Check just in case we have a null for the battle target (somehow)
            if (_lastBattleTarget == null)
            {
                return;
            }

            _soundProvider.DragonUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(soundsUnit.AttackSounds[0],
                        new Vector3(transform.position.x, 90.0f, transform.position.z));
                }
            );

            if (_animator != null)
            {
                _animator.SetTrigger("Attack");
            }

            // The try/finally schedules the fire timer even if the target's game object cannot be
            // found; such an exception still propagates out of this method after the finally
            // block.
            GameObject battleTargetObject = null;
            HitPoint hitpointMarker = null;
            try
            {
                battleTargetObject = _battleHandler.GetBattleEntryGameObject(_lastBattleTarget);
                // A BuildingHitPointMarker picks a hit point from this unit's position; targets
                // without one fall back to their root transform with zero offset.
                BuildingHitPointMarker buildingHitPointMarker = battleTargetObject.GetComponentInChildren<BuildingHitPointMarker>();

                hitpointMarker = buildingHitPointMarker != null
                    ? buildingHitPointMarker.GetHitPoint(transform.position)
                    : new HitPoint
                    {
                        HitTransform = battleTargetObject.transform,
                        LocalPosition = new Vector3(0.0f, 0.0f, 0.0f)
                    };
            }
            finally
            {
                // A new timer for each attack; it is stopped in both the success and the failure
                // path once the callback has run.
                IPromiseTimer fireTimer = new PromiseTimer().Run();
                fireTimer.WaitFor(0.01f).Done(()=>
                {
                    try
                    {
                        _soundProvider.DragonUnit.Done(
                            soundsUnit =>
                            {
                                _soundService.PlayEffect(soundsUnit.AttackSounds[1],
                                    new Vector3(transform.position.x, 90.0f, transform.position.z));
                            }
                        );
                        _fireBreath.Play();

                        // The signal carries the troop type and the remembered target's grid
                        // position, not the current BattleTarget.
                        _onBuildingDamagedSignal.Fire(TroopTypeEnum.Dragon, _lastBattleTarget.GridPosition);

                        fireTimer.Stop();
                    }
                    catch (System.Exception e)
                    {
                        // Any failure while starting the fire or firing the signal is logged and
                        // swallowed, and the timer is still stopped.
                        Log.Trace("Issue creating dragonfire: " + e.Message);
                        fireTimer.Stop();
                    }
                });
            }
        }

        /// <summary>
        /// The returned promise resolves after the model is instantiated, scaled to 1.4 and given
        /// its shadow; SetupDragonFire is started but its promise is not waited on.
        /// </summary>
        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            Promise<GameObject> setupUnitGameObjectPromise = new Promise<GameObject>();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("Dragon"))
                .Done(dragonPrefab =>
                {
                    _unitGameObject = Instantiate(dragonPrefab);
                    _unitGameObject.transform.localScale = Vector3.one * 1.4f;
                    _unitGameObject.transform.localPosition = Vector3.zero;

                    _projectileMarker = _unitGameObject.GetComponentInChildren<ProjectileMarker>();

                    CreateUnitShadow();
                    SetupDragonFire();                                   

                    setupUnitGameObjectPromise.Resolve(_unitGameObject);
                });

            // Created synchronously, before the model has finished loading.
            _fires = new Dictionary<GameObject, ParticleSystem>();

            // The sound handle arrives asynchronously and is kept so OnDestruct can fade it; until
            // then _wingFlappingSFX is null.
            _soundProvider.DragonUnit.Done(
                soundsUnit => _soundService
                    .PlayEffect(
                        soundsUnit.MovementSounds[Random.Range(0, soundsUnit.MovementSounds.Length)],
                        new Vector3(transform.position.x, 90.0f, transform.position.z),
                        0.0f,
                        0.0f,
                        0.0f,
                        1.0f,
                        5.0f,
                        100.0f,
                        true
                    )
                    .Done(sound => _wingFlappingSFX = sound)
            );

            return setupUnitGameObjectPromise;
        }

        /// <summary>
        /// Must run after _projectileMarker is set, since the effect is instantiated under that
        /// transform.
        /// </summary>
        public IPromise SetupDragonFire()
        {
            Promise dragonFirePromise = new Promise();

            _vfxProvider.DragonFireBreath()
                .Done(fireBreath => {

                    GameObject projectile = Instantiate(fireBreath, _projectileMarker.transform);

                    projectile.transform.localPosition = Vector3.zero;

                    _fireBreath = projectile.GetComponentInChildren<ParticleSystem>();
                    // Stopped and cleared right after instantiation so the breath stays hidden
                    // until an attack calls Play.
                    _fireBreath.Stop();
                    _fireBreath.Clear();

                    ParticleSystem[] particleSystems = projectile.gameObject.GetComponentsInChildren<ParticleSystem>();
                    // Every particle system in the effect, not only _fireBreath, collides with the
                    // ground through collision plane slot 0 and simulates in the ground's space,
                    // so emitted particles keep their place relative to the ground rather than
                    // moving with the dragon.
                    foreach (ParticleSystem particleSystem in particleSystems)
                    {
                        particleSystem.collision.SetPlane(0, _baseViewer.Ground);
                        ParticleSystem.MainModule main = particleSystem.main;
                        main.simulationSpace = ParticleSystemSimulationSpace.Custom;
                        main.customSimulationSpace = _baseViewer.Ground;
                    }
                    dragonFirePromise.Resolve();
            }, ex => {
                // A failed fetch rejects the returned promise; SetupUnitGameObject does not
                // observe it.
                dragonFirePromise.Reject(ex);
            });

            return dragonFirePromise;
        }

        private void CreateUnitShadow()
        {
            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(_unitGameObject.transform);
            _shadow.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
            // Offsets the shadow by (10.001 - 4) * -1 = -6.001 on the model's local y, against the
            // flight height.
            _shadow.transform.localPosition = new Vector3(0.0f, (GetUnitElevation() - 4.0f) * -1.0f, 0.0f);
            _shadow.transform.localScale = new Vector3(1.5f, 1.9f, 0.9f);

            SpriteRenderer shadowRenderer = _shadow.AddComponent<SpriteRenderer>();

            AssetBundleProvider.UI()
                .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds"))
                .Done(sprites =>
                {
                    // FirstOrDefault leaves the sprite null if no sprite name contains the
                    // substring, so no shadow is drawn.
                    shadowRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("glowgraphic-glow")).FirstOrDefault();
                    // Black at 55% alpha.
                    shadowRenderer.color = new Color(0.0f, 0.0f, 0.0f, 0.55f);
                });
        }
    }
}
