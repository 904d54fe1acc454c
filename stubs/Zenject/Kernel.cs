// Stand-in for Zenject 5 (Zenject): ITickable, IInitializable, TickableManager, Lazy<T>, and the
// per-context kernel that initialises, ticks and disposes the bound lists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public interface ITickable
    {
        void Tick();
    }

    public interface IInitializable
    {
        void Initialize();
    }

    // Ticks every ITickable bound in its context, plus those added at run time.
    public class TickableManager
    {
        readonly List<ITickable> _tickables = new List<ITickable>();

        internal bool Stopped { get; set; }

        public void Add(ITickable tickable)
        {
            if (tickable != null && !_tickables.Contains(tickable))
            {
                _tickables.Add(tickable);
            }
        }

        public void Remove(ITickable tickable)
        {
            _tickables.Remove(tickable);
        }

        // One frame: what is added during it ticks from the next frame; what is removed stops at once.
        public void Update()
        {
            foreach (var tickable in _tickables.ToArray())
            {
                if (Stopped)
                {
                    return;
                }
                if (_tickables.Contains(tickable))
                {
                    tickable.Tick();
                }
            }
        }
    }

    // Resolves T on first use of Value (breaks construction cycles).
    public class Lazy<T>
    {
        readonly InjectContext _context;
        bool _hasValue;
        T _value;

        internal Lazy(InjectContext context)
        {
            _context = context;
        }

        public T Value
        {
            get
            {
                if (!_hasValue)
                {
                    _value = (T)_context.Container.Resolve(_context);
                    _hasValue = true;
                }
                return _value;
            }
        }
    }

    // The ITickable/IInitializable/IDisposable bindings of one context's container.
    internal sealed class ContextKernel
    {
        readonly DiContainer _container;
        List<IDisposable> _disposables = new List<IDisposable>();
        bool _initialized;
        bool _disposed;

        public ContextKernel(DiContainer container)
        {
            _container = container;
            container.Bind<TickableManager>().FromInstance(Tickables);
        }

        public TickableManager Tickables { get; } = new TickableManager();

        // Once, after install: tickables collected, initializables run in binding order.
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            foreach (var tickable in _container.ResolveAllLocal<ITickable>())
            {
                Tickables.Add(tickable);
            }
            var initializables = _container.ResolveAllLocal<IInitializable>();
            _disposables = _container.ResolveAllLocal<IDisposable>();
            foreach (var initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        public void Tick()
        {
            if (_initialized && !_disposed)
            {
                Tickables.Update();
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            Tickables.Stopped = true;
            foreach (var disposable in Enumerable.Reverse(_disposables))
            {
                disposable.Dispose();
            }
        }
    }
}
