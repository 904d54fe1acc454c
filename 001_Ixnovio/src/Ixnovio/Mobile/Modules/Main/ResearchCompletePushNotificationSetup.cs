/*
 * Mirrors the current university research item with a single local push notification. A new
 * current item cancels the pending notification and schedules another for its AvailableAt;
 * finishing research only cancels. Both handlers are subscribed in the constructor.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	public class ResearchCompletePushNotificationSetup
	{
		private readonly IUniversityProvider _universityProvider;
		private readonly IPushNotificationService _pushNotificationService;

		[Inject]
		public ResearchCompletePushNotificationSetup(
			IUniversityProvider universityProvider,
			IPushNotificationService pushNotificationService
		)
		{
			_universityProvider = universityProvider;
			_pushNotificationService = pushNotificationService;

			_universityProvider.OnCurrentResearchItemChanged += UniversityProvider_OnCurrentResearchItemChanged;
			_universityProvider.OnCurrentResearchItemFinishResearching += UniversityProvider_OnCurrentResearchItemFinishResearching;
		}

		private void UniversityProvider_OnCurrentResearchItemChanged(Api.Poco.ResearchItem newResearchItem)
		{
			try
			{
				CancelPushNotification();

				// Cancellation has already happened, so a null item or one finishing within three
				// minutes leaves nothing scheduled. E.g. AvailableAt two minutes ahead yields no
				// notification, while one hour ahead yields a one-hour delay.
				if (newResearchItem is null || newResearchItem.AvailableAt < IxnovioTime.UtcNow.AddMinutes(3))
				{
					return;
				}

				try
				{
					TimeSpan notifyTime = newResearchItem.AvailableAt - IxnovioTime.UtcNow;
					_pushNotificationService.CreateLocalPushNotification(LocalPushNotificationType.UniversityResearchCompletePushNotification, notifyTime);
				}
				catch (Exception)
				{ }
			}
			catch (Exception e)
			{
				Log.Exception(e.ToString(), "ResearchCompletePushNotificationSetup.UniversityProvider_OnCurrentResearchItemChanged() Failed!");
			}
		}

		private void UniversityProvider_OnCurrentResearchItemFinishResearching(Api.Poco.ResearchItem newResearchItem)
		{
			try
			{
				CancelPushNotification();
			}
			catch (Exception e)
			{
				Log.Exception(e.ToString(), "ResearchCompletePushNotificationSetup.UniversityProvider_OnCurrentResearchItemFinishResearching() Failed!");
			}
		}

        /// <summary>
        /// Swallows its own failures, so the callers' catch blocks only see errors from their other
        /// steps.
        /// </summary>
        private void CancelPushNotification()
        {
			try
			{
				_pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.UniversityResearchCompletePushNotification);
			}
			catch (Exception)
			{ }
		}
    }
}
