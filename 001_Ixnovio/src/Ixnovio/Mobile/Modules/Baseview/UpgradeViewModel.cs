/*
 * Backs the building-upgrade panel, holding the selected building type, its level and bindable
 * lists of child view models for stats, requirements, icons and unlocked buildings. Setting
 * CurrentLevel derives NextLevel and LevelToShow, and LevelToShow and BuildingType both rebuild
 * BuildingTypeLevelPair, so the view always gets type and level together. Setting BuildingType
 * starts text lookups for the name and description; the name setter then starts a further lookup
 * for the details line. OnUpgradePressed fires the upgrade signal right away when no building is
 * under construction; otherwise it asks whether to finish that construction with runes first. The
 * base view state signal is both listened to, to remember where the panel was opened from, and
 * fired to leave it.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Grid;
    using Ixnovio.Rune;
    using Ixnovio.Mobile.Bridge;
    using Ixnovio.Mobile.Signals;
    using Ixnovio.Mobile.Time;
    using Ixnovio.Mobile.UI;
    using Ixnovio.Mobile.UI.DialogService;
    using UnityEngine;
    using UnityWeld.Binding;
    using Zenject;

    [Binding]
    public class UpgradeViewModel : ViewModel
    {
        /// <summary>
        /// Used both ways: the constructor subscribes to it, and the exit and upgrade handlers fire
        /// it to change the base view.
        /// </summary>
        private BaseViewStateSignal _baseViewStateSignal;
        private UpgradeSignal _upgradeSignal;
        private ITextProvider _textProvider;
        private IDialogService _dialogService;
        private IBaseProvider _baseProvider;
        private IPlayerInventory _playerInventory;
        private IBaseViewer _baseViewer;
        /// <summary>
        /// Last EditingBase or BuildMenu state seen on the signal; until one arrives it holds the
        /// enum's default value.
        /// </summary>
        private BaseViewState _lastState;
        private bool _isUpgrading;
        private bool _showNewBuildings;

        // binding
        private ObservableList<UpgradeStatsViewModel> _upgradeStatsList = new ObservableList<UpgradeStatsViewModel>();

        // binding
        private ObservableList<UpgradeStatsViewModel> _storageStatsList = new ObservableList<UpgradeStatsViewModel>();

        // binding
        private ObservableList<DefenseDetailsViewModel> _defenseDetailsList = new ObservableList<DefenseDetailsViewModel>();

        // binding
        private ObservableList<UniversityDetailsViewModel> _universityDetailsList = new ObservableList<UniversityDetailsViewModel>();

        // binding
        private ObservableList<SentryDetailsViewModel> _sentryDetailsList = new ObservableList<SentryDetailsViewModel>();

        // binding
        private ObservableList<UpgradeRequirementViewModel> _upgradeRequirementsList = new ObservableList<UpgradeRequirementViewModel>();

        // binding
        private ObservableList<UpgradeIconViewModel> _upgradeIconsList = new ObservableList<UpgradeIconViewModel>();

        // binding
        private ObservableList<UnlockedUpgradeBuildingViewModel> _unlockedUpgradeBuildings = new ObservableList<UnlockedUpgradeBuildingViewModel>();

        // binding
        private ObservableList<UpgradeStarViewModel> _upgradeStars = new ObservableList<UpgradeStarViewModel>();

        private int _currentLevel;
        private int _nextLevel;
        private int _levelToShow;
        private ParcelBuildingTypeEntry _buildingType;

        // binding
        private string _buildingTypeName;

        // binding
        private string _buildingDescription;

        // binding
        private string _buildingDetailsText;

        // binding
        private KeyValuePair<ParcelBuildingTypeEntry, int> _buildingTypeLevelPair;
        private bool _greatHallUpgrade;

        // binding
        private TimeSpan _timeToBuild;

        // binding
        private bool _enableUpgradeButton;

        // binding
        private bool _disabledDialogueActive;

        // binding
        private bool _ghUpgradeRequired;

        // binding
        private int _ghLevelRequired;

        [Inject]
        public UpgradeViewModel(
            UpgradeSignal upgradeSignal,
            BaseViewStateSignal baseViewStateSignal,
            ITextProvider textProvider,
            IDialogService dialogService,
            IBaseProvider baseProvider,
            IPlayerInventory playerInventory,
            IBaseViewer baseViewer)
        {
            _textProvider = textProvider;
            _upgradeSignal = upgradeSignal;
            _baseViewStateSignal = baseViewStateSignal;
            _dialogService = dialogService;
            _baseProvider = baseProvider;
            _playerInventory = playerInventory;
            _baseViewer = baseViewer;

            // Every state fired on the signal reaches OnBaseViewStateChange, including the ones
            // this class fires itself.
            _baseViewStateSignal += OnBaseViewStateChange;
        }

        [Binding]
        public bool IsUpgrading
        {
            get => _isUpgrading;
            set
            {
                _isUpgrading = value;
                OnPropertyChanged(nameof(IsUpgrading));
                // ShowNewBuildings is recomputed here and in the GreatHallUpgrade setter, so the
                // order in which the two are set does not matter.
                ShowNewBuildings = IsUpgrading && GreatHallUpgrade;
                // Example: with CurrentLevel 3, upgrading shows 4 and not upgrading shows 3; with
                // CurrentLevel 0 and not upgrading it shows 1, so level 0 is never displayed.
                LevelToShow = IsUpgrading ? NextLevel : CurrentLevel > 0 ? CurrentLevel : 1;

                // Only the rows in UpgradeStatsList are switched. UpdateStatString is needed
                // because the row's IsUpgrading raises no change, and without it the rows would
                // keep their old text.
                foreach (var stats in UpgradeStatsList)
                {
                    stats.IsUpgrading = value;
                    stats.UpdateStatString();
                }
            }
        }

        [Binding]
        public bool ShowNewBuildings
        {
            get => _showNewBuildings;
            set
            {
                _showNewBuildings = value;
                OnPropertyChanged(nameof(ShowNewBuildings));
            }
        }

        [Binding]
        public ObservableList<UpgradeStatsViewModel> UpgradeStatsList
        {
            get => _upgradeStatsList;
            set
            {
                _upgradeStatsList = value;
                OnPropertyChanged(nameof(UpgradeStatsList));
            }
        }

        [Binding]
        public ObservableList<UpgradeStatsViewModel> StorageStatsList
        {
            get => _storageStatsList;
            set
            {
                _storageStatsList = value;
                OnPropertyChanged(nameof(StorageStatsList));
            }
        }

        [Binding]
        public ObservableList<DefenseDetailsViewModel> DefenseDetailsList
        {
            get => _defenseDetailsList;
            set
            {
                _defenseDetailsList = value;
                OnPropertyChanged(nameof(DefenseDetailsList));
            }
        }

        [Binding]
        public ObservableList<UniversityDetailsViewModel> UniversityDetailsList
        {
            get => _universityDetailsList;
            set
            {
                _universityDetailsList = value;
                OnPropertyChanged(nameof(UniversityDetailsList));
            }
        }

        [Binding]
        public ObservableList<SentryDetailsViewModel> SentryDetailsList
        {
            get => _sentryDetailsList;
            set
            {
                _sentryDetailsList = value;
                OnPropertyChanged(nameof(SentryDetailsList));
            }
        }

        [Binding]
        public ObservableList<UpgradeRequirementViewModel> UpgradeRequirementsList
        {
            get => _upgradeRequirementsList;
            set
            {
                _upgradeRequirementsList = value;
                OnPropertyChanged(nameof(UpgradeRequirementsList));
            }
        }

        [Binding]
        public ObservableList<UpgradeIconViewModel> UpgradeIconsList
        {
            get => _upgradeIconsList;
            set
            {
                _upgradeIconsList = value;
                OnPropertyChanged(nameof(UpgradeIconsList));
            }
        }

        [Binding]
        public ObservableList<UnlockedUpgradeBuildingViewModel> UnlockedUpgradeBuildingsList
        {
            get => _unlockedUpgradeBuildings;
            set
            {
                _unlockedUpgradeBuildings = value;
                OnPropertyChanged(nameof(UnlockedUpgradeBuildingsList));
            }
        }

        [Binding]
        public ObservableList<UpgradeStarViewModel> UpgradeStarsList
        {
            get => _upgradeStars;
            set
            {
                _upgradeStars = value;
                OnPropertyChanged(nameof(UpgradeStarsList));
            }
        }

        [Binding]
        public int CurrentLevel
        {
            get => _currentLevel;
            set
            {
                _currentLevel = value;
                // NextLevel is always CurrentLevel + 1. It is set before LevelToShow is
                // recomputed, because the upgrading branch reads it.
                NextLevel = _currentLevel + 1;
                OnPropertyChanged(nameof(CurrentLevel));
                // Same rule as in the IsUpgrading setter; setting LevelToShow also rebuilds
                // BuildingTypeLevelPair.
                LevelToShow = IsUpgrading ? NextLevel : CurrentLevel > 0 ? CurrentLevel : 1;
            }
        }

        [Binding]
        public int NextLevel
        {
            get => _nextLevel;
            set
            {
                _nextLevel = value;
                OnPropertyChanged(nameof(NextLevel));
            }
        }

        [Binding]
        public int LevelToShow
        {
            get => _levelToShow;
            set
            {
                _levelToShow = value;
                OnPropertyChanged(nameof(LevelToShow));
                // Reads whatever BuildingType holds at this moment, so a level set before the type
                // is paired with the type's default.
                BuildingTypeLevelPair = new KeyValuePair<ParcelBuildingTypeEntry, int>(BuildingType, LevelToShow);
            }
        }

        [Binding]
        public ParcelBuildingTypeEntry BuildingType
        {
            get => _buildingType;
            set
            {
                _buildingType = value;
                // The value must be non-null, since ParcelBuildingType is read from it. The name
                // is looked up under the type name and the description under the same name plus
                // ".Description"; both land asynchronously through their own setters.
                _textProvider.GetText(BuildingType.ParcelBuildingType.ToString()).Done(name =>
                {
                    BuildingTypeName = name;
                });
                _textProvider.GetText($"{BuildingType.ParcelBuildingType}.Description").Done(description =>
                {
                    BuildingDescription = description;
                });

                OnPropertyChanged(nameof(BuildingType));
                // Rebuilds the pair with the current LevelToShow, so changing the type keeps the
                // level already chosen.
                BuildingTypeLevelPair = new KeyValuePair<ParcelBuildingTypeEntry, int>(BuildingType, LevelToShow);
            }
        }

        [Binding]
        public string BuildingTypeName
        {
            get => _buildingTypeName;
            set
            {
                _buildingTypeName = value;
                // The "BuildingDetails" text is used as a format string with the building name as
                // argument {0}. The lambda reads the field when the promise resolves, so it uses
                // the latest name even if several names arrive in quick succession.
                _textProvider.GetText("BuildingDetails").Done(details =>
                {
                    BuildingDetailsText = string.Format(details, _buildingTypeName);
                });
                OnPropertyChanged(nameof(BuildingTypeName));
            }
        }


        [Binding]
        public string BuildingDescription
        {
            get => _buildingDescription;
            set
            {
                _buildingDescription = value;
                OnPropertyChanged(nameof(BuildingDescription));
            }
        }

        [Binding]
        public string BuildingDetailsText
        {
            get => _buildingDetailsText;
            set
            {
                _buildingDetailsText = value;
                OnPropertyChanged(nameof(BuildingDetailsText));
            }
        }

        /// <summary>
        /// Exposes type and level as one value, so a bound view receives both in a single change
        /// instead of two separate updates.
        /// </summary>
        [Binding]
        public KeyValuePair<ParcelBuildingTypeEntry, int> BuildingTypeLevelPair
        {
            get => _buildingTypeLevelPair;
            set
            {
                _buildingTypeLevelPair = value;
                OnPropertyChanged(nameof(BuildingTypeLevelPair));
            }
        }

        [Binding]
        public bool GreatHallUpgrade
        {
            get => _greatHallUpgrade;
            set
            {
                _greatHallUpgrade = value;
                OnPropertyChanged(nameof(GreatHallUpgrade));
                // True only while upgrading a Great Hall, since both flags must be set.
                ShowNewBuildings = IsUpgrading && GreatHallUpgrade;
            }
        }

        [Binding]
        public TimeSpan TimeToBuild
        {
            get => _timeToBuild;
            set
            {
                _timeToBuild = value;
                OnPropertyChanged(nameof(TimeToBuild));
            }
        }

        [Binding]
        public bool EnableUpgradeButton
        {
            get => _enableUpgradeButton;
            set
            {
                _enableUpgradeButton = value;
                OnPropertyChanged(nameof(EnableUpgradeButton));
            }
        }

        [Binding]
        public bool DisabledDialogueActive
        {
            get => _disabledDialogueActive;
            set
            {
                _disabledDialogueActive = value;
                OnPropertyChanged(nameof(DisabledDialogueActive));
            }
        }

        [Binding]
        public bool GHUpgradeRequired
        {
            get => _ghUpgradeRequired;
            set
            {
                _ghUpgradeRequired = value;
                OnPropertyChanged(nameof(GHUpgradeRequired));
            }
        }

        [Binding]
        public int GHLevelRequired
        {
            get => _ghLevelRequired;
            set
            {
                _ghLevelRequired = value;
                OnPropertyChanged(nameof(GHLevelRequired));
            }
        }

        /// <summary>
        /// Uses NextLevel rather than LevelToShow, so the pair shows the next level whatever
        /// IsUpgrading is, until another setter rebuilds it.
        /// </summary>
        public void RefreshBuildingPair()
        {
            BuildingTypeLevelPair = new KeyValuePair<ParcelBuildingTypeEntry, int>(BuildingType, NextLevel);
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            // Returns to the remembered editing or build-menu state.
            _baseViewStateSignal.Fire(_lastState);
        }

        [Binding]
        public void OnUpgradePressed()
        {
            // At most the first building found that is upgrading or building its first level is
            // considered; its presence blocks a new upgrade until it is finished.
            ParcelBuilding constructionBuilding = this._baseProvider.LoadedBase.ParcelBuildings.Values.FirstOrDefault(pb => pb.IsUpgrading || pb.IsConstructingFirstLevel);

            if (constructionBuilding != null)
            {
                // Seconds left until BuildingAvailableAt, clamped to the range 0 to int.MaxValue;
                // for example, a building that finished 5 s ago gives 0, not -5. The result is
                // then converted to a rune cost.
                float remainingConstruction = Mathf.Clamp((float)(constructionBuilding.BuildingAvailableAt - IxnovioTime.UtcNow).TotalSeconds, 0f, int.MaxValue);
                int runeCost = RuneConversion.ConvertToRunes((uint)remainingConstruction);

                // If the text lookup fails, a fallback message with a null title is used. If the
                // player declines the alert, the chain is rejected, so the Done callback below
                // does not run; if the player accepts, it continues with the affordability check
                // for runeCost runes.
                _textProvider.GetText(
                    new TextWithArgs("OnlyOneBuildingConstructionError.Title"),
                    new TextWithArgs("OnlyOneBuildingConstructionError.Message", runeCost.ToString())
                ).Catch(_ => new List<string>() { null, $"Only one building may be built or upgraded at a time! Spend {runeCost} runes to finish current construction?" })
                .Then(titleAndMessage => _dialogService.DisplayAlert(titleAndMessage[0], titleAndMessage[1], true))
                .Then(decision => decision ? this._playerInventory.CanAfford(new Resource[] { new Resource { ResourceType = ItemTypeEnum.Rune, ResourceValue = runeCost } }) : RSG.Promise<bool>.Rejected(new System.Exception($"User doesnt want to use runes")))
                .Done(canAfford =>
                {
                    // Applies runes only while the building is still unfinished and the runes are
                    // affordable.
                    if (canAfford && !constructionBuilding.IsDoneBuilding)
                    {
                        // The controller is looked up before ApplyRunes so that the building
                        // returned by the server can replace the model it shows; if none is found
                        // at that grid position, the controller stays null and only the signals
                        // fire.
                        this._baseViewer.TryGetBaseBuildingController((GridPosition)constructionBuilding.GridPos, out IBaseBuildingController constructionBaseBuildingController);
                        this._baseProvider.ApplyRunes(constructionBuilding).Done(newBuilding =>
                        {
                            if (constructionBaseBuildingController != null)
                            {
                                constructionBaseBuildingController.ParcelBuilding = newBuilding;
                            }
                            // After the construction is finished, the pending upgrade goes ahead
                            // and the panel closes to the player base.
                            this._upgradeSignal.Fire();
                            this._baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                        });
                    }
                    else if (!canAfford)
                    {
                        // If the runes are not affordable, it offers the shop, with fallback texts
                        // if the lookup fails.
                        _textProvider.GetText(new string[] { "NotEnoughRunes.Title", "NotEnoughRunes.Message" })
                        .Catch(_ => new List<string>() { "Not enough runes!", "Visit shop to aquire more runes?" })
                        .Then(notEnoughRunesText => _dialogService.DisplayAlert(notEnoughRunesText[0], notEnoughRunesText[1], true))
                        .Done(wantsToVisitShop =>
                        {
                            // Declining leaves the panel open and does nothing more.
                            if (wantsToVisitShop)
                            {
                                _baseViewStateSignal.Fire(BaseViewState.InAppPurchaseShop);
                            }
                        });
                    }
                    else
                    {
                        // Reached when the runes are affordable but IsDoneBuilding is already
                        // true; it runs the same steps as the first branch.
                        this._baseViewer.TryGetBaseBuildingController((GridPosition)constructionBuilding.GridPos, out IBaseBuildingController constructionBaseBuildingController);
                        this._baseProvider.ApplyRunes(constructionBuilding).Done(newBuilding =>
                        {
                            if (constructionBaseBuildingController != null)
                            {
                                constructionBaseBuildingController.ParcelBuilding = newBuilding;
                            }
                            this._upgradeSignal.Fire();
                            this._baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                        });
                    }
                });
            }
            else
            {
                // No construction is in progress, so the upgrade signal fires at once and the view
                // returns to the base.
                this._upgradeSignal.Fire();
                this._baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
            }
        }

        private void OnBaseViewStateChange(BaseViewState baseViewState)
        {
            // Only these two states are recorded; any other state, including PlayerBaseView fired
            // by this class, leaves _lastState unchanged.
            if (baseViewState == BaseViewState.EditingBase || baseViewState == BaseViewState.BuildMenu)
            {
                _lastState = baseViewState;
            }
        }
    }
}
