/*
 * Applies the shared parts of server responses to client state. The inventory queue, resources and
 * cards go to the player inventory, achievement updates are merged into the achievements provider,
 * alert icons go to the alert service, and pending push notifications trigger a notification
 * refresh. Each Use method takes one response interface, so a response implementing several of
 * them can be passed to each in turn. All services except the dialog service are injected lazily
 * and resolved on first use.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Notifications;
using Ixnovio.Mobile.UI.DialogService;
using Zenject;

namespace Ixnovio.Api
{
    public class ResponseHandler : IResponseHandler
    {
        #region Members

        Lazy<IPlayerInventory> _playerInventory;
        Lazy<IAchievementsProvider> _achievementsProvider;
        Lazy<IAlertIconService> _alertIconService;
        Lazy<INotificationService> _notificationService;
        IDialogService _dialogService;

        #endregion

        #region ctor

        [Inject]
        public ResponseHandler(Lazy<IPlayerInventory> playerInventory,
                               Lazy<IAchievementsProvider> achievementsProvider,
                               Lazy<IAlertIconService> alertIconService,
                               IDialogService dialogService,
                               Lazy<INotificationService> notificationService)
        {
            _playerInventory = playerInventory;
            _achievementsProvider = achievementsProvider;
            _alertIconService = alertIconService;
            _dialogService = dialogService;
            _notificationService = notificationService;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Handles standard resource requests
        /// </summary>
        /// <param name="resourceResponse"></param>
        public void UseResourceResponse(IResourceResponse resourceResponse)
        {
            // A missing queue becomes an empty one and is still passed on, so the inventory queue
            // is replaced on every call. The cast projection is deferred until the inventory
            // enumerates it.
            var inventoryQueue = resourceResponse.InventoryQueue == null ? new List<ResourceTransaction>() :
                resourceResponse.InventoryQueue.Select(tp => (ResourceTransaction)tp);

            _playerInventory.Value.SetInvetoryQueue(inventoryQueue);

            // Resources are updated only when the response lists at least one, so a null or empty
            // list leaves current values as they are; Count() walks the whole sequence to check
            // this.
            if(resourceResponse.UpdatedPlayerInventory != null && resourceResponse.UpdatedPlayerInventory.Count() > 0)
            {
                var updatedResources = resourceResponse.UpdatedPlayerInventory.Select(rp => (Resource)rp);

                _playerInventory.Value.UpdateResources(updatedResources);
            }

            // Cards follow the same rule as resources: they are left untouched unless at least one
            // card is listed.
            if(resourceResponse.UpdatedCardInventory != null && resourceResponse.UpdatedCardInventory.Count() > 0)
            {
                var updatedCards = resourceResponse.UpdatedCardInventory.Select(rp => (Card)rp);

                _playerInventory.Value.UpdateCards(updatedCards);
            }
        }

        /// <summary>
        /// Handles the IAchievementResponse (and children).
        /// </summary>
        /// <param name="achievementResponse"></param>
        public void UseAchievementResponse(IAchievementResponse achievementResponse)
        {
            // Each entry is merged asynchronously. The current achievement is fetched, then a new
            // one is stored with the update's tier, value and flags but with the old tier tables.
            if(achievementResponse.UpdatedAchievements != null &&
               achievementResponse.UpdatedAchievements.Count > 0)
            {
                foreach(var updatedAchievement in achievementResponse.UpdatedAchievements)
                {
                    // The numeric type is cast to the enum that the provider uses as its key.
                    var updatedAchievementType = (AchievementTypeEnum)updatedAchievement.AchievementType;

                    _achievementsProvider.Value.GetAchievement(updatedAchievementType)
                                         .Done((oldAchievement) => {

                                             var newAchievement = new Achievement
                                             {
                                                 CurrentTier = updatedAchievement.CurrentTier,
                                                 TierValue = updatedAchievement.UpdatedValue,
                                                 TieredRewards = oldAchievement.TieredRewards,
                                                 TieredTasks = oldAchievement.TieredTasks,
                                                 CanCollect = updatedAchievement.CanCollect,
                                                 BannerShown = updatedAchievement.BannerShown
                                             };

                                             _achievementsProvider.Value.UpdateAchievement(updatedAchievementType, newAchievement);
                                         });
                }
            }
        }

        /// <summary>
        /// Handles the IAlertIconResponse (and children).
        /// </summary>
        /// <param name="alertIconResponse"></param>
        public void UseAlertIconResponse(IAlertIconResponse alertIconResponse)
        {
            // A null or empty icon list returns early, so existing icons are kept rather than
            // cleared.
            if(alertIconResponse.AlertIcons == null || !alertIconResponse.AlertIcons.Any())
            {
                return;
            }

            // Each proto is cast through AlertIcon's explicit conversion, and the sequence stays
            // deferred until the service enumerates it.
            var alertIcons = alertIconResponse.AlertIcons.Select(aip => (AlertIcon)aip);

            _alertIconService.Value.UpdateAlertIcons(alertIcons);
        }

        /// <summary>
        /// Aliases the DialogService HandleMessage.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public void HandleMessage(string title, string message)
        {
            // Forwards the title and message to DisplayAlert with both extra flags set to false.
            _dialogService.DisplayAlert(title, message, false, false);
        }

        /// <summary>
        /// Handles the default response.
        /// </summary>
        /// <param name="protoResponseBase"></param>
        public void UseDefaultResponse(IProtoResponseBase protoResponseBase)
        {
            // Only the pending-notifications flag is read; when it is false, nothing happens.
            if(protoResponseBase.PendingPushNotifications)
            {
                _notificationService.Value.UpdateNotifcations();
            }
        }

        #endregion
    }
}
