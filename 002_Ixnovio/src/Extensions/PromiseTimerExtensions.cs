using Ixnovio.Common;
using RSG;

namespace Ixnovio.Extensions
{
    /// <summary>
    /// A timer only advances while it runs on the PromiseTimerRunner, which updates it every frame.
    /// </summary>
    public static class PromiseTimerExtensions
    {
        /// <summary>
        /// Returns the same timer, so a new one can be made and started in one expression.
        /// </summary>
        public static IPromiseTimer Run(this IPromiseTimer promiseTimer)
        {
            PromiseTimerRunner.Run(promiseTimer);
            return promiseTimer;
        }

        /// <summary>
        /// Waits still pending on the timer stay pending until it is run again.
        /// </summary>
        public static void Stop(this IPromiseTimer promiseTimer)
        {
            PromiseTimerRunner.Stop(promiseTimer);
        }
    }
}
