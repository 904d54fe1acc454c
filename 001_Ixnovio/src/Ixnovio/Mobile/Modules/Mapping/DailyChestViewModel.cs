/*
 * Binding view model for one day's chest in the user profile's list of daily chests. Each tick it
 * refreshes a countdown or status text from the chest's availability time, about once a second. It
 * also decides when the chest becomes claimable or when a day has passed and the profile's bonus
 * stack must reset. Pressing the chest marks it as the pressed one among its siblings, loads the
 * chest model and triggers the loot crate. FactoryHandler registers instances with the
 * TickableManager, and Dispose removes them.
 */
using RSG;

using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class DailyChestViewModel : ViewModel, ITickable, IDisposable
    {
        public class Factory : Factory<DailyChestViewModel> { }
        /// <summary>
        /// Creates each instance from the container and adds it to the TickableManager so that Tick
        /// runs; Dispose is the matching removal.
        /// </summary>
        public class FactoryHandler : IFactory<DailyChestViewModel>
        {
            private DiContainer _container;
            private TickableManager _tickableManager;

            #region Zenject Constructor

            [Inject]
            public FactoryHandler(DiContainer diContainer, TickableManager tickableManager)
            {
                _container = diContainer;
                _tickableManager = tickableManager;
            }

            #endregion

            #region Implementations

            /// <summary>
            /// Create the item and track the life cycle of the object
            /// </summary>
            public DailyChestViewModel Create()
            {
                var item = _container.Instantiate<DailyChestViewModel>();
                _tickableManager.Add(item);
                return item;
            }

            #endregion
        }


        private DailyLootCrate _dailyLootCrate;
        private UserProfileViewModel _userProfileViewModel;

        private TickableManager _tickableManager;
        private ITime _time;
        private MappingStateSignal _mappingStateSignal;

        // View Data properties
        private bool _claimed;
        /// <summary>
        /// Becomes true on the first assignment to Claimed. Until then UpdateAvailableAtText only
        /// shows the countdown and skips the claimable and reset checks.
        /// </summary>
        private bool _claimedSetup;
        private DateTime _availableAtTime;
        private string _dayAvailableText;
        private string _availableAtText;
        private bool _canClaim;
        private BuildingTypeEnum _chestType;
        private KeyValuePair<BuildingTypeEnum, bool> _chestTypeStatus;

        /// <summary>
        /// Starts at 1 so the first Tick refreshes the text immediately.
        /// </summary>
        private float _checkTime = 1;
        /// <summary>
        /// Blocks repeated presses while SetModel is pending, and is restored on both success and
        /// failure.
        /// </summary>
        private bool _canClickChest = true;
        /// <summary>
        /// True only on the chest pressed last, so a cancelled claim reopens that chest alone.
        /// </summary>
        private bool _claimPressed;

        #region Zenject Constructor

        [Inject]
        public DailyChestViewModel(DailyLootCrate dailyLootCrate, UserProfileViewModel userProfileViewModel, TickableManager tickableManager, ITime time, MappingStateSignal mappingStateSignal)
        {
            _dailyLootCrate = dailyLootCrate;
            _userProfileViewModel = userProfileViewModel;
            _tickableManager = tickableManager;
            _time = time;
            _mappingStateSignal = mappingStateSignal;

            // Cancelling a claim reopens the chest last pressed. CanClaim is set first because the Claimed
            // setter only changes CanClaim when Claimed is true.
            _dailyLootCrate.OnCancelClaimEvent +=new DailyLootCrateCancelClaimEventHandler((() =>
            {
                if (!_claimPressed) return;
                _claimPressed = false;
                CanClaim = true;
                Claimed = false;
            }));
        }

        #endregion

        #region Public Properties

        [Binding]
        public bool Claimed
        {
            get { return _claimed; }

            // Sets "Claimed!" when true, or "Tap to Open!" only when false and CanClaim is already
            // true; otherwise the text is left unchanged. It then republishes ChestTypeStatus and,
            // when true, clears CanClaim after the text is chosen.
            set
            {
                _claimed = value;
                _claimedSetup = true;
                OnPropertyChanged("Claimed");

                if (Claimed)
                {
                    AvailableAtText = "Claimed!";
                }
                else if (CanClaim)
                {
                    AvailableAtText = "Tap to Open!";
                }
                ChestTypeStatus = new KeyValuePair<BuildingTypeEnum, bool>(ChestType, Claimed);

                if (Claimed)
                {
                    CanClaim = false;
                }
            }
        }

        [Binding]
        public DateTime AvailableAtTime
        {
            get { return _availableAtTime; }

            // Recomputes the day label and the status text at once rather than waiting for the
            // next tick.
            set
            {
                _availableAtTime = value;
                OnPropertyChanged("AvailableAtTime");

                SetDayAvailableText();
                UpdateAvailableAtText();
            }
        }

        [Binding]
        public string DayAvailableText
        {
            get { return _dayAvailableText; }

            set
            {
                _dayAvailableText = value;
                OnPropertyChanged("DayAvailableText");
            }
        }

        [Binding]
        public string AvailableAtText
        {
            get { return _availableAtText; }

            set
            {
                _availableAtText = value;
                OnPropertyChanged("AvailableAtText");
            }
        }

        [Binding]
        public bool CanClaim
        {
            get { return _canClaim; }
            set
            {
                _canClaim = value;
                OnPropertyChanged("CanClaim");
            }
        }

        [Binding]
        public BuildingTypeEnum ChestType
        {
            get { return _chestType; }

            set
            {
                _chestType = value;
                OnPropertyChanged("ChestType");

                ChestTypeStatus = new KeyValuePair<BuildingTypeEnum, bool>(ChestType, Claimed);
            }
        }

        [Binding]
        public KeyValuePair<BuildingTypeEnum, bool> ChestTypeStatus
        {
            get { return _chestTypeStatus; }

            set
            {
                _chestTypeStatus = value;
                OnPropertyChanged("ChestTypeStatus");
            }
        }

        #endregion

        public void Tick()
        {
            // The value is checked before the frame time is added, and subtracting 1 keeps any
            // leftover time. With 0.4 s frames the refreshes fall at 0, 1.2, 2.0 and 3.2 s.
            if (_checkTime >= 1f)
            {
                _checkTime--;

                UpdateAvailableAtText();
            }
            _checkTime += _time.DeltaTime;
        }

        /// <summary>
        /// Undoes the TickableManager registration made by FactoryHandler so Tick stops being
        /// called.
        /// </summary>
        public void Dispose()
        {
            _tickableManager.Remove(this);
        }

        /// <summary>
        /// A future time shows a countdown. For a past time, once Claimed has been set, an
        /// unclaimed chest more than a day overdue resets the bonus stack. Otherwise an unclaimed
        /// chest becomes claimable once and refreshes every sibling's day label. A claimed chest
        /// resets the stack only if it is last in the list and a day has passed. Example: an
        /// unclaimed chest due 09:00 yesterday, checked at 10:00 today, is 25 h overdue and resets.
        /// </summary>
        private void UpdateAvailableAtText()
        {
            if (AvailableAtTime > IxnovioTime.UtcNow)
            {
                AvailableAtText = AvailableAtTime.ToCountdownText();
            }
            else if (_claimedSetup)
            {
                if (!Claimed)
                {
                    // if time is over a day ago reset the bonus stack
                    if (IxnovioTime.UtcNow - AvailableAtTime >= TimeSpan.FromDays(1))
                    {
                        ResetBonusStack();
                    }
                    else if (!CanClaim)
                    {
                        CanClaim = true;
                        AvailableAtText = "Tap to Open!";

                        foreach (var dailyChestViewModel in _userProfileViewModel.DailyChestList)
                        {
                            dailyChestViewModel.SetDayAvailableText();
                        }
                    }
                }
                else if (_userProfileViewModel.DailyChestList.Last() == this && IxnovioTime.UtcNow - AvailableAtTime >= TimeSpan.FromDays(1))
                {
                    ResetBonusStack();
                }
            }        
        }

        /// <summary>
        /// Zeroes the profile's bonus stack and has the profile rebuild its chest list from today's
        /// UTC date and reset its scroll position.
        /// </summary>
        private void ResetBonusStack()
        {
            _userProfileViewModel.BonusStack = 0;
            _userProfileViewModel.SetupDailyChestListFromAvailableTime(IxnovioTime.UtcNow.Date);
            _userProfileViewModel.SetScrollPosition();
        }

        /// <summary>
        /// Compares calendar dates, not times, so chests due at 23:59 today and 00:01 tomorrow read
        /// "Today" and "Tomorrow". Differences outside -6 to 6 days fall through to the last text.
        /// </summary>
        public void SetDayAvailableText()
        {
            var daysUntilAvailable = (AvailableAtTime.Date - IxnovioTime.UtcNow.Date).Days;

            DayAvailableText = daysUntilAvailable == -6
                ? "6 days ago"
                : daysUntilAvailable == -5
                    ? "5 days ago"
                    : daysUntilAvailable == -4
                        ? "4 days ago"
                        : daysUntilAvailable == -3
                            ? "3 days ago"
                            : daysUntilAvailable == -2
                                ? "2 days ago"
                                : daysUntilAvailable == -1
                                    ? "Yesterday"
                                    : daysUntilAvailable == 0
                                        ? "Today"
                                        : daysUntilAvailable == 1
                                            ? "Tomorrow"
                                            : daysUntilAvailable == 2
                                                ? "In 2 days"
                                                : daysUntilAvailable == 3
                                                    ? "In 3 days"
                                                    : daysUntilAvailable == 4
                                                        ? "In 4 days"
                                                        : daysUntilAvailable == 5
                                                            ? "In 5 days"
                                                            : daysUntilAvailable == 6
                                                                ? "In 6 days"
                                                                : "NOT IN CURRENT WEEK!";
        }

        #region Binding Events

        /// <summary>
        /// Ignored while a press is pending or when the crate reports it cannot be used. The
        /// crate's building type is set to this chest's type before its model loads. On failure the
        /// chest is reopened, with CanClaim set before Claimed, and pressing is re-enabled.
        /// </summary>
        [Binding]
        public void OnChestPressed()
        {
            if (!_canClickChest || !_dailyLootCrate.CanUseDailyLootCrate) return;

            _canClickChest = false;

            foreach (var dailyChestViewModel in _userProfileViewModel.DailyChestList)
            {
                dailyChestViewModel._claimPressed = dailyChestViewModel == this;
            }

            _dailyLootCrate.Entity.BuildingType = ChestType;
            _dailyLootCrate.SetModel().Done(() =>
            {
                _dailyLootCrate.OnClicked();
                _canClickChest = true;
            }, ex => {
                Ixnovio.Common.Log.Exception(ex.Message, "DailyChestViewModel.OnChestPressed");

                CanClaim = true;
                Claimed = false;
                _canClickChest = true;
            });
        }

        #endregion
    }
}
