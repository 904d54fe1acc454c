// Stand-in for Zenject 5 (Zenject factories): Factory<..., TValue> classes bound with BindFactory, whose
// Create hands its arguments to the container, and the IFactory<..., TValue> interfaces that custom
// factories (FromFactory) implement.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TParam4, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4);
    }

    internal interface IFactorySlot
    {
        void Setup(Func<List<TypeValuePair>, object> create);
    }

    public abstract class FactoryBase<TValue> : IFactorySlot
    {
        Func<List<TypeValuePair>, object> _create;

        void IFactorySlot.Setup(Func<List<TypeValuePair>, object> create)
        {
            _create = create;
        }

        internal TValue CreateWith(params TypeValuePair[] args)
        {
            if (_create == null)
            {
                throw new ZenjectException($"{GetType().FullName} was not built by a container through BindFactory");
            }
            return (TValue)_create(args.ToList());
        }
    }

    public class Factory<TValue> : FactoryBase<TValue>, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return CreateWith();
        }
    }

    public class Factory<TParam1, TValue> : FactoryBase<TValue>, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param)
        {
            return CreateWith(new TypeValuePair(typeof(TParam1), param));
        }
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return CreateWith(new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2));
        }
    }

    public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return CreateWith(new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2),
                new TypeValuePair(typeof(TParam3), param3));
        }
    }

    public class Factory<TParam1, TParam2, TParam3, TParam4, TValue> : FactoryBase<TValue>, IFactory<TParam1, TParam2, TParam3, TParam4, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
        {
            return CreateWith(new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2),
                new TypeValuePair(typeof(TParam3), param3), new TypeValuePair(typeof(TParam4), param4));
        }
    }

    // Calls Create on a custom IFactory<..., TValue> with the factory's arguments in order.
    internal static class FactoryInvoker
    {
        public static object Create(object factory, Type valueType, List<TypeValuePair> args)
        {
            var face = factory.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType
                && i.Namespace == typeof(IFactory).Namespace && i.Name.StartsWith("IFactory`", StringComparison.Ordinal)
                && i.GetGenericArguments().Length == args.Count + 1
                && valueType.IsAssignableFrom(i.GetGenericArguments().Last()));
            if (face == null)
            {
                throw new ZenjectException($"{factory.GetType().FullName} does not implement IFactory with {args.Count} parameter(s) returning {valueType.FullName}");
            }
            return face.GetMethod("Create").Invoke(factory, BindingFlags.DoNotWrapExceptions, null, args.Select(a => a.Value).ToArray(), null);
        }
    }
}
