/*
 * Notification service contract: UpdateNotifcations returns a promise, HandleNotifications
 * processes a RetreiveNotifications result, and handlers are registered per NotificationBase
 * subtype.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Notifications
{
    public interface INotificationService
    {
        IPromise UpdateNotifcations();
        void HandleNotifications(RetreiveNotifications retreiveNotifications);
        /// <summary>
        /// THandler must implement INotificationHandler&lt;TNotification&gt;, which ties each
        /// handler to exactly one notification type.
        /// </summary>
        void RegisterNotificationHandler<TNotification, THandler>(THandler notificationHandler) where TNotification : NotificationBase where THandler : INotificationHandler<TNotification>;
    }
}
