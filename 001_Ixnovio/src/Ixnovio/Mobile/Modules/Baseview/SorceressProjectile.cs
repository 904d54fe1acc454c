/*
 * Gives a projectile a fireball visual and a paused impact effect, both loaded through promises
 * when it starts. While traveling it moves through the base class, turns toward its motion and
 * then flips its x angle by 180 degrees. On stopping it detaches the impact effect, disposes of
 * the projectile, plays the effect with two attack sounds and destroys the effect once its
 * duration has passed.
 */
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class SorceressProjectile : DefaultProjectile, IProjectile
    {
        private IVfxProvider _vfxProvider;
        private ISoundService _soundService;
        private ISoundProvider _soundProvider;

        /// <summary>
        /// Zenject method injection; Start dereferences _vfxProvider, so this must have run first.
        /// </summary>
        [Inject]
        public void SorceressProjectileInject(IVfxProvider vfxProvider, ISoundProvider soundProvider,
            ISoundService soundService)
        {
            _vfxProvider = vfxProvider;
            _soundProvider = soundProvider;
            _soundService = soundService;
        }

        public void Start()
        {
            _vfxProvider.SorceressProjectile()
                .Done(fireball =>
                {
                    var fireB = Instantiate(fireball, transform);
                    fireB.transform.localPosition = Vector3.zero;
                    ParticleSystem fireballSystem = fireB.GetComponentInChildren<ParticleSystem>();
                    fireballSystem.Play();
                });

            // The impact effect is parented to the projectile and paused, so it rides along unseen
            // until StopProjectile plays it.
            _vfxProvider.SorceressImpact().Done(impact =>
            {
                var _Impact = Instantiate(impact, transform);
                _collisionPS = _Impact.GetComponentInChildren<ParticleSystem>();
                _Impact.transform.localPosition = Vector3.zero;
                _collisionPS.Pause();
            });
        }

        public override void Update()
        {
            if (_isTraveling)
            {
                base.Update();
                RotateTowardsMovement();
                // Must follow RotateTowardsMovement, since it adds 180 to the x angle that call
                // set, e.g. 10 becomes 190.
                transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x + 180,
                    transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            }
        }

        protected override void StopProjectile()
        {
            _isTraveling = false;

            // If the impact promise has not resolved, a bare particle system with a 2-second
            // duration is created so the code below has something to play, time and destroy.
            if (_collisionPS == null)
            {
                var go = new GameObject();
                _collisionPS = go.AddComponent<ParticleSystem>();
                var main = _collisionPS.main;
                main.duration = 2f;
            }

            _collisionPS.gameObject.transform.SetParent(null);
            DisposeOfProjectile();

            _soundProvider.SorceressUnit.Done(soundsUnit =>
            {
                // Indexes 1 and 2 need AttackSounds to hold at least three clips; the height is
                // fixed at 90.
                _soundService.PlayEffect(soundsUnit.AttackSounds[1],
                    new Vector3(transform.position.x, 90, transform.position.z), 0.05f, 0, 0, 1, 5, 100, false);
            });
            _collisionPS.Play();
            
            _soundProvider.SorceressUnit.Done(soundsUnit =>
            {
                _soundService.PlayEffect(soundsUnit.AttackSounds[2],
                    new Vector3(transform.position.x, 90, transform.position.z), 0, 0, 0, 1, 5, 100, false);
            });
            // Waits the effect's duration, 2 seconds in the fallback case, then stops and hides
            // it; Done destroys it with no delay.
            var promiseTimer = new PromiseTimer().Run();
            promiseTimer.WaitFor(_collisionPS.main.duration)
                .Then(() =>
                {
                    _collisionPS.Stop();
                    _collisionPS.gameObject.SetActive(false);
                    promiseTimer.Stop();
                })
                .Done(() => { _destroyer.Destroy(_collisionPS.gameObject, 0f); });
        }
    }
}
