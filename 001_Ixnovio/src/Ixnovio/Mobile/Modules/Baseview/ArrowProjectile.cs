/*
 * Arrow projectile that, on landing, plays its child particle effect, stays attached to the target
 * and destroys itself once three effect durations have passed.
 */
using RSG;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class ArrowProjectile : DefaultProjectile, IProjectile
    {
        public void Start()
        {
            _collisionPS = transform.GetComponentInChildren<ParticleSystem>();
        }

        protected override void StopProjectile()
        {
            _collisionPS.Play();
            _isTraveling = false;
            // Re-parenting under the target keeps the landed arrow moving with it.
            gameObject.transform.SetParent(_end);

            var timer = new PromiseTimer().Run();

            timer
                .WaitFor(_collisionPS.main.duration * 3)
                .Then(() => timer.Stop())
                .Done(() => DisposeOfProjectile());
        }
    }
}
