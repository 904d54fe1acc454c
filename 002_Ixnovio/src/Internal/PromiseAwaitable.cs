using System.Threading.Tasks;

namespace Ixnovio.Internal
{
    /// <summary>
    /// Internal helper to extend an RSG Promise to make it awaitable inside an async function.
    /// </summary>
    class PromiseAwaitable
    {
        /// <summary>
        /// Completes only once; the TrySet calls ignore any later result.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSource = new TaskCompletionSource<bool>();

        /// <summary>
        /// Constructor, takes an RSG Promise.
        /// </summary>
        /// <param name="promise">An RGS Promise.</param>
        public PromiseAwaitable(RSG.IPromise promise)
        {
            // Hooking Done at construction means a promise that has already settled completes the
            // task straight away.
            promise.Done(OnCompleted, OnRejected);
        }

        /// <summary>
        /// Action when the RSG promise invokes the Done(Resolved) function. Resolved is good, the promise is resolved!
        /// </summary>
        protected virtual void OnCompleted()
        {
            // The bool value carries no meaning; it only marks completion.
            _taskCompletionSource.TrySetResult(true);
        }

        /// <summary>
        /// Actioned when the RSG promise invokes the Done(Reject) function. Reject is not good, the promise is rejected!
        /// </summary>
        /// <param name="ex">Returning results.</param>
        protected virtual void OnRejected(System.Exception ex)
        {
            // Awaiting the task rethrows this exception.
            _taskCompletionSource.TrySetException(ex);
        }

        /// <summary>
        /// This helper are async awaitable.
        /// </summary>
        /// <returns>The run.</returns>
        public Task Run( )
        {
            return _taskCompletionSource.Task;
        }
    }
}
