/*
 * Turns outpost-raid notifications into a batched loot popup and a per-raid event. Handle raises
 * OnPlayerOutpostRaided at once and queues the notification. If no wait is running, it starts a
 * timer. The timer delays briefly, then polls until popups are allowed and the loot view is not
 * already active. PopupPlayerOutpostRaided then drains the queue into the shared
 * OutpostLootedViewModel and adds that view. Unlike the base-attack handler, it makes no
 * online/offline distinction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Notifications;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	public class PlayerOutpostRaidedPopupNotificationHandler : INotificationHandler<OutpostRaidedNotification>, IPlayerOutpostRaidedPopupNotificationHandler
	{
		private readonly INotificationService _notificationService;

		private readonly NotificationPopupMainViewModel _notificationPopupMainViewModel;
		private readonly OutpostLootedViewModel _outpostLootedViewModel;

		private bool _isQueuingNotifications;
		/// <summary>
		/// Raids received since the last popup; the flag above prevents a second timer while one is
		/// already waiting.
		/// </summary>
		private List<OutpostRaidedNotification> _queuedNotifications = new List<OutpostRaidedNotification>();
		public bool CanShowPopup { get; set; }

		/// <summary>
		/// Raised once per notification with the outpost id and remaining reserve, before the popup
		/// is queued.
		/// </summary>
		public event OnPlayerOutpostRaidedHandler OnPlayerOutpostRaided;

		[Inject]
		public PlayerOutpostRaidedPopupNotificationHandler(INotificationService notificationService, NotificationPopupMainViewModel notificationPopupMainViewModel, OutpostLootedViewModel outpostLootedViewModel)
		{
			_notificationService = notificationService;
			_notificationPopupMainViewModel = notificationPopupMainViewModel;
			_outpostLootedViewModel = outpostLootedViewModel;

			_notificationService.RegisterNotificationHandler<OutpostRaidedNotification, PlayerOutpostRaidedPopupNotificationHandler>(this);

			CanShowPopup = true;
		}

		public void Handle(OutpostRaidedNotification notifcation)
		{
			// A failing subscriber is logged so its exception cannot stop the notification from
			// being queued.
			try
			{
				if (OnPlayerOutpostRaided != null)
				{
					OnPlayerOutpostRaided(notifcation.OutpostId, notifcation.ResourceReserve);
				}
			}
			catch (Exception ex)
			{
				Log.Exception(ex.Message, $"{nameof(PlayerOutpostRaidedPopupNotificationHandler)}.Handle() - OnPlayerOutpostRaided invoke failed");
			}

			_queuedNotifications.Add(notifcation);

			// Any notification, including the first after a drain, starts the wait when none is
			// running.
			if (!_isQueuingNotifications)
			{
				_isQueuingNotifications = true;

				var queuePromiseTimer = new PromiseTimer()
					.Run();

				queuePromiseTimer
					.WaitFor(1)
					.Then(() =>
					{
						return queuePromiseTimer.WaitUntil(timeData => CanShowPopup &&
																	   !_notificationPopupMainViewModel.ActiveViews.Contains(_outpostLootedViewModel));
					})
					.Then(() => queuePromiseTimer.Stop())
					.Done(() => PopupPlayerOutpostRaided());
			}
		}

		private void PopupPlayerOutpostRaided()
		{
			// Copying and clearing first means raids arriving later go into a new batch.
			var copyList = _queuedNotifications.ToList();
			_queuedNotifications.Clear();

			_isQueuingNotifications = false;

			_outpostLootedViewModel.LootedEntrys.Clear();

			foreach (var queuedNotification in copyList)
			{
				// Only the first raided resource is shown. A null list yields a zero None
				// resource. An empty list yields null, which the fallbacks below also turn into 0
				// and None.
				Resource resourceLost = queuedNotification.ResourcesRaided != null ? queuedNotification.ResourcesRaided.FirstOrDefault() : new Resource
				{
					ResourceValue = 0,
					ResourceType = Communication.Protobuf.ItemTypeEnum.None
				};

				var lootedEntryViewModel = new LootedEntryViewModel
				{
					LootedAmount = resourceLost?.ResourceValue ?? 0,
					ResourceLost = resourceLost?.ResourceType ?? Communication.Protobuf.ItemTypeEnum.None,
					TimeAgo = IxnovioTime.UtcNow - queuedNotification.RaidedAt,
					UserName = queuedNotification.RaiderUsername
				};

				_outpostLootedViewModel.LootedEntrys.Add(lootedEntryViewModel);
			}

			_notificationPopupMainViewModel.AddView(_outpostLootedViewModel);
		}
	}
}
