/*
 * Drives the battering ram's on-screen model during a battle, on top of the shared BattleUnit
 * behaviour. The base Start loads the model through SetupUnitGameObject, which also builds a
 * two-part flat shadow under it. OnSuccessfulAttack, wired by the base class to the battle unit's
 * attack event, only sets a flag. The next Update consumes that flag to fire the Attack animation
 * and a delayed attack sound. Placement and death play random sounds from the same sound provider,
 * and death also removes the shadow.
 */
using UnityEngine;

using RSG;
using System.Linq;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Common;
using Ixnovio.Extensions;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BatteringRamBattleUnit : BattleUnit
    {
        /// <summary>
        /// Set by the attack event and cleared by the next Update, so several events before one
        /// Update collapse into a single attack effect.
        /// </summary>
        private bool _hasAttacked;

        public BatteringRamBattleUnit()
        {
        }

        /// <summary>
        /// Runs once, from the base Destruct, when the unit is dead. The hurt sound plays whenever
        /// the sound provider's promise resolves, so it may come after the shadow is already
        /// destroyed.
        /// </summary>
        protected override void OnDestruct()
        {
            _soundProvider.BatteringRamUnit.Done(soundsUnit =>
            {
                // Random.Range with int bounds excludes the upper bound, so with 3 hurt sounds the
                // index is 0, 1 or 2. The sound is placed at the unit's x and z but at a fixed
                // height of 90.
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

        /// <summary>
        /// Called once from the base Start inside a try/catch. Unlike the hurt and attack sounds,
        /// it passes no position.
        /// </summary>
        protected override void PlayPlacedSound()
        {
            _soundProvider.BatteringRamUnit.Done(soundsUnit =>
            {
                
                _soundService.PlayEffect(
                                                                soundsUnit.PlacedSounds[
                                                                    Random.Range(0, soundsUnit.PlacedSounds.Length)],
                                                                .1f);
            });
        }

        /// <summary>
        /// Matches the base Update, except that on a frame where an attack was flagged the attack
        /// effect replaces ControlAnimation. State triggers and death handling then wait until the
        /// next frame.
        /// </summary>
        protected override void Update()
        {
            if (_battleUnit != null)
            {
                if (_battleUnit.State != Battle.BattleUnitState.Dead)
                {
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
        /// The Attack trigger fires at once, and is skipped if the model's Animator has not been
        /// found yet. The sound still plays after waiting 0.4 seconds on a new PromiseTimer and
        /// then for the sound provider.
        /// </summary>
        private void PlayAttackEffect()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("Attack");
            }
            var promiseTimer = new PromiseTimer().Run();

            promiseTimer.WaitFor(0.4f).Done(() =>
            {
                _soundProvider.BatteringRamUnit.Done(soundsUnit =>
                {
                    _soundService.PlayEffect(
                                                                   soundsUnit.AttackSounds[Random.Range(0, soundsUnit.AttackSounds.Length)],
                                                                   new Vector3(transform.position.x, 90,
                                                                               transform.position.z),
                                                                   .2f);
                });
            });
        }

        /// <summary>
        /// Fetches the "BatteringRam" prefab from the model bundle and instantiates it at 1.4 times
        /// its scale. It adds the shadow and resolves with the instance, which the base Setup then
        /// parents under this object. Resolution happens only inside the Done callback, that is,
        /// after a successful load.
        /// </summary>
        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            var setupUnitGameObjectPromise = new Promise<GameObject>();
            AssetBundleProvider.Models()
                               .Then(assetBundle => assetBundle.FetchAsset<GameObject>("BatteringRam"))
                               .Done(axemanPrefab =>
                               {
                                   _unitGameObject = Instantiate(axemanPrefab);
                                   _unitGameObject.transform.localScale = Vector3.one * 1.4f;
                                   // Must follow the assignment above, because the shadow is
                                   // parented to _unitGameObject.
                                   CreateUnitShadow();
                                   setupUnitGameObjectPromise.Resolve(_unitGameObject);
                               });
            return setupUnitGameObjectPromise;
        }

        /// <summary>
        /// Builds a Shadow object under the model, turned 90 degrees on X so its sprites lie flat
        /// and raised .1 above the model's origin. Its Front and Back halves sit 1.53 either side
        /// along its local y and are stretched 1.5 times on x.
        /// </summary>
        private void CreateUnitShadow()
        {
            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(_unitGameObject.transform);
            _shadow.transform.localEulerAngles = new Vector3(90, 0, 0);
            _shadow.transform.localPosition = new Vector3(0, .1f, 0);

            var frontGo = new GameObject("Front");
            frontGo.transform.SetParent(_shadow.transform);
            frontGo.transform.localPosition = new Vector3(0, -1.53f, 0);
            frontGo.transform.localEulerAngles = new Vector3(0, 0, 0);
            frontGo.transform.localScale = new Vector3(1.5f, 1, 1);

            var backGo = new GameObject("Back");
            backGo.transform.SetParent(_shadow.transform);
            backGo.transform.localPosition = Vector3.zero;
            backGo.transform.localPosition = new Vector3(0, 1.53f, 0);
            // Back is flipped 180 degrees on X so its copy of the sprite mirrors Front.
            backGo.transform.localEulerAngles = new Vector3(180, 0, 0);
            backGo.transform.localScale = new Vector3(1.5f, 1, 1);

            var frontRenderer = frontGo.AddComponent<SpriteRenderer>();
            var backRenderer = backGo.AddComponent<SpriteRenderer>();

            // The sprites arrive asynchronously, so both renderers stay empty until the UI bundle
            // loads. FirstOrDefault leaves a sprite null if no name contains "gradient-white".
            AssetBundleProvider.UI()
                               .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds"))
                               .Done(sprites =>
                               {
                                   frontRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("gradient-white")).FirstOrDefault();
                                   // Both halves share one dark tint at 0.7 alpha over the white
                                   // sprite.
                                   frontRenderer.color = new Color(0.2f, 0.25f, 0.2f, 0.7f);
                                   backRenderer.sprite = sprites.ToList().Where(sprite => sprite.name.Contains("gradient-white")).FirstOrDefault();
                                   backRenderer.color = new Color(0.2f, 0.25f, 0.2f, 0.7f);
                               });
        }
    }
}
