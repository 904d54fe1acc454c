/*
 * Handles one notification type; the constraint limits TNotifcation to NotificationBase or its
 * subclasses.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Notifications
{
    public interface INotificationHandler<TNotifcation> where TNotifcation: NotificationBase
    {
        void Handle(TNotifcation notifcation);
    }
}
