/*
 * Builds projectile instances by type. A caller passes a ProjectileType, and the handler picks the
 * matching prefab from the ProjectileOptions asset and instantiates it. It then has Zenject inject
 * the prefab's IProjectile component and returns that component. ProjectileFactory declares no
 * members of its own, and its type parameters match the handler's IFactory. Every branch of Create
 * follows the same steps: instantiate, find the component, inject.
 */
using Zenject;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Create maps each value to its own prefab field in ProjectileOptions. A new value needs a new
    /// case there, or Create falls back to the archer prefab.
    /// </summary>
    public enum ProjectileType
    {
        Archer,
        Turret,
        Sorceress,
        Mortar,
        Rock,
        BarrelRocketSingle,
        BarrelRocketAngledSingle,
        BarrelRocketMultiple
    }
    public class ProjectileFactory : Factory<ProjectileType, IProjectile>
    {   }

    //Zenject Factory method created for easy instantiation of projectiles
    public class ProjectileFactoryHandler : IFactory<ProjectileType, IProjectile>
    {
        /// <summary>
        /// Used only to inject dependencies into each newly instantiated projectile.
        /// </summary>
        DiContainer _container;
        ProjectileOptions _projectileOptions;

        [Inject]
        public ProjectileFactoryHandler(DiContainer container, ProjectileOptions projectileOptions)
        {
            _container = container;
            _projectileOptions = projectileOptions;
        }

        /// <summary>
        /// Each prefab must carry a component implementing IProjectile, because its runtime type is
        /// read at once for injection. Injecting for that exact type runs its [Inject] method, such
        /// as MultipleRocketProjectileInject. The component's Start runs after this call has
        /// returned, so it can rely on the injected fields.
        /// </summary>
        public IProjectile Create(ProjectileType troopType)
        {
            switch (troopType)
            {
                case ProjectileType.Turret:
                    var turretObj = GameObject.Instantiate(_projectileOptions.TurretProjectile);
                    // Only the turret is resized. The x and y of the prefab's scale are tripled
                    // while z is kept, so a scale of (1, 1, 1) becomes (3, 3, 1).
                    turretObj.transform.localScale = new Vector3(turretObj.transform.localScale.x * 3, turretObj.transform.localScale.y * 3, turretObj.transform.localScale.z);
                    var turretProjectile = turretObj.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(turretObj, turretProjectile.GetType());
                    return turretProjectile;
                case ProjectileType.Archer:
                    var archerProjectile = GameObject.Instantiate(_projectileOptions.ArcherLevel1Projectile);
                    var archerIProjectile = archerProjectile.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(archerProjectile, archerIProjectile.GetType());
                    return archerIProjectile;
                case ProjectileType.Sorceress:
                    var sorceressProjectile = GameObject.Instantiate(_projectileOptions.SorceressProjectile);
                    var sorceressIProjectile = sorceressProjectile.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(sorceressProjectile, sorceressIProjectile.GetType());
                    return sorceressIProjectile;
                case ProjectileType.Mortar:
                    var mortarProjectile = GameObject.Instantiate(_projectileOptions.MortarProjectile);
                    var mortarIProjectile = mortarProjectile.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(mortarProjectile, mortarIProjectile.GetType());
                    return mortarIProjectile;
                case ProjectileType.Rock:
                    var rockProjectile = GameObject.Instantiate(_projectileOptions.RockProjectile);
                    var rockIProjectile = rockProjectile.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(rockProjectile, rockIProjectile.GetType());
                    return rockIProjectile;
                case ProjectileType.BarrelRocketSingle:
                    var singleRocket = GameObject.Instantiate(_projectileOptions.BarrelRocketSingleProjectile);
                    var singleRocketIProjectile = singleRocket.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(singleRocket, singleRocketIProjectile.GetType());
                    return singleRocketIProjectile;
                case ProjectileType.BarrelRocketAngledSingle:
                    var singleAngledRocket = GameObject.Instantiate(_projectileOptions.BarrelRocketAngledSingleProjectile);
                    var singleAngledRocketIProjectile = singleAngledRocket.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(singleAngledRocket, singleAngledRocketIProjectile.GetType());
                    return singleAngledRocketIProjectile;
                case ProjectileType.BarrelRocketMultiple:
                    var multipleRocket = GameObject.Instantiate(_projectileOptions.BarrelRocketMultipleProjectile);
                    var multipleRocketIProjectile = multipleRocket.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(multipleRocket, multipleRocketIProjectile.GetType());
                    return multipleRocketIProjectile;
                // Reached only by values outside the eight listed members, for example a cast
                // integer; these get the level-one archer prefab.
                default:
                    var defaultProjectile = GameObject.Instantiate(_projectileOptions.ArcherLevel1Projectile);
                    var defaultIProjectile = defaultProjectile.GetComponent<IProjectile>();
                    _container.InjectGameObjectForComponent(defaultProjectile, defaultIProjectile.GetType());
                    return defaultIProjectile;
            }
        }
    }
}
