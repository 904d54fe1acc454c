/*
 * Drives the catapult's on-screen model, adding a thrown rock to the shared BattleUnit behaviour.
 * While the unit is alive, Update remembers the last battle target. When OnSuccessfulAttack has
 * flagged an attack, it starts the Attack animation and spawns a Rock projectile. After 0.2
 * seconds it plays the attack sound and fires the rock from the model's ProjectileMarker at a hit
 * point on the target's game object. ProjectileFactory arrives through a second injection method,
 * the marker is found when the model loads, and the model gets a single flat glow sprite as its
 * shadow.
 */
using UnityEngine;
using RSG;
using System.Linq;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Common;
using Ixnovio.Extensions;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class CatapultBattleUnit : BattleUnit
    {
        private ProjectileFactory _projectileFactory;

        /// <summary>
        /// Launch point found in the model by SetupUnitGameObject; null until then, or if the
        /// prefab has none.
        /// </summary>
        private ProjectileMarker _projectileMarker;
        private bool _hasAttacked;
        /// <summary>
        /// Last non-null BattleTarget seen while alive, kept so an attack reported after the target
        /// is cleared still has something to aim at.
        /// </summary>
        private Battle.IBattleEntry _lastBattleTarget;

        public CatapultBattleUnit()
        {
        }

        /// <summary>
        /// Zenject calls every [Inject] method when the component is created, so the projectile
        /// factory is set before Update runs.
        /// </summary>
        [Zenject.Inject]
        public void CatapultInject(ProjectileFactory projectileFactory)
        {
            _projectileFactory = projectileFactory;
        }
        
        /// <summary>
        /// Plays a random hurt sound at height 90 over the unit once the sound provider resolves,
        /// then destroys the shadow.
        /// </summary>
        protected override void OnDestruct()
        {
            _soundProvider.CatapultUnit.Done(soundsUnit =>
            {
                _soundService.PlayEffect(
                                                               soundsUnit.HurtSounds[
                                                                   Random.Range(0, soundsUnit.HurtSounds.Length)],
                                                               new Vector3(transform.position.x, 90,
                                                                           transform.position.z),
                                                               .1f);
            });
            _destroyer.Destroy(_shadow);
        }

        protected override void OnSuccessfulAttack()
        {
            _hasAttacked = true;
        }

        protected override void PlayPlacedSound()
        {
            _soundProvider.CatapultUnit.Done(soundsUnit =>
            {
                
                _soundService.PlayEffect(
                                                                soundsUnit.PlacedSounds[
                                                                    Random.Range(0, soundsUnit.PlacedSounds.Length)],
                                                                .1f);
            });
        }

        /// <summary>
        /// The target is copied before positioning. As in the base Update, the attack flag replaces
        /// ControlAnimation for one frame.
        /// </summary>
        protected override void Update()
        {
            if (_battleUnit != null)
            {
                if (_battleUnit.State != Battle.BattleUnitState.Dead)
                {
                    if (_battleUnit.BattleTarget != null)
                    {
                        _lastBattleTarget = _battleUnit.BattleTarget;
                    }

                    var unitPosition = _battlePositioner.GetBattleUnitPosition(_battleUnit);
                    transform.localPosition = new Vector3(unitPosition.x,
                                                          GetUnitElevation(),
                                                          unitPosition.z);

                    if (_unitGameObject != null)
                        transform.localRotation = _battlePositioner.GetBattleUnitRotation(_battleUnit);
                }

                if (_hasAttacked)
                {
                    _hasAttacked = false;
                    PlayAttackEffect();
                }
                else
                {
                    ControlAnimation();
                }
            }
            else
            {
                _destroyer.Destroy(gameObject);
            }
        }

        /// <summary>
        /// Does nothing until a target has been seen at least once.
        /// </summary>
        private void PlayAttackEffect()
        {
            if (_lastBattleTarget == null)
                return;

            _animator.SetTrigger("Attack");

            /* Projectile Vars */
            HitPoint hitpointMarker = null;

            // If the lookup throws, the finally block still spawns the projectile and the
            // exception then leaves this method. hitpointMarker stays null, so the delayed fire
            // fails and is handled below.
            try
            {
                var buildingGameObject = _battleHandler.GetBattleEntryGameObject(_lastBattleTarget);

                // GetHitPoint chooses a hit point from the catapult's world position. Without a
                // marker, the target is the building's root transform with zero offset.
                var buildingHitPointMarker = buildingGameObject.GetComponentInChildren<BuildingHitPointMarker>();

                /* May not always have a Building Hitpoint Marker due to Dismantling */
                hitpointMarker = buildingHitPointMarker != null
                    ? buildingHitPointMarker.GetHitPoint(transform.position)
                    : new HitPoint {HitTransform = buildingGameObject.transform, LocalPosition = new Vector3(0, 0, 0)};
            }
            finally
            {
                var promiseTimer = new PromiseTimer().Run();
                // The rock is created and attached to this unit's transform straight away, before
                // the delay.
                var projectile = _projectileFactory
                                .Create(ProjectileType.Rock);
                projectile.AttachToProjectileMarker(
                                                    transform,
                                                    0);
                // After 0.2 seconds the attack sound is queued and the rock is fired from the
                // projectile marker toward the hit transform at its local offset, with 0.4f passed
                // as the final argument.
                promiseTimer.WaitFor(0.2f).Done(() =>
                {
                    _soundProvider.CatapultUnit.Done(soundsUnit =>
                    {
                        _soundService.PlayEffect(
                                                                       soundsUnit.AttackSounds[Random.Range(0, soundsUnit.AttackSounds.Length)],
                                                                       new Vector3(transform.position.x, 90,
                                                                                   transform.position.z),
                                                                       .2f);
                    });
                    try
                    {
                        projectile.FireProjectile(
                                _projectileMarker.transform,
                                hitpointMarker.HitTransform,
                                Vector3.zero,
                                hitpointMarker.LocalPosition,
                                0.4f);
                    }
                    catch (System.Exception e)
                    {
                        // Any failure in firing, such as a null projectile marker or hit point, is
                        // only traced, and the rock is disposed of instead.
                        Log.Trace("failed to find building gameobject for projectile: " + e.Message);
                        projectile.DisposeOfProjectile();
                    }
                });
            }
        }

        /// <summary>
        /// Loads the "Catapult" prefab at 1.4 times scale, finds its ProjectileMarker and adds the
        /// shadow before resolving. The error callback only logs, so after a failed load the
        /// returned promise is neither resolved nor rejected.
        /// </summary>
        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            var setupUnitGameObjectPromise = new Promise<GameObject>();
            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("Catapult"))
                .Done(archerPrefab =>
                {
                    _unitGameObject = Instantiate(archerPrefab);
                    _unitGameObject.transform.localScale = Vector3.one * 1.4f;
                    _projectileMarker = _unitGameObject.GetComponentInChildren<ProjectileMarker>();
                    CreateUnitShadow();
                    setupUnitGameObjectPromise.Resolve(_unitGameObject);
                },
                    ex =>
                    {
                        Debug.Log(ex.ToString());
                    });
            return setupUnitGameObjectPromise;
        }

        /// <summary>
        /// Uses one shadow sprite, the first whose name contains "glowgraphic-glow", laid flat by
        /// the 90 degree X rotation and raised .1 under the model. It is filled in once the UI
        /// bundle loads and stays empty if no sprite matches.
        /// </summary>
        private void CreateUnitShadow()
        {
            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(_unitGameObject.transform);
            _shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
            _shadow.transform.localPosition = new Vector3(0, .1f, 0);

            var shadowRenderer = _shadow.AddComponent<SpriteRenderer>();

            AssetBundleProvider.UI()
                               .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds"))
                               .Done(sprites =>
                               {
                                   shadowRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("glowgraphic-glow")).FirstOrDefault();
                                   shadowRenderer.color = new Color(0.2f, 0.25f, 0.2f, 0.7f);
                               });
        }
    }
}
