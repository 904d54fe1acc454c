// Stand-in for the OneSignal Unity SDK 2.x (global namespace), push notifications. Nothing is
// contacted: the host hands pushes in with OneSignal.Deliver (the start's host, those the server
// stand-in sent to the device's id, fetched from it every few seconds as the push service would
// deliver them), and sets the device's subscription id and permission with SetUserId and SetPermission.
using System;
using System.Collections.Generic;

public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSSubscriptionState
{
    public string userId;
}

public class OSPermissionState
{
    public OSNotificationPermission status;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState from;
    public OSSubscriptionState to;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}

public class OneSignal
{
    private static NotificationReceived _notificationReceived;
    private static bool _initialized;
    private static string _userId;
    private static OSNotificationPermission _permission = OSNotificationPermission.Authorized;

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationReceived(OSNotification notification);

    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public static event SubscriptionObservable subscriptionObserver;

    public static UnityBuilder StartInit(string appId, string googleProjectNumber = null)
    {
        return new UnityBuilder();
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState
        {
            permissionStatus = new OSPermissionState { status = _permission },
            subscriptionStatus = new OSSubscriptionState { userId = _userId }
        };
    }

    /// <summary>
    /// Host side (ours): a push arrives; the handler given to HandleNotificationReceived gets it.
    /// </summary>
    public static void Deliver(Dictionary<string, object> additionalData)
    {
        _notificationReceived?.Invoke(new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } });
    }

    /// <summary>
    /// Host side (ours): the device's subscription id changes; observers are told once started.
    /// </summary>
    public static void SetUserId(string userId)
    {
        var changes = new OSSubscriptionStateChanges
        {
            from = new OSSubscriptionState { userId = _userId },
            to = new OSSubscriptionState { userId = userId }
        };

        _userId = userId;
        if (_initialized)
        {
            subscriptionObserver?.Invoke(changes);
        }
    }

    /// <summary>
    /// Host side (ours): the user's answer to the notification permission (Authorized at first).
    /// </summary>
    public static void SetPermission(OSNotificationPermission permission)
    {
        _permission = permission;
    }

    public class UnityBuilder
    {
        internal UnityBuilder()
        {
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            _notificationReceived = inNotificationReceivedDelegate;
            return this;
        }

        /// <summary>
        /// Starts the SDK; a device with no subscription id yet subscribes, and its new id reaches
        /// the observers on the next frame, as the device's subscription would report it.
        /// </summary>
        public void EndInit()
        {
            _initialized = true;
            if (_userId == null)
            {
                var userId = Guid.NewGuid().ToString();
                UnityEngine.EngineHost.Post(() => SetUserId(userId));
            }
        }
    }
}
