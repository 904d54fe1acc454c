/*
 * Flies a rocket projectile along its own arc rather than through the inherited Update. Each frame
 * it interpolates between the start and end transforms, adds a height from TrajectoryCurve, then
 * faces its direction of travel. The skinned model and the explosion effect load asynchronously
 * from Start, with the effect kept paused in _collisionPS. Stopping disposes of the projectile,
 * plays a random hit sound and runs the unparented explosion for one particle duration.
 */
using RSG;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using Zenject;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using System.Linq;
using Ixnovio.Mobile.Sounds;
using System;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.Baseview
{
    class SingleRocketProjectile : DefaultProjectile, IProjectile
    {
        GameObject _rocketGameObject;
        IVfxProvider _vfxProvider;
        ITime _time;
        IBaseProvider _baseProvider;
        ISoundProvider _soundProvider;
        ISoundService _soundService;

        [Inject]
        public void SingleRocketProjectileInject(IVfxProvider vfxprovider, ITime time, IBaseProvider baseProvider, ISoundService soundService, ISoundProvider soundProvider)
        {
            _vfxProvider = vfxprovider;
            _time = time;
            _baseProvider = baseProvider;
            _soundProvider = soundProvider;
            _soundService = soundService;
        }

        /// <summary>
        /// Unlike the other rockets, a failed explosion load is logged. _collisionPS then stays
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
                },
                ex =>
                {
                    Debug.Log(ex);
                });
        }

        /// <summary>
        /// base.Update is not called, so position comes only from this method. Both ends are
        /// recomputed every frame from _start and _end with their stored local offsets, so a moving
        /// target is followed. When _end is null or destroyed, Unity's bool check fails and the
        /// rocket keeps its position while still turning.
        /// </summary>
        public override void Update()
        {
            if (_isTraveling)
            {   
                if (_end)
                {
                    var startPos = _start.TransformPoint(_startLocalPos);
                    var endPos = _end.TransformPoint(_endLocalPos);
                    // Progress is elapsed time over the time of the curve's last key, and
                    // Vector3.Lerp clamps it to 0..1. For a last key at 2 s, at 1 s the progress
                    // is 0.5, so the rocket is halfway across, raised by
                    // TrajectoryCurve.Evaluate(1).
                    var timeProgress = _curTime / TrajectoryCurve.keys[TrajectoryCurve.length - 1].time;
                    var pos = Vector3.Lerp(startPos, endPos, timeProgress); //linear progression of a rockets travel
                    // For the first tenth of the flight only the height changes while x and z keep
                    // their current values. With a 2 s curve, that is the first 0.2 s.
                    if (timeProgress > 0.1)
                    {
                        transform.position = new Vector3(pos.x, pos.y + TrajectoryCurve.Evaluate(_curTime), pos.z);
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x, pos.y + TrajectoryCurve.Evaluate(_curTime), transform.position.z);
                    }
                    // Advanced after placing, so the first frame evaluates the curve at time 0.
                    _curTime += _time.DeltaTime;
                }
                RotateTowardsMovement();
            }
        }

        IPromise SetupRocket()
        {
            Promise promise = new Promise();
            var multipleRocketBuilding = _baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(b => b.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket);
            if (multipleRocketBuilding != null)
            {
                var building = multipleRocketBuilding.ParcelBuildingSkin;
                var rocketName = $"RocketProjectile_{building.ToString()}";
                if (building == BuildingSkinEnum.Default)
                    rocketName = "RocketProjectile";

                // Resolves once the model is at the projectile's origin and the projectile is
                // turned 90 degrees about X; rejects with the load error.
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

        /// <summary>
        /// Aims along the vector from the current local position to the position stored on the
        /// previous call, then stores the world position for the next call.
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
            this.gameObject.transform.SetParent(null);
            DisposeOfProjectile();
            _soundProvider.BarrelRocketBuilding.Done(soundsBuilding =>
            {
                // Integer Random.Range excludes its upper bound, so any entry of
                // ProjectileDamageSounds can play, at the impact x and z with a fixed height of
                // 90.
                _soundService.PlayEffect(soundsBuilding.ProjectileDamageSounds[UnityEngine.Random.Range(0, soundsBuilding.ProjectileDamageSounds.Length)],
                    new Vector3(transform.position.x, 90f, transform.position.z), 0.05f, 0f, 0f, 1f, 5f, 100f, false);
            });
            if (_collisionPS == null)
                return;
            // Unparented, the explosion keeps playing at the impact point. It is destroyed after
            // one particle duration, a quarter of the other rockets' wait.
            _collisionPS.transform.SetParent(null);
            _collisionPS.Play();
            var promiseTimer = new PromiseTimer().Run();
            promiseTimer.WaitFor(_collisionPS.main.duration)
                .Then(() => { promiseTimer.Stop(); })
                .Done(() => { _destroyer.Destroy(_collisionPS.gameObject); });
        }
    }
}
