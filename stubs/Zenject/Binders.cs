// Stand-in for Zenject 5 (Zenject binders): the fluent chains the installers use after Bind<T>(),
// BindFactory<...>() and DeclareSignal<T>(). Each stage edits one binding record.
using System;

namespace Zenject
{
    public class ConcreteBinder<TContract>
    {
        readonly Binding _binding;

        internal ConcreteBinder(Binding binding)
        {
            _binding = binding;
        }

        public ConcreteBinder<TContract> WithId(object id)
        {
            _binding.Id = id;
            return this;
        }

        public ConcreteBinder<TContract> To<TConcrete>() where TConcrete : TContract
        {
            _binding.Concrete = typeof(TConcrete);
            return this;
        }

        // The instance is handed out as it is (not injected).
        public ConcreteBinder<TContract> FromInstance(TContract instance)
        {
            _binding.Kind = BindKind.Instance;
            _binding.Instance = instance;
            return this;
        }

        // Called on every resolve; the callbacks cache their result themselves.
        public ConcreteBinder<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            _binding.Kind = BindKind.Method;
            _binding.Method = context => method(context);
            return this;
        }

        public ConcreteBinder<TContract> FromNewComponentOn(UnityEngine.GameObject gameObject)
        {
            _binding.Kind = BindKind.ComponentOn;
            _binding.Instance = gameObject;
            return this;
        }

        public ConcreteBinder<TContract> FromNewComponentOnNewGameObject()
        {
            _binding.Kind = BindKind.ComponentOnNewGameObject;
            return this;
        }

        public ConcreteBinder<TContract> AsSingle()
        {
            _binding.Scope = BindScope.Single;
            return this;
        }

        public ConcreteBinder<TContract> AsTransient()
        {
            _binding.Scope = BindScope.Transient;
            return this;
        }

        public ConcreteBinder<TContract> WithArguments(params object[] args)
        {
            _binding.Args = args;
            return this;
        }

        public ConcreteBinder<TContract> WhenInjectedInto<T>()
        {
            _binding.WhenInjectedInto = typeof(T);
            return this;
        }

        public ConcreteBinder<TContract> NonLazy()
        {
            _binding.NonLazy = true;
            return this;
        }

        public ConcreteBinder<TContract> CopyIntoAllSubContainers()
        {
            _binding.CopyIntoSubContainers = true;
            return this;
        }
    }

    // BindFactory<..., TValue, TFactory>(): Create builds TValue with the runtime arguments matched by
    // type, unless To/FromFactory/FromComponentInNewPrefab says otherwise.
    public class FactoryBinder<TValue>
    {
        readonly Binding _binding;

        internal FactoryBinder(Binding binding)
        {
            _binding = binding;
        }

        public FactoryBinder<TValue> To<TConcrete>() where TConcrete : TValue
        {
            var container = _binding.Owner;
            _binding.FactoryCreate = args => container.InstantiateAny(typeof(TConcrete), args);
            return this;
        }

        // A container-built IFactory<..., TValue> whose Create gets the calls.
        public FactoryBinder<TValue> FromFactory<TFactory>()
        {
            var container = _binding.Owner;
            object factory = null;
            _binding.FactoryCreate = args =>
            {
                factory ??= container.Instantiate(typeof(TFactory));
                return FactoryInvoker.Create(factory, typeof(TValue), args);
            };
            return this;
        }

        public FactoryBinder<TValue> FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            var container = _binding.Owner;
            _binding.FactoryCreate = args => container.InstantiatePrefabForComponentInternal(typeof(TValue), prefab, args);
            return this;
        }
    }

    public class SignalBinder
    {
        readonly Binding _binding;

        internal SignalBinder(Binding binding)
        {
            _binding = binding;
        }

        // A signal declared with an id is a separate instance from the one without.
        public SignalBinder WithId(object id)
        {
            _binding.Id = id;
            return this;
        }
    }
}
