// Stand-in for the Unity engine (UnityEngine): the player loop (EngineHost, ours), Time, the
// lifecycle messages found by name, coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine (not a Unity type; nothing in the game calls it). A start
    /// builds the scene, then calls Step once a frame. One frame: posted actions, pending Start,
    /// Update, coroutines, LateUpdate, then the Destroy calls that are due (OnDisable, OnDestroy)
    /// and a scene load asked for during the frame.
    /// </summary>
    public static class EngineHost
    {
        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static readonly List<(Object obj, float due)> PendingDestroys = new List<(Object, float)>();
        private static (string name, LoadSceneMode mode)? _pendingLoad;
        private static bool _inStep;
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        /// <summary>Builds the scene named (in code) after SceneManager.LoadScene cleared the old one.</summary>
        public static Action<string> SceneLoader { get; set; }

        /// <summary>
        /// Optional: supplies the asset an AssetBundle hands out for (bundle, asset name, type);
        /// returning null gives the blank asset.
        /// </summary>
        public static Func<AssetBundle, string, Type, Object> AssetProvider { get; set; }

        /// <summary>
        /// Optional: supplies the sub-assets (a sprite sheet's sprites) an AssetBundle hands out
        /// with the asset of (bundle, asset name); returning null gives the asset alone.
        /// </summary>
        public static Func<AssetBundle, string, Object[]> SubAssetProvider { get; set; }

        /// <summary>Where Debug output goes; by default the console (errors to stderr).</summary>
        public static Action<LogType, string> LogSink { get; set; } = (type, message) =>
        {
            if (type == LogType.Log)
            {
                Console.WriteLine(message);
            }
            else
            {
                Console.Error.WriteLine($"[{type}] {message}");
            }
        };

        /// <summary>
        /// The main thread's SynchronizationContext, as Unity's: an await in the game's code resumes
        /// on the main loop, at the start of the next frame. Current during Step; a host running the
        /// game's code between frames (a button press) makes it current for that call.
        /// </summary>
        public static SynchronizationContext Context { get; } = new MainLoopContext();

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale for game time).</summary>
        public static void Step(float deltaTime)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                StepFrame(deltaTime);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static void StepFrame(float deltaTime)
        {
            _inStep = true;
            try
            {
                Time.Advance(deltaTime);
                while (Posted.TryDequeue(out Action action))
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                RunStarts();
                CallAll("Update");
                Coroutines.StepAll();
                CallAll("LateUpdate");
                RunDueDestroys();
            }
            finally
            {
                _inStep = false;
            }
            if (_pendingLoad.HasValue)
            {
                (string name, LoadSceneMode mode) = _pendingLoad.Value;
                _pendingLoad = null;
                LoadSceneNow(name, mode);
            }
        }

        /// <summary>Queues an action from any thread; it runs on the main loop at the start of the next Step.</summary>
        public static void Post(Action action) => Posted.Enqueue(action);

        /// <summary>Destroys every root object of the scene now (OnDisable, OnDestroy).</summary>
        public static void ClearScene()
        {
            foreach (GameObject root in Hierarchy.Roots.ToList())
            {
                DestroyNow(root);
            }
            PendingDestroys.Clear();
        }

        public static void BroadcastApplicationFocus(bool hasFocus) => Broadcast("OnApplicationFocus", hasFocus);

        public static void BroadcastApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Raises Application.quitting (and OnApplicationQuit on live behaviours).</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            Application.RaiseQuitting();
        }

        /// <summary>Names a layer (index 0..31) as the project settings would, for LayerMask.NameToLayer.</summary>
        public static void SetLayerName(int layer, string name) => LayerMask.Names[layer] = name;

        /// <summary>
        /// A GameObject that is an asset (a prefab) rather than part of the scene: its behaviours get
        /// no messages, Find and FindObjectsOfTypeAll skip it; Instantiate makes scene copies.
        /// With a parent, the new object goes under that (asset) parent.
        /// </summary>
        public static GameObject NewAsset(string name, Transform parent = null)
        {
            var go = new GameObject(name, false);
            if (parent == null)
            {
                go.isAsset = true;
            }
            else
            {
                go.transform.parentInternal = parent;
                parent.children.Add(go.transform);
            }
            return go;
        }

        /// <summary>Turns an existing root object into an asset (see NewAsset); its behaviours get OnDisable.</summary>
        public static void MakeAsset(GameObject go)
        {
            go.transform.Detach();
            go.isAsset = true;
            Lifecycle.Refresh(go);
        }

        internal static void RequestSceneLoad(string name, LoadSceneMode mode)
        {
            if (_inStep)
            {
                _pendingLoad = (name, mode);
            }
            else
            {
                LoadSceneNow(name, mode);
            }
        }

        private static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                ClearScene();
                SceneManager.ActiveSceneName = name;
                Time.LevelLoaded();
            }
            if (SceneLoader == null)
            {
                Debug.LogWarning($"No EngineHost.SceneLoader set to build scene '{name}'.");
                return;
            }
            SceneLoader(name);
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                List<MonoBehaviour> pending = Behaviours.Where(b => b.onEnableCalled && !b.started).ToList();
                if (pending.Count == 0)
                {
                    return;
                }
                foreach (MonoBehaviour b in pending)
                {
                    if (b.onEnableCalled && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        Lifecycle.Send(b, "Start");
                    }
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (b.started && b.onEnableCalled && !b.destroyed)
                {
                    Lifecycle.Send(b, message);
                }
            }
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (b.onEnableCalled && !b.destroyed)
                {
                    Lifecycle.Send(b, message, args);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is Transform)
            {
                Debug.LogError($"Can't destroy Transform component of '{obj.name}'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            PendingDestroys.Add((obj, Time.time + delay));
        }

        private static void RunDueDestroys()
        {
            List<(Object obj, float due)> due = PendingDestroys.Where(p => p.due <= Time.time).ToList();
            PendingDestroys.RemoveAll(p => p.due <= Time.time);
            foreach ((Object obj, float _) in due)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    List<GameObject> all = go.Descendants(true).ToList();
                    all.ForEach(g => g.dying = true);
                    foreach (GameObject g in all)
                    {
                        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        {
                            Lifecycle.RefreshBehaviour(mb, false);
                        }
                    }
                    foreach (GameObject g in all)
                    {
                        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                        {
                            if (mb.awoken && !mb.destroyed)
                            {
                                Lifecycle.Send(mb, "OnDestroy");
                            }
                        }
                    }
                    go.transform.Detach();
                    foreach (GameObject g in all)
                    {
                        g.destroyed = true;
                        foreach (Component c in g.components)
                        {
                            c.destroyed = true;
                            if (c is MonoBehaviour mb)
                            {
                                Behaviours.Remove(mb);
                            }
                        }
                    }
                    break;
                case MonoBehaviour mb:
                    Lifecycle.RefreshBehaviour(mb, false);
                    if (mb.awoken)
                    {
                        Lifecycle.Send(mb, "OnDestroy");
                    }
                    mb.destroyed = true;
                    mb.gameObject?.components.Remove(mb);
                    Behaviours.Remove(mb);
                    break;
                case Component c:
                    c.destroyed = true;
                    c.gameObject?.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }
    }

    internal sealed class MainLoopContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => EngineHost.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>The root objects of the running scene, in order.</summary>
    internal static class Hierarchy
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();

        internal static IEnumerable<GameObject> AllObjects() => Roots.ToList().SelectMany(r => r.Descendants(true));
    }

    internal static class Lifecycle
    {
        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> Methods = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        internal static bool IsLive(GameObject go) => !ReferenceEquals(go, null) && !go.destroyed && !go.dying && go.activeInHierarchy && go.InScene;

        /// <summary>Brings every behaviour under go in line with its active state (Awake, OnEnable, OnDisable).</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            bool live = IsLive(go);
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                RefreshBehaviour(mb, live);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshBehaviour(MonoBehaviour mb, bool live)
        {
            if (mb.destroyed)
            {
                return;
            }
            if (live && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                live = !mb.destroyed && IsLive(mb.gameObject);
            }
            bool want = live && mb.enabledField && mb.awoken;
            if (want && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!want && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
            if (!live)
            {
                Coroutines.Stop(mb, c => true);
            }
        }

        /// <summary>Calls the named instance method (any access, declared on the class or a base); false if none.</summary>
        internal static bool Send(object target, string name, params object[] args)
        {
            MethodInfo m = Methods.GetOrAdd((target.GetType(), name, args.Length), key => Find(key.Item1, key.Item2, key.Item3));
            if (m == null)
            {
                return false;
            }
            try
            {
                // A message written as IEnumerator (e.g. IEnumerator Start) runs as a coroutine, as in Unity.
                if (m.Invoke(target, args.Length == 0 ? null : args) is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        private static MethodInfo Find(Type type, string name, int argCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(flags).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Returned by StartCoroutine; yield it to wait for that coroutine to finish.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            All.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in All)
            {
                if (ReferenceEquals(c.owner, owner) && !c.done && match(c))
                {
                    c.done = true;
                }
            }
        }

        internal static void StepAll()
        {
            foreach (Coroutine c in All.ToList())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !Lifecycle.IsLive(c.owner.gameObject))
                {
                    c.done = true;
                    continue;
                }
                bool waitOver = c.waitFor is Coroutine co ? co.done : !(c.waitFor is AsyncOperation op) || op.isDone;
                if (Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime && waitOver)
                {
                    Advance(c);
                }
            }
            All.RemoveAll(c => c.done);
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested first.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                c.waitFor = null;
                c.resumeTime = 0f;
                c.resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case IEnumerator inner:
                        c.stack.Push(inner);
                        continue;
                    case WaitForSeconds w:
                        c.resumeTime = Time.time + w.seconds;
                        return;
                    case Coroutine other:
                        c.waitFor = other;
                        c.resumeFrame = 0;
                        return;
                    default:
                        c.waitFor = y as AsyncOperation;
                        return;
                }
            }
        }
    }

    /// <summary>Game time advances by EngineHost.Step; realtimeSinceStartup is the sum of unscaled steps.</summary>
    public static class Time
    {
        private static float _levelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static float fixedUnscaledTime => unscaledTime;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float timeSinceLevelLoad => time - _levelLoadTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void LevelLoaded() => _levelLoadTime = time;
    }
}
