/*
 * War elephant unit built on the axeman behaviour, overriding only how its model and shadow are
 * created and which sounds it plays. SetupUnitGameObject loads the model, scales it, adds a flat
 * shadow sprite under it and resolves with the object. Hurt, placement and attack sounds are each
 * chosen at random from the unit's sound set once that set is available.
 */
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UnityWrapper;
using UnityEngine;
using Zenject;
using RSG;
using System.Linq;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class WarElephantBattleUnit : AxemanBattleUnit
    {
        protected override IPromise<GameObject> SetupUnitGameObject()
        {
            var setupUnitGameObjectPromise = new Promise<GameObject>();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("WarElephant"))
                .Done(axemanPrefab =>
                      {
                          _unitGameObject = Instantiate(axemanPrefab);
                          _unitGameObject.transform.localScale = Vector3.one * 100f;

                          // The shadow is parented to the unit object, so it has to be created
                          // after instantiation.
                          CreateUnitShadow();

                          setupUnitGameObjectPromise.Resolve(_unitGameObject);
                      });

            return setupUnitGameObjectPromise;
        }

        protected override void OnDestruct()
        {
            _soundProvider.WarElephantUnit.Done(soundsUnit =>
            {
                // Random.Range with integer bounds excludes the upper one, so each sound index
                // stays in range.
                _soundService.PlayEffect(soundsUnit.HurtSounds[UnityEngine.Random.Range(0, soundsUnit.HurtSounds.Length)], new Vector3(transform.position.x, 90, transform.position.z), 0.1f, 0.0f, 0.0f, 
                    1f, 5.0f, 100f, false);
            });
            _destroyer.Destroy(_shadow);
        }

        protected override void PlayPlacedSound()
        {
            _soundProvider.WarElephantUnit.Done(soundsUnit =>
            {
                _soundService.PlayEffect(soundsUnit.PlacedSounds[UnityEngine.Random.Range(0, soundsUnit.PlacedSounds.Length)], 0.1f, 0.0f, 0.0f, false);
            });
        }

        protected override void PlayAttackEffect()
        {
            // The trigger is skipped when no animator is present; the sound still plays.
            if (_animator != null)
            {
                _animator.SetTrigger("Attack");
            }

            _soundProvider.WarElephantUnit.Done(soundsUnit =>
            {
                _soundService.PlayEffect(soundsUnit.AttackSounds[UnityEngine.Random.Range(0, soundsUnit.AttackSounds.Length)], new Vector3(transform.position.x, 90, transform.position.z), 0.2f, 
                    0.0f, 0.0f, 1f, 5.0f, 100f, false);
            });
        }

        private void CreateUnitShadow()
        {
            _shadow = new GameObject("Shadow");
            _shadow.transform.SetParent(_unitGameObject.transform);

            // Rotated 90 degrees about x to lie flat, and raised 0.01 above the unit's origin.
            _shadow.transform.localEulerAngles = new Vector3(90f, 0, 0);
            _shadow.transform.localScale = new Vector3(0.02f, 0.03f, 0.01f);
            _shadow.transform.localPosition = new Vector3(0, 0.01f, 0);

            var shadowRenderer = _shadow.AddComponent<SpriteRenderer>();

            AssetBundleProvider.UI()
                .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("UI_Foregrounds"))
                .Done(sprites =>
                {
                    // First sprite in the UI_Foregrounds sheet whose name contains
                    // glowgraphic-glow; if none matches, the renderer is left without a sprite.
                    shadowRenderer.sprite = sprites
                        .ToList()
                        .Where(sprite => sprite.name.Contains("glowgraphic-glow"))
                        .FirstOrDefault();

                    // Dark grey at 70 percent opacity.
                    shadowRenderer.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
                });
        }
    }
}
