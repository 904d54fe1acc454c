/*
 * Drives the panel for one of the player's own outposts. Assigning PlayerOutpost works out whether
 * the outpost can be upgraded or is still being built, and turns the remaining build time into a
 * rune price. While construction runs, Tick refreshes that price every frame. Button commands
 * either raise the view's events or fire a MappingStateSignal to switch the mapping screen. The
 * rune speed-up chains an affordability check, a confirmation dialog and a server call that
 * finishes the building. PlayerOutpost must be set before Tick or the speed-up runs, because both
 * read it without a null check.
 */
using System;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Rune;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;


namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    ///     View Model for the player outpost that display data about the player
    /// </summary>
    [Binding]
    public class PlayerOutpostViewModel : ViewModel, ITickable
    {
        #region Fields

        private readonly MappingStateSignal _mappingStateSignal;
        private readonly IDialogService _dialogService;
        private readonly IPlayerBuildingsProvider _playerBuildingsProvider;
        private readonly IPlayerInventory _playerInventory;
        private readonly IPushNotificationService _pushNotificationService;

        /// <summary>
        /// Written only through the PlayerOutpost setter. Tick, UpdateProperties and
        /// OnSpeedUpButtonPressed all dereference it.
        /// </summary>
        private MapEntity _playerOutpost;
        private bool _canUpgrade;
        private bool _underConstruction;
        private int _runeCost;

        #endregion

        #region Constructors

        /// <summary>
        ///     Create the player outpost and inject some services
        /// </summary>
        /// <param name="mappingStateSignal"></param>
        /// <param name="dialogService"></param>
        [Inject]
        public PlayerOutpostViewModel(MappingStateSignal mappingStateSignal, IDialogService dialogService, IPlayerBuildingsProvider playerBuildingsProvider, IPlayerInventory playerInventory, IPushNotificationService pushNotificationService)
        {
            _mappingStateSignal = mappingStateSignal;
            _dialogService = dialogService;
            _playerBuildingsProvider = playerBuildingsProvider;
            _playerInventory = playerInventory;
            _pushNotificationService = pushNotificationService;
        }

        #endregion

        #region Properties

        public MapEntity PlayerOutpost
        {
            get { return _playerOutpost; }
            set
            {
                _playerOutpost = value;

                // Upgrading is allowed once LevelAvailableAt has passed and the outpost is below
                // max level. Construction counts as running only between LevelStartAt and
                // LevelAvailableAt. For example, a start of 10:00, an availability of 10:30 and a
                // current time of 10:15 give UnderConstruction true and CanUpgrade false.
                CanUpgrade = PlayerOutpost.LevelAvailableAt <= IxnovioTime.UtcNow && !PlayerOutpost.IsMaxLevel;
                UnderConstruction = PlayerOutpost.LevelAvailableAt > IxnovioTime.UtcNow && PlayerOutpost.LevelStartAt <= IxnovioTime.UtcNow;

                // Runs after both flags are set, so its else-branch has the last word once the
                // finish time has already passed.
                UpdateProperties();
            }
        }

        /// <summary>
        ///     Can this outpost be upgraded
        /// </summary>
        [Binding]
        public bool CanUpgrade
        {
            get { return _canUpgrade; }
            set
            {
                _canUpgrade = value;
                OnPropertyChanged("CanUpgrade");
            }
        }

        /// <summary>
        /// Gates Tick: the rune cost is recomputed each frame only while this is true.
        /// UpdateProperties clears it when the timer runs out.
        /// </summary>
        [Binding]
        public bool UnderConstruction
        {
            get { return _underConstruction; }
            set
            {
                _underConstruction = value;
                OnPropertyChanged("UnderConstruction");
            }
        }

        /// <summary>
        ///     The amount of runes required to complete the construction
        /// </summary>
        [Binding]
        public int RuneCost
        {
            // Set by UpdateProperties from the remaining build time. The speed-up reads it both
            // for the affordability check and for the dialog text.
            get { return _runeCost; }
            set
            {
                _runeCost = value;
                OnPropertyChanged("RuneCost");
            }
        }
        #endregion

        #region Lifetime

        /// <summary>
        /// Zenject's ITickable calls this once per frame when the class is bound as tickable.
        /// Limiting the work to the construction period keeps the shown cost counting down and
        /// flips the flags when the timer expires.
        /// </summary>
        public void Tick()
        {
            if (UnderConstruction)
            {
                UpdateProperties();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        ///     Close the outpost view
        /// </summary>
        [Binding]
        public void OnExitTap()
        {
            // Clearing the flag first stops Tick from recomputing costs for a panel that is
            // closing.
            UnderConstruction = false;
            if (ExitEvent != null) ExitEvent();
        }

        [Binding]
        public void OnInfoButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.OutpostInfo);
        }

        /// <summary>
        ///     Rotate the outpost
        /// </summary>
        [Binding]
        public void Rotate()
        {
            if (RotateEvent != null) RotateEvent();
        }

        /// <summary>
        ///     Show the upgrade panel for the outpost
        /// </summary>
        [Binding]
        public void ShowUpgrade()
        {
            if (ShowUpgradeEvent != null) ShowUpgradeEvent();
        }

        /// <summary>
        ///     Speed up the outpost using runes
        /// </summary>
        [Binding]
        public void OnSpeedUpButtonPressed()
        {
            // The price is RuneCost as it stands at the moment of the tap, wrapped as a rune
            // resource for CanAfford.
            var runesResource = new Resource()
            {
                ResourceType = Ixnovio.Communication.Protobuf.ItemTypeEnum.Rune,
                ResourceValue = RuneCost
            };

            // There are three outcomes. If the player can afford it and accepts, runes are
            // applied. If they can afford it but decline, nothing happens. If they cannot afford
            // it, they are offered the shop.
            _playerInventory.CanAfford(new[] { runesResource })
                            .Done(canAfford =>
                            {
                                if (canAfford)
                                {
                                    _dialogService.DisplayAlert("Complete Construction?", $"Use <color=yellow>{(RuneCost)}</color> runes to speed up construction?", true)
                                                  .Done(accepted =>
                                                  {
                                                      if (accepted)
                                                      {
                                                          // The outpost is addressed by its map location
                                                          // truncated to integers, plus its parcel and entity
                                                          // id. The finished entity that comes back is then
                                                          // stored through UpdateBuilding.
                                                          _playerBuildingsProvider.ApplyRunes((int) PlayerOutpost.Location.x, (int) PlayerOutpost.Location.y, (int) PlayerOutpost.ParcelId, PlayerOutpost.EntityId)
                                                                                  .Then(finishedMapEntity =>
                                                                                  {
                                                                                      // Cancel notification
                                                                                      try
                                                                                      {
                                                                                          // Cancels the pending "outpost finished upgrading"
                                                                                          // local notification. Any exception is swallowed so
                                                                                          // the building update still goes ahead.
                                                                                          _pushNotificationService.CancelLocalPushNotification(LocalPushNotificationType.OutpostFinishedUpgradingPushNotification);
                                                                                      }
                                                                                      catch (Exception)
                                                                                      {
                                                                                      }

                                                                                      return _playerBuildingsProvider.UpdateBuilding((int) finishedMapEntity.Location.x, (int) finishedMapEntity.Location.y,
                                                                                                                                     (int) finishedMapEntity.ParcelId, finishedMapEntity);
                                                                                  })
                                                                                  .Done(() => { }, ex => { Log.Exception(ex.Message, "PlayerOutpostViewModel.OnSpeedUpButtonPressed: Failed to ApplyRunes"); });

                                                          // Fires as soon as the request is sent, without
                                                          // waiting for ApplyRunes to settle, so the panel
                                                          // closes while the server call is still pending.
                                                          if (ExitEvent != null) ExitEvent();
                                                      }
                                                  }, ex => { Log.Exception(ex.Message, "PlayerOutpostViewModel.OnSpeedUpButtonPressed: Dialog service error"); });
                                }
                                else
                                {
                                    _dialogService.DisplayAlert("Not enough runes!", "You don't have enough <color=yellow>runes</color>! Would you like to buy more in the <color=yellow>shop</color>?", true)
                                                  .Done(accepted =>
                                                  {
                                                      if (accepted)
                                                      {
                                                          // Closes the panel before switching the mapping
                                                          // state to the in-app purchase shop.
                                                          if (ExitEvent != null) ExitEvent();
                                                          _mappingStateSignal.Fire(MappingState.InAppPurchaseShop);
                                                      }
                                                  });
                                }
                            });
        }

        #endregion

        #region Events

        /// <summary>
        ///     Event for the exit method call
        /// </summary>
        public event PlayerOutpostViewModelExitEventHandler ExitEvent;

        /// <summary>
        ///     Event for the method to rotate the outpost
        /// </summary>
        public event PlayerOutpostViewModelRotateEventHandler RotateEvent;

        /// <summary>
        ///     Event for the method to show the upgrade panel
        /// </summary>
        public event PlayerOutpostViewModelShowUpgradeEventHandler ShowUpgradeEvent;
        

        #endregion

        #region Helpers

        private void UpdateProperties()
        {
            // A positive number of seconds until LevelAvailableAt means the outpost is still
            // building. For example, 90.7 seconds left is floored at 0 by Mathf.Max, then cast to
            // uint (giving 90), then passed to ConvertToRunes.
            if ((PlayerOutpost.LevelAvailableAt - IxnovioTime.UtcNow).TotalSeconds > 0)
            {
                RuneCost = RuneConversion.ConvertToRunes((uint) Mathf.Max((float) (PlayerOutpost.LevelAvailableAt - IxnovioTime.UtcNow).TotalSeconds, 0));
            }
            else
            {
                // Once the finish time has passed, construction ends and upgrading reopens unless
                // the outpost is at max level. Through Tick, this is what switches the panel out
                // of the construction state.
                UnderConstruction = false;
                CanUpgrade = !PlayerOutpost.IsMaxLevel;
            }
        }

        #endregion
    }
}
