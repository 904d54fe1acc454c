// Stand-in for RSG C-Sharp-Promise (namespace RSG): the promise without a value, written from the game's calls.
// Promises settle synchronously: a handler added to a settled promise runs at once. A rejection that reaches
// a Done without a reject handler is raised through Promise.UnhandledException.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public enum PromiseState
    {
        Pending,
        Rejected,
        Resolved
    }

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public interface IPromise
    {
        IPromise Then(Action onResolved);

        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);

        IPromise Then(Func<IPromise> onResolved);

        IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected);

        void Done();

        void Done(Action onResolved);

        void Done(Action onResolved, Action<Exception> onRejected);

        IPromise Catch(Action<Exception> onRejected);

        IPromise Finally(Action onComplete);

        IPromise Progress(Action<float> onProgress);
    }

    public class Promise : IPromise
    {
        private readonly PromiseCore<bool> _core = new PromiseCore<bool>();

        public Promise()
        {
        }

        public Promise(Action<Action, Action<Exception>> resolver)
        {
            Guard(TryReject, () => resolver(Resolve, Reject));
        }

        /// <summary>Raised for a rejection that a Done without reject handler receives, or a Done handler throws.</summary>
        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        public PromiseState CurState => _core.State;

        public void Resolve() => _core.Resolve(true);

        public void Reject(Exception ex) => _core.Reject(ex);

        public void ReportProgress(float progress) => _core.ReportProgress(progress);

        public IPromise Then(Action onResolved)
        {
            var result = Chain();
            _core.Subscribe(_ => Guard(result.TryReject, () =>
            {
                onResolved();
                result.Resolve();
            }), result.Reject);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            var result = new Promise<ConvertedT>();
            _core.SubscribeProgress(result.ForwardProgress);
            _core.Subscribe(_ => Guard(result.TryReject, () =>
            {
                onResolved().Progress(result.ForwardProgress).Done(result.Resolve, result.Reject);
            }), result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved) => Then(onResolved, null);

        public IPromise Then(Func<IPromise> onResolved, Action<Exception> onRejected)
        {
            var result = Chain();
            _core.Subscribe(_ => Guard(result.TryReject, () =>
            {
                onResolved().Progress(result.ForwardProgress).Done(result.Resolve, result.Reject);
            }), ex => Guard(result.TryReject, () =>
            {
                onRejected?.Invoke(ex);
                result.Reject(ex);
            }));
            return result;
        }

        public void Done() => _core.Subscribe(_ => { }, ex => PropagateUnhandledException(this, ex));

        public void Done(Action onResolved) => Done(onResolved, ex => PropagateUnhandledException(this, ex));

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            _core.Subscribe(_ => Report(this, onResolved), ex => Report(this, () => onRejected(ex)));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = Chain();
            _core.Subscribe(_ => result.Resolve(), ex => Guard(result.TryReject, () =>
            {
                onRejected(ex);
                result.Resolve();
            }));
            return result;
        }

        public IPromise Finally(Action onComplete)
        {
            var result = Chain();
            _core.Subscribe(_ => Guard(result.TryReject, () =>
            {
                onComplete();
                result.Resolve();
            }), ex => Guard(result.TryReject, () =>
            {
                onComplete();
                result.Reject(ex);
            }));
            return result;
        }

        public IPromise Progress(Action<float> onProgress)
        {
            _core.SubscribeProgress(onProgress);
            return this;
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises) => All((IEnumerable<IPromise>)promises);

        /// <summary>Resolves when every promise has resolved, rejects with the first rejection.</summary>
        public static IPromise All(IEnumerable<IPromise> promises)
        {
            var list = promises.ToArray();
            if (list.Length == 0)
            {
                return Resolved();
            }

            var result = new Promise();
            var progress = new float[list.Length];
            var remaining = list.Length;
            for (var i = 0; i < list.Length; i++)
            {
                var index = i;
                list[i].Progress(value =>
                {
                    progress[index] = value;
                    result.ForwardProgress(progress.Average());
                }).Done(() =>
                {
                    progress[index] = 1f;
                    if (--remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, ex => result.TryReject(ex));
            }
            return result;
        }

        /// <summary>Starts each promise once the one before it has resolved.</summary>
        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            var list = fns.ToArray();
            var result = new Promise();
            var index = 0;
            Action next = null;
            next = () =>
            {
                if (index == list.Length)
                {
                    result.Resolve();
                    return;
                }

                var current = index;
                Guard(result.TryReject, () => list[current]()
                    .Progress(value => result.ForwardProgress((current + value) / list.Length))
                    .Done(() =>
                    {
                        index++;
                        result.ForwardProgress((float)index / list.Length);
                        next();
                    }, result.Reject));
            };
            next();
            return result;
        }

        /// <summary>Settles as the first of the promises settles.</summary>
        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0)
            {
                throw new InvalidOperationException("At least 1 input promise must be provided for Race");
            }

            var result = new Promise();
            var progress = new float[promises.Length];
            for (var i = 0; i < promises.Length; i++)
            {
                var index = i;
                promises[i].Progress(value =>
                {
                    progress[index] = value;
                    result.ForwardProgress(progress.Max());
                }).Done(() =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, ex => result.TryReject(ex));
            }
            return result;
        }

        internal static void PropagateUnhandledException(object sender, Exception ex)
        {
            var handler = UnhandledException;
            if (handler != null)
            {
                handler(sender, new ExceptionEventArgs(ex));
            }
            else
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        // Runs a handler of a chained promise: what it throws rejects that promise.
        internal static void Guard(Func<Exception, bool> tryReject, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (!tryReject(ex))
                {
                    PropagateUnhandledException(null, ex);
                }
            }
        }

        // Runs a handler at the end of a chain: what it throws is unhandled.
        internal static void Report(object sender, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                PropagateUnhandledException(sender, ex);
            }
        }

        internal bool TryReject(Exception ex)
        {
            if (CurState != PromiseState.Pending)
            {
                return false;
            }
            Reject(ex);
            return true;
        }

        internal void ForwardProgress(float progress)
        {
            if (CurState == PromiseState.Pending)
            {
                ReportProgress(progress);
            }
        }

        // A promise chained to this one, which also receives its progress.
        private Promise Chain()
        {
            var result = new Promise();
            _core.SubscribeProgress(result.ForwardProgress);
            return result;
        }
    }
}
