/*
 * Schedules a single local push notification for when the daily loot crate becomes available,
 * replacing the previous one each time the provider reports a new time. The constructor subscribes
 * to the provider's change event. The handler ignores times already past, cancels the pending
 * notification, and creates a new one whose delay is the gap to the new time.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Mobile.Modules.Main
{
    public class DailyLootCratePushNotificationSetup
    {
        private readonly IDailyLootCrateProvider _dailyLootCrateProvider;
        private readonly IPushNotificationService _pushNotificationService;

        [Zenject.Inject]
        public DailyLootCratePushNotificationSetup(IDailyLootCrateProvider dailyLootCrateProvider, IPushNotificationService pushNotificationService)
        {
            this._dailyLootCrateProvider = dailyLootCrateProvider;
            this._pushNotificationService = pushNotificationService;

            this._dailyLootCrateProvider.OnDailyLootCrateAvailableAtChanged += DailyLootCrateProvider_OnDailyLootCrateAvailableAtChanged;
        }

        private void DailyLootCrateProvider_OnDailyLootCrateAvailableAtChanged(DateTime newDailyLootCrateAvailableAt)
        {
            try
            {
                // A time already past causes no cancel either, so any pending notification stays
                // in place.
                if (newDailyLootCrateAvailableAt < IxnovioTime.UtcNow)
                {
                    return;
                }

                // The cancel has its own try block so that a failure here still lets the new
                // notification be created below.
                try
                {
                    this._pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.DailyLootCrateReadyPushNotification);
                }
                catch (Exception)
                {

                }

                try
                {
                    // The delay is worked out from IxnovioTime.UtcNow; for example, available at
                    // 18:00 UTC and now 12:30 UTC gives 5 h 30 min.
                    var timeUntilActionComplete = newDailyLootCrateAvailableAt - IxnovioTime.UtcNow;
                    this._pushNotificationService.CreateLocalPushNotification(LocalPushNotificationType.DailyLootCrateReadyPushNotification, timeUntilActionComplete);
                }
                catch (Exception)
                {

                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "DailyLootCratePushNotificationSetup.DailyLootCrateProvider_OnDailyLootCrateAvailableAtChanged() Failed!");
            }
        }
    }
}
