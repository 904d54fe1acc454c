using System.Threading.Tasks;
using Ixnovio.Internal;
using RSG;

namespace Ixnovio.Extensions
{
    /// <summary>
    /// Lets an async method await an RSG promise; a rejection is rethrown at the await.
    /// </summary>
    public static class PromiseExtensions
    {
        public static Task Await(this IPromise promise)
        {
            return new PromiseAwaitable(promise).Run();
        }

        public static Task<T> Await<T>(this IPromise<T> promise)
        {
            return new PromiseAwaitable<T>(promise).Run();
        }
    }
}
