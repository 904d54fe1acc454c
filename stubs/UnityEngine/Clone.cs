// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, a clone of a whole GameObject
// hierarchy whose references inside the hierarchy point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// As Unity's serialisation does: each cloned component is constructed (field initialisers run),
    /// then gets the fields Unity would serialise (public or [SerializeField], not readonly or
    /// [NonSerialized], of a serialisable type) copied from the original; arrays, List&lt;T&gt; and
    /// [Serializable] classes are copied, not shared; an Object reference into the cloned hierarchy
    /// is remapped to its clone, one outside stays. Fields of the engine's own components are all
    /// copied. Private non-serialised state starts fresh, as in Unity.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? placement)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneHierarchy(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component src)
                {
                    CopyFields(src, pair.Value, map);
                    pair.Value.OnCloned();
                }
            }
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentInternal = parent;
                parent.children.Add(t);
            }
            else
            {
                Hierarchy.Roots.Add(root);
            }
            if (placement.HasValue)
            {
                t.position = placement.Value.position;
                t.rotation = placement.Value.rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Lifecycle.Refresh(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform);
            go.CopyStateFrom(src);
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component comp in src.components.Skip(1).Where(c => !c.destroyed))
            {
                Component c = Component.Create(comp.GetType(), go);
                go.components.Add(c);
                map[comp] = c;
                if (c is Behaviour b)
                {
                    b.enabledField = ((Behaviour)comp).enabledField;
                }
                if (c is MonoBehaviour mb)
                {
                    EngineHost.Behaviours.Add(mb);
                }
            }
            foreach (Transform child in src.transform.children.Where(c => !c.destroyed))
            {
                GameObject cg = CloneHierarchy(child.gameObject, map);
                cg.transform.parentInternal = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            copy.OnCloned();
            return copy;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform))
                {
                    continue;
                }
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || (!engine && !IsSerialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map, depth));
                }
            }
        }

        private static object CopyValue(object value, object existing, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case UnityEventBase _:
                    return existing ?? Activator.CreateInstance(value.GetType(), true);
                case string _:
                    return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), null, map, depth), i);
                    }
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is AnimationCurve)
            {
                return value;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, null, map, depth));
                }
                return list;
            }
            if (IsSerializableClass(type) && !type.IsGenericType && !IsSystemType(type) && !typeof(Delegate).IsAssignableFrom(type))
            {
                if (depth >= 7)
                {
                    return null;
                }
                object inner = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, inner, map, depth + 1);
                return inner;
            }
            return value;
        }

        private static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));

        private static bool IsSystemType(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal));

        private static bool IsSerializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

        private static bool IsSerialized(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && IsSerializableType(f.FieldType, true);

        private static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            }
            if (t.IsGenericType)
            {
                return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], false);
            }
            if (t.IsValueType)
            {
                return IsEngineType(t) || IsSerializableClass(t);
            }
            return IsSerializableClass(t) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !IsSystemType(t);
        }
    }
}
