// Stand-in for RSG C-Sharp-Promise (namespace RSG): the settle-once state shared by Promise and Promise<T>.
using System;
using System.Collections.Generic;

namespace RSG
{
    internal sealed class PromiseCore<T>
    {
        private List<Action<T>> _resolveHandlers = new List<Action<T>>();
        private List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();
        private List<Action<float>> _progressHandlers = new List<Action<float>>();
        private T _value;
        private Exception _error;

        public PromiseState State { get; private set; } = PromiseState.Pending;

        // Handlers run at once when the promise has already settled, otherwise when it settles.
        public void Subscribe(Action<T> onResolved, Action<Exception> onRejected)
        {
            switch (State)
            {
                case PromiseState.Resolved:
                    onResolved(_value);
                    break;
                case PromiseState.Rejected:
                    onRejected(_error);
                    break;
                default:
                    _resolveHandlers.Add(onResolved);
                    _rejectHandlers.Add(onRejected);
                    break;
            }
        }

        public void SubscribeProgress(Action<float> onProgress)
        {
            if (State == PromiseState.Pending)
            {
                _progressHandlers.Add(onProgress);
            }
        }

        public void Resolve(T value)
        {
            CheckPending("resolve");
            _value = value;
            State = PromiseState.Resolved;
            var handlers = _resolveHandlers;
            Clear();
            foreach (var handler in handlers)
            {
                handler(value);
            }
        }

        public void Reject(Exception ex)
        {
            CheckPending("reject");
            _error = ex ?? new ArgumentNullException(nameof(ex));
            State = PromiseState.Rejected;
            var handlers = _rejectHandlers;
            Clear();
            foreach (var handler in handlers)
            {
                handler(_error);
            }
        }

        public void ReportProgress(float progress)
        {
            CheckPending("report progress on");
            foreach (var handler in _progressHandlers.ToArray())
            {
                handler(progress);
            }
        }

        private void CheckPending(string what)
        {
            if (State != PromiseState.Pending)
            {
                throw new InvalidOperationException($"Attempt to {what} a promise that is already in state: {State}");
            }
        }

        private void Clear()
        {
            _resolveHandlers = new List<Action<T>>();
            _rejectHandlers = new List<Action<Exception>>();
            _progressHandlers = new List<Action<float>>();
        }
    }
}
