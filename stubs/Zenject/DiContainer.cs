// Stand-in for Zenject 5 (Zenject.DiContainer): a small working container written from the game's
// call sites: bindings with ids and WhenInjectedInto conditions, AsSingle shared per concrete type,
// constructor/field/method injection with extra arguments matched by type, Lazy<T>, NonLazy roots,
// sub-containers. The GameObject half is in DiContainer.Unity.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zenject
{
    internal enum BindKind
    {
        New,
        Instance,
        Method,
        ComponentOn,
        ComponentOnNewGameObject,
        Factory,
        Signal
    }

    internal enum BindScope
    {
        Transient,
        Single,
        Cached
    }

    internal sealed class Binding
    {
        public Binding(DiContainer owner, Type contract)
        {
            Owner = owner;
            Contract = contract;
            Concrete = contract;
        }

        public DiContainer Owner;
        public Type Contract;
        public Type Concrete;
        public object Id;
        public BindKind Kind = BindKind.New;
        public BindScope Scope = BindScope.Transient;
        public object Instance;                               // FromInstance value or FromNewComponentOn target
        public Func<InjectContext, object> Method;
        public Func<List<TypeValuePair>, object> FactoryCreate; // what a bound Factory's Create does
        public object[] Args;
        public Type WhenInjectedInto;
        public bool NonLazy;
        public bool CopyIntoSubContainers;
        public bool HasCached;
        public object Cached;
    }

    public partial class DiContainer
    {
        // Host hook: raised once for every object the container constructs or injects.
        public static event Action<object> ObjectInjected;

        static readonly ConditionalWeakTable<object, object> _announced = new ConditionalWeakTable<object, object>();
        static readonly List<object> _pendingOrder = new List<object>();
        static readonly Dictionary<object, DiContainer> _pending = new Dictionary<object, DiContainer>(ReferenceEqualityComparer.Instance);
        static readonly List<Type> _buildPath = new List<Type>();

        readonly List<Binding> _bindings = new List<Binding>();
        readonly Dictionary<(Type, BindKind, object), object> _singletons = new Dictionary<(Type, BindKind, object), object>();
        readonly HashSet<(Type, BindKind, object)> _singletonsBuilding = new HashSet<(Type, BindKind, object)>();

        public DiContainer() : this(null)
        {
        }

        DiContainer(DiContainer parent)
        {
            ParentContainer = parent;
            _bindings.Add(new Binding(this, typeof(DiContainer)) { Kind = BindKind.Instance, Instance = this });
            if (parent != null)
            {
                // The very binding is shared, so its AsSingle instance stays the parent's one.
                _bindings.AddRange(parent._bindings.Where(b => b.CopyIntoSubContainers));
            }
        }

        public DiContainer ParentContainer { get; }

        public DiContainer CreateSubContainer()
        {
            return new DiContainer(this);
        }

        // ---- Binding ----

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            return new ConcreteBinder<TContract>(AddBinding(typeof(TContract)));
        }

        public ConcreteBinder<TContract> BindInstance<TContract>(TContract instance)
        {
            return Bind<TContract>().FromInstance(instance);
        }

        public SignalBinder DeclareSignal<TSignal>() where TSignal : SignalBase
        {
            var binding = AddBinding(typeof(TSignal));
            binding.Kind = BindKind.Signal;
            binding.Scope = BindScope.Cached;
            return new SignalBinder(binding);
        }

        public FactoryBinder<TValue> BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            return BindFactoryOf<TValue>(typeof(TFactory));
        }

        public FactoryBinder<TValue> BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue>
        {
            return BindFactoryOf<TValue>(typeof(TFactory));
        }

        public FactoryBinder<TValue> BindFactory<TParam1, TParam2, TValue, TFactory>() where TFactory : Factory<TParam1, TParam2, TValue>
        {
            return BindFactoryOf<TValue>(typeof(TFactory));
        }

        public FactoryBinder<TValue> BindFactory<TParam1, TParam2, TParam3, TValue, TFactory>() where TFactory : Factory<TParam1, TParam2, TParam3, TValue>
        {
            return BindFactoryOf<TValue>(typeof(TFactory));
        }

        public FactoryBinder<TValue> BindFactory<TParam1, TParam2, TParam3, TParam4, TValue, TFactory>() where TFactory : Factory<TParam1, TParam2, TParam3, TParam4, TValue>
        {
            return BindFactoryOf<TValue>(typeof(TFactory));
        }

        FactoryBinder<TValue> BindFactoryOf<TValue>(Type factoryType)
        {
            var binding = AddBinding(factoryType);
            binding.Kind = BindKind.Factory;
            binding.Scope = BindScope.Cached;
            var binder = new FactoryBinder<TValue>(binding);
            binder.To<TValue>();
            return binder;
        }

        Binding AddBinding(Type contract)
        {
            var binding = new Binding(this, contract);
            _bindings.Add(binding);
            return binding;
        }

        // ---- Resolving ----

        public T Resolve<T>()
        {
            return (T)Resolve(new InjectContext(this, typeof(T), null, null));
        }

        public T ResolveId<T>(object id)
        {
            return (T)Resolve(new InjectContext(this, typeof(T), id, null));
        }

        // The concrete type a resolve of this contract would build.
        public Type ResolveType(Type type)
        {
            var context = new InjectContext(this, type, null, null);
            var binding = FindBinding(context);
            if (binding == null)
            {
                throw MissingBinding(context, null);
            }
            return binding.Kind == BindKind.Instance && binding.Instance != null ? binding.Instance.GetType() : binding.Concrete;
        }

        internal object Resolve(InjectContext context)
        {
            if (!TryResolve(context, out var value))
            {
                throw MissingBinding(context, null);
            }
            return value;
        }

        internal bool TryResolve(InjectContext context, out object value)
        {
            var binding = FindBinding(context);
            if (binding != null)
            {
                value = binding.Owner.Provide(binding, context);
                return true;
            }
            var type = context.MemberType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>))
            {
                var inner = new InjectContext(this, type.GetGenericArguments()[0], context.Id, context.ObjectType);
                value = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { inner }, null);
                return true;
            }
            value = null;
            return false;
        }

        // Nearest container that has a match wins; several matches there are an error unless
        // exactly one of them is conditional (WhenInjectedInto).
        Binding FindBinding(InjectContext context)
        {
            for (var container = this; container != null; container = container.ParentContainer)
            {
                var matches = container._bindings.Where(b => Matches(b, context)).ToList();
                if (matches.Count == 1)
                {
                    return matches[0];
                }
                if (matches.Count > 1)
                {
                    var conditional = matches.Where(b => b.WhenInjectedInto != null).ToList();
                    if (conditional.Count == 1)
                    {
                        return conditional[0];
                    }
                    throw new ZenjectException($"Found {matches.Count} bindings for {Describe(context)} while building {BuildPath(context.ObjectType)}; "
                        + "a single one was expected");
                }
            }
            return null;
        }

        static bool Matches(Binding binding, InjectContext context)
        {
            return binding.Contract == context.MemberType
                && Equals(binding.Id, context.Id)
                && (binding.WhenInjectedInto == null
                    || (context.ObjectType != null && binding.WhenInjectedInto.IsAssignableFrom(context.ObjectType)));
        }

        object Provide(Binding binding, InjectContext context)
        {
            switch (binding.Kind)
            {
                case BindKind.Instance:
                    return InjectIfPending(binding.Instance);
                case BindKind.Method:
                    return InjectIfPending(binding.Method(new InjectContext(this, context.MemberType, context.Id, context.ObjectType)));
            }
            if (binding.Scope == BindScope.Transient)
            {
                return Create(binding, null);
            }
            if (binding.Scope == BindScope.Cached)
            {
                if (!binding.HasCached)
                {
                    Create(binding, o =>
                    {
                        binding.Cached = o;
                        binding.HasCached = true;
                    });
                }
                return binding.Cached;
            }
            // AsSingle: one instance per concrete type (and creation method) in this container,
            // whichever contract asks. It is registered before its members are injected, so a
            // class may receive itself through its inject method.
            var key = (binding.Concrete, binding.Kind, binding.Kind == BindKind.ComponentOn ? binding.Instance : null);
            if (_singletons.TryGetValue(key, out var existing))
            {
                return existing;
            }
            if (!_singletonsBuilding.Add(key))
            {
                throw new ZenjectException($"Circular dependency: {Name(binding.Concrete)} is needed while it is being built ({BuildPath(null)})");
            }
            try
            {
                return Create(binding, o => _singletons[key] = o);
            }
            catch
            {
                _singletons.Remove(key);
                throw;
            }
            finally
            {
                _singletonsBuilding.Remove(key);
            }
        }

        object Create(Binding binding, Action<object> onCreated)
        {
            var args = TypedArgs(binding.Args);
            switch (binding.Kind)
            {
                case BindKind.ComponentOn:
                    return InstantiateComponentInternal(binding.Concrete, (UnityEngine.GameObject)binding.Instance, args, onCreated);
                case BindKind.ComponentOnNewGameObject:
                    return NewGameObjectComponent(binding.Concrete, binding.Concrete.Name, args, onCreated);
                case BindKind.Signal:
                    var signal = Activator.CreateInstance(binding.Concrete);
                    onCreated?.Invoke(signal);
                    Announce(signal);
                    return signal;
                case BindKind.Factory:
                    return InstantiateInternal(binding.Concrete, args, o =>
                    {
                        ((IFactorySlot)o).Setup(binding.FactoryCreate);
                        onCreated?.Invoke(o);
                    });
                default:
                    return InstantiateInternal(binding.Concrete, args, onCreated);
            }
        }

        // Resolves the NonLazy bindings of this container, in binding order.
        internal void ResolveRoots()
        {
            foreach (var binding in _bindings.Where(b => b.NonLazy && b.Owner == this).ToList())
            {
                Provide(binding, new InjectContext(this, binding.Contract, binding.Id, null));
            }
        }

        // Every binding of T made in this container (ITickable, IInitializable, IDisposable lists).
        internal List<T> ResolveAllLocal<T>()
        {
            var list = new List<T>();
            foreach (var binding in _bindings.Where(b => b.Contract == typeof(T) && b.Owner == this).ToList())
            {
                var value = (T)Provide(binding, new InjectContext(this, typeof(T), binding.Id, null));
                if (value != null && !list.Any(v => ReferenceEquals(v, value)))
                {
                    list.Add(value);
                }
            }
            return list;
        }

        // ---- Instantiating and injecting plain objects ----

        public T Instantiate<T>()
        {
            return (T)InstantiateInternal(typeof(T), new List<TypeValuePair>(), null);
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T)InstantiateInternal(typeof(T), UntypedArgs(extraArgs), null);
        }

        public object Instantiate(Type concreteType)
        {
            return InstantiateInternal(concreteType, new List<TypeValuePair>(), null);
        }

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            RemovePending(injectable);
            InjectInternal(injectable, UntypedArgs(extraArgs));
        }

        // Builds a plain object, or a component on a new GameObject (factories of components).
        internal object InstantiateAny(Type type, List<TypeValuePair> args)
        {
            return typeof(UnityEngine.Component).IsAssignableFrom(type)
                ? NewGameObjectComponent(type, type.Name, args, null)
                : InstantiateInternal(type, args, null);
        }

        internal object InstantiateInternal(Type type, List<TypeValuePair> args, Action<object> onCreated)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException($"Cannot instantiate the abstract type {Name(type)} ({BuildPath(null)})");
            }
            if (typeof(UnityEngine.Component).IsAssignableFrom(type))
            {
                throw new ZenjectException($"{Name(type)} is a component and cannot be built with new; bind it with a FromNewComponent/FromComponentInNewPrefab method ({BuildPath(null)})");
            }
            var info = InjectInfo.Get(type);
            PushBuild(type);
            try
            {
                object instance;
                if (info.Constructor == null)
                {
                    if (!type.IsValueType)
                    {
                        throw new ZenjectException($"{Name(type)} has no public or [Inject] constructor ({BuildPath(null)})");
                    }
                    instance = Activator.CreateInstance(type);
                }
                else
                {
                    var values = ResolveParameters(info.Constructor.GetParameters(), args, type);
                    instance = info.Constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
                }
                onCreated?.Invoke(instance);
                InjectMembers(instance, info, args);
                return instance;
            }
            finally
            {
                _buildPath.RemoveAt(_buildPath.Count - 1);
            }
        }

        internal void InjectInternal(object injectable, List<TypeValuePair> args)
        {
            if (injectable == null)
            {
                throw new ZenjectException("Cannot inject into null");
            }
            var type = injectable.GetType();
            PushBuild(type);
            try
            {
                InjectMembers(injectable, InjectInfo.Get(type), args ?? new List<TypeValuePair>());
            }
            finally
            {
                _buildPath.RemoveAt(_buildPath.Count - 1);
            }
        }

        // Fields first, then methods, base classes first. Extra arguments are used up as they match.
        void InjectMembers(object instance, InjectInfo info, List<TypeValuePair> args)
        {
            var type = instance.GetType();
            foreach (var field in info.Fields)
            {
                if (!TakeArg(args, field.FieldType, out var value))
                {
                    var context = new InjectContext(this, field.FieldType, field.GetCustomAttribute<InjectAttribute>().Id, type);
                    if (!TryResolve(context, out value))
                    {
                        throw MissingBinding(context, field.Name);
                    }
                }
                field.SetValue(instance, value);
            }
            foreach (var method in info.Methods)
            {
                var values = ResolveParameters(method.GetParameters(), args, type);
                method.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, values, null);
            }
            Announce(instance);
        }

        object[] ResolveParameters(ParameterInfo[] parameters, List<TypeValuePair> args, Type objectType)
        {
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                if (TakeArg(args, parameter.ParameterType, out values[i]))
                {
                    continue;
                }
                var context = new InjectContext(this, parameter.ParameterType, parameter.GetCustomAttribute<InjectAttribute>()?.Id, objectType);
                if (TryResolve(context, out values[i]))
                {
                    continue;
                }
                if (!parameter.HasDefaultValue)
                {
                    throw MissingBinding(context, parameter.Name);
                }
                values[i] = parameter.DefaultValue;
            }
            return values;
        }

        static bool TakeArg(List<TypeValuePair> args, Type type, out object value)
        {
            for (var i = 0; i < args.Count; i++)
            {
                if (type.IsAssignableFrom(args[i].Type))
                {
                    value = args[i].Value;
                    args.RemoveAt(i);
                    return true;
                }
            }
            value = null;
            return false;
        }

        internal static List<TypeValuePair> UntypedArgs(IEnumerable<object> extraArgs)
        {
            return TypedArgs(extraArgs?.ToArray());
        }

        static List<TypeValuePair> TypedArgs(object[] values)
        {
            var list = new List<TypeValuePair>();
            foreach (var value in values ?? Array.Empty<object>())
            {
                if (value == null)
                {
                    throw new ZenjectException($"A null extra argument has no type to match by ({BuildPath(null)})");
                }
                list.Add(new TypeValuePair(value.GetType(), value));
            }
            return list;
        }

        static void Announce(object instance)
        {
            if (instance.GetType().IsValueType || _announced.TryGetValue(instance, out _))
            {
                return;
            }
            _announced.Add(instance, null);
            ObjectInjected?.Invoke(instance);
        }

        // ---- Objects injected on first use or when the context flushes (scene MonoBehaviours) ----

        internal void QueueForInject(object instance)
        {
            if (!_pending.ContainsKey(instance))
            {
                _pendingOrder.Add(instance);
            }
            _pending[instance] = this;
        }

        // Left over only when a previous run failed half-way.
        internal static void ForgetPendingInjects()
        {
            _pendingOrder.Clear();
            _pending.Clear();
        }

        internal static void FlushPendingInjects()
        {
            while (_pendingOrder.Count > 0)
            {
                var instance = _pendingOrder[0];
                _pendingOrder.RemoveAt(0);
                InjectIfPending(instance);
            }
        }

        static object InjectIfPending(object instance)
        {
            if (instance != null && _pending.Remove(instance, out var container))
            {
                container.InjectInternal(instance, null);
            }
            return instance;
        }

        static void RemovePending(object instance)
        {
            if (instance != null)
            {
                _pending.Remove(instance);
            }
        }

        // ---- Errors ----

        static void PushBuild(Type type)
        {
            if (_buildPath.Count > 64)
            {
                throw new ZenjectException($"Object graph too deep, probably a circular dependency: {BuildPath(null)}");
            }
            _buildPath.Add(type);
        }

        Exception MissingBinding(InjectContext context, string member)
        {
            var into = context.ObjectType == null ? "" : $" into {Name(context.ObjectType)}{(member == null ? "" : "." + member)}";
            return new ZenjectException($"Unable to resolve {Describe(context)}{into}: no binding found ({BuildPath(context.ObjectType)})");
        }

        static string Describe(InjectContext context)
        {
            return $"'{Name(context.MemberType)}'" + (context.Id == null ? "" : $" with id '{context.Id}'");
        }

        static string BuildPath(Type objectType)
        {
            var path = _buildPath.Select(Name).ToList();
            if (objectType != null && (path.Count == 0 || path[path.Count - 1] != Name(objectType)))
            {
                path.Add(Name(objectType));
            }
            return path.Count == 0 ? "direct resolve" : "object graph: " + string.Join(" -> ", path);
        }

        static string Name(Type type)
        {
            if (type == null)
            {
                return "?";
            }
            if (!type.IsGenericType)
            {
                return type.FullName ?? type.Name;
            }
            var name = type.GetGenericTypeDefinition().FullName ?? type.Name;
            return name.Substring(0, name.IndexOf('`')) + "<" + string.Join(", ", type.GetGenericArguments().Select(Name)) + ">";
        }
    }

    // The constructor and [Inject] members of a type, read once.
    internal sealed class InjectInfo
    {
        static readonly Dictionary<Type, InjectInfo> _cache = new Dictionary<Type, InjectInfo>();

        public ConstructorInfo Constructor;
        public readonly List<FieldInfo> Fields = new List<FieldInfo>();
        public readonly List<MethodInfo> Methods = new List<MethodInfo>();

        public static InjectInfo Get(Type type)
        {
            if (!_cache.TryGetValue(type, out var info))
            {
                info = new InjectInfo(type);
                _cache[type] = info;
            }
            return info;
        }

        InjectInfo(Type type)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            if (!type.IsAbstract)
            {
                var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var marked = constructors.Where(c => c.IsDefined(typeof(InjectAttribute), false)).ToList();
                if (marked.Count > 1)
                {
                    throw new ZenjectException($"{type.FullName} has more than one [Inject] constructor");
                }
                Constructor = marked.Count == 1
                    ? marked[0]
                    : constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            }
            var hierarchy = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                hierarchy.Insert(0, t);
            }
            var seen = new HashSet<MethodInfo>();
            foreach (var t in hierarchy)
            {
                Fields.AddRange(t.GetFields(all).Where(f => f.IsDefined(typeof(InjectAttribute), false)));
                foreach (var method in t.GetMethods(all).Where(m => m.IsDefined(typeof(InjectAttribute), true)))
                {
                    // An override of an [Inject] method is called once, where the base declared it.
                    if (seen.Add(method.GetBaseDefinition()))
                    {
                        Methods.Add(method);
                    }
                }
            }
        }
    }
}
