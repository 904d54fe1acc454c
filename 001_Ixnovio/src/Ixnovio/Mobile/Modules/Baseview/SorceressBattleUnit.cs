/*
 * Renders a sorceress unit that attacks with a projectile. Model setup loads the prefab, finds its
 * ProjectileMarker and builds a shadow before resolving. Update follows the battle positioner,
 * remembers the latest non-null target, and turns the flag set by OnSuccessfulAttack into one
 * attack effect on the next frame; otherwise it defers to ControlAnimation. An attack triggers the
 * animation at once, then 0.79 seconds later plays the sound and launches a projectile from the
 * marker toward a hit point on the target.
 */
using System.Linq;
using Ixnovio.Battle;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class SorceressBattleUnit : BattleUnit
    {
        private ProjectileFactory _projectileFactory;

        private ProjectileMarker _projectileMarker;

        /// <summary>
        /// Handoff between OnSuccessfulAttack and Update; cleared before the effect plays.
        /// </summary>
        private bool _hasAttacked;

        /// <summary>
        /// Only overwritten with non-null targets, so it outlives BattleTarget being cleared.
        /// </summary>
        private IBattleEntry _lastBattleTarget;

        public SorceressBattleUnit() { }

        /// <summary>
        /// Zenject method injection of the projectile factory used by PlayAttackEffect.
        /// </summary>
        [Inject]
        public void SorceressInject(
            ProjectileFactory projectileFactory
        )
        {
            _projectileFactory = projectileFactory;
        }

        /// <summary>
        /// Random hurt sound at height 90 above the unit's x/z; HurtSounds must not be empty.
        /// </summary>
        protected override void OnDestruct() {
            _soundProvider.SorceressUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(
                        soundsUnit.HurtSounds[Random.Range(0, soundsUnit.HurtSounds.Length)],
                        new Vector3(transform.position.x, 90.0f, transform.position.z), 0.1f
                    );
                }
            );

            _destroyer.Destroy(_shadow);
        }

        protected override void PlayPlacedSound()
        {
            _soundProvider.SorceressUnit.Done(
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
        /// Each frame: move while alive, then either play the pending attack or run
        /// ControlAnimation; without a battle unit the view destroys itself.
        /// </summary>
        protected override void Update()
        {
            if (_battleUnit != null)
            {
                if (_battleUnit.State != BattleUnitState.Dead)
                {
                    if (_battleUnit.BattleTarget != null)
                    {
                        _lastBattleTarget = _battleUnit.BattleTarget;
                    }

                    Vector3 newPosition = _battlePositioner.GetBattleUnitPosition(_battleUnit);
                    // Height comes from GetUnitElevation, not from the positioner.
                    transform.localPosition = new Vector3(newPosition.x, GetUnitElevation(), newPosition.z);

                    if (_unitGameObject != null)
                    {
                        transform.localRotation = _battlePositioner.GetBattleUnitRotation(_battleUnit);
                    }
                }

                // ControlAnimation is skipped on the frame that plays the attack.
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

        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            Promise<GameObject> setupUnitGameObjectPromise = new Promise<GameObject>();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("Sorceress"))
                .Done(axemanPrefab => {
                    _unitGameObject = Instantiate(axemanPrefab);
                    _unitGameObject.transform.localScale = Vector3.one * 1.4f;

                    // Start point for projectiles in PlayAttackEffect; null if the prefab has no
                    // ProjectileMarker.
                    _projectileMarker = _unitGameObject.GetComponentInChildren<ProjectileMarker>();

                    CreateUnitShadow();

                    setupUnitGameObjectPromise.Resolve(_unitGameObject);
                });

            return setupUnitGameObjectPromise;
        }

        /// <summary>
        /// The hit point is resolved now and the launch happens 0.79 seconds later, using the
        /// hitpointMarker captured by the closure.
        /// </summary>
        private void PlayAttackEffect()
        {
            // Check just in case we have a null for the battle target (somehow)
            if (_lastBattleTarget == null)
            {
                return;
            }

            if (_animator != null)
            {
                _animator.SetTrigger("Attack");
            }

            // Stays null if the lookup throws; the finally still schedules the launch, and the
            // exception then propagates out of this method.
            HitPoint hitpointMarker = null;
            try
            {
                GameObject battleTargetObject = _battleHandler.GetBattleEntryGameObject(_lastBattleTarget);
                BuildingHitPointMarker buildingHitPointMarker = battleTargetObject.GetComponentInChildren<BuildingHitPointMarker>();

                // With a BuildingHitPointMarker the hit point depends on this unit's position;
                // otherwise it is the target's root transform with zero offset.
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
                IPromiseTimer fireTimer = new PromiseTimer().Run();
                // 0.79 second delay between the Attack trigger and the sound and launch.
                fireTimer.WaitFor(0.79f).Done(()=>
                {
                    _soundProvider.SorceressUnit.Done(
                        soundsUnit =>
                        {
                            _soundService.PlayEffect(soundsUnit.AttackSounds[0],
                                new Vector3(transform.position.x, 90.0f, transform.position.z), 0.2f);
                        }
                    );

                    // Created before the try so the catch can dispose of it.
                    IProjectile projectile = _projectileFactory.Create(ProjectileType.Sorceress);

                    try
                    {
                        projectile.AttachToProjectileMarker(_projectileMarker.transform, 0);

                        // If hitpointMarker is null, reading HitTransform throws inside the try,
                        // so the failure is logged and the projectile disposed of.
                        projectile.FireProjectile(_projectileMarker.transform, hitpointMarker.HitTransform, Vector3.zero,
                            hitpointMarker.LocalPosition, 0.6f);
                    }
                    catch (System.Exception e)
                    {
                        Log.Trace("failed to find building gameobject for projectile: " + e.Message);
                        projectile.DisposeOfProjectile();
                    }

                });
            }
        }

        private void CreateUnitShadow()
        {
            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(_unitGameObject.transform);
            _shadow.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
            // No scale is set, so this shadow keeps the default scale.
            _shadow.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);

            SpriteRenderer shadowRenderer = _shadow.AddComponent<SpriteRenderer>();

            AssetBundleProvider.UI()
                .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds"))
                .Done(sprites =>
                {
                    // Null sprite if no name matches; tinted grey at 70% alpha.
                    shadowRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("glowgraphic-glow")).FirstOrDefault();
                    shadowRenderer.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
                });
        }
    }
}
