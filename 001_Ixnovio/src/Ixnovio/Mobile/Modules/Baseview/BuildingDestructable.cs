/*
 * Plays a building's destruction. Destroy measures the building, starts a sound, places a random
 * ruins model and a dust effect sized to the footprint, removes the ground child and raises a
 * flag. Update then sinks and shakes the building each frame until the collapse time has passed,
 * ends the dust and hides the object. The promise returned by Destroy resolves once Update clears
 * the flag, and its timer is stopped at that point.
 */
using RSG;
using System;
using Ixnovio.Battle;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UnityWrapper;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class BuildingDestructable : MonoBehaviour, IBuildingDestructable {
        BuildingDestructableOptions _options;
        /// <summary>
        /// Links the two halves: set by Destroy, cleared by Update, polled by the returned promise.
        /// </summary>
        bool _isDestroying;
        float _collapseTime;
        Bounds _localBounds;
        /// <summary>
        /// Height the sinking is measured from; x and z come from the current position each frame
        /// instead.
        /// </summary>
        Vector3 _origionalPosition;
        ParticleSystem _curParticles;
        ITime _time;
        IDestroyer _destroyer;

        protected BattleViewModel _battleViewModel;
        protected ISoundProvider _soundProvider;
        protected ISoundService _soundService;

        public virtual IPromise Destroy() {
      
      
            var promiseTimer = new PromiseTimer();
            // Size source for the sink depth and dust area: the first child BoxCollider's bounds,
            // else the first mesh's bounds, else a 4-unit cube around the position with extents of
            // 2.
            var boxCollider = gameObject.GetComponentInChildren<BoxCollider>();
            if (boxCollider) {
                _localBounds = boxCollider.bounds;
            } else {
                var meshFilter = gameObject.GetComponentInChildren<MeshFilter>();
                if (meshFilter) {
                    _localBounds = meshFilter.mesh.bounds;
                }
                else{
                    _localBounds = new Bounds(gameObject.transform.position, new Vector3(4,4,4));
                }
            }

            
            _soundProvider.SoundsEffects.Done(soundEffects =>{
                _soundService.PlayEffect(soundEffects.BuildingDestructionSound, 0.1f, 0f, 0f, false);
            });
                
          
        
            AssetBundleProvider.Models().Done((assetBundle) => {
          
            // Integer Random.Range excludes its upper bound, so one of three ruins assets,
            // suffixed 1 to 3, is picked.
            assetBundle.FetchAsset<GameObject>($"Ruins{UnityEngine.Random.Range(1,4)}").Done((ruins)=>{
                GameObject ruinsObject = UnityEngine.Object.Instantiate(ruins,transform);
                // Reparented to the building's parent so it stays visible after the building is
                // deactivated.
                ruinsObject.transform.SetParent(transform.parent);
                ruinsObject.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
                ruinsObject.transform.localEulerAngles = new Vector3(0,UnityEngine.Random.Range(0,359),0);
                
            });

            
            
            });
            

            if (_options.DustParticles) {
                var tempParticles = UnityEngine.Object.Instantiate(_options.DustParticles);
                tempParticles.transform.position = transform.position;
                tempParticles.transform.rotation = transform.rotation;
                var shape = tempParticles.shape;
                var oldScale = shape.scale;
                // Emitter area follows the footprint, and emission rate and maximum start size
                // scale by the area ratio to the prefab's shape. Example: a 1x1 prefab shape with
                // extents 2 and 2 gives a 2.5x2.5 shape, ratio 6.25, 4218.75 particles per second
                // and max size 37.5; a ratio below 1 keeps max size at 6.
                shape.scale = new Vector3(_localBounds.extents.x * 1.25f, 0, _localBounds.extents.z * 1.25f);
                var emission = tempParticles.emission;
                emission.rateOverTime = shape.scale.x * shape.scale.z / (oldScale.x * oldScale.z) * 675f;
                var main = tempParticles.main;
                main.startSize = new ParticleSystem.MinMaxCurve(tempParticles.main.startSize.constantMin, Mathf.Clamp(shape.scale.x * shape.scale.z / (oldScale.x * oldScale.z) * 6f, 6f, float.MaxValue));
                // Detached to the building's parent so the dust survives the building being
                // hidden.
                tempParticles.transform.SetParent(transform.parent);
                _curParticles = tempParticles;
            }
            // The ground tile child is removed at once rather than sinking with the building.
            var ground = gameObject.transform.Find("BuildingGround(Clone)");
            if (ground) {


            _destroyer.Destroy(ground.gameObject, 0f);
            }
            this._origionalPosition = this.transform.position;
            this._collapseTime = 0;
            this._isDestroying = true;
            // The timer must run for WaitUntil to poll; the predicate turns true when Update
            // clears _isDestroying, and the timer is then stopped.
            PromiseTimerRunner.Run(promiseTimer);
            return promiseTimer.WaitUntil((_) => !this._isDestroying).Then(() => {
                PromiseTimerRunner.Stop(promiseTimer);
        
            });
        }

        [Inject]
        public void Inject(BuildingDestructableOptions options, BattleViewModel battleViewModel, ITime time, ISoundProvider soundProvider, ISoundService soundService, IDestroyer destroyer) {
            this._battleViewModel = battleViewModel;
            this._options = options;
            this._time = time;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _destroyer = destroyer;
        }

        /// <summary>
        /// Each frame, collapseDelta is elapsed time over CollapseTime, clamped to 0..1, or 1 at
        /// once when CollapseTime is 0. The y position is the original height minus collapseDelta
        /// times the bounds height, and x and z get a random jitter of up to MovementScale. With
        /// CollapseTime 2 and height 10, the building sits 5 lower after 1; time is added after
        /// use, so the first frame has no sink.
        /// </summary>
        void Update() {
            if (this._isDestroying) {
                var collapseDelta = 1f;
                if (_options.CollapseTime != 0) {
                    collapseDelta = Mathf.Clamp01(this._collapseTime / _options.CollapseTime);
                }
                this.transform.position = new Vector3(transform.position.x, _origionalPosition.y, transform.position.z) + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)) * _options.MovementScale + Vector3.down * collapseDelta * _localBounds.size.y;
                this._collapseTime += this._time.DeltaTime;
                
                // At full collapse the dust stops emitting and is removed after its duration so
                // live particles can fade; clearing the flag lets the Destroy promise resolve.
                if (collapseDelta >= 1) {
                    if (_options.DustParticles) {
                        var emission = this._curParticles.emission;
                        emission.enabled = false;
                        this._destroyer.Destroy(this._curParticles.gameObject, this._curParticles.main.duration);
                    }
                    _isDestroying = false;
                                
                    this.gameObject.SetActive(false);
                }
            }
        }

    }
}
