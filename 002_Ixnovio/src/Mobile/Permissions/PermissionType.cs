/*
 * Lists the permission kinds that IPermissionService can check or request.
 */
namespace Ixnovio.Mobile.Permissions
{
    public enum PermissionType
    {
        Location,
        PushNotification
    }
}
