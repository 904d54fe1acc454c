/*
 * Drives the town hall panel of the base view. It exposes bindable properties for the citizen
 * count and claim countdown, base-name editing, and tax accrual, collection and the ad-funded tax
 * boost. The constructor stores the services, registers with the tick manager, requests the
 * starting values from the great hall, inventory and university providers, and subscribes to their
 * change events. Those values arrive through property setters that update derived properties and
 * the alert and citizen-collection view models. Tax is recomputed from the last calculation time,
 * rates, multipliers and reserve, then animated. Collecting tax and boosting by ad save the
 * previous values and restore them if the request fails.
 */
#pragma warning disable CC0091 // Use static method
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Libraries.Advertisements;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Logger = Ixnovio.Common.Log;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class TownHallViewModel
        : ViewModel, ITickable
    {
        /// <summary>
        /// Raised only after the great hall provider has created a citizen, just before the view
        /// switches to the citizen collection state.
        /// </summary>
        public event ClaimCitizenStartEventHandler ClaimCitizenStartEvent;
        public delegate void ClaimCitizenStartEventHandler();

        private IDialogService _dialogService;
        private ICountLerpController _countLerpController;
        private ITime _time;
        private BaseViewStateSignal _baseViewStateSignal;
        private IBaseProvider _baseProvider;
        private IPlayerProfile _playerProfile;
        private IPlayerInventory _playerInventory;
        private IGreatHallProvider _greatHallProvider;
        private IAdProvider _adProvider;
        private IUniversityProvider _universityProvider;
        private ISoundService _soundService;
        private ISoundProvider _soundProvider;
        private IVfxProvider _vfxProvider;
        private ITextProvider _textProvider;
        private GreatHallAlertViewModel _greatHallAlertViewModel;
        private CitizenCollectionViewModel _citizenCollectionViewModel;

        /// <summary>
        /// TaxesBoosted as seen on the previous counted second. Tick compares it with the current
        /// value to detect the moment a boost ends.
        /// </summary>
        private bool _prevTaxBoostState;
        /// <summary>
        /// Seconds gathered from ITime.DeltaTime between refreshes. It starts at 1, so the first
        /// Tick refreshes at once.
        /// </summary>
        private float _checkTime = 1;

        private KeyValuePair<ParcelBuildingTypeEntry, int> _greatHallKeyValuePair;
        private int _citizenCount;
        private int _citizenMax;
        private bool _canGenerateCitizens;
        private bool _isClaimingCitizen;
        private bool _canPressClaimCitizen;
        private DateTime _nextCitizenDateTime;
        private string _baseName;
        private bool _baseNameConfirmCancelActive;
        private NotifyPromise<string> _userName;
        private DateTime _lastTaxCalculated;
        private int _citizenTaxRate;
        private float _taxMaxDuration;
        private int _taxReserve;
        private int _taxAmount;
        private bool _canCollectTax;
        private DateTime _lastTaxBoost;
        private DateTime _nextTaxBoostAvailableAt;
        private int _taxMultiplier;
        private bool _taxesBoosted;
        private bool _canWatchAd;

        public BaseViewState LastState { get; set; }

        [Binding]
        public KeyValuePair<ParcelBuildingTypeEntry, int> GreatHallKeyValuePair
        {
            get => _greatHallKeyValuePair;

            set
            {
                _greatHallKeyValuePair = value;
                OnPropertyChanged(nameof(GreatHallKeyValuePair));
            }
        }

        [Binding]
        public int CitizenCount
        {
            get => _citizenCount;

            set
            {
                _citizenCount = value;
                OnPropertyChanged(nameof(CitizenCount));

                // Both alert flags follow the same rule. For example, 8 citizens with room for 8
                // sets NeedsHouse and NeedsFarm to true.
                _greatHallAlertViewModel.NeedsHouse = _greatHallAlertViewModel.NeedsFarm = CitizenCount >= CitizenMax;
                
                // Recomputed here because the count is one input to CanGenerateCitizens, and that
                // setter in turn updates CanPressClaimCitizen.
                UpdateCanGenerateCitizen();

                OnPropertyChanged(nameof(TimeUntilNextCitizenText));
            }
        }

        [Binding]
        public int CitizenMax
        {
            get => _citizenMax;

            set
            {
                _citizenMax = value;
                OnPropertyChanged(nameof(CitizenMax));

                _greatHallAlertViewModel.NeedsHouse = _greatHallAlertViewModel.NeedsFarm = CitizenCount >= CitizenMax;

                UpdateCanGenerateCitizen();

                OnPropertyChanged(nameof(TimeUntilNextCitizenText));
            }
        }

        [Binding]
        public bool CanGenerateCitizens
        {
            get => _canGenerateCitizens;

            set
            {
                _canGenerateCitizens = value;
                OnPropertyChanged(nameof(CanGenerateCitizens));

                // The claim button is pressable only while generation is possible and no
                // CreateCitizen request is pending. IsClaimingCitizen applies the same rule from
                // its side.
                CanPressClaimCitizen = CanGenerateCitizens && !IsClaimingCitizen;
            }
        }

        public bool IsClaimingCitizen
        {
            get => _isClaimingCitizen;

            set
            {
                // This property is not bound and raises no change notification itself. Its only
                // effect on the view is through CanPressClaimCitizen.
                _isClaimingCitizen = value;

                CanPressClaimCitizen = CanGenerateCitizens && !IsClaimingCitizen;
            }
        }

        [Binding]
        public bool CanPressClaimCitizen
        {
            get => _canPressClaimCitizen;

            set
            {
                _canPressClaimCitizen = value;
                OnPropertyChanged(nameof(CanPressClaimCitizen));
            }
        }

        [Binding]
        public DateTime NextCitizenDateTime
        {
            get => _nextCitizenDateTime;

            set
            {
                _nextCitizenDateTime = value;
                OnPropertyChanged(nameof(NextCitizenDateTime));

                OnPropertyChanged(nameof(TimeUntilNextCitizenText));

                // Keeps the alert view model's countdown text in step with this value whenever it
                // is assigned, including the once-per-second reassignments from Tick.
                _greatHallAlertViewModel.TimeUntilNextCitizenText = NextCitizenDateTime.ToCountdownText();

                UpdateCanGenerateCitizen();
            }
        }

        [Binding]
        public string TimeUntilNextCitizenText
        {
            get
            {
                // Checked in this order: stopped generation wins over a passed time, so a full
                // town shows "Stopped!" rather than "Claim!".
                if (!CanGenerateCitizens)
                {
                    return "Stopped!";
                }
                else if (NextCitizenDateTime < IxnovioTime.UtcNow)
                {
                    return "Claim!";
                }
                else
                {
                    return NextCitizenDateTime.ToCountdownText();
                }
            }
        }

        [Binding]
        public string BaseName
        {
            get
            {
                // Loaded lazily from the base provider the first time the name is read while the
                // field is null or empty.
                if (string.IsNullOrEmpty(_baseName))
                {
                    _baseName = _baseProvider.LoadedBase.Name;
                }
                return _baseName;
            }
            set
            {
                _baseName = value;
                OnPropertyChanged(nameof(BaseName));
            }
        }

        private string _newBaseName = string.Empty;
        [Binding]
        public string NewBaseName
        {
            get
            {
                return _newBaseName;
            }
            set
            {
                _newBaseName = value;
                OnPropertyChanged(nameof(NewBaseName));
                // Every write to NewBaseName from the view commits straight away through the
                // confirm handler, not only a press of the confirm button.
                OnBaseNameConfirmButtonPressed();
            }
        }

        private bool _baseNameEditButtonActive = true;
        [Binding]
        public bool BaseNameEditButtonActive
        {
            get
            {
                return _baseNameEditButtonActive;
            }
            set
            {
                _baseNameEditButtonActive = value;
                OnPropertyChanged(nameof(BaseNameEditButtonActive));
            }
        }

        [Binding]
        public bool BaseNameConfirmCancelActive
        {
            get
            {
                return _baseNameConfirmCancelActive;
            }
            set
            {
                _baseNameConfirmCancelActive = value;
                OnPropertyChanged(nameof(BaseNameConfirmCancelActive));
            }
        }

        [Binding]
        public NotifyPromise<string> UserName
        {
            get
            {
                // Created on first read with "Anonymous" as the initial value and the profile's
                // display-name request as the source. UpdateUsername later overwrites the result.
                if (_userName == null)
                {
                    _userName = new NotifyPromise<string>("Anonymous",
                        getPromise: () => _playerProfile.GetDisplayName());
                }

                return _userName;
            }
        }
        
        private double _taxResearchMultiplier = 1d;

        public DateTime LastTaxCalculated
        {
            get => _lastTaxCalculated;

            set
            {
                _lastTaxCalculated = value;
                UpdateTaxAmount();
            }
        }

        public int CitizenTaxRate
        {
            get => _citizenTaxRate;

            set
            {
                // Computed before the field is overwritten, so it shows the truncated gain between
                // the old and new bonus rate. With multiplier 1.25, going from 10 to 14 gives
                // (int)17.5 - (int)12.5 = 17 - 12, shown as "+5". The first assignment starts from
                // 0, so it shows the full rate.
                _citizenCollectionViewModel.TaxIncreaseString =
                    $"+{(int)(value * TaxResearchMultiplier) - (int)(_citizenTaxRate * TaxResearchMultiplier)}";

                _citizenTaxRate = value;
                OnPropertyChanged(nameof(CurrentTaxRate));
            }
        }

        public double TaxResearchMultiplier
        {
            get => _taxResearchMultiplier;

            private set
            {
                _taxResearchMultiplier = value;
                // A new multiplier changes TaxRateWithBonus, TaxMax and the accrued amount, so the
                // amount is recomputed and CurrentTaxRate is announced.
                UpdateTaxAmount();
                OnPropertyChanged(nameof(CurrentTaxRate));
            }
        }

        /// <summary>
        /// Truncated to a whole number. For example, rate 10 with multiplier 1.25 gives (int)12.5 =
        /// 12.
        /// </summary>
        [Binding]
        public int TaxRateWithBonus => (int)(CitizenTaxRate * TaxResearchMultiplier);

        public float TaxMaxDuration
        {
            get => _taxMaxDuration;

            set
            {
                _taxMaxDuration = value;
                UpdateTaxAmount();
            }
        }

        /// <summary>
        /// Upper bound for the accrued tax. For example, a bonus rate of 12 per hour with a max
        /// duration of 8 gives 96.
        /// </summary>
        public int TaxMax => (int)(TaxRateWithBonus * TaxMaxDuration);

        public int TaxReserve
        {
            get => _taxReserve;

            set
            {
                _taxReserve = value;
                UpdateTaxAmount();
            }
        }

        private int _newTaxAmount;

        [Binding]
        public int TaxAmount
        {
            get => _taxAmount;

            set
            {
                // A value equal to the pending target starts no new animation. Because
                // _newTaxAmount starts at 0, an early assignment of 0 is also ignored and leaves
                // CanCollectTax unchanged.
                if (value != _newTaxAmount)
                {
                    _newTaxAmount = value;

                    // The size of the change sets how long the count animation runs.
                    int numberClaimed = Mathf.Abs(_taxAmount - value);

                    float maxDuration = 0.5f;
                    float minDuration = 0.1f;
                    int maxNumber = 500;

                    // Duration grows linearly from 0.1 s to 0.5 s over a change of 0 to 500. A
                    // change of 250 gives 0.4 / 500 × 250 + 0.1 = 0.3 s. Changes above 500 are
                    // capped at 0.5 s by the Mathf.Min below.
                    float increaseAmount = (maxDuration - minDuration) / maxNumber * numberClaimed + minDuration;

                    _countLerpController.CountTo((newValue) =>
                    {
                        // Once a newer target has been set, steps from an older animation are
                        // dropped, so two animations never fight over _taxAmount.
                        if (_newTaxAmount != value)
                        {
                            return;
                        }

                        _taxAmount = newValue;

                        OnPropertyChanged(nameof(TaxAmount));
                        // The collect flag is set only when the animation reaches its target, and
                        // only for a final amount of at least 5.
                        if (newValue == value)
                        {
                            CanCollectTax = value >= 5;
                        }

                    }, _taxAmount, value, Mathf.Min(increaseAmount, maxDuration));
                }
            }
        }

        [Binding]
        public bool CanCollectTax
        {
            get => _canCollectTax;

            set
            {
                _canCollectTax = value;
                OnPropertyChanged(nameof(CanCollectTax));
            }
        }

        public DateTime LastTaxBoost
        {
            get => _lastTaxBoost;

            set
            {
                _lastTaxBoost = value;
                // A boost counts as active for 4 hours after it started. CanWatchAd is the exact
                // opposite, so the ad button shows only when no boost is running.
                TaxesBoosted = IxnovioTime.UtcNow < LastTaxBoost.AddHours(4);
                CanWatchAd = IxnovioTime.UtcNow >= LastTaxBoost.AddHours(4);
            }
        }

        public DateTime NextTaxBoostAvailableAt
        {
            get => _nextTaxBoostAvailableAt;

            set
            {
                _nextTaxBoostAvailableAt = value;
                OnPropertyChanged(nameof(TaxBoostTimeLeftText));
                OnPropertyChanged(nameof(CanBoostTaxes));
            }
        }

        public int TaxMultiplier
        {
            get => _taxMultiplier;

            set
            {
                _taxMultiplier = value;
                UpdateTaxAmount();
            }
        }

        [Binding]
        public bool TaxesBoosted
        {
            get => _taxesBoosted;

            set
            {
                _taxesBoosted = value;
                // Setting TaxesBoosted directly, for example from the countdown getter, also
                // toggles the ad button.
                CanWatchAd = !value;
                OnPropertyChanged(nameof(TaxesBoosted));
                OnPropertyChanged(nameof(CurrentTaxRate));
            }
        }

        [Binding]
        public bool CanWatchAd
        {
            get => _canWatchAd;

            set
            {
                _canWatchAd = value;
                OnPropertyChanged(nameof(CanWatchAd));
            }
        }

        /// <summary>
        /// The boost multiplier applies only while a boost is active. For example, 12 with
        /// multiplier 2 gives 24 when boosted and 12 otherwise.
        /// </summary>
        [Binding]
        public int CurrentTaxRate => TaxRateWithBonus * (TaxesBoosted ? TaxMultiplier : 1);

        [Binding]
        public string TaxBoostTimeLeftText
        {
            get
            {
                // Reading this text after the boost time has passed also clears TaxesBoosted and
                // sets the alert's text. The getter therefore changes state each time the view
                // reads it.
                if (NextTaxBoostAvailableAt < IxnovioTime.UtcNow)
                {
                    TaxesBoosted = false;
                    _greatHallAlertViewModel.TaxBoostTimeLeftText = "Calculating...";
                    return "Calculating...";
                }
                _greatHallAlertViewModel.TaxBoostTimeLeftText = NextTaxBoostAvailableAt.ToCountdownText();
                return NextTaxBoostAvailableAt.ToCountdownText();
            }
        }

        /// <summary>
        /// The default DateTime is excluded, so boosting stays unavailable until the provider has
        /// supplied a real time.
        /// </summary>
        [Binding]
        public bool CanBoostTaxes =>
            NextTaxBoostAvailableAt <= IxnovioTime.UtcNow && NextTaxBoostAvailableAt != default;

        [Inject]
        public TownHallViewModel(
            IDialogService dialogService,
            ICountLerpController countLerpController,
            BaseViewStateSignal baseViewStateSignal,
            TickableManager tickableManager,
            IBaseProvider baseProvider,
            IPlayerProfile playerProfile,
            IPlayerInventory playerInventory,
            IGreatHallProvider greatHallProvider,
            IAdProvider adProvider,
            IUniversityProvider universityProvider,
            GreatHallAlertViewModel greatHallAlertViewModel,
            CitizenCollectionViewModel citizenCollectionViewModel,
            ISoundProvider soundProvider,
            ISoundService soundService,
            IVfxProvider vfxProvider,
            ITime time,
            ITextProvider textProvider
            )
        {
            // Every field is assigned before SetupProperties. Provider callbacks can run at once
            // for promises that are already resolved, and setters such as CitizenCount write to
            // the alert view model.
            _dialogService = dialogService;
            _countLerpController = countLerpController;
            _time = time;
            _baseViewStateSignal = baseViewStateSignal;
            playerProfile.OnDisplayNameChanged += UpdateUsername;
            _baseProvider = baseProvider;
            _playerProfile = playerProfile;
            _playerInventory = playerInventory;
            _greatHallProvider = greatHallProvider;
            _adProvider = adProvider;
            _vfxProvider = vfxProvider;
            _universityProvider = universityProvider;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _greatHallAlertViewModel = greatHallAlertViewModel;
            _citizenCollectionViewModel = citizenCollectionViewModel;

            // Registering here makes the tick manager call Tick every frame for the life of this
            // object.
            tickableManager.Add(this);

            // The initial fetch comes before the event subscriptions, so a change event can
            // overwrite a fetched value but the reverse also stays possible. Each setter simply
            // keeps the last value it received.
            SetupProperties();
            SetupEventBindings();
        }

        public void SetupFakeProperties()
        {
            CitizenCount = 4;
            CitizenMax = 8;
            NextCitizenDateTime = IxnovioTime.UtcNow;
        }

        private void SetupProperties()
        {
            // Each request is independent and may finish in any order. The setters recompute
            // derived values whenever any input arrives.
            _greatHallProvider.GetGreatHallLevel()
                .Done(greatHallLevel =>
                {
                              
                var pbte = new ParcelBuildingTypeEntry()
                {
                    ParcelBuildingType = ParcelBuildingTypeEnum.CenterTower,
                    BuildingListEntry = ParcelBuildingListEntryEnum.Base
                };

                GreatHallKeyValuePair = new KeyValuePair<ParcelBuildingTypeEntry, int>(pbte, (int)greatHallLevel);
            },
                                 (ex) => { _dialogService.DisplayAlert("Error", "Could not get Great Hall level!", false); });
            // The collection view's shown count is seeded once here. Later OnCitizenCountChanged
            // events update only CitizenCount.
            _greatHallProvider.GetCitizenCount()
                .Done(citizenCount => { CitizenCount = (int)citizenCount; _citizenCollectionViewModel.CitizenCountShown = CitizenCount; },
                                (ex) => { _dialogService.DisplayAlert("Error", "Could not get citizen count!", false); });
            _greatHallProvider.GetNextCitizenAvailableAt()
                .Done(dateTime => { NextCitizenDateTime = dateTime; }, 
                                (ex) => { _dialogService.DisplayAlert("Error", "Could not get next citizen available DateTime!", false); });
            // There is no failure handler here. Until this value arrives, LastTaxCalculated stays
            // default and UpdateTaxAmount does nothing.
            _greatHallProvider.GetTaxLastCollectedAt()
                .Done(dateTime => { LastTaxCalculated = dateTime; });
            _greatHallProvider.GetCitizenTaxRate().Done(citizenTaxRate =>
                                                           {
                                                               CitizenTaxRate = (int)citizenTaxRate;
                                                               _citizenCollectionViewModel.TaxRateShown = _citizenCollectionViewModel.TaxRate = TaxRateWithBonus;
                                                           },
                                                           ex =>
                                                           {
                                                               _dialogService.DisplayException(ex, false);
                                                           });
            _greatHallProvider.GetTaxMaxDuration()
                .Done(taxMaxDuration => { TaxMaxDuration = taxMaxDuration; }, ex => { _dialogService.DisplayException(ex, false); });
            _greatHallProvider.GetTaxReserve()
                .Done(taxReserve => { TaxReserve = taxReserve; }, ex => { _dialogService.DisplayException(ex, false); });
            _greatHallProvider.GetNextTaxBoostAvailableAt()
                .Done(dateTime => { NextTaxBoostAvailableAt = dateTime; }, ex => { _dialogService.DisplayAlert("Error", "Could not get NextTaxBoostAvailableAt DateTime!", false);});
            _greatHallProvider.GetTaxBoostStartedAt()
                .Done(dateTime => { LastTaxBoost = dateTime; }, ex => { _dialogService.DisplayAlert("Error", "Could not get TaxBoostStartedAt DateTime!", false); });
            _greatHallProvider.GetTaxBoostMultiplier()
                .Done(taxMultiplier => { TaxMultiplier = (int)taxMultiplier; },
            ex => { _dialogService.DisplayException(ex, false); });
            // If the citizen inventory item cannot be read, capacity is treated as 0, which stops
            // citizen generation.
            _playerInventory.GetInventoryItem(ItemTypeEnum.Citizen)
                .Done(item => { CitizenMax = item.ResourceMaxCapacity; },
            ex => { CitizenMax = 0; });
            _universityProvider.GetResearchBonuses()
                .Done(researchBonuses =>
                    {
                        // Only a multiplier bonus to the production rate of the citizen item type
                        // affects tax. The first match is used.
                        var researchBonus = researchBonuses.FirstOrDefault(rb =>
                            rb.EnumType == EnumCategory.ItemTypeEnum &&
                            rb.EnumValues.Contains((uint)ItemTypeEnum.Citizen) &&
                            rb.StatApplied == BuffTypeEnum.ProductionRate &&
                            rb.BonusOperator == BuffOperatorEnum.Multiplier);

                        if (researchBonus != null)
                        {
                            // The cumulative bonus is added to a base of 1. For example, a
                            // cumulative bonus of 0.25 gives a multiplier of 1.25.
                            TaxResearchMultiplier = 1 + researchBonus.CummulativeResearchBonus;
                            _citizenCollectionViewModel.TaxRateShown = _citizenCollectionViewModel.TaxRate = TaxRateWithBonus;
                        }
                    });
        }

        private void SetupEventBindings()
        {
            // Each handler below catches and logs its own exceptions, so a failure in one view
            // update does not escape into the provider that raised the event.
            _playerInventory.OnInventoryItemsChanged += (items =>
            {
                try
                {
                    Resource resource = items.FirstOrDefault(item => item.ResourceType == ItemTypeEnum.Citizen);

                    if (resource != null)
                    {
                        int maxCapacity = (int)resource.ResourceMaxCapacity;

                        // Assigned only on a real change, because each CitizenMax assignment
                        // updates alert flags, generation state and notifications.
                        if (CitizenMax != maxCapacity)
                        {
                            CitizenMax = maxCapacity;
                        }
                    }
                    else
                    {
                        // A change list with no citizen resource is treated as zero capacity.
                        if (CitizenMax != 0)
                        {
                            CitizenMax = 0;
                        }
                    }
                }
                catch(Exception ex)
                {
                    Logger.Exception(ex.ToString(), $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                                    "PlayerInvenotry.OnInventoryItemsChanges Failed!");
                }
            });

            _greatHallProvider.OnGreatHallLevelChanged += (greatHallLevel =>
            {
                try
                {
                    var pbte = new ParcelBuildingTypeEntry()
                    {
                        ParcelBuildingType = ParcelBuildingTypeEnum.CenterTower,
                        BuildingListEntry = ParcelBuildingListEntryEnum.Base
                    };

                    GreatHallKeyValuePair = new KeyValuePair<ParcelBuildingTypeEntry, int>(pbte, (int)greatHallLevel);
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                                    $"GreatHallProvider.{nameof(_greatHallProvider.OnGreatHallLevelChanged)} Failed!");
                }
            });

            _greatHallProvider.OnCitizenCountChanged += (count =>
            {
                try
                {
                    CitizenCount = (int)count;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                                    $"GreatHallProvider.{nameof(_greatHallProvider.OnCitizenCountChanged)} Failed!");
                }
            });

            _greatHallProvider.OnNextCitizenAvailableAtChanged += (dateTime =>
            {
                try
                {
                    NextCitizenDateTime = dateTime;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                                    $"GreatHallProvider.{nameof(_greatHallProvider.OnNextCitizenAvailableAtChanged)} Failed!");
                }
            });

            _greatHallProvider.OnTaxReserveChanged += (taxReserve =>
            {
                try
                {
                    TaxReserve = taxReserve;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                                    $"GreatHallProvider.{nameof(_greatHallProvider.OnTaxReserveChanged)} Failed!");
                }
            });

            _greatHallProvider.OnCitizenTaxRateChanged += (citizenTaxRate =>
            {
                try
                {
                    CitizenTaxRate = (int)citizenTaxRate;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), 
                                     $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                     $"GreatHallProvider.{nameof(_greatHallProvider.OnCitizenTaxRateChanged)} Failed!");
                }
            });

            _greatHallProvider.OnLastTaxCollectionChanged += (lastTaxCollection =>
            {
                try
                {
                    LastTaxCalculated = lastTaxCollection;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), 
                                     $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                     $"GreatHallProvider.{nameof(_greatHallProvider.OnLastTaxCollectionChanged)} Failed!");
                }
            });

            _greatHallProvider.OnNextTaxBoostAvailableAtChanged += (nextTaxBoost =>
            {
                try
                {
                    NextTaxBoostAvailableAt = nextTaxBoost;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), 
                                     $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                     $"GreatHallProvider.{nameof(_greatHallProvider.OnNextTaxBoostAvailableAtChanged)} Failed!");
                }
            });

            _greatHallProvider.OnTaxBoostStartedAtChanged += (taxBoostStart =>
            {
                try
                {
                    LastTaxBoost = taxBoostStart;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex.ToString(), 
                                     $"{nameof(TownHallViewModel)}.{nameof(SetupEventBindings)}() " +
                                     $"GreatHallProvider.{nameof(_greatHallProvider.OnTaxBoostStartedAtChanged)} Failed!");
                }
            });

            _universityProvider.OnCurrentResearchItemFinishResearching += OnResearchFinished;

            // The result of combining the signal with SetLastState replaces the stored signal. The
            // Fire calls later in this class use this combined value.
            _baseViewStateSignal = (BaseViewStateSignal)(_baseViewStateSignal + SetLastState);
        }

        public void Tick()
        {
            // Nothing more is done while the boost ended over a second ago, citizens cannot be
            // generated and the tax amount is at its maximum, because no countdown or amount on
            // screen can change.
            if (NextTaxBoostAvailableAt.AddSeconds(1) < IxnovioTime.UtcNow
                && !CanGenerateCitizens
                && TaxAmount.Equals(TaxMax))
            {
                return;
            }

            // The body runs about once per second rather than every frame.
            if (_checkTime >= 1)
            {
                // Reassigning the same values has no effect on the data. It raises the change
                // notifications, so the countdown texts and CanBoostTaxes are read again against
                // the current time.
                NextTaxBoostAvailableAt = NextTaxBoostAvailableAt;
                NextCitizenDateTime = NextCitizenDateTime;

                // The boost has just ended. TaxesBoosted is cleared by the TaxBoostTimeLeftText
                // getter once the boost time has passed.
                if (!TaxesBoosted && _prevTaxBoostState)
                {
                    // The earnings for the boosted span, from the last calculation up to the boost
                    // end, are put into TaxReserve at the boosted rate. For example, 2 hours at 12
                    // per hour with multiplier 2 adds 48, capped at TaxMax.
                    double hours = (NextTaxBoostAvailableAt - LastTaxCalculated).TotalHours;
                    TaxReserve = Mathf.Clamp(
                        (int)(hours * TaxRateWithBonus * TaxMultiplier) + TaxReserve,
                        0, TaxMax);

                    // Moving the calculation start to the boost end means the hours already put
                    // into the reserve are not counted again at the unboosted rate.
                    LastTaxCalculated = NextTaxBoostAvailableAt;
                }

                _prevTaxBoostState = TaxesBoosted;

                UpdateTaxAmount();
                // Subtracting 1 instead of resetting keeps the overshoot. A count of 1.02 leaves
                // 0.02 toward the next refresh.
                _checkTime--;
            }

            _checkTime += _time.DeltaTime;
        }

        private void UpdateUsername(string newName)
        {
            // Replaces the promise's value with the new name and announces it, so the view updates
            // without a new request.
            UserName.NotifyPromiseResult = newName;
            UserName.OnPropertyChanged();
        }

        private void UpdateTaxAmount()
        {
            // Without a real last calculation time, the hours since it would be meaningless, so no
            // amount is computed.
            if (LastTaxCalculated == default)
            {
                return;
            }

            // The amount is the hours since the last calculation times the bonus rate, with the
            // boost multiplier while boosted, plus the reserve, kept between 0 and TaxMax. For
            // example, 2.5 hours at 12 unboosted with reserve 10 gives 30 + 10 = 40.
            double hours = (IxnovioTime.UtcNow - LastTaxCalculated).TotalHours;
            TaxAmount = Mathf.Clamp(
                (int)(hours * TaxRateWithBonus * ( TaxesBoosted ? TaxMultiplier : 1 ) ) + TaxReserve,
                0, TaxMax);
        }

        private void UpdateCanGenerateCitizen()
        {
            // A NextCitizenDateTime of DateTime.MaxValue blocks generation even while there is
            // room for more citizens.
            CanGenerateCitizens = CitizenCount < CitizenMax && NextCitizenDateTime != DateTime.MaxValue;
        }

        private void OnResearchFinished(ResearchItem finishedResearch)
        {
            try
            {
                // Uses the same selection rule as the research bonus lookup in SetupProperties.
                if (finishedResearch.EnumType == EnumCategory.ItemTypeEnum
                    && finishedResearch.EnumValues.Contains((uint)ItemTypeEnum.Citizen)
                    && finishedResearch.StatApplied == BuffTypeEnum.ProductionRate
                    && finishedResearch.BonusOperator == BuffOperatorEnum.Multiplier)
                {
                    // Tax earned so far at the old rate is moved into the reserve before the rate
                    // changes, so the new multiplier only applies from here on.
                    double hours = (IxnovioTime.UtcNow - LastTaxCalculated).TotalHours;
                    TaxReserve = Mathf.Clamp(
                        (int)(hours * TaxRateWithBonus * (TaxesBoosted ? TaxMultiplier : 1)) +
                        TaxReserve,
                        0, TaxMax);
                    // This adds the single research's bonus to the current multiplier, where
                    // SetupProperties sets 1 plus the cumulative bonus.
                    TaxResearchMultiplier += finishedResearch.ResearchBonus;
                    // Future accrual is counted from the research's availability time.
                    LastTaxCalculated = finishedResearch.AvailableAt;

                    // The shown rate on the collection view is updated only once no citizen
                    // collection is running. The timer is stopped inside Done after the wait
                    // finishes.
                    var citizenCollectionTimer = new PromiseTimer().Run();

                    citizenCollectionTimer
                        .WaitWhile(timeData => _citizenCollectionViewModel.CollectingCitizen)
                        .Done(() =>
                        {
                            citizenCollectionTimer.Stop();
                            _citizenCollectionViewModel.TaxRateShown = _citizenCollectionViewModel.TaxRate = TaxRateWithBonus;
                        });
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex.ToString(), $"{nameof(TownHallViewModel)}.{nameof(OnResearchFinished)}() Failed!");
            }

        }

        private void OnResearchBonusesChanged(IEnumerable<ResearchBonus> newResearchBonuses)
        {
            // Works like OnResearchFinished but replaces the multiplier with 1 plus the cumulative
            // bonus instead of adding one research's bonus.
            var researchBonus = newResearchBonuses.FirstOrDefault(rb =>
            rb.EnumType == EnumCategory.ItemTypeEnum &&
            rb.EnumValues.Contains((uint)ItemTypeEnum.Citizen) &&
            rb.StatApplied == BuffTypeEnum.ProductionRate &&
            rb.BonusOperator == BuffOperatorEnum.Multiplier);
            
            if (researchBonus != null)
            {
                double hours = (IxnovioTime.UtcNow - LastTaxCalculated).TotalHours;
                TaxReserve = Mathf.Clamp(
                    (int)(hours *TaxRateWithBonus * (TaxesBoosted ? TaxMultiplier : 1)) + 
                    TaxReserve,
                    0, TaxMax);
                // The tax earned so far has already gone into the reserve above at the old
                // multiplier before this assignment recomputes the amount.
                TaxResearchMultiplier = 1 + researchBonus.CummulativeResearchBonus;
                var citizenCollectionTimer = new PromiseTimer().Run();

                citizenCollectionTimer
                    .WaitWhile(timeData => _citizenCollectionViewModel.CollectingCitizen)
                    .Done(() =>
                    {
                        citizenCollectionTimer.Stop();
                        _citizenCollectionViewModel.TaxRateShown = _citizenCollectionViewModel.TaxRate = TaxRateWithBonus;
                    });
            }
        }

        [Binding]
        public void OnBaseNameEditPressed()
        {
            // Swaps the edit button for the confirm and cancel buttons.
            BaseNameEditButtonActive = false;
            BaseNameConfirmCancelActive = true;
        }

        [Binding]
        public void OnBaseNameConfirmButtonPressed()
        {
            // An unchanged name skips both branches and only restores the buttons.
            if (NewBaseName != BaseName)
            {
                // An empty entry is reverted to the current name. That assignment re-enters this
                // method through the NewBaseName setter, finds the names equal and only restores
                // the buttons, so the recursion stops after one level.
                if (NewBaseName == string.Empty)
                {
                    NewBaseName = BaseName;
                }
                else
                {
                    // The local name updates before the provider's change request, so the view
                    // shows the new name at once.
                    BaseName = NewBaseName;

                    _baseProvider.ChangeBaseName(BaseName);
                }
            }
            BaseNameEditButtonActive = true;
            BaseNameConfirmCancelActive = false;
        }

        [Binding]
        public void OnBaseNameCancelButtonPressed()
        {
            // This assignment also runs the confirm handler through the setter, which finds the
            // names equal and makes no change.
            NewBaseName = BaseName;
            BaseNameEditButtonActive = true;
            BaseNameConfirmCancelActive = false;
        }

        [Binding]
        public void OnAlertButtonPressed()
        {
            // The alert is opened as a plain status view, not as the result of a watched ad.
            _greatHallAlertViewModel.JustWatchedAd = false;

            _baseViewStateSignal.Fire(BaseViewState.GreatHallAlert);
        }

        [Binding]
        public void OnClaimCitizenButtonPressed()
        {
            // The claim only goes ahead once the next citizen time has passed. Otherwise the press
            // opens the great hall alert below.
            if (NextCitizenDateTime < IxnovioTime.UtcNow)
            {
                // The button is disabled at once. IsClaimingCitizen then keeps it disabled, even
                // if CanGenerateCitizens changes while the request runs.
                CanPressClaimCitizen = false;

                IsClaimingCitizen = true;

                // On success the collection view gets the current bonus rate, and the claiming
                // flag is cleared last so the button can be pressed again.
                _greatHallProvider.CreateCitizen().Done(() => 
                {
                    ClaimCitizenStartEvent?.Invoke();
                    _baseViewStateSignal.Fire(BaseViewState.CitizenCollection);
                    _citizenCollectionViewModel.TaxRate = TaxRateWithBonus;
                    IsClaimingCitizen = false;
                }, ex => 
                {
                    _dialogService.DisplayAlert("Error", "Failed to create new citizen!", false);
                    // On failure, generation state is recomputed from the current count, capacity
                    // and time before the flag is cleared.
                    UpdateCanGenerateCitizen();
                    IsClaimingCitizen = false;
                    Logger.Exception(ex.ToString(), "Failed to create new citizen");
                });
            }
            else
            {
                // Pressing before the timer has run out shows the alert with its countdown.
                _greatHallAlertViewModel.JustWatchedAd = false;

                _baseViewStateSignal.Fire(BaseViewState.GreatHallAlert);
            }
        }

        [Binding]
        public void OnCollectButtonPressed()
        {
            // Saved so the local tax state can be rolled back if the chain fails.
            DateTime prevLastCalculated = LastTaxCalculated;
            int prevTaxReserve = TaxReserve;

            PlayGoldSound();

            _playerInventory.GetInventoryItem(ItemTypeEnum.Food).Then(item =>
            {
                // The free room in the food item's storage.
                int diff = item.ResourceMaxCapacity - item.ResourceValue;

                // Only what fits is removed from the amount. The rest stays in reserve. For
                // example, an amount of 70 with 20 free leaves 50. With 70 or more free, the
                // reserve is 0.
                TaxReserve = Mathf.Max(TaxAmount - diff, 0);

                // Restarting the calculation from now, together with the reserve set above, makes
                // the shown amount equal to the leftover.
                LastTaxCalculated = IxnovioTime.UtcNow;

                return Promise.Resolved();
            }).Then(() =>
            {
                // The server request runs only after the local values have been updated, so the
                // view reflects the collection before the server confirms.
                return _greatHallProvider.CollectTax();
            }).Done(collectedTax =>
            {
                
            }, ex => {
                Logger.Exception(ex.Message, "TownHallViewModel.OnCollectButtonPressed");

                // On any failure in the chain, both saved values are restored. Their setters
                // recompute the shown amount.
                LastTaxCalculated = prevLastCalculated;
                TaxReserve = prevTaxReserve;
            });
        }

        [Binding]
        public void OnWatchAdButtonPressed()
        {
            // Saved so a failed boost or ad can be rolled back.
            DateTime prevNextTaxBoost = NextTaxBoostAvailableAt;
            DateTime prevLastTaxBoost = LastTaxBoost;

            _adProvider.HasAdReady().Done(hasAdReady =>
            {
                if (hasAdReady)
                {
                    _greatHallProvider.BoostTaxProduction()
                        .Catch(ex =>
                        {
                            // A failed boost request is replaced by a new AdInstance, so the chain
                            // continues into the id check below instead of showing an ad.
                            Logger.Exception(ex.Message, "TownHallViewModel.OnWatchAdButtonPressed - BoostTaxProduction Failed");
                            return new AdInstance();
                        })
                        .Then(adInstance =>
                        {
                            // An ad is shown only for an instance with a non-empty id. Otherwise
                            // the chain is rejected and the rollback handler runs.
                            if (!string.IsNullOrEmpty(adInstance.AdInstanceId))
                            {
                                return _adProvider.ShowAd(adInstance.AdInstanceId);
                            }

                            return Promise.Rejected(new Exception("failed to boost taxt production"));
                        })
                        .Done(() =>
                        {
                            _greatHallAlertViewModel.JustWatchedAd = true;
                            // The next boost opens 4 hours from now. Setting LastTaxBoost to now
                            // makes TaxesBoosted true and hides the ad button.
                            NextTaxBoostAvailableAt = IxnovioTime.UtcNow.AddHours(4);
                            LastTaxBoost = IxnovioTime.UtcNow;
                            _baseViewStateSignal.Fire(BaseViewState.GreatHallAlert);
                        }, ex =>
                        {
                            Logger.Exception(ex.Message, "TownHallViewModel.OnWatchAdButtonPressed");
                            // Restoring through the setters also recomputes TaxesBoosted,
                            // CanWatchAd and the countdown notifications.
                            LastTaxBoost = prevLastTaxBoost;
                            NextTaxBoostAvailableAt = prevNextTaxBoost;
                        });
                }
                else
                {
                    // Localized "AdNotReady" text is used when available. A fixed English message
                    // is the fallback. The same path handles a failed readiness check below.
                    _textProvider.GetText("AdNotReady")
                        .Done(adNotReadyText =>
                        {
                             _dialogService.ShowText(adNotReadyText, 1f, Color.red);
                        }, ex =>
                        {
                             _dialogService.ShowText("Ad not ready!", 1f, Color.red);
                        });
                }
            }, ex =>
            {
                _textProvider.GetText("AdNotReady")
                        .Done(adNotReadyText =>
                        {
                            _dialogService.ShowText(adNotReadyText, 1f, Color.red);
                        }, ex2 =>
                        {
                            _dialogService.ShowText("Ad not ready!", 1f, Color.red);
                        });
            });
        }   

        private async Task PlayGoldSound()
        {
            try
            {
                // The gold sound is played once the sound effects set has loaded.
                SoundsEffects soundsEffects = await _soundProvider.SoundsEffects.Await();

                Sound sound = await _soundService.PlayEffect(soundsEffects.GoldCollectSound).Await();
            }
            catch (Exception ex)
            {
                // Any failure while loading or playing is only traced, so a missing sound never
                // stops tax collection.
                Logger.Trace(ex.ToString());
            }
        }

        private void SetLastState(BaseViewState state)
        {
            // Editing mode is remembered as it is. Any state other than the town hall becomes the
            // player base view, and the town hall state leaves LastState unchanged.
            if (state == BaseViewState.EditingBase)
            {
                LastState = state;
            }
            else if (state != BaseViewState.TownHall)
            {
                LastState = BaseViewState.PlayerBaseView;
            }
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            // Returns to the state recorded by SetLastState, either editing or the player base
            // view.
            _baseViewStateSignal.Fire(LastState);
        }
    }
}
