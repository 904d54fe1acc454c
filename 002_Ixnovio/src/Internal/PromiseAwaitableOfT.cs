using RSG;
using System.Threading.Tasks;

namespace Ixnovio.Internal
{
	/// <summary>
	/// Internal helper to extend an RSG Promise to make it awaitable inside an async function.
	/// </summary>
	class PromiseAwaitable<T>
	{
		/// <summary>
		/// Completes only once; later results are ignored by TrySet.
		/// </summary>
		private TaskCompletionSource<T> _taskCompletionSource = new TaskCompletionSource<T>();

		/// <summary>
		/// Constructor, takes an RSG Promise.
		/// </summary>
		/// <param name="promise">An RGS Promise.</param>
		public PromiseAwaitable(IPromise<T> promise)
		{
			// Subscribing here means the task reflects the promise even if it already settled.
			promise.Done(OnFinished, OnRejected);
		}

		/// <summary>
		/// Action when the RSG promise invokes the Done(Resolved) function. Resolved is good, the promise is resolved!
		/// </summary>
		/// <param name="returnValue">Returning results.</param>
		private void OnFinished(T returnValue)
		{
			_taskCompletionSource.TrySetResult(returnValue);
		}

		/// <summary>
		/// Actioned when the RSG promise invokes the Done(Reject) function. Reject is not good, the promise is rejected!
		/// </summary>
		/// <param name="ex">Returning results.</param>
		private void OnRejected(System.Exception ex)
		{
			// Awaiting the task rethrows this exception.
			_taskCompletionSource.TrySetException(ex);
		}

		/// <summary>
		/// This helper are async awaitable.
		/// </summary>
		/// <returns>The run.</returns>
		public Task<T> Run()
		{
			return _taskCompletionSource.Task;
		}
	}
}
