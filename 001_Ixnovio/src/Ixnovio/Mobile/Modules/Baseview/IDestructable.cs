/*
 * Destroy returns an RSG promise, so callers can chain work after it.
 */
using RSG;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IDestructable
    {
        IPromise Destroy();
    }
}
