/*
 * Bridges OneSignal remote pushes and on-device local notifications to the game's services.
 * Initialize starts OneSignal and creates the local notification channels. The subscription
 * observer and the login signal send the device's OneSignal user id to the server, holding back
 * until a JWT exists, and the logout signal deletes it. Incoming pushes carry base64 protobuf
 * payloads keyed by numeric notification type; they are decoded into POCOs, marked read on the
 * server and passed together to INotificationService. Local notifications use the enum value as
 * their id and the enum name as their channel id, so scheduling and cancelling a type address the
 * same id.
 */
using System;
using System.Collections.Generic;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Notifications;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.LoadingScreen;
using NotificationData = Ixnovio.Communication.Protobuf.NotificationData;
using Ixnovio.Tutorial;
using RSG;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	public class OneSignalPushNotificationService : IPushNotificationService, IInitializable
	{
		private readonly IApiClient _apiClient;
		private readonly IJwtProvider _jwtProvider;
		private readonly INotificationService _notificationService;
		private readonly ITextProvider _textProvider;
		/// <summary>
		/// Lazy, so these services are resolved only when OnLoginReceived first reads Value.
		/// </summary>
		private readonly Zenject.Lazy<ITutorialService> _tutorialService;
		private readonly Zenject.Lazy<ILoadingScreenService> _loadingScreenService;
		private readonly LogoutSignal _logoutSignal;
		private readonly LoginSignal _loginSignal;

		[Inject]
		public OneSignalPushNotificationService(
			IApiClient apiClient,
			LogoutSignal logoutSignal,
			IJwtProvider jwtProvider,
			INotificationService notificationService,
			LoginSignal loginSignal,
			Zenject.Lazy<ITutorialService> tutorialService,
			Zenject.Lazy<ILoadingScreenService> loadingScreenService,
			ITextProvider textProvider
		)
		{
			_apiClient = apiClient;
			_logoutSignal = logoutSignal;
			_jwtProvider = jwtProvider;
			_notificationService = notificationService;
			_loginSignal = loginSignal;
			_tutorialService = tutorialService;
			_loadingScreenService = loadingScreenService;
			_textProvider = textProvider;

			// Subscribed in the constructor, so login and logout are handled even before
			// Initialize runs.
			_logoutSignal += OnLogoutReceived;
			_loginSignal += OnLoginReceived;
		}

		public void Initialize()
		{
			try
			{
				// OneSignal shows nothing itself while the app is in focus and does not prompt for
				// permission automatically. Received payloads go to
				// OnOneSignalNotificationReceived. Any exception during setup is swallowed so the
				// local channels below are still created.
				OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
					.InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
					.Settings(new Dictionary<string, bool>() { { "kOSSettingsAutoPrompt", false } })
					.HandleNotificationReceived(OnOneSignalNotificationReceived)
					.EndInit();

				OneSignal.subscriptionObserver += OnOneSignalSubscriptionStateUpdated;
			}
			catch { }

			SetupLocalNotificationChannels();
		}

		/// <summary>
		/// Forwards a new OneSignal user id to the server; changes without a user id are ignored.
		/// The promise from UpdateNotificationId is discarded here.
		/// </summary>
		private void OnOneSignalSubscriptionStateUpdated(OSSubscriptionStateChanges oSSubscriptionStateChanges)
		{
			if (oSSubscriptionStateChanges != null && oSSubscriptionStateChanges.to != null && oSSubscriptionStateChanges.to.userId != null)
			{
				string notificationId = oSSubscriptionStateChanges.to.userId;
				UpdateNotificationId(notificationId);
			}
		}

		/// <summary>
		/// Each key of additionalData is a notification type number and its value a base64
		/// protobuf. Non-integer keys such as "foo" are skipped. Any integer is cast to the enum,
		/// and types other than PlayerBaseAttacked and PlayerOutpostRaided are decoded but dropped.
		/// A decode failure is logged and the loop moves to the next key. The collected set goes to
		/// HandleNotifications even when it is empty.
		/// </summary>
		private void OnOneSignalNotificationReceived(OSNotification oSNotification)
		{
			Dictionary<string, object> retreivedNotificationData = oSNotification.payload.additionalData;

			// Create a collection to store the decoded notifications
			RetreiveNotifications notificationData = new RetreiveNotifications();

			// Protobuf Deserialization Here
			foreach (string key in retreivedNotificationData.Keys)
			{
				Int32 notificationIdentifier;
				if (!Int32.TryParse(key, out notificationIdentifier)) // Invalid notification identifier
				{
					continue;
				}

				// Valid notifiation identifier, try to get data
				NotificationData.NotificationTypeEnum notificationType = (NotificationData.NotificationTypeEnum)notificationIdentifier;
				String notificationBase64String = retreivedNotificationData[key].ToString();
				if (notificationBase64String != null)
				{
					// Get base64 String and deserialize bytes into a ProtoBuf object
					try
					{
						byte[] notificationProtoBytes = Convert.FromBase64String(notificationBase64String);
						NotificationData.NotificationDataProto objectDataFromById = ProtobufSerializer.Deserialize<NotificationData.NotificationDataProto>(notificationProtoBytes);

						// Create POCO objects and add to notification data
						if (notificationType == NotificationData.NotificationTypeEnum.PlayerBaseAttacked)
						{
							// The proto is converted by explicit cast. The server is told the
							// notification is read as soon as it is collected, and the Put's
							// result is not awaited.
							BaseAttackedNotification baseAttackedNotification = (BaseAttackedNotification)objectDataFromById;
							notificationData.BaseNotifications.Add(baseAttackedNotification);
							_apiClient.Player.NotificationIdentifier.MarkAsRead.Put(baseAttackedNotification.Identifier);
						}
						else if (notificationType == NotificationData.NotificationTypeEnum.PlayerOutpostRaided)
						{
							OutpostRaidedNotification outpostRaidedNotification = (OutpostRaidedNotification)objectDataFromById;
							notificationData.OutpostNotifications.Add(outpostRaidedNotification);
							_apiClient.Player.NotificationIdentifier.MarkAsRead.Put(outpostRaidedNotification.Identifier);
						}
					}
					catch (Exception e)
					{
						Log.Exception(e.Message, "OneSignalPushNotificationService - Failed reading data");
						continue;
					}
				}
			}

			_notificationService.HandleNotifications(notificationData);
		}

		/// <summary>
		/// The enum's integer value is the notification id, the same id CreateLocalPushNotification
		/// schedules under.
		/// </summary>
		public void CancelLocalPushNotification(LocalPushNotificationType localPushNotificationType)
		{
			LocalNotification.CancelNotification((int)localPushNotificationType);
		}

		public void CreateLocalPushNotification(LocalPushNotificationType localPushNotificationType, TimeSpan notifyTime)
		{
			// Title and body are looked up by text keys built from the enum name, e.g.
			// "DailyLootCrateReadyPushNotification.Title" and
			// "DailyLootCrateReadyPushNotification.Body", and are read back in that order. The
			// last argument is the channel id created in SetupLocalNotificationChannels.
			_textProvider.GetText(new string[] { $"{localPushNotificationType}.Title", $"{localPushNotificationType}.Body" }).Done(notificationText =>
			{
				LocalNotification.SendNotification((int)localPushNotificationType, notifyTime, notificationText[0], notificationText[1], new UnityEngine.Color32(251, 166, 94, 255), true, true, true, String.Empty, null, localPushNotificationType.ToString());
			}, ex =>
			{
				Log.Exception(ex.ToString(), "OneSignalPushNotificationService.CreateLocalPushNotification - Failed to get notification text!");
				LocalNotification.SendNotification((int)localPushNotificationType, notifyTime, string.Empty, $"{localPushNotificationType}", new UnityEngine.Color32(251, 166, 94, 255), true, true, true, String.Empty, null, localPushNotificationType.ToString());
			});
		}

		/// <summary>
		/// Resolves true at once without prompting, so the access check in OnLoginReceived always
		/// passes.
		/// </summary>
		public IPromise<bool> RequestAccess()
		{
			return Promise<bool>.Resolved(true);
		}

		/// <summary>
		/// Creates six channels, each with its enum value's name as channel id. Every call has its
		/// own try, so one failure does not block the rest.
		/// </summary>
		private void SetupLocalNotificationChannels()
		{
			try
			{
				LocalNotification.CreateChannel(LocalPushNotificationType.BaseBuildingFinishedBuildingPushNotification.ToString(), "Base Construction", "Alert for completion of building construction in base", new UnityEngine.Color32(251, 166, 94, 255), true, null, LocalNotification.Importance.Default);
			}
			catch { }

			try
			{
				LocalNotification.CreateChannel(LocalPushNotificationType.BaseBuildingFinishedUpgradingPushNotification.ToString(), "Base Upgrades", "Alert for completion of building upgrade in base", new UnityEngine.Color32(251, 166, 94, 255), true, null, LocalNotification.Importance.Default);
			}
			catch { }

			try
			{
				LocalNotification.CreateChannel(LocalPushNotificationType.OutpostFinishedUpgradingPushNotification.ToString(), "Outpost Upgrades", "Alert for completion of outpost upgrade", new UnityEngine.Color32(251, 166, 94, 255), true, null, LocalNotification.Importance.Default);
			}
			catch { }

			try
			{
				LocalNotification.CreateChannel(LocalPushNotificationType.UniversityResearchCompletePushNotification.ToString(), "University Research", "Alert for completion of university research", new UnityEngine.Color32(251, 166, 94, 255), true, null, LocalNotification.Importance.Default);
			}
			catch { }

			try
			{
				LocalNotification.CreateChannel(LocalPushNotificationType.DailyLootCrateReadyPushNotification.ToString(), "Daily Chest", "Alert for available daily chest", new UnityEngine.Color32(251, 166, 94, 255), true, null, LocalNotification.Importance.Default);
			}
			catch { }

			try
			{
				LocalNotification.CreateChannel(LocalPushNotificationType.BarracksTrainingCompletePushNotification.ToString(), "Barracks Recruitment", "Alert for completion of barracks recruitment", new UnityEngine.Color32(251, 166, 94, 255), true, null, LocalNotification.Importance.Default);
			}
			catch { }
		}

		/// <summary>
		/// With a JWT, the id is Put straight away and the returned promise follows that request.
		/// Without one, a timer waits for the JWT, then until elapsedUpdates exceeds 1, then stops
		/// and re-enters this method. That call Puts directly if the JWT is still present.
		/// </summary>
		private IPromise UpdateNotificationId(string notificationId)
		{
			Promise promise = new Promise();

			if (_jwtProvider.HasJwt)
			{
				_apiClient.Player.NotificationIdentifier.Put(notificationId).Done(() =>
				{
					promise.Resolve();
				}, ex =>
				{
					Log.Exception(ex.Message, "Failed to update NotifcationIdentifier");
					promise.Reject(ex);
				});
			}
			else
			{
				IPromiseTimer updateNotificationIdPromiseTimer = new PromiseTimer().Run();

				updateNotificationIdPromiseTimer
					.WaitUntil(timeData => _jwtProvider.HasJwt)
					.Then(() => updateNotificationIdPromiseTimer.WaitUntil(timeData => timeData.elapsedUpdates > 1))
					.Then(() =>
					{
						updateNotificationIdPromiseTimer.Stop();
					})
					.Then(() => UpdateNotificationId(notificationId))
					.Done(() =>
						{
							promise.Resolve();
						},
						ex =>
						{
							promise.Reject(ex);
						});
			}

			return promise;
		}

		private void OnLogoutReceived()
		{
			try
			{
				// An id that cannot be read stays empty and no Delete is sent; neither is one without a
				// JWT, as the request would fail and fire the logout again.
				string notificationId = string.Empty;

				try
				{
					notificationId = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
				}
				catch (Exception)
				{ }

				if (!String.IsNullOrEmpty(notificationId) && _jwtProvider.HasJwt)
				{
					_apiClient.Player.NotificationIdentifier.Delete(notificationId);
				}
			}
			catch (Exception e)
			{
				Log.Exception(e.ToString(), "OneSignalPushNotificationService.OnLogoutReceived() Failed!");
			}
		}

		/// <summary>
		/// Runs once per login signal. It waits for at least one update, then for a JWT, then for
		/// the loading screen to close, then one more second. It then stops the timer and, unless
		/// the tutorial is running, Puts the current OneSignal user id. A missing or unreadable id
		/// sends nothing.
		/// </summary>
		private void OnLoginReceived()
		{
			try
			{
				IPromiseTimer promiseTimer = new PromiseTimer().Run();

				promiseTimer
					.WaitUntil(timeData => timeData.elapsedUpdates >= 1)
					.Then(() => promiseTimer.WaitUntil(timeData => _jwtProvider.HasJwt))
					.Then(() => promiseTimer.WaitUntil(timeData => !_loadingScreenService.Value.IsActive))
					.Then(() => promiseTimer.WaitFor(1f))
					.Then(() =>
					{
						promiseTimer.Stop();
					})
					.Done(() =>
					{
						if (!_tutorialService.Value.IsInTutorial)
						{
							RequestAccess().Done(hasAccess =>
							{
								if (hasAccess)
								{
									string notificationId = null;

									try
									{
										notificationId = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
									}
									catch (Exception)
									{ }

									if (!String.IsNullOrEmpty(notificationId))
									{
										_apiClient.Player.NotificationIdentifier.Put(notificationId);
									}
								}
							});
						}
					});
			}
			catch (Exception e)
			{
				Log.Exception(e.ToString(), "OneSignalPushNotificationService.OnLoginReceived() Failed1");
			}
		}
	}
}
