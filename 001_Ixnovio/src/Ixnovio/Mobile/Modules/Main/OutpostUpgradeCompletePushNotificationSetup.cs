/*
 * Keeps one local push notification scheduled for the end of the latest non-Base building upgrade.
 * It subscribes to OnBuildingUpgraded in its constructor, so it is active as soon as it is
 * created.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	public class OutpostUpgradeCompletePushNotificationSetup
	{
		private readonly IPlayerBuildingsProvider _playerBuildingsProvider;
		private readonly IPushNotificationService _pushNotificationService;

		[Inject]
		public OutpostUpgradeCompletePushNotificationSetup(
			IPlayerBuildingsProvider playerBuildingsProvider,
			IPushNotificationService pushNotificationService
		)
		{
			_playerBuildingsProvider = playerBuildingsProvider;
			_pushNotificationService = pushNotificationService;

			_playerBuildingsProvider.OnBuildingUpgraded += PlayerBuildingsProvider_OnBuildingUpgraded;
		}

		private void PlayerBuildingsProvider_OnBuildingUpgraded(Api.Poco.MapEntity newMapEntity)
		{
			try
			{
				// Base upgrades, and upgrades finishing within three minutes, return before the
				// cancel, so an earlier scheduled outpost notification stays in place. E.g. a
				// LevelAvailableAt 10 minutes away schedules a 10-minute delay; one 2 minutes away
				// does nothing.
				if (newMapEntity is null || newMapEntity.LevelAvailableAt < IxnovioTime.UtcNow.AddMinutes(3) || newMapEntity.BuildingType == BuildingTypeEnum.Base)
				{
					return;
				}
				try
				{
					// Cancelling first replaces any pending outpost notification, since both calls
					// use the same type and id. Each call's failure is swallowed separately, so a
					// failed cancel still lets the new one be scheduled.
					_pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.OutpostFinishedUpgradingPushNotification);
				}
				catch (Exception)
				{ }

				try
				{
					TimeSpan notifyTime = newMapEntity.LevelAvailableAt - IxnovioTime.UtcNow;
					_pushNotificationService.CreateLocalPushNotification(LocalPushNotificationType.OutpostFinishedUpgradingPushNotification, notifyTime);
				}
				catch (Exception)
				{ }
			}
			catch (Exception e)
			{
				Log.Exception(e.ToString(), "OutpostUpgradeCompletePushNotificationSetup.PlayerBuildingsProvider_OnBuildingUpgraded() Failed!");
			}
		}
	}
}
