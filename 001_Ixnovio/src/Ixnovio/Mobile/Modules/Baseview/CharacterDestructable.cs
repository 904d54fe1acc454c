/*
 * Sinks a character into the ground after Destroy. While the flag is set, Update moves it down
 * three units per unit of elapsed time and hands the object to the destroyer once more than 3.1
 * has passed. The returned promise resolves on its own three-unit timer, slightly before that
 * removal.
 */
using RSG;
using Ixnovio.Common;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UnityWrapper;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class CharacterDestructable : MonoBehaviour, ICharacterDestructable {
        bool _isDestroying;
        float _curTime;
        ITime _time;
        IDestroyer _destroyer;

        [Inject]
        public void InjectCharacterDestructable(ITime time, IDestroyer destroyer) {
            _time = time;
            _destroyer = destroyer;
        }
        
        public IPromise Destroy() {
            _isDestroying = true;
            var promiseTimer = new PromiseTimer();
            PromiseTimerRunner.Run(promiseTimer);
            return promiseTimer.WaitFor(3f).Then(() =>{
                PromiseTimerRunner.Stop(promiseTimer);
            });
        }

        void Update() {
            if (_isDestroying) {
                this.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z) + Vector3.down * _time.DeltaTime * 3f;
                // Elapsed time grows after this check, so removal starts on the first frame after
                // the total passes 3.1.
                if (_curTime > 3.1f) {
                    _destroyer.Destroy(this.gameObject, 0f);
                }
                _curTime += this._time.DeltaTime;
            }
            
        }
    }
}
