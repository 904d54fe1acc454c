/*
 * Fires a projectile between two transforms with local offsets over timeToFly, returning a
 * promise; it can also attach to a marker child, expose its GameObject and be disposed.
 */
using RSG;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IProjectile
    {
        IPromise FireProjectile(Transform from, Transform to, Vector3 fromLocalPos, Vector3 toLocalPos, float timeToFly);

        Transform AttachToProjectileMarker(Transform parent, int childToUse = 0);

        void DisposeOfProjectile();

        GameObject ProjectileGameObject();
    }
}
