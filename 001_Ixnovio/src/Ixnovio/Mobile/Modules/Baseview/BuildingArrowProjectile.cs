/*
 * Arrow variant that follows the base flight but pins its x rotation at 90 degrees. On landing it
 * plays its particle effect, disables its collider, attaches to the target and is destroyed after
 * two effect durations.
 */
using RSG;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BuildingArrowProjectile : DefaultProjectile, IProjectile
    {
        public override void Update()
        {
            if (_isTraveling)
            {
                base.Update();

                // The base Update turns nothing, so the x angle is held at 90 degrees on
                // every frame of flight.
                transform.eulerAngles = new Vector3(
                    90f,
                    transform.rotation.eulerAngles.y,
                    transform.rotation.eulerAngles.z);
            }
        }

        protected override void StopProjectile()
        {
            _collisionPS.Play();
            _isTraveling = false;
            // With the collider off, the stuck arrow no longer takes part in physics contacts
            // while it lingers.
            gameObject.GetComponent<Collider>().enabled = false;
            gameObject.transform.SetParent(_end);

            var timer = new PromiseTimer().Run();

            timer
                .WaitFor(_collisionPS.main.duration * 2)
                .Then(() => timer.Stop())
                .Done(() => DisposeOfProjectile());
        }
    }
}
