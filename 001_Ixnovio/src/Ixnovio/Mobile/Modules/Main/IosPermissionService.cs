/*
 * Answers permission queries on iOS, reading push notification state from the OneSignal SDK and
 * mapping it onto a private status enum. A permission counts as requestable only while its status
 * is NotDetermined, and as held for any of the three authorized values. RequestPermission asks
 * only in the requestable case. For location it starts Unity's location service and polls on a
 * timer until the status leaves NotDetermined. For push notifications it hands off to the injected
 * push notification service and passes on its result or error.
 */
using RSG;
using UnityEngine;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Permissions;

namespace Ixnovio.Mobile.Modules.Main
{
    public class IosPermissionService : IPermissionService
    {
        #region Fields

        /// <summary>
        /// Used only to ask for push notification access in RequestPermission.
        /// </summary>
        private readonly IPushNotificationService _pushNotificationService;

        #endregion Fields

        #region Constructors

        [Zenject.Inject]
        public IosPermissionService(IPushNotificationService pushNotificationService)
        {
            this._pushNotificationService = pushNotificationService;
        }

        #endregion Constructors

        #region IPermissionService Implementation

        /// <summary>
        /// Restricted and Denied are not requestable, so once the user has answered,
        /// RequestPermission only reports the current state.
        /// </summary>
        public bool CanRequestPermission(PermissionType permissionType)
        {
            NativeLocationAuthorizationStatus authorizationStatus = GetAuthorizationStatus(permissionType);

            return (
                     authorizationStatus == NativeLocationAuthorizationStatus.NotDetermined
                   );
        }

        public bool HasPermission(PermissionType permissionType)
        {
            NativeLocationAuthorizationStatus authorizationStatus = GetAuthorizationStatus(permissionType);

            return (
                     authorizationStatus == NativeLocationAuthorizationStatus.Authorized ||
                     authorizationStatus == NativeLocationAuthorizationStatus.AuthorizedAlways ||
                     authorizationStatus == NativeLocationAuthorizationStatus.AuthorizedWhenInUse
                   );
        }

        /// <summary>
        /// Unlike the other paths, the push notification path can reject the promise when the push
        /// service fails.
        /// </summary>
        public IPromise<bool> RequestPermission(PermissionType permissionType)
        {
            var requestPermissionPromise = new Promise<bool>();

            if (CanRequestPermission(permissionType))
            {
                if (permissionType == PermissionType.Location)
                {
                    // Start returns at once, while the user's answer arrives later, so the timer
                    // below polls until the status is no longer requestable.
                    Input.location.Start();

                    var promiseTimer = new PromiseTimer().Run();
                    promiseTimer.WaitUntil(timeData => !CanRequestPermission(permissionType))
                                .Then(() => promiseTimer.Stop())
                                .Done(() =>
                                {
                                    requestPermissionPromise.Resolve(HasPermission(permissionType));
                                });
                }
                else if (permissionType == PermissionType.PushNotification)
                {
                    // An error from the push service is forwarded as a rejection, so callers can
                    // tell a failure apart from a refusal.
                    this._pushNotificationService.RequestAccess().Done(hasPermission =>
                    {
                        requestPermissionPromise.Resolve(hasPermission);
                    }, exception =>
                    {
                        requestPermissionPromise.Reject(exception);
                    });
                }
            }
            else
            {
                requestPermissionPromise.Resolve(HasPermission(permissionType));
            }

            return requestPermissionPromise;
        }

        #endregion IPermissionService Implementation

        /// <summary>
        /// The status starts as Authorized and is replaced only for push notifications, by reading
        /// OneSignal's current permission state.
        /// </summary>
        private NativeLocationAuthorizationStatus GetAuthorizationStatus(PermissionType permissionType)
        {
            NativeLocationAuthorizationStatus authorizationStatus = NativeLocationAuthorizationStatus.Authorized;

            if (permissionType == PermissionType.Location)
            {
                
            }
            else if (permissionType == PermissionType.PushNotification)
            {
                var status = OneSignal.GetPermissionSubscriptionState();

                // Only three OneSignal values are mapped. Any other value takes the default case
                // and keeps Authorized, so it counts as held and not requestable.
                switch (status.permissionStatus.status)
                {
                    case OSNotificationPermission.Authorized:
                        authorizationStatus = NativeLocationAuthorizationStatus.Authorized;
                        break;
                    case OSNotificationPermission.NotDetermined:
                        authorizationStatus = NativeLocationAuthorizationStatus.NotDetermined;
                        break;
                    case OSNotificationPermission.Denied:
                        authorizationStatus = NativeLocationAuthorizationStatus.Denied;
                        break;
                    default:
                        break;
                }
            }

            return authorizationStatus;
        }

        private enum NativeLocationAuthorizationStatus
        {
            NotDetermined = 0,
            Restricted = 1,
            Denied = 2,
            Authorized = 3,
            AuthorizedAlways = 4,
            AuthorizedWhenInUse = 5
        }
    }
}
