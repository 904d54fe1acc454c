using RSG;
using UnityEngine;

namespace Ixnovio.Extensions
{
    public static class AsyncOperationExtensions
    {
        /// <summary>
        /// Polls the operation through a timer, reporting progress each tick until isDone.
        /// </summary>
        public static IPromise WaitUntilDone(this AsyncOperation asyncOperation)
        {
            
            var promise = new Promise();
            // Never rejects, so an operation that never finishes leaves this pending.
            var promiseTimer = new PromiseTimer().Run();
            promiseTimer
                .WaitUntil(timeData =>
                {
                    promise.ReportProgress(asyncOperation.progress);
                    return asyncOperation.isDone;
                })
                .Then(() => { promiseTimer.Stop(); })
                .Done(() =>
                {
                    promise.ReportProgress(1f);
                    promise.Resolve();
                });
            return promise;
        }
    }
}
