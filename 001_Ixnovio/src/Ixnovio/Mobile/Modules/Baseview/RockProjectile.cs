/*
 * A rock projectile that loads its model by name. When stopped, it hides the model, plays its
 * impact particles and attaches itself to the end transform. It disposes of itself after a delay.
 */
using Ixnovio.Extensions;
using RSG;
using UnityEngine;
using Ixnovio.Common;
using Zenject;


namespace Ixnovio.Mobile.Modules.Baseview
{
    public class RockProjectile : DefaultProjectile, IProjectile
    {
        GameObject _rockGameObject;
        MeshRenderer _mesh;

        public RockProjectile()
        {         
        }

        public override void Awake()
        {
            base.Awake();

            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("Rock"))
                .Done(rockPrefab =>
                {
                    _rockGameObject = Instantiate(rockPrefab, transform);
                    _rockGameObject.transform.localPosition = Vector3.zero;
                    _mesh = _rockGameObject.GetComponentInChildren<MeshRenderer>();
                });
            _collisionPS = this.gameObject.GetComponentInChildren<ParticleSystem>();
        }

        protected override void StopProjectile()
        {
            // The mesh is found only after the async model load finishes, so it may still be null
            // here.
            if(_mesh != null)
            {
                _mesh.enabled = false;
            }
            _collisionPS.Play();
            _isTraveling = false;
            // Parenting to _end makes the stopped rock and its particles follow the end transform.
            // Disposal waits three particle durations, for example 3 s for a 1 s system.
            this.gameObject.transform.SetParent(_end);

            var promiseTimer = new PromiseTimer().Run();
            promiseTimer.WaitFor(_collisionPS.main.duration * 3)
                .Then(() => { promiseTimer.Stop(); })
                .Done(() => { DisposeOfProjectile(); });

        }
    }
}
