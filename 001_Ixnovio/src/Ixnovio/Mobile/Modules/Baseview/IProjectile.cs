using RSG;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Implicit values run 0 to 7 in declared order.
    /// </summary>
    public enum ProjectileType {
        Archer,
        Turret,
        Sorceress,
        Mortar,
        Rock,
        BarrelRocketSingle,
        BarrelRocketAngledSingle,
        BarrelRocketMultiple
        }

    public interface IProjectile
    {
        IPromise FireProjectile(Transform from, Transform to, Vector3 fromLocalPos, Vector3 toLocalPos, float timeToFly);

        /// <summary>
        /// childToUse defaults to 0, so callers omitting it all get the same marker.
        /// </summary>
        Transform AttachToProjectileMarker(Transform parent, int childToUse = 0);

        void DisposeOfProjectile();

        GameObject ProjectileGameObject();
    }
}
