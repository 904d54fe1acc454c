using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Zenject;

namespace Ixnovio.Mobile.Notifications
{
    /// <summary>
    /// Hands the player's notifications (base attacked, outpost raided) to the handlers registered
    /// for their type. Those pending on the server are fetched after each login, marked offline
    /// (they happened while the player was away), and whenever a response says more are pending.
    /// Each fetched notification is marked as read on the server. Notifications of a type with no
    /// handler yet are kept until one registers.
    /// </summary>
    public class NotificationServiceBridge : INotificationService, IInitializable
    {
        private readonly IApiClient _apiClient;
        private readonly IJwtProvider _jwtProvider;
        private LoginSignal _loginSignal;

        private readonly Dictionary<Type, List<Action<NotificationBase>>> _handlers = new Dictionary<Type, List<Action<NotificationBase>>>();
        private readonly List<NotificationBase> _unhandledNotifications = new List<NotificationBase>();

        private IPromise _updatePromise;

        [Inject]
        public NotificationServiceBridge(IApiClient apiClient, IJwtProvider jwtProvider, LoginSignal loginSignal)
        {
            _apiClient = apiClient;
            _jwtProvider = jwtProvider;
            _loginSignal = loginSignal;
        }

        /// <summary>
        /// Runs once now, for a session that already holds a JWT, and again after each login.
        /// </summary>
        public void Initialize()
        {
            _loginSignal += RetrieveOfflineNotifications;

            RetrieveOfflineNotifications();
        }

        /// <summary>
        /// A call made while a fetch is running shares that fetch.
        /// </summary>
        public IPromise UpdateNotifcations()
        {
            return RetrieveNotifications(false);
        }

        public void HandleNotifications(RetreiveNotifications retreiveNotifications)
        {
            if (retreiveNotifications == null) return;

            var notifications = new List<NotificationBase>();
            if (retreiveNotifications.BaseNotifications != null)
            {
                notifications.AddRange(retreiveNotifications.BaseNotifications);
            }
            if (retreiveNotifications.OutpostNotifications != null)
            {
                notifications.AddRange(retreiveNotifications.OutpostNotifications);
            }

            foreach (var notification in notifications.Where(notification => notification != null))
            {
                Dispatch(notification);
            }
        }

        public void RegisterNotificationHandler<TNotification, THandler>(THandler notificationHandler)
            where TNotification : NotificationBase
            where THandler : INotificationHandler<TNotification>
        {
            if (notificationHandler == null) return;

            if (!_handlers.TryGetValue(typeof(TNotification), out var handlers))
            {
                handlers = new List<Action<NotificationBase>>();
                _handlers.Add(typeof(TNotification), handlers);
            }
            handlers.Add(notification => notificationHandler.Handle((TNotification)notification));

            var waitingNotifications = _unhandledNotifications.OfType<TNotification>().ToList();
            _unhandledNotifications.RemoveAll(notification => notification is TNotification);
            foreach (var notification in waitingNotifications)
            {
                Dispatch(notification);
            }
        }

        /// <summary>
        /// Each handler is isolated, so one that throws does not keep the others from their
        /// notification.
        /// </summary>
        private void Dispatch(NotificationBase notification)
        {
            if (!_handlers.TryGetValue(notification.GetType(), out var handlers) || handlers.Count == 0)
            {
                _unhandledNotifications.Add(notification);
                return;
            }

            foreach (var handler in handlers.ToArray())
            {
                try
                {
                    handler(notification);
                }
                catch (Exception ex)
                {
                    Log.Exception(ex.ToString(), "NotificationServiceBridge.Dispatch - handler failed");
                }
            }
        }

        /// <summary>
        /// Waits for a JWT first, so no request goes out before the player is logged in.
        /// </summary>
        private void RetrieveOfflineNotifications()
        {
            var jwtPromiseTimer = new PromiseTimer().Run();
            jwtPromiseTimer
                .WaitUntil(timeData => _jwtProvider.HasJwt)
                .Then(() => jwtPromiseTimer.Stop())
                .Then(() => RetrieveNotifications(true))
                .Done(() => { }, ex => Log.Exception(ex.Message, "NotificationServiceBridge.RetrieveOfflineNotifications failed"));
        }

        private IPromise RetrieveNotifications(bool areOffline)
        {
            if (_updatePromise != null)
            {
                return _updatePromise;
            }

            var promise = new Promise();
            _updatePromise = promise;

            _apiClient.Player.NotificationIdentifier.Get()
                .Done(retreiveNotifications =>
                {
                    _updatePromise = null;

                    foreach (var notification in AllNotifications(retreiveNotifications))
                    {
                        notification.IsOfflineNotification = areOffline;
                        _apiClient.Player.NotificationIdentifier.MarkAsRead.Put(notification.Identifier);
                    }

                    HandleNotifications(retreiveNotifications);
                    promise.Resolve();
                }, ex =>
                {
                    _updatePromise = null;
                    promise.Reject(ex);
                });

            return promise;
        }

        private static IEnumerable<NotificationBase> AllNotifications(RetreiveNotifications retreiveNotifications)
        {
            if (retreiveNotifications == null)
            {
                return Enumerable.Empty<NotificationBase>();
            }

            return (retreiveNotifications.BaseNotifications ?? new List<BaseAttackedNotification>()).Cast<NotificationBase>()
                .Concat(retreiveNotifications.OutpostNotifications ?? new List<OutpostRaidedNotification>())
                .Where(notification => notification != null);
        }
    }
}
