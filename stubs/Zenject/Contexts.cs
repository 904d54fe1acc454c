// Stand-in for Zenject 5 (Zenject contexts): MonoInstaller, SceneContext, GameObjectContext and
// ZenjectSceneLoader. No scene file exists: the start builds the scene in code, fills the contexts'
// Installers lists and runs the SceneContext; ZenjectSceneLoader hands reloads to the engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public abstract class MonoInstallerBase : MonoBehaviour
    {
        protected internal DiContainer Container { get; internal set; }

        public virtual void InstallBindings()
        {
        }

        internal static void InstallAll(DiContainer container, IEnumerable<MonoInstaller> installers)
        {
            foreach (var installer in installers.Where(i => i != null))
            {
                installer.Container = container;
                installer.InstallBindings();
            }
        }
    }

    public class MonoInstaller : MonoInstallerBase
    {
    }

    // The scene's container. Run() (or Awake, whichever comes first): binds the context's own
    // services, runs Installers, then every GameObjectContext of the scene (a sub-container each),
    // injects the scene's MonoBehaviours, resolves NonLazy bindings and runs the initializables.
    // Ticks from Update, disposes in OnDestroy.
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        ContextKernel _kernel;
        List<GameObjectContext> _subContexts = new List<GameObjectContext>();

        public DiContainer Container { get; private set; }

        public bool HasRun { get; private set; }

        public void Run()
        {
            if (HasRun)
            {
                return;
            }
            HasRun = true;
            DiContainer.ForgetPendingInjects();
            Container = new DiContainer();
            _kernel = new ContextKernel(Container);
            Container.Bind<SceneContext>().FromInstance(this);
            Container.Bind<ZenjectSceneLoader>().FromInstance(new ZenjectSceneLoader());
            MonoInstallerBase.InstallAll(Container, Installers);

            var roots = SceneRootObjects();
            // Parents before children, so a nested context finds its parent's container.
            _subContexts = roots.SelectMany(r => r.GetComponentsInChildren<GameObjectContext>(true)).Distinct().ToList();
            foreach (var context in _subContexts)
            {
                var parent = DiContainer.ContextAbove(context.transform.parent, null);
                context.Install(parent != null ? parent.Container : Container);
            }

            foreach (var root in roots)
            {
                foreach (var behaviour in DiContainer.InjectableBehaviours(root, null))
                {
                    Container.QueueForInject(behaviour);
                }
            }
            foreach (var context in _subContexts)
            {
                context.QueueHierarchy();
            }
            DiContainer.FlushPendingInjects();

            Container.ResolveRoots();
            foreach (var context in _subContexts)
            {
                context.Container.ResolveRoots();
            }
            _kernel.Initialize();
            foreach (var context in _subContexts)
            {
                context.Kernel.Initialize();
            }
        }

        // The live root GameObjects of the scene, inactive ones too (prefab assets are not live).
        static List<GameObject> SceneRootObjects()
        {
            return Resources.FindObjectsOfTypeAll(typeof(GameObject)).OfType<GameObject>()
                .Where(g => g != null && g.transform.parent == null)
                .ToList();
        }

        void Awake()
        {
            Run();
        }

        void Update()
        {
            _kernel?.Tick();
        }

        // The sub-contexts too (also those never activated, which get no OnDestroy of their own).
        void OnDestroy()
        {
            foreach (var context in Enumerable.Reverse(_subContexts))
            {
                context.Kernel?.Dispose();
            }
            _kernel?.Dispose();
        }
    }

    // A sub-container for one GameObject hierarchy (the game's modules): resolves fall back to the
    // parent, CopyIntoAllSubContainers bindings are shared, and new GameObjects go under it. Its
    // tickables tick from its own Update (only while it is active, as in the engine).
    public class GameObjectContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        internal ContextKernel Kernel { get; private set; }

        public DiContainer Container { get; private set; }

        internal void Install(DiContainer parent)
        {
            Container = parent.CreateSubContainer();
            Container.DefaultParent = transform;
            Kernel = new ContextKernel(Container);
            Container.Bind<GameObjectContext>().FromInstance(this);
            MonoInstallerBase.InstallAll(Container, Installers);
        }

        internal void QueueHierarchy()
        {
            foreach (var behaviour in DiContainer.InjectableBehaviours(gameObject, transform))
            {
                Container.QueueForInject(behaviour);
            }
        }

        void Update()
        {
            Kernel?.Tick();
        }

        void OnDestroy()
        {
            Kernel?.Dispose();
        }
    }

    // The game's reset: the engine clears the scene and the start builds it again.
    public class ZenjectSceneLoader
    {
        public void LoadScene(string sceneName, LoadSceneMode loadMode)
        {
            SceneManager.LoadScene(sceneName, loadMode);
        }
    }
}
