/*
 * Editor-created asset holding one prefab reference per projectile kind. CreateAssetMenu adds it
 * to the asset creation menu, and the factory instantiates these fields by ProjectileType.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Baseview/ProjectileOptions")]
    public class ProjectileOptions : ScriptableObject
    {
        public GameObject ArcherLevel1Projectile;
        public GameObject TurretProjectile;
        public GameObject SorceressProjectile;
        public GameObject MortarProjectile;
        public GameObject RockProjectile;
        public GameObject DragonProjectile;
        public GameObject BarrelRocketSingleProjectile;
        public GameObject BarrelRocketAngledSingleProjectile;
        public GameObject BarrelRocketMultipleProjectile;
    }
}
