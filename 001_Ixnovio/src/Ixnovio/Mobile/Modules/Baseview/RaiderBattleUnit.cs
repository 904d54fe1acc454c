/*
 * Reuses the axeman unit behaviour for a raider, replacing the model, sounds and shadow. The model
 * loads asynchronously from the models bundle at 0.75 scale and gets a flat shadow before the
 * returned promise resolves. Sound calls wait on the raider sound set and place 3D effects at the
 * unit's x/z at height 90.
 */
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class RaiderBattleUnit : AxemanBattleUnit
    {
        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            Promise<GameObject> setupUnitGameObjectPromise = new Promise<GameObject>();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("Raider"))
                .Done(axemanPrefab => {
                    _unitGameObject = Instantiate(axemanPrefab);
                    _unitGameObject.transform.localScale = Vector3.one * 0.75f;

                    // The shadow is parented to _unitGameObject, so it can only be built after
                    // instantiation.
                    CreateUnitShadow();

                    setupUnitGameObjectPromise.Resolve(_unitGameObject);
                });

            return setupUnitGameObjectPromise;
        }

        /// <summary>
        /// Plays a random hurt sound on destruction; HurtSounds must not be empty.
        /// </summary>
        protected override void OnDestruct() {
            _soundProvider.RaiderUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(
                        soundsUnit.HurtSounds[Random.Range(0, soundsUnit.HurtSounds.Length)],
                        new Vector3(transform.position.x, 90.0f, transform.position.z),
                        0.1f
                    );
                }
            );

            _destroyer.Destroy(_shadow);
        }

        protected override void PlayPlacedSound()
        {
            _soundProvider.RaiderUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(
                        soundsUnit.PlacedSounds[Random.Range(0, soundsUnit.PlacedSounds.Length)],
                        0.1f
                    );
                }
            );
        }

        /// <summary>
        /// Layers two sounds: AttackSounds[0] always, plus one picked from index 1 onward.
        /// Random.Range(1, Length) excludes Length, so with 4 sounds it returns 1, 2 or 3; the set
        /// needs at least two entries.
        /// </summary>
        protected override void PlayAttackEffect()
        {
            if (_animator != null)
            {
                _animator.SetTrigger("Attack");
            }

            _soundProvider.RaiderUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(soundsUnit.AttackSounds[0],
                        new Vector3(transform.position.x, 90.0f, transform.position.z), 0.2f);
                }
            );
            _soundProvider.RaiderUnit.Done(
                soundsUnit =>
                {
                    _soundService.PlayEffect(soundsUnit.AttackSounds[Random.Range(1, soundsUnit.AttackSounds.Length)],
                        new Vector3(transform.position.x, 90.0f, transform.position.z), 0.2f);
                }
            );
        }

        private void CreateUnitShadow()
        {
            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(_unitGameObject.transform);
            _shadow.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
            // Sits 0.1 above the model's origin, laid flat by the 90 degree x rotation.
            _shadow.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
            _shadow.transform.localScale = new Vector3(1.5f, 2.7f, 1.0f);

            SpriteRenderer shadowRenderer = _shadow.AddComponent<SpriteRenderer>();

            AssetBundleProvider.UI()
                .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds"))
                .Done(sprites =>
                {
                    shadowRenderer.sprite =
                        sprites.ToList().Where(sprite => sprite.name.Contains("glowgraphic-glow")).FirstOrDefault();
                    // Grey at 70% alpha; the sprite stays null if no name matches.
                    shadowRenderer.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
                });
        }
    }
}
