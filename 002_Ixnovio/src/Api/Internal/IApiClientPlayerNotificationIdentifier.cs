/*
 * Notification calls: Get resolves to RetreiveNotifications; Put and Delete take a notification id
 * and return value-less promises; MarkAsRead nests another Put.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerNotificationIdentifier
    {
        IPromise<RetreiveNotifications> Get();
        IPromise Put(string notificationId);
        IPromise Delete(string notificationId);

        IApiClientPlayerNotificationIdentifierMarkAsRead MarkAsRead { get; }
    }
}
