/*
 * Keeps one local push notification scheduled for the moment the last unit now training in the
 * barracks finishes. The constructor subscribes to the army provider's change event. Each change
 * then reschedules the notification, cancels it, or leaves it alone, with
 * _lastWantedCompletionTime remembering the completion time last acted on. Every
 * notification-service call sits in its own try block, so a failed cancel does not prevent the
 * create that follows.
 */
using System;
using System.Linq;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Mobile.Modules.Main
{
    public class BarracksTroopTrainingCompletePushNotificationSetup
    {
        private readonly IArmyProvider _armyProvider;
        private readonly IPushNotificationService _pushNotificationService;

        /// <summary>
        /// Starting at MinValue means the "finishes earlier" branch cannot fire until a completion
        /// time has been recorded.
        /// </summary>
        private DateTime _lastWantedCompletionTime = DateTime.MinValue;

        [Zenject.Inject]
        public BarracksTroopTrainingCompletePushNotificationSetup(IArmyProvider armyProvider, IPushNotificationService pushNotificationService)
        {
            this._armyProvider = armyProvider;
            this._pushNotificationService = pushNotificationService;

            this._armyProvider.OnRecruitingBarrackUnitsChanged += ArmyProvider_OnRecruitingBarrackUnitsChanged;
        }

        private void ArmyProvider_OnRecruitingBarrackUnitsChanged(System.Collections.Generic.IEnumerable<Ixnovio.Api.Poco.BarrackUnit> newBarrackUnitCollection)
        {
            try
            {
                if (newBarrackUnitCollection.Any())
                {
                    // After the ascending sort, Last() gives the latest AvailableAfter. The Any()
                    // check above keeps Last() from running on an empty sequence.
                    var sortedByAvailable = newBarrackUnitCollection.OrderBy(bu => bu.AvailableAfter);

                    var latestCompletionTime = sortedByAvailable.Last().AvailableAfter;

                    // Only completions more than three minutes away get a notification. With now
                    // at 10:00, a latest time of 10:20 schedules one 20 minutes out, while 10:02
                    // falls to the branch below.
                    if (latestCompletionTime > IxnovioTime.UtcNow.AddMinutes(3))
                    {
                        _lastWantedCompletionTime = latestCompletionTime;

                        try
                        {
                            // Cancelling first leaves at most the one new notification of this
                            // type pending.
                            this._pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BarracksTrainingCompletePushNotification);
                        }
                        catch (Exception)
                        {

                        }

                        try
                        {
                            var timeUntilActionComplete = latestCompletionTime - IxnovioTime.UtcNow;
                            this._pushNotificationService.CreateLocalPushNotification(LocalPushNotificationType.BarracksTrainingCompletePushNotification, timeUntilActionComplete);
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else if(latestCompletionTime < _lastWantedCompletionTime)
                    {
                        _lastWantedCompletionTime = latestCompletionTime;

                        try
                        {
                            this._pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BarracksTrainingCompletePushNotification);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                else
                {
                    // An empty collection means nothing is training, so any pending notification
                    // is cancelled.
                    try
                    {
                        this._pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.BarracksTrainingCompletePushNotification);
                    }
                    catch (Exception)
                    {

                    }
                }  
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "BarracksTroopTrainingCompletePushNotificationSetup.ArmyProvider_OnRecruitingBarrackUnitsChanged() Failed!");
            }
        }
    }
}
