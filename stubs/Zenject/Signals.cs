// Stand-in for Zenject 5 (Zenject signals): Signal<TDerived>, Signal<TParam1, TDerived> and
// Signal<TParam1, TParam2, TDerived>, declared with DeclareSignal<T>(). Fire with no listeners is fine;
// += and -= return the same signal; UnlistenAll is the fork's extra.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface ISignalBase
    {
    }

    public abstract class SignalBase : ISignalBase
    {
        readonly List<Delegate> _listeners = new List<Delegate>();

        public void UnlistenAll()
        {
            _listeners.Clear();
        }

        // A callback added twice is kept once.
        internal void AddListener(Delegate listener)
        {
            if (listener != null && !_listeners.Contains(listener))
            {
                _listeners.Add(listener);
            }
        }

        internal void RemoveListener(Delegate listener)
        {
            _listeners.Remove(listener);
        }

        // Listeners added or removed while firing take effect from the next Fire.
        internal Delegate[] Listeners()
        {
            return _listeners.ToArray();
        }
    }

    public abstract class Signal<TDerived> : SignalBase where TDerived : Signal<TDerived>
    {
        public void Listen(Action listener)
        {
            AddListener(listener);
        }

        public void Unlisten(Action listener)
        {
            RemoveListener(listener);
        }

        public void Fire()
        {
            foreach (Action listener in Listeners())
            {
                listener();
            }
        }

        public static TDerived operator +(Signal<TDerived> signal, Action listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived> signal, Action listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase where TDerived : Signal<TParam1, TDerived>
    {
        public void Listen(Action<TParam1> listener)
        {
            AddListener(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            RemoveListener(listener);
        }

        public void Fire(TParam1 param1)
        {
            foreach (Action<TParam1> listener in Listeners())
            {
                listener(param1);
            }
        }

        public static TDerived operator +(Signal<TParam1, TDerived> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TParam1, TDerived> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        public void Listen(Action<TParam1, TParam2> listener)
        {
            AddListener(listener);
        }

        public void Unlisten(Action<TParam1, TParam2> listener)
        {
            RemoveListener(listener);
        }

        public void Fire(TParam1 param1, TParam2 param2)
        {
            foreach (Action<TParam1, TParam2> listener in Listeners())
            {
                listener(param1, param2);
            }
        }

        public static TDerived operator +(Signal<TParam1, TParam2, TDerived> signal, Action<TParam1, TParam2> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TParam1, TParam2, TDerived> signal, Action<TParam1, TParam2> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }
}
