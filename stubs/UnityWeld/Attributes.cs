// Stand-in for UnityWeld (UnityWeld.Binding): the [Binding] and [Adapter] attributes and the adapter options asset.
using System;
using UnityEngine;

namespace UnityWeld.Binding
{
    /// <summary>Marks a view model class, or a property or method of one, as visible to bindings.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method)]
    public class BindingAttribute : Attribute
    {
    }

    /// <summary>Marks an IAdapter class with the types it converts from and to, and its options type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AdapterAttribute : Attribute
    {
        public Type InputType { get; }
        public Type OutputType { get; }
        public Type OptionsType { get; }

        public AdapterAttribute(Type fromType, Type toType, Type optionsType = null)
        {
            InputType = fromType;
            OutputType = toType;
            OptionsType = optionsType;
        }
    }

    /// <summary>Base of the assets that hold an adapter's settings.</summary>
    public class AdapterOptions : ScriptableObject
    {
    }
}
