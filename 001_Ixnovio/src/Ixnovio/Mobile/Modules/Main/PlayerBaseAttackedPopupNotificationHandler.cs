/*
 * Keeps the player's inventory in step with base-attack notifications and batches those
 * notifications into one battle-result popup. Handle queues every notification, and only online
 * ones start the wait. ShowPopup waits briefly, then polls until popups are allowed and the shared
 * battle-result view is not already open. PopupPlayerBaseAttacked then drains the whole queue into
 * that view. The queue and the _isQueuingNotifications flag are the state shared between these
 * steps.
 */
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Notifications;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	public class PlayerBaseAttackedPopupNotificationHandler : INotificationHandler<BaseAttackedNotification>, IPlayerBaseAttackedPopupNotificationHandler
	{
		private readonly INotificationService _notificationService;
		private readonly IPlayerInventory _playerInventory;

		private readonly NotificationPopupMainViewModel _notificationPopupMainViewModel;
		private readonly BattleResultViewModel _battleResultViewModel;

		/// <summary>
		/// Pending notifications not yet shown; a single popup drains all of them at once.
		/// </summary>
		private List<BaseAttackedNotification> _queuedNotifications = new List<BaseAttackedNotification>();

		/// <summary>
		/// True while a timer is waiting to show the popup, so repeated calls start no second
		/// timer; reset when the queue is drained.
		/// </summary>
		private bool _isQueuingNotifications;
		public bool CanShowPopup { get; set; }

		[Inject]
		public PlayerBaseAttackedPopupNotificationHandler(INotificationService notificationService, IPlayerInventory playerInventory, BattleResultViewModel battleResultViewModel, NotificationPopupMainViewModel notificationPopupMainViewModel)
		{
			_notificationService = notificationService;
			_playerInventory = playerInventory;

			_notificationPopupMainViewModel = notificationPopupMainViewModel;
			_battleResultViewModel = battleResultViewModel;

			// Registration happens in the constructor, so Handle can be called as soon as the
			// container builds this handler.
			_notificationService.RegisterNotificationHandler<BaseAttackedNotification, PlayerBaseAttackedPopupNotificationHandler>(this);

			CanShowPopup = true;
		}

		public void Handle(BaseAttackedNotification notifcation)
		{
			// Offline notifications and null or empty inventories leave the inventory untouched.
			if (notifcation.UpdatedPlayerInventory != null && notifcation.UpdatedPlayerInventory.Any() && !notifcation.IsOfflineNotification)
			{
				UpdatePlayerInventory(notifcation.UpdatedPlayerInventory);
			}

			// Offline notifications are queued but start no timer; they wait for a later online
			// notification or an outside call to ShowPopup.
			_queuedNotifications.Add(notifcation);

			if (!notifcation.IsOfflineNotification)
			{
				ShowPopup();
			}
		}

		public void ShowPopup()
		{
			// With an empty queue, or a wait already running, the call does nothing.
			if (!_isQueuingNotifications && _queuedNotifications.Count > 0)
			{
				_isQueuingNotifications = true;

				var popupWithNotificationQueuePromiseTimer = new PromiseTimer()
					.Run();

				popupWithNotificationQueuePromiseTimer
					.WaitFor(1)
					.Then(() =>
					{
						// Polling until the battle-result view is no longer active keeps its
						// entries from being cleared while that view is on screen.
						return popupWithNotificationQueuePromiseTimer.WaitUntil(timeData => CanShowPopup &&
																							!_notificationPopupMainViewModel.ActiveViews.Contains(_battleResultViewModel));
					})
					.Then(() => popupWithNotificationQueuePromiseTimer.Stop())
					.Done(() => PopupPlayerBaseAttacked());
			}
		}

		private void PopupPlayerBaseAttacked()
		{
			// Copying before clearing lets notifications that arrive during the loop start a fresh
			// queue and, with the flag reset, a new timer.
			var copyList = _queuedNotifications.ToList();
			_queuedNotifications.Clear();

			_isQueuingNotifications = false;

			// The view model is shared and reused, so old entries are removed and only this batch
			// is shown.
			_battleResultViewModel.BattleRaidEntrys.Clear();

			foreach (var queuedNotification in copyList)
			{
				// TimeAgo is measured when the popup is built, not when the notification arrived;
				// an attack at 10:00 shown at 10:05 reads five minutes.
				var raidEntryViewModel = new BattleEntryViewModel
				{
					TimeAgo = IxnovioTime.UtcNow - queuedNotification.AttackedAt,
					UserName = queuedNotification.RaiderUsername,
					WasDefeated = queuedNotification.BattleOutcome != Communication.Protobuf.Battle.BattleOutcome.Defeat
				};

				_battleResultViewModel.BattleRaidEntrys.Add(raidEntryViewModel);
			}

			_notificationPopupMainViewModel.AddView(_battleResultViewModel);
		}

		private void UpdatePlayerInventory(IEnumerable<Resource> updatedPlayerInventory)
		{
			_playerInventory.UpdateResources(updatedPlayerInventory);
		}
	}
}
