// Stand-in for Zenject 5 (Zenject.DiContainer, GameObject half): components added to GameObjects,
// prefabs instantiated and every MonoBehaviour of the new hierarchy injected before Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public partial class DiContainer
    {
        // Where new GameObjects go (a GameObjectContext's transform; the scene root when null).
        public Transform DefaultParent { get; set; }

        public T InstantiateComponent<T>(GameObject gameObject, IEnumerable<object> extraArgs) where T : Component
        {
            return (T)InstantiateComponentInternal(typeof(T), gameObject, UntypedArgs(extraArgs), null);
        }

        public Component InstantiateComponent(Type componentType, GameObject gameObject)
        {
            return InstantiateComponentInternal(componentType, gameObject, new List<TypeValuePair>(), null);
        }

        public T InstantiateComponentOnNewGameObject<T>(IEnumerable<object> extraArgs) where T : Component
        {
            return InstantiateComponentOnNewGameObject<T>(typeof(T).Name, extraArgs);
        }

        public T InstantiateComponentOnNewGameObject<T>(string gameObjectName, IEnumerable<object> extraArgs) where T : Component
        {
            return (T)NewGameObjectComponent(typeof(T), gameObjectName, UntypedArgs(extraArgs), null);
        }

        // T is looked up in the whole new hierarchy and gets the extra arguments.
        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, IEnumerable<object> extraArgs)
        {
            return (T)InstantiatePrefabForComponentInternal(typeof(T), prefab, UntypedArgs(extraArgs));
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in InjectableBehaviours(gameObject, gameObject.transform))
            {
                Inject(behaviour);
            }
        }

        public Component InjectGameObjectForComponent(GameObject gameObject, Type componentType)
        {
            InjectGameObject(gameObject);
            return gameObject.GetComponentsInChildren<Component>(true).FirstOrDefault(componentType.IsInstanceOfType);
        }

        internal Component InstantiateComponentInternal(Type componentType, GameObject gameObject, List<TypeValuePair> args, Action<object> onCreated)
        {
            if (gameObject == null)
            {
                throw new ZenjectException($"No GameObject to add {Name(componentType)} to ({BuildPath(null)})");
            }
            var component = gameObject.AddComponent(componentType);
            onCreated?.Invoke(component);
            InjectInternal(component, args);
            return component;
        }

        // The GameObject stays inactive while the component is added and injected, so Awake comes after.
        internal Component NewGameObjectComponent(Type componentType, string name, List<TypeValuePair> args, Action<object> onCreated)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            if (DefaultParent != null)
            {
                gameObject.transform.SetParent(DefaultParent, false);
            }
            var component = InstantiateComponentInternal(componentType, gameObject, args, onCreated);
            gameObject.SetActive(true);
            return component;
        }

        internal object InstantiatePrefabForComponentInternal(Type componentType, UnityEngine.Object prefab, List<TypeValuePair> args)
        {
            var source = prefab as GameObject;
            if (source == null && prefab is Component prefabComponent && prefabComponent != null)
            {
                source = prefabComponent.gameObject;
            }
            if (source == null)
            {
                throw new ZenjectException($"No prefab given for {Name(componentType)} ({BuildPath(null)})");
            }
            // The prefab is deactivated for the copy, so the clone is born inactive and is
            // activated (Awake) only after injection; the prefab gets its state back.
            var wasActive = source.activeSelf;
            source.SetActive(false);
            GameObject clone;
            try
            {
                clone = DefaultParent != null ? UnityEngine.Object.Instantiate(source, DefaultParent) : UnityEngine.Object.Instantiate(source);
            }
            finally
            {
                source.SetActive(wasActive);
            }
            var target = clone.GetComponentsInChildren<Component>(true).FirstOrDefault(componentType.IsInstanceOfType);
            if (target == null)
            {
                throw new ZenjectException($"Prefab '{source.name}' has no component {Name(componentType)} ({BuildPath(null)})");
            }
            foreach (var behaviour in InjectableBehaviours(clone, clone.transform))
            {
                InjectInternal(behaviour, ReferenceEquals(behaviour, target) ? args : null);
            }
            clone.SetActive(wasActive);
            return target;
        }

        // The MonoBehaviours of a hierarchy (inactive ones too) that no GameObjectContext below stop
        // owns, children before their parents (a scene object's [Inject] may resolve a parent's
        // dependency that needs the child injected); contexts and installers are not injected.
        internal static List<MonoBehaviour> InjectableBehaviours(GameObject root, Transform stop)
        {
            return BottomUp(root)
                .Where(b => b != null && !(b is GameObjectContext) && !(b is SceneContext) && !(b is MonoInstallerBase)
                    && !InsideContext(b.transform, stop))
                .ToList();
        }

        static IEnumerable<MonoBehaviour> BottomUp(GameObject go)
        {
            return go.transform.Cast<Transform>().SelectMany(child => BottomUp(child.gameObject)).Concat(go.GetComponents<MonoBehaviour>());
        }

        // Is there a GameObjectContext between t and stop (stop excluded; up to the top when null)?
        internal static bool InsideContext(Transform t, Transform stop)
        {
            return ContextAbove(t, stop) != null;
        }

        internal static GameObjectContext ContextAbove(Transform t, Transform stop)
        {
            for (; t != null && t != stop; t = t.parent)
            {
                var context = t.GetComponent<GameObjectContext>();
                if (context != null)
                {
                    return context;
                }
            }
            return null;
        }
    }
}
