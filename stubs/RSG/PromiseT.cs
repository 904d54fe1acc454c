// Stand-in for RSG C-Sharp-Promise (namespace RSG): the promise of a value, written from the game's calls.
// Settles synchronously like Promise; unhandled rejections go to Promise.UnhandledException.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public interface IPromise<PromisedT>
    {
        void Done(Action<PromisedT> onResolved);

        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);

        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);

        IPromise Then(Func<PromisedT, IPromise> onResolved);

        IPromise Then(Action<PromisedT> onResolved);

        /// <summary>Resolves with the value the transform makes of this promise's value.</summary>
        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform);

        /// <summary>Resolves with the value the handler returns for a rejection.</summary>
        IPromise<PromisedT> Catch(Func<Exception, PromisedT> onRejected);

        IPromise Catch(Action<Exception> onRejected);

        IPromise<PromisedT> Finally(Action onComplete);

        IPromise<PromisedT> Progress(Action<float> onProgress);
    }

    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private readonly PromiseCore<PromisedT> _core = new PromiseCore<PromisedT>();

        public PromiseState CurState => _core.State;

        public void Resolve(PromisedT value) => _core.Resolve(value);

        public void Reject(Exception ex) => _core.Reject(ex);

        public void ReportProgress(float progress) => _core.ReportProgress(progress);

        public void Done(Action<PromisedT> onResolved)
        {
            Done(onResolved, ex => Promise.PropagateUnhandledException(this, ex));
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            _core.Subscribe(value => Promise.Report(this, () => onResolved(value)),
                ex => Promise.Report(this, () => onRejected(ex)));
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            var result = new Promise<ConvertedT>();
            _core.SubscribeProgress(result.ForwardProgress);
            _core.Subscribe(value => Promise.Guard(result.TryReject, () =>
            {
                onResolved(value).Progress(result.ForwardProgress).Done(result.Resolve, result.Reject);
            }), result.Reject);
            return result;
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            var result = new Promise();
            _core.SubscribeProgress(result.ForwardProgress);
            _core.Subscribe(value => Promise.Guard(result.TryReject, () =>
            {
                onResolved(value).Progress(result.ForwardProgress).Done(result.Resolve, result.Reject);
            }), result.Reject);
            return result;
        }

        public IPromise Then(Action<PromisedT> onResolved)
        {
            var result = new Promise();
            _core.SubscribeProgress(result.ForwardProgress);
            _core.Subscribe(value => Promise.Guard(result.TryReject, () =>
            {
                onResolved(value);
                result.Resolve();
            }), result.Reject);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, ConvertedT> transform)
        {
            var result = new Promise<ConvertedT>();
            _core.SubscribeProgress(result.ForwardProgress);
            _core.Subscribe(value => Promise.Guard(result.TryReject, () => result.Resolve(transform(value))),
                result.Reject);
            return result;
        }

        public IPromise<PromisedT> Catch(Func<Exception, PromisedT> onRejected)
        {
            var result = Chain();
            _core.Subscribe(result.Resolve, ex => Promise.Guard(result.TryReject, () => result.Resolve(onRejected(ex))));
            return result;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            _core.SubscribeProgress(result.ForwardProgress);
            _core.Subscribe(_ => result.Resolve(), ex => Promise.Guard(result.TryReject, () =>
            {
                onRejected(ex);
                result.Resolve();
            }));
            return result;
        }

        public IPromise<PromisedT> Finally(Action onComplete)
        {
            var result = Chain();
            _core.Subscribe(value => Promise.Guard(result.TryReject, () =>
            {
                onComplete();
                result.Resolve(value);
            }), ex => Promise.Guard(result.TryReject, () =>
            {
                onComplete();
                result.Reject(ex);
            }));
            return result;
        }

        public IPromise<PromisedT> Progress(Action<float> onProgress)
        {
            _core.SubscribeProgress(onProgress);
            return this;
        }

        public static IPromise<PromisedT> Resolved(PromisedT value)
        {
            var promise = new Promise<PromisedT>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<PromisedT> Rejected(Exception ex)
        {
            var promise = new Promise<PromisedT>();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise<IEnumerable<PromisedT>> All(params IPromise<PromisedT>[] promises)
        {
            return All((IEnumerable<IPromise<PromisedT>>)promises);
        }

        /// <summary>Resolves with the values in order once every promise has resolved; rejects with the first rejection.</summary>
        public static IPromise<IEnumerable<PromisedT>> All(IEnumerable<IPromise<PromisedT>> promises)
        {
            var list = promises.ToArray();
            var values = new PromisedT[list.Length];
            var result = new Promise<IEnumerable<PromisedT>>();
            if (list.Length == 0)
            {
                result.Resolve(values);
                return result;
            }

            var progress = new float[list.Length];
            var remaining = list.Length;
            for (var i = 0; i < list.Length; i++)
            {
                var index = i;
                list[i].Progress(value =>
                {
                    progress[index] = value;
                    result.ForwardProgress(progress.Average());
                }).Done(value =>
                {
                    values[index] = value;
                    progress[index] = 1f;
                    if (--remaining == 0 && result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(values);
                    }
                }, ex => result.TryReject(ex));
            }
            return result;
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

        // A promise of the same value chained to this one, which also receives its progress.
        private Promise<PromisedT> Chain()
        {
            var result = new Promise<PromisedT>();
            _core.SubscribeProgress(result.ForwardProgress);
            return result;
        }
    }
}
