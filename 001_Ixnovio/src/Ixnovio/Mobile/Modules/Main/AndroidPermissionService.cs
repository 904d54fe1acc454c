/*
 * Answers permission queries on Android by calling static methods of a native Java class and
 * mapping the integer it returns onto a private status enum. CanRequestPermission and
 * HasPermission both read the live status on every call. RequestPermission uses
 * CanRequestPermission to decide whether to ask, sends the native request, then polls the status
 * on a timer until it leaves the value it had before the request. It then resolves its promise
 * with HasPermission. Push notifications never reach the native class and always count as granted.
 */
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Permissions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    public class AndroidPermissionService : IPermissionService
    {
        /// <summary>
        /// Fully qualified name of the Java class whose static requestPermission and
        /// getAuthorizationStatus methods every native call goes through; it has to name a class
        /// present in the Android build.
        /// </summary>
        private const string _packageName = "com.zenbeto.permissionservicelibrary.PermissionService";

        /// <summary>
        /// Created once in the constructor and reused for every native call.
        /// </summary>
        private AndroidJavaClass _androidPermissionService;

        #region Constructor(s)

        public AndroidPermissionService()
        {
            _androidPermissionService = new AndroidJavaClass(_packageName);
        }

        #endregion Constructor(s)

        #region IPermissionService Implementation

        /// <summary>
        /// Only the three "not yet decided or may ask again" statuses allow a request; Denied (-1)
        /// and Granted (0) both return false, so RequestPermission answers those at once without
        /// showing anything.
        /// </summary>
        public bool CanRequestPermission(PermissionType permissionType)
        {
            AndroidAuthorizationStatus authorizationStatus = GetAuthorizationStatus(permissionType);

            return (
                     authorizationStatus == AndroidAuthorizationStatus.NotDetermined ||
                     authorizationStatus == AndroidAuthorizationStatus.DeniedButCanReAsk ||
                     authorizationStatus == AndroidAuthorizationStatus.DeniedButCanReAskAgain
                   );
        }

        public bool HasPermission(PermissionType permissionType)
        {
            AndroidAuthorizationStatus authorizationStatus = GetAuthorizationStatus(permissionType);

            return authorizationStatus == AndroidAuthorizationStatus.Granted;
        }

        /// <summary>
        /// The promise always resolves and never rejects. For example, if the status starts as
        /// NotDetermined, a request is sent and the timer polls; when the user grants it, the
        /// status becomes Granted, polling ends and the promise resolves true. If the status is
        /// Denied, no request is sent and it resolves false immediately.
        /// </summary>
        public IPromise<bool> RequestPermission(PermissionType permissionType)
        {
            var requestPermissionPromise = new Promise<bool>();
            var permissionTypeString = PermissionTypeToAndroidName(permissionType);

            if (CanRequestPermission(permissionType))
            {
                var authorizationStatus = GetAuthorizationStatus(permissionType);

                // Each branch waits for the status to differ from the value read before the
                // request, because the native dialog answers asynchronously. Waiting for Granted
                // alone would never finish if the user refuses.
                if (authorizationStatus == AndroidAuthorizationStatus.NotDetermined)
                {
                    _androidPermissionService.CallStatic("requestPermission", new string[] { permissionTypeString });

                    // The timer is stopped once the condition holds, so the status is not polled
                    // after the answer arrives.
                    var promiseTimer = new PromiseTimer().Run();
                    promiseTimer.WaitUntil(timeData => GetAuthorizationStatus(permissionType) != AndroidAuthorizationStatus.NotDetermined)
                                .Then(() => promiseTimer.Stop())
                                .Done(() =>
                                {
                                    requestPermissionPromise.Resolve(HasPermission(permissionType));
                                });
                }
                else if (authorizationStatus == AndroidAuthorizationStatus.DeniedButCanReAsk)
                {
                    _androidPermissionService.CallStatic("requestPermission", new string[] { permissionTypeString });

                    var promiseTimer = new PromiseTimer().Run();
                    promiseTimer.WaitUntil(timeData => GetAuthorizationStatus(permissionType) != AndroidAuthorizationStatus.DeniedButCanReAsk)
                                .Then(() => promiseTimer.Stop())
                                .Done(() =>
                                {
                                    requestPermissionPromise.Resolve(HasPermission(permissionType));
                                });
                }
                else if (authorizationStatus == AndroidAuthorizationStatus.DeniedButCanReAskAgain)
                {
                    _androidPermissionService.CallStatic("requestPermission", new string[] { permissionTypeString });

                    var promiseTimer = new PromiseTimer().Run();
                    promiseTimer.WaitUntil(timeData => GetAuthorizationStatus(permissionType) != AndroidAuthorizationStatus.DeniedButCanReAskAgain)
                                .Then(() => promiseTimer.Stop())
                                .Done(() =>
                                {
                                    requestPermissionPromise.Resolve(HasPermission(permissionType));
                                });
                }
                else
                {
                    // Reached only if the status changed between the read inside
                    // CanRequestPermission and the read just above.
                    requestPermissionPromise.Resolve(HasPermission(permissionType));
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
        /// Push notifications short-circuit to Granted without a native call, so for them
        /// CanRequestPermission is false and RequestPermission resolves true at once.
        /// </summary>
        private AndroidAuthorizationStatus GetAuthorizationStatus(PermissionType permissionType)
        {
            if (permissionType == PermissionType.PushNotification)
            {
                return AndroidAuthorizationStatus.Granted;
            }

            var permissionTypeString = PermissionTypeToAndroidName(permissionType);
            // The native method receives the Android permission name, and its int result is cast
            // straight to the enum. A value the enum does not name matches none of the checks, so
            // it counts as neither requestable nor granted.
            int authorizationCode = _androidPermissionService.CallStatic<int>("getAuthorizationStatus", permissionTypeString);

            return (AndroidAuthorizationStatus)authorizationCode;
        }

        /// <summary>
        /// Only Location has an Android permission name; every other type, push notifications
        /// included, maps to an empty string.
        /// </summary>
        private string PermissionTypeToAndroidName(PermissionType permissionType)
        {
            switch (permissionType)
            {
                case PermissionType.Location:
                    {
                        return "android.permission.ACCESS_FINE_LOCATION";
                    }
                case PermissionType.PushNotification:
                    {
                        return string.Empty;
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// The numeric values must equal the integers returned by getAuthorizationStatus, since the
        /// result is cast directly rather than translated.
        /// </summary>
        private enum AndroidAuthorizationStatus
        {
            Denied = -1,
            Granted = 0,
            NotDetermined = 1,
            DeniedButCanReAsk = 2,
            DeniedButCanReAskAgain = 3
        }
    }
}
