/*
 * Renders the multi-rocket projectile: it loads a skinned rocket model, turns it to face its
 * motion while travelling, and when stopped plays a hit sound and an explosion. Start begins two
 * independent async loads. SetupRocket loads the model, and the explosion effect is loaded and
 * kept paused in _collisionPS. StopProjectile ends travel, disposes of the projectile and gives
 * the explosion its own timed lifetime.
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
    class MultipleRocketProjectile : DefaultProjectile, IProjectile
    {
        GameObject _rocketGameObject;
        IVfxProvider _vfxProvider;
        IBaseProvider _baseProvider;
        ISoundProvider _soundProvider;
        ISoundService _soundService;

        /// <summary>
        /// Zenject calls this after the factory instantiates the prefab, so the providers are set
        /// before Start uses them.
        /// </summary>
        [Inject]
        public void MultipleRocketProjectileInject(IVfxProvider vfxprovider, IBaseProvider baseProvider, ISoundService soundService, ISoundProvider soundProvider)
        {
            _vfxProvider = vfxprovider;
            _baseProvider = baseProvider;
            _soundProvider = soundProvider;
            _soundService = soundService;
        }

        /// <summary>
        /// If the projectile stops before the explosion effect has loaded, _collisionPS is still
        /// null and StopProjectile skips the explosion.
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

        /// <summary>
        /// The returned promise resolves once the model sits at the projectile's origin and the
        /// projectile is set to 90 degrees about X. It rejects with the load error. The two
        /// branches differ only in the asset name.
        /// </summary>
        IPromise SetupRocket()
        {
            Promise promise = new Promise();
            // Only the first BarrelRocket building in the loaded base decides the skin, so
            // several such buildings with different skins all share that one.
            var multipleRocketBuilding = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(b => b.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket);
            if (multipleRocketBuilding != null)
            {
                var building = multipleRocketBuilding.ParcelBuildingSkin;
                // ToString yields the enum member name, so the asset fetched is RocketMultiple_
                // followed by that name.
                var rocketName = $"RocketMultiple_{building.ToString()}";
                // The Default skin has no suffixed asset, so it falls back to the plain model name.
                if (building == BuildingSkinEnum.Default)
                    rocketName = "RocketMultiple";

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
                    .Then(assetBundle => assetBundle.FetchAsset<GameObject>("RocketMultiple"))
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

        /// <summary>
        /// The inherited Update runs first, then the rocket is turned to its new heading; nothing
        /// runs once travel stops.
        /// </summary>
        public override void Update()
        {
            if(_isTraveling)
            {
                base.Update();
               
                RotateTowardsMovement();               
            }
        }

        /// <summary>
        /// Aims the rocket along the vector from its current local position to the position stored
        /// on the previous call, then stores the current world position for the next call.
        /// </summary>
        protected override void RotateTowardsMovement()
        {
            var dir = _prevPos - transform.localPosition;
            transform.rotation = Quaternion.LookRotation(dir);
            _prevPos = transform.position;
        }


        protected override void StopProjectile()
        {
            _isTraveling = false;
            // Unparenting keeps the world position, so the impact point used below no longer
            // follows the former parent.
            this.gameObject.transform.SetParent(null);
            DisposeOfProjectile();
            _soundProvider.BarrelRocketBuilding.Done(soundsBuilding =>
            {
                // Integer Random.Range excludes its upper bound, so any entry of
                // ProjectileDamageSounds can play; it sits at the impact x and z at a fixed height
                // of 90.
                _soundService.PlayEffect(soundsBuilding.ProjectileDamageSounds[UnityEngine.Random.Range(0, soundsBuilding.ProjectileDamageSounds.Length)],
                    new Vector3(transform.position.x, 90f, transform.position.z), 0.05f, 0f, 0f, 1f, 5f, 100f, false);
            });
            if (_collisionPS == null)
                return;
            // Unparented, the explosion plays on at the impact point apart from the projectile
            // object, even if that object is destroyed, until the timer below removes it.
            _collisionPS.transform.SetParent(null);
            _collisionPS.Play();
            var promiseTimer = new PromiseTimer().Run();
            // The delay is four times the particle duration, for example 4 s for a 1 s system.
            promiseTimer.WaitFor(_collisionPS.main.duration * 4)
                .Then(() => { promiseTimer.Stop(); })
                .Done(() => { _destroyer.Destroy(_collisionPS.gameObject); });
        }
    }
}
