/*
 * Asks for notification permission and schedules or cancels local push notifications by type,
 * scheduling with a TimeSpan notifyTime. Cancelling takes only the type, so the type alone is what
 * identifies a scheduled notification to this interface. RequestAccess resolves with a bool rather
 * than failing on a refusal.
 */
using System;
using RSG;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// The local push notification type.
    /// </summary>
    public enum LocalPushNotificationType
    {
        /// <summary>
        /// Values are explicit and consecutive through BarracksTrainingCompletePushNotification; an
        /// added member without a value would take the next integer after the member before it.
        /// </summary>
        BaseBuildingFinishedBuildingPushNotification = 1432307666,
        BaseBuildingFinishedUpgradingPushNotification = 1432307667,
        OutpostFinishedUpgradingPushNotification = 1432307668,
        UniversityResearchCompletePushNotification = 1432307669,
        DailyLootCrateReadyPushNotification = 1432307670,
        BarracksTrainingCompletePushNotification = 1432307671
    }

    public interface IPushNotificationService
    {
        IPromise<bool> RequestAccess();


        void CreateLocalPushNotification(LocalPushNotificationType localPushNotificationType, TimeSpan notifyTime);

        void CancelLocalPushNotification(LocalPushNotificationType localPushNotificationType);
    }
}
