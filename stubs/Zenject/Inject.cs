// Stand-in for Zenject 5 (Zenject): [Inject], the inject context handed to FromMethod callbacks,
// and the container's error type. Written from the game's call sites.
using System;

namespace Zenject
{
    // On constructors, methods (any visibility, also on base classes), fields and parameters;
    // Id picks a WithId binding.
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    // What is being resolved (type and id) and for which object type.
    public class InjectContext
    {
        internal InjectContext(DiContainer container, Type memberType, object id, Type objectType)
        {
            Container = container;
            MemberType = memberType;
            Id = id;
            ObjectType = objectType;
        }

        public DiContainer Container { get; }

        internal Type MemberType { get; }

        internal object Id { get; }

        // The type being built or injected into (null for a direct Resolve).
        internal Type ObjectType { get; }
    }

    // An argument given at construction (factory parameter, WithArguments, extra args), matched by type.
    internal struct TypeValuePair
    {
        public TypeValuePair(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        public Type Type;
        public object Value;
    }
}
