/*
 * Mortar shell that loads its bomb model and explosion effect asynchronously and plays a travel
 * sound during flight. On impact it hides the bomb, fades that sound, shakes the camera, plays an
 * impact sound and the explosion, then destroys itself. Awake and Start only start the loads, so
 * either part may still be missing when StopProjectile runs, which checks for each before using
 * it.
 */
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class MortarProjectile : DefaultProjectile, IProjectile
    {
        private GameObject _bombGameObject;
        private GameObject _explosionGameObject;
        private GameObject _shadow;
        
        private ParticleSystem _fuse;
        private MeshRenderer _mesh;

        /// <summary>
        /// Travel sound handle, kept so the impact can fade it out.
        /// </summary>
        private Sound _fuseSound;

        private IVfxProvider _vfxProvider;
        private BaseViewCamera _baseViewCamera;
        private ISoundService _soundService;
        private ISoundProvider _soundProvider;

        public MortarProjectile() { }
        
        [Inject]        
        public void MortarProjectileInject(
            IVfxProvider vfxProvider, 
            BaseViewCamera baseViewCamera, 
            ISoundService soundService,
            ISoundProvider soundProvider)
        {
            _vfxProvider = vfxProvider;
            _baseViewCamera = baseViewCamera;
            _soundService = soundService;
            _soundProvider = soundProvider;
        }

        public void Start() {
            _vfxProvider.MortarExplosion()
                .Done(explosion =>
                      {
                          _explosionGameObject = Instantiate(explosion, transform);
                          _collisionPS = _explosionGameObject.GetComponentInChildren<ParticleSystem>();
                          // Paused on creation so the explosion only plays from StopProjectile.
                          _collisionPS.Pause();
                      });

            _soundProvider.MortarBuilding
                .Then(soundsBuilding => _soundService.PlayEffect(soundsBuilding.ProjectileTravelSounds[UnityEngine.Random.Range(0, soundsBuilding.ProjectileTravelSounds.Length)], 
                    new Vector3(transform.position.x, 90, transform.position.z), 0f, 0f, 0f, 1f, 5f, 100f, false))
                .Done(fusePromise => _fuseSound = fusePromise);
                
        }

        /// <summary>
        /// Replaces the base Awake but resets the same flight fields itself.
        /// </summary>
        public override void Awake()
        {
            AssetBundleProvider.Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>("MortarBomb"))
                .Done(bombPrefab =>
                      {
                          _bombGameObject = Instantiate(bombPrefab, transform);
                          _bombGameObject.transform.localPosition = Vector3.zero;

                          _mesh = _bombGameObject.GetComponentInChildren<MeshRenderer>();
                          _fuse = _bombGameObject.GetComponentInChildren<ParticleSystem>();

                          // The shadow is the first SpriteRenderer found under this projectile,
                          // searched once the bomb model has been added.
                          SpriteRenderer containerDestroyedSprite = gameObject.GetComponentInChildren<SpriteRenderer>();
                          _shadow = containerDestroyedSprite.gameObject;
                      });

            _isTraveling = false;
            _curTime = 0;
        }

        protected override void StopProjectile()
        {
            // _mesh, _fuse and _shadow are set together when the bomb loads, so this one check
            // covers all three.
            if (_mesh != null)
            {
                _mesh.enabled = false;
                _shadow.SetActive(false);

                _fuse.Stop();
                _fuse.Clear();
            }

            _soundService.FadeOut(_fuseSound);
            _baseViewCamera.ShakeCamera();
            _isTraveling = false;

            // Attached to the target so the explosion stays with it.
            gameObject.transform.SetParent(_end);

            _soundProvider.MortarBuilding.Done(soundsBuilding
                         => _soundService.PlayEffect(soundsBuilding.ProjectileDamageSounds[UnityEngine.Random.Range(0, soundsBuilding.ProjectileDamageSounds.Length)], 
                            new Vector3(transform.position.x, 90, transform.position.z), 0.05f, 0f, 0f, 1f, 5f, 100f, false));

            // Without a loaded explosion the projectile is removed at once; otherwise it is
            // removed after one effect duration.
            if (_collisionPS != null)
            {
                _collisionPS.Play();
                var timer = new PromiseTimer().Run();

                timer
               .WaitFor(_collisionPS.main.duration)
               .Then(() => timer.Stop())
               .Done(() => DisposeOfProjectile());
            }
            else
            {
                DisposeOfProjectile();
            }

        }
    }
}
