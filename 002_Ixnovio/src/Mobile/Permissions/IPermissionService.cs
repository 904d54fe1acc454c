/*
 * Checks and requests permissions by PermissionType; the checks are synchronous, while
 * RequestPermission resolves to a bool through a promise.
 */
using RSG;

namespace Ixnovio.Mobile.Permissions
{
    public interface IPermissionService
    {
        bool HasPermission(PermissionType permissionType);
        IPromise<bool> RequestPermission(PermissionType permissionType);
        bool CanRequestPermission(PermissionType permissionType);
    }
}
