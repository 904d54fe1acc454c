// Stand-in for the Unity engine (UnityEngine): Object with "fake null" after Destroy, GameObject
// with its components and active state, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        /// <summary>A component shares its GameObject's name, as in Unity.</summary>
        public string name
        {
            get => this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : _name ?? "";
            set
            {
                if (this is Component c && !ReferenceEquals(c.gameObject, null))
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Engine holders with mutable state of their own give the clone a fresh copy here.</summary>
        internal virtual void OnCloned()
        {
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, worldPositionStays, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, (position, rotation));

        /// <summary>Takes effect at the end of the frame (or t seconds of game time later).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                EngineHost.QueueDestroy(obj, t);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool dying;
        private bool _activeSelf = true;
        private int _layer;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool sceneRoot, bool rect = false)
        {
            this.name = name;
            _transform = rect ? new RectTransform(this) : new Transform(this);
            components.Add(_transform);
            if (sceneRoot)
            {
                Hierarchy.Roots.Add(this);
            }
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parentInternal)
                {
                    if (!t.gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int layer
        {
            get => _layer;
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                _layer = value;
            }
        }

        /// <summary>True when the hierarchy is part of the running scene (not an asset or prefab).</summary>
        internal bool InScene
        {
            get
            {
                Transform t = _transform;
                while (t.parentInternal != null)
                {
                    t = t.parentInternal;
                }
                return !t.gameObject.isAsset && !t.gameObject.destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Lifecycle.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return ReplaceTransformWithRect();
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = Component.Create(componentType, this);
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.Behaviours.Add(mb);
                Lifecycle.RefreshBehaviour(mb, Lifecycle.IsLive(this));
            }
            return c;
        }

        internal RectTransform ReplaceTransformWithRect()
        {
            if (_transform is RectTransform existing)
            {
                return existing;
            }
            var rt = new RectTransform(this);
            rt.TakeOver(_transform);
            _transform.destroyed = true;
            components[0] = rt;
            _transform = rt;
            return rt;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Live().FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => Live().FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        public T[] GetComponents<T>() => Live().OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.Live().OfType<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.Live().OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t.parentInternal)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    foreach (T c in t.gameObject.Live().OfType<T>())
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        internal IEnumerable<Component> Live() => components.Where(c => !c.destroyed);

        /// <summary>This object and its children, depth first; inactive branches skipped unless asked.</summary>
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            var stack = new Stack<GameObject>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if (g.destroyed || (!includeInactive && !g._activeSelf))
                {
                    continue;
                }
                yield return g;
                for (int i = g._transform.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(g._transform.children[i].gameObject);
                }
            }
        }

        /// <summary>Calls the method of that name (no parameters) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (MonoBehaviour mb in Live().OfType<MonoBehaviour>().ToList())
            {
                found |= Lifecycle.Send(mb, methodName);
            }
            if (!found)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        /// <summary>The first live scene object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Hierarchy.Roots.ToList())
            {
                GameObject hit = root.Descendants(false).FirstOrDefault(g => g.name == name);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        internal void CopyStateFrom(GameObject original)
        {
            _activeSelf = original._activeSelf;
            _layer = original._layer;
            tag = original.tag;
        }
    }

    public class Component : Object
    {
        [ThreadStatic] private static GameObject _constructingFor;
        private GameObject _gameObject;

        protected Component()
        {
            _gameObject = _constructingFor;
            _constructingFor = null;
        }

        internal Component(GameObject owner)
        {
            _gameObject = owner;
        }

        /// <summary>Runs the component's constructor (field initialisers) already attached to its object.</summary>
        internal static Component Create(Type type, GameObject owner)
        {
            _constructingFor = owner;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                _constructingFor = null;
            }
        }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public Component GetComponent(string type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (this is MonoBehaviour mb)
                {
                    Lifecycle.RefreshBehaviour(mb, Lifecycle.IsLive(gameObject));
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObject != null && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Unity's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...) are
    /// found by name on the subclass, whatever their access, and called by the player loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!Lifecycle.IsLive(gameObject))
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.Root == routine);
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Lifecycle.Send(so, "Awake");
            Lifecycle.Send(so, "OnEnable");
            return so;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
    }
}
