/*
 * Put takes a notification identifier string; its promise resolves without a value.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerNotificationIdentifierMarkAsRead
    {
        IPromise Put(string notificationIdentifier);
    }
}
