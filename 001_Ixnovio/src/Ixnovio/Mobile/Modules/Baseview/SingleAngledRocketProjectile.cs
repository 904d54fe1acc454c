/*
 * Drives a rocket projectile whose model is chosen by skin and loaded asynchronously. An explosion
 * effect loads in parallel and stays paused until the projectile stops. While _isTraveling is set,
 * the inherited Update moves it each frame and the inherited RotateTowardsMovement then turns it.
 * Stopping disposes of the projectile and plays a random hit sound at the impact point. The
 * explosion then runs detached until it is destroyed.
 */
using RSG;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using Zenject;
using Ixnovio.Extensions;
using System.Linq;
using Ixnovio.Mobile.Sounds;
using System;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Same as the multiple rocket but uses the single rocket model; the skin still comes from the
    /// BarrelRocket building.
    /// </summary>
    class SingleAngledRocketProjectile : DefaultProjectile, IProjectile
    {
        GameObject _rocketGameObject;
        IVfxProvider _vfxProvider;
        IBaseProvider _baseProvider;
        ISoundProvider _soundProvider;
        ISoundService _soundService;

        /// <summary>
        /// Zenject calls this after the factory instantiates the prefab, which fills these fields
        /// before Start reads them.
        /// </summary>
        [Inject]
        public void SingleRocketProjectileInject(IVfxProvider vfxprovider, IBaseProvider baseProvider, ISoundService soundService, ISoundProvider soundProvider)
        {
            _vfxProvider = vfxprovider;
            _baseProvider = baseProvider;
            _soundProvider = soundProvider;
            _soundService = soundService;
        }

        /// <summary>
        /// _collisionPS stays null until the explosion effect has loaded. If the projectile stops
        /// first, StopProjectile returns before the explosion step.
        /// </summary>
        public void Start()
        {
            SetupRocket();
            _vfxProvider.BarrelRocketExplosion()
                .Done(explosion =>
                {
                    var obj = Instantiate(explosion, transform);
                    _collisionPS = obj.GetComponentInChildren<ParticleSystem>();
                    _collisionPS.Pause();
                });
        }

        IPromise SetupRocket()
        {
            Promise promise = new Promise();
            // Looks for the BarrelRocket building even here, so single angled rockets take the
            // skin of the multi-launcher.
            var multipleRocketBuilding = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(b => b.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket);
            if (multipleRocketBuilding != null)
            {
                var building = multipleRocketBuilding.ParcelBuildingSkin;
                // The asset name is RocketProjectile_ plus the enum member name from ToString, the
                // same model family SingleRocketProjectile uses.
                var rocketName = $"RocketProjectile_{building.ToString()}";
                if (building == BuildingSkinEnum.Default)
                    rocketName = "RocketProjectile";

                // The promise resolves after the model is placed at the projectile's origin and
                // the projectile is turned 90 degrees about X. It rejects with any load or fetch
                // error.
                AssetBundleProvider.Models()
                    .Then(assetBundle => assetBundle.FetchAsset<GameObject>(rocketName))
                    .Done(rocketPrefab =>
                    {
                        _rocketGameObject = Instantiate(rocketPrefab, transform);
                        _rocketGameObject.transform.localPosition = Vector3.zero;
                        transform.localEulerAngles = new Vector3(90f, 0f, 0f);
                        promise.Resolve();
                    },
                    ex =>
                    {
                        promise.Reject(ex);
                    });
            }
            else
            {
                AssetBundleProvider.Models()
                    .Then(assetBundle => assetBundle.FetchAsset<GameObject>("RocketProjectile"))
                    .Done(rocketPrefab =>
                    {
                        _rocketGameObject = Instantiate(rocketPrefab, transform);
                        _rocketGameObject.transform.localPosition = Vector3.zero;
                        transform.localEulerAngles = new Vector3(90f, 0f, 0f);
                        promise.Resolve();
                    },
                    ex =>
                    {
                        promise.Reject(ex);
                    });
            }
            return promise;   
        }

        public override void Update()
        {
            // Positioning is left to base.Update. This class does not override
            // RotateTowardsMovement, so the inherited version sets the heading.
            if (_isTraveling)
            {
                base.Update();

                RotateTowardsMovement();
            }
        }

        protected override void StopProjectile()
        {
            _isTraveling = false;
            // Unparenting keeps the world position, so the sound is placed where the projectile
            // stopped.
            this.gameObject.transform.SetParent(null);
            DisposeOfProjectile();
            _soundProvider.BarrelRocketBuilding.Done(soundsBuilding =>
            {
                // Integer Random.Range excludes its upper bound, so every entry of
                // ProjectileDamageSounds can be chosen; the height is fixed at 90.
                _soundService.PlayEffect(soundsBuilding.ProjectileDamageSounds[UnityEngine.Random.Range(0, soundsBuilding.ProjectileDamageSounds.Length)],
                    new Vector3(transform.position.x, 90f, transform.position.z), 0.05f, 0f, 0f, 1f, 5f, 100f, false);
            });
            if (_collisionPS == null)
                return;
            // Unparented, the explosion keeps playing at the impact point even if the projectile
            // object is destroyed, until the timer below removes it.
            _collisionPS.transform.SetParent(null);
            _collisionPS.Play();
            var promiseTimer = new PromiseTimer().Run();
            // The explosion is destroyed after four times the duration.
            promiseTimer.WaitFor(_collisionPS.main.duration * 4)
                .Then(() => { promiseTimer.Stop(); })
                .Done(() => { _destroyer.Destroy(_collisionPS.gameObject); });
        }
    }
}
