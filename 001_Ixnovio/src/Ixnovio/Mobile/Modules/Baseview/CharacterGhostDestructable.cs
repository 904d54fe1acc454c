/*
 * Removes a ghost character with a death effect. Destroy first hides every skinned mesh under the
 * object. It then spawns the troop-death particle prefab as a child at double scale and waits out
 * the particle duration plus one second. After that it destroys the object and resolves the
 * returned promise. If the effect cannot be fetched, the object is destroyed at once, the error is
 * logged, and the promise resolves rather than rejects.
 */
using RSG;
using UnityEngine;
using Zenject;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UnityWrapper;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class CharacterGhostDestructable : MonoBehaviour, ICharacterDestructable
    {
        private bool _isDestroying;

        private BaseViewCamera _baseViewCamera;
        private IVfxProvider _vfxProvider;
        private IDestroyer _destroyer;

        [Inject]
        public void Inject(BaseViewCamera baseviewCamera, IVfxProvider vfxProvider, IDestroyer destroyer)
        {
            _baseViewCamera = baseviewCamera;
            _vfxProvider = vfxProvider;
            _destroyer = destroyer;
        }

        public IPromise Destroy()
        {
            Promise destroyPromise = new Promise();

            // Hiding the meshes first makes the character vanish while the effect plays; any
            // exception raised while hiding is swallowed so the effect and the destruction still
            // run.
            try
            {
                SkinnedMeshRenderer[] smrs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer smr in smrs)
                {
                    smr.enabled = false;
                }
            }
            catch (System.Exception)
            {

            }

            _vfxProvider.TroopDeath(Ixnovio.Communication.Protobuf.TroopTypeEnum.None).Done(
                (GameObject ps) =>
                {
                    // Parenting the explosion to this object means it is destroyed together with
                    // the object at the end.
                    GameObject newExplosion = Instantiate(ps, gameObject.transform);
                    newExplosion.transform.localScale = new Vector3(2,2,2);
                    ParticleSystem particleSystem = newExplosion.GetComponentInChildren<ParticleSystem>();
                    particleSystem.Play();

                    ParticleSystem.MainModule mainModule = particleSystem.main;
                    // The extra second lets the particles finish after emission ends; for example,
                    // a 2 s system keeps the object alive for 3 s.
                    var duration = mainModule.duration + 1;

                    // A dedicated timer runs just for this wait and is stopped as soon as it
                    // fires.
                    IPromiseTimer pt = new PromiseTimer().Run();
                    pt.WaitFor(duration).Then(() =>
                    {
                        pt.Stop();
                    }).Done(()=>
                    {
                        _destroyer.Destroy(gameObject);

                        destroyPromise.Resolve();
                    });
                },
                (ex) =>
                {
                    _destroyer.Destroy(gameObject);

                    destroyPromise.Resolve();
                    Ixnovio.Common.Log.Exception(ex.Message, "CharacterGhostDestructable.Destroy() - _vfxProvider.TroopDeath Failed");
                });
            
            return destroyPromise;
        }
    }
}
