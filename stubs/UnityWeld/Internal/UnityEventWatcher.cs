// Stand-in for UnityWeld (UnityWeld.Binding.Internal): UnityEventWatcher, which calls back when a component's UnityEvent fires.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

namespace UnityWeld.Binding.Internal
{
    /// <summary>
    /// Finds the UnityEvent field or property named eventName on the component and adds a
    /// listener calling the action (any event arguments are ignored). A name of the form
    /// "Type.member" is also accepted: when no member has the whole name, the part after the
    /// last '.' is used. Dispose removes the listener.
    /// </summary>
    public class UnityEventWatcher : IDisposable
    {
        private readonly object _unityEvent;
        private readonly Delegate _listener;
        private bool _disposed;

        public UnityEventWatcher(Component component, string eventName, Action action)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }
            _unityEvent = FindEvent(component, eventName)
                ?? FindEvent(component, eventName.Substring(eventName.LastIndexOf('.') + 1))
                ?? throw new Exception(string.Format("No UnityEvent '{0}' on component {1}", eventName, component.GetType().Name));

            var addListener = FindListenerMethod("AddListener")
                ?? throw new Exception(string.Format("'{0}' on {1} is not a UnityEvent", eventName, component.GetType().Name));
            // Builds a delegate of the event's own UnityAction type that ignores its arguments.
            var delegateType = addListener.GetParameters()[0].ParameterType;
            var parameters = delegateType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Action guarded = () =>
            {
                if (!_disposed)
                {
                    action();
                }
            };
            _listener = Expression.Lambda(delegateType, Expression.Invoke(Expression.Constant(guarded)), parameters).Compile();
            addListener.Invoke(_unityEvent, new object[] { _listener });
        }

        private static object FindEvent(Component component, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, flags);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property.GetValue(component);
                }
                var field = type.GetField(name, flags);
                if (field != null)
                {
                    return field.GetValue(component);
                }
            }
            return null;
        }

        private MethodInfo FindListenerMethod(string name)
        {
            return _unityEvent.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 1 && typeof(Delegate).IsAssignableFrom(m.GetParameters()[0].ParameterType));
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            // The guard above already silences the listener; remove it too where the event can.
            FindListenerMethod("RemoveListener")?.Invoke(_unityEvent, new object[] { _listener });
        }
    }
}
