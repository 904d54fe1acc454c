/*
 * Backs one row of the base build menu: it holds one building type's name, sprite, amount and
 * limit, first-level costs, build time and lock state, and exposes them to UnityWeld bindings. The
 * constructor stores the injected providers and subscribes to the build-menu update signal, Great
 * Hall level changes and research completion. Text, sprite, research and level data then arrive
 * through promise callbacks. Purchasability and per-resource affordability are NotifyPromise
 * values created on first read; OnUpdateBuildMenuEntry calls OnPropertyChanged on them after a
 * building of this type changes. Pressing purchase starts placement of a new building, but if
 * another building is under construction it first offers to finish that one with runes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Rune;
using Ixnovio.Tutorial;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Object = UnityEngine.Object;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Each public property marked [Binding] raises OnPropertyChanged under its own name, and some
    /// setters also raise it for the values derived from them (Unlocked, LimitText), so bound views
    /// refresh together.
    /// </summary>
    [Binding]
    public class BuildListEntryViewModel : ViewModel
    {
        /// <summary>
        /// Zenject factory that supplies the three constructor arguments that are not injected: the
        /// building type entry and the two ints taken as buildingAmount and buildingLimit.
        /// </summary>
        public class Factory : Factory<ParcelBuildingTypeEntry, int, int, BuildListEntryViewModel>
        {
        }


        private IPlayerInventory _playerInventory;
        private IBuildingTypeProvider _buildingTypeProvider;
        private ITextProvider _textProvider;
        private IUniversityProvider _universityProvider;
        private IGreatHallProvider _greatHallProvider;
        private IUpgradeProvider _upgradeProvider;
        private ITutorialService _tutorialService;
        private BaseViewStateSignal _baseViewStateSignal;
        private UpdateBuildMenuEntrySignal _updateBuildMenuEntrySignal;
        private IBaseProvider _baseProvider;
        private IDialogService _dialogService;
        private BuildMenuViewModel _buildMenuViewModel;
        private IBaseViewer _baseViewer;
        /// <summary>
        /// Great Hall level compared against the level-1 requirement in Unlocked. It stays 0 until
        /// SetupEntry's lookup resolves or the level-changed event fires.
        /// </summary>
        private uint _currentGHLevel;


        /// <summary>
        /// Used to start placing a new building of this type once a purchase goes ahead.
        /// </summary>
        private IEditingBase _editingBase;



        /// <summary>
        /// The providers must be assigned before BuildingType is set, because its setter calls
        /// _universityProvider and _textProvider straight away.
        /// </summary>
        [Inject]
        public BuildListEntryViewModel(BaseViewStateSignal baseViewStateSignal,
            IEditingBase editingBase,
            ParcelBuildingTypeEntry buildingType,
            UpdateBuildMenuEntrySignal updateBuildMenuEntrySignal,
            int buildingAmount,
            int buildingLimit,
            IPlayerInventory playerInventory,
            IBuildingTypeProvider buildingTypeProvider,
            ITextProvider textProvider,
            IGreatHallProvider greatHallProvider,
            IUniversityProvider universityProvider,
            IUpgradeProvider upgradeProvider,
            ITutorialService tutorialService,
            BuildMenuViewModel buildMenuViewModel,
            IBaseProvider baseProvider,
            IDialogService dialogService,
            IBaseViewer baseViewer)
        {
            _playerInventory = playerInventory;
            _buildingTypeProvider = buildingTypeProvider;
            _textProvider = textProvider;
            _universityProvider = universityProvider;
            _upgradeProvider = upgradeProvider;
            _tutorialService = tutorialService;
            _baseViewStateSignal = baseViewStateSignal;
            _updateBuildMenuEntrySignal = updateBuildMenuEntrySignal;
            _editingBase = editingBase;


            // The field is written directly first; the property assignment below then runs the
            // setter, which starts the research and blurb lookups.
            _buildingType = buildingType;
            EntryType = buildingType.BuildingListEntry;
            BuildingType = buildingType;
            _greatHallProvider = greatHallProvider;
            _buildMenuViewModel = buildMenuViewModel;
            _baseProvider = baseProvider;
            _dialogService = dialogService;
            _baseViewer = baseViewer;
            // Both setters also raise Unlocked and LimitText, so the views see the starting
            // counts.
            BuildingAmount = buildingAmount;
            BuildingLimit = buildingLimit;
            // Signal subscription, removed again in OnUpdateBuildMenuEntry once this entry is no
            // longer listed in the build menu.
            _updateBuildMenuEntrySignal += OnUpdateBuildMenuEntry;

            // Reading Purchasable creates its NotifyPromise on first access, and OnPropertyChanged
            // notifies it with the starting counts.
            Purchasable.OnPropertyChanged();

            UpdateBuildTime();

            SetupBuildingSpriteFromBuildingType(buildingType);

            // These two handlers stay attached until OnUpdateBuildMenuEntry finds the entry is
            // gone from PossibleEntries.
            greatHallProvider.OnGreatHallLevelChanged += GreatHallProviderOnGreatHallLevelChanged;
            _universityProvider.OnCurrentResearchItemFinishResearching += UniversityProviderResearchFinish;

            SetupEntry();
        }

        [Binding]
        public string EntryName
        {
            get => _entryName;
            set
            {
                _entryName = value;
                OnPropertyChanged(nameof(EntryName));
            }
        }

        [Binding]
        public Sprite BuildingSprite
        {
            get => _buildingSprite;
            set
            {
                _buildingSprite = value;
                OnPropertyChanged(nameof(BuildingSprite));
            }
        }

        /// <summary>
        /// Build-list category copied from the entry; the sprite setup switches on the same value
        /// to pick a sprite sheet.
        /// </summary>
        public ParcelBuildingListEntryEnum EntryType { get; set; }

        /// <summary>
        /// Each assignment starts two asynchronous lookups. One checks the required research and
        /// writes HasRequiredResearch. The other loads the text key "&lt;type&gt;.BlurbDescription"
        /// into BuildingBlurbText, and logs if the key is missing.
        /// </summary>
        public ParcelBuildingTypeEntry BuildingType
        {
            get => _buildingType;
            private set
            {
                _buildingType = value;
                _universityProvider.HasResearched(BuildingType.RequiredResearch.ToArray())
                    .Done(hasResearched => { HasRequiredResearch = hasResearched; });
                _textProvider.GetText($"{value.ParcelBuildingType}.BlurbDescription")
                    .Done((blurbText) => BuildingBlurbText = blurbText, (ex) => Log.Exception($"Could not get text key: {value.ParcelBuildingType}.BlurbDescription", nameof(BuildListEntryViewModel) + "." + nameof(BuildingType) + ".Set()"));
            }
        }

        [Binding]
        public string BuildTime
        {
            get => _buildTime;
            set
            {
                _buildTime = value;
                OnPropertyChanged(nameof(BuildTime));
            }
        }

        [Binding]
        public int BuildingAmount
        {
            get => _buildingAmount;
            set
            {
                _buildingAmount = value;
                OnPropertyChanged(nameof(BuildingAmount));
                OnPropertyChanged(nameof(Unlocked));
                OnPropertyChanged(nameof(LimitText));
            }
        }

        [Binding]
        public int BuildingLimit
        {
            get => _buildingLimit;
            set
            {
                _buildingLimit = value;
                OnPropertyChanged(nameof(BuildingLimit));
                OnPropertyChanged(nameof(Unlocked));
                OnPropertyChanged(nameof(LimitText));
            }
        }

        /// <summary>
        /// Shows progress toward the cap, e.g. amount 2 and limit 5 give "2/5".
        /// </summary>
        [Binding]
        public string LimitText => $"{BuildingAmount}/{BuildingLimit}";

        /// <summary>
        /// The getter has a side effect. It recomputes the lock state and, when the result differs
        /// from the cached _unlocked, refreshes LevelUpText. It also refreshes LevelUpText on the
        /// first read, or on any read while locked by the tutorial.
        /// </summary>
        [Binding]
        public bool Unlocked
        {
            get
            {
                // Reads the Great Hall level required for building level 1. If that key is
                // missing, ghLevelRequired stays 0 and the level check always passes.
                BuildingType.SampleBuilding.UpgradeGHLevelRequired.TryGetValue(1, out var ghLevelRequired);
                // All five conditions must hold. For example, with research done and a limit of 3,
                // an amount of 3 locks the entry because 3 < 3 fails.
                var unlocked = HasRequiredResearch && BuildingLimit > 0 && BuildingAmount < BuildingLimit &&
                           ghLevelRequired <= _currentGHLevel && !LockedByTutorial;
                if (_unlocked == null || _unlocked != unlocked || LockedByTutorial)
                {
                    UpdateLevelUpText();
                    _unlocked = unlocked;
                }

                return unlocked;
            }
        }


        [Binding]
        public bool HasRequiredResearch
        {
            get => _hasRequiredResearch;
            set
            {
                _hasRequiredResearch = value;
                OnPropertyChanged(nameof(HasRequiredResearch));
                OnPropertyChanged(nameof(Unlocked));
            }
        }

        [Binding]
        public bool LockedByTutorial
        {
            // Outside the tutorial this always reads false, but the stored flag is kept for when a
            // tutorial is active.
            get => _tutorialService.IsInTutorial ? _lockedByTutorial : false;
            set
            {
                _lockedByTutorial = value;
                OnPropertyChanged(nameof(LockedByTutorial));
                OnPropertyChanged(nameof(Unlocked));
            }
        }

        [Binding]
        public string BuildingBlurbText
        {
            get => _buildingBlurbText;
            set
            {
                _buildingBlurbText = value;
                OnPropertyChanged(nameof(BuildingBlurbText));
            }
        }

        [Binding]
        public string LevelUpText
        {
            get => _levelUpText;
            set
            {
                _levelUpText = value;
                OnPropertyChanged(nameof(LevelUpText));
            }
        }

       
        /// <summary>
        /// Created once, with false as its initial value. The lambda builds a promise that resolves
        /// to true only when the count is below the limit, the first-level cost is affordable, the
        /// required research is done and the tutorial does not lock the entry.
        /// </summary>
        [Binding]
        public NotifyPromise<bool> Purchasable
        {
            get
            {
                return _purchasable ?? (_purchasable = new NotifyPromise<bool>(false,((() =>
                    {
                        var purchasablePromise = new Promise<bool>();
                        var isPurchasable = BuildingAmount < BuildingLimit;

                        // Uses the cost list at the lowest key of BuildCost, which is the
                        // first-level cost. Keys.Min() needs at least one entry here.
                        var resource = BuildingType.SampleBuilding.BuildCost[
                            BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                            .ToList();

                        // Affordability is checked first; its continuation returns the research
                        // promise, so the Done below receives the research result.
                        _playerInventory.CanAfford(resource.ToArray())
                            .Then(
                                canAfford =>
                                {
                                    isPurchasable = isPurchasable && canAfford;
                                    return _universityProvider.HasResearched(BuildingType.RequiredResearch.ToArray());
                                })
                            .Done(hasResearched =>
                            {
                                // The captured isPurchasable already combines the count and
                                // affordability checks; research and the tutorial lock are folded
                                // in here.
                                isPurchasable = isPurchasable && hasResearched && !LockedByTutorial;

                                if (isPurchasable)
                                {
                                    PurchaseText = "Purchase";
                                }
                                else
                                {
                                    PurchaseText = "Unavailable";
                                }

                                purchasablePromise.Resolve(isPurchasable);
                            });

                        // isPurchasable is captured by the callbacks. If the chain has already
                        // completed, this reads the combined result; otherwise it reflects only
                        // the count check, and Done overwrites PurchaseText later.
                        if (isPurchasable)
                        {
                            PurchaseText = "Purchase";
                        }
                        else
                        {
                            PurchaseText = "Unavailable";
                        }

                        return purchasablePromise;
                    })),null));
            }
        }

        [Binding]
        public string PurchaseText
        {
            get => _purchaseText;
            set
            {
                _purchaseText = value;
                OnPropertyChanged(nameof(PurchaseText));
            }
        }

        /// <summary>
        /// Gold in the first-level cost, or 0 when BuildCost is empty or has no gold entry. For
        /// example, a lowest-level cost of Gold 100 and Wood 50 gives 100 here and 0 for StoneCost.
        /// </summary>
        [Binding]
        public int GoldCost =>
            ((BuildingType.SampleBuilding.BuildCost.Count > 0
                ? BuildingType.SampleBuilding.BuildCost[BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                : new List<Resource>())
                .FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Gold) ?? new Resource {ResourceValue = 0})
            .ResourceValue;

        /// <summary>
        /// Created once. When the cost has no gold entry, a zero-value gold resource is passed
        /// instead, so CanAfford always receives a gold-typed resource.
        /// </summary>
        [Binding]
        public NotifyPromise<bool> CanAffordGoldCost
        {
            get
            {
                return _canAffordGoldCost ?? (_canAffordGoldCost =
                           new NotifyPromise<bool>(false, (() =>
                           {
                               var resource = BuildingType.SampleBuilding.BuildCost.Count > 0
                                       ? BuildingType.SampleBuilding.BuildCost[
                                           BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                                       : new List<Resource>()
                                   ;
                               return _playerInventory.CanAfford(
                                   resource.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Gold) ??
                                   new Resource
                                   {
                                       ResourceValue = 0,
                                       ResourceType = ItemTypeEnum.Gold,
                                   }
                               );
                           }), null));
            }
        }

        /// <summary>
        /// Same lookup as GoldCost, but for the wood entry of the first-level cost.
        /// </summary>
        [Binding]
        public int WoodCost =>
            ((BuildingType.SampleBuilding.BuildCost.Count > 0
                ? BuildingType.SampleBuilding.BuildCost[BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                : new List<Resource>())
                .FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Wood) ?? new Resource {ResourceValue = 0})
            .ResourceValue;

        /// <summary>
        /// Same pattern as CanAffordGoldCost, but for wood.
        /// </summary>
        [Binding]
        public NotifyPromise<bool> CanAffordWoodCost
        {
            get
            {
                return _canAffordWoodCost ?? (_canAffordWoodCost =
                           new NotifyPromise<bool>(false, (() =>
                           {
                               var resource = BuildingType.SampleBuilding.BuildCost.Count > 0
                                       ? BuildingType.SampleBuilding.BuildCost[
                                           BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                                       : new List<Resource>()
                                   ;
                               return _playerInventory.CanAfford(
                                   resource.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Wood) ??
                                   new Resource {ResourceValue = 0, ResourceType = ItemTypeEnum.Wood}
                               );
                           }), null));
            }
        }

        /// <summary>
        /// Same lookup as GoldCost, but for the stone entry of the first-level cost.
        /// </summary>
        [Binding]
        public int StoneCost =>
            ((BuildingType.SampleBuilding.BuildCost.Count > 0
                ? BuildingType.SampleBuilding.BuildCost[BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                : new List<Resource>())
                .FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Stone) ?? new Resource {ResourceValue = 0})
            .ResourceValue;

        /// <summary>
        /// Same pattern as CanAffordGoldCost, but for stone.
        /// </summary>
        [Binding]
        public NotifyPromise<bool> CanAffordStoneCost
        {
            get
            {
                return _canAffordStoneCost ?? (_canAffordStoneCost =
                           new NotifyPromise<bool>(false,(() =>
                           {
                               var resource = BuildingType.SampleBuilding.BuildCost.Count > 0
                                       ? BuildingType.SampleBuilding.BuildCost[
                                           BuildingType.SampleBuilding.BuildCost.Keys.Min()]
                                       : new List<Resource>()
                                   ;
                               return _playerInventory.CanAfford(
                                   resource.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Stone) ??
                                   new Resource
                                   {
                                       ResourceValue = 0,
                                       ResourceType = ItemTypeEnum.Stone
                                   }
                               );
                           }), null));
            }
        }

        private string _entryName;
        private Sprite _buildingSprite;
        private ParcelBuildingTypeEntry _buildingType;
        private string _buildTime;
        private int _buildingAmount;
        private int _buildingLimit;
        /// <summary>
        /// Null until Unlocked is first read. After that it holds the last computed result, so
        /// LevelUpText is refreshed only when the lock state changes.
        /// </summary>
        private bool? _unlocked;
        private bool _hasRequiredResearch;
        private bool _lockedByTutorial;

        private string _buildingBlurbText;
        private string _levelUpText;

        /// <summary>
        /// These four promise fields are filled lazily by their property getters, never by the
        /// constructor.
        /// </summary>
        private NotifyPromise<bool> _purchasable;
        private string _purchaseText;

        private NotifyPromise<bool> _canAffordGoldCost;

        private NotifyPromise<bool> _canAffordWoodCost;

        private NotifyPromise<bool> _canAffordStoneCost;


        /// <summary>
        /// The display name uses the building type enum name itself as the text key. The Great Hall
        /// level fetched here feeds the Unlocked check.
        /// </summary>
        private void SetupEntry()
        {
            _textProvider.GetText(
                    $"{BuildingType.ParcelBuildingType.ToString()}")
                .Done((name) => EntryName = name);
            _greatHallProvider.GetGreatHallLevel()
                .Done((level) => _currentGHLevel = level);
        }


        /// <summary>
        /// Research completions are reported for any item; the full research check is rerun only
        /// when the finished item is one this building requires. The HasRequiredResearch setter
        /// then raises Unlocked.
        /// </summary>
        private void UniversityProviderResearchFinish(ResearchItem newResearchItem)
        {
            try
            {
                if (BuildingType.RequiredResearch.Contains(newResearchItem.ItemType))
                {
                    _universityProvider.HasResearched(BuildingType.RequiredResearch.ToArray())
                        .Done(hasResearched => { HasRequiredResearch = hasResearched; });
                }
            }
            catch (Exception e)
            {
                Log.Exception(e.ToString(), $"{nameof(BuildListEntryViewModel)}.{nameof(UniversityProviderResearchFinish)}() Failed!");
            }
        }


        /// <summary>
        /// MaxBuildingCount is keyed by Great Hall level. A missing key or a value of 0 leaves the
        /// current limit unchanged; for example, if level 3 maps to 4, the limit becomes 4.
        /// </summary>
        private void GreatHallProviderOnGreatHallLevelChanged(uint newGreatHallLevel)
        {
            try
            {
                _currentGHLevel = newGreatHallLevel;
                if (BuildingType != null)
                {
                    BuildingType.MaxBuildingCount.TryGetValue(newGreatHallLevel, out var newBuildingLimit);
                    if (newBuildingLimit != 0)
                    {
                        BuildingLimit = (int) newBuildingLimit;
                    }
                    // Calls the update handler with this entry's own type, so the amount, costs,
                    // purchasability and build time refresh, and the detach check runs.
                    OnUpdateBuildMenuEntry(_buildingType.ParcelBuildingType);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e.ToString(), $"{nameof(BuildListEntryViewModel)}.{nameof(GreatHallProviderOnGreatHallLevelChanged)}() Failed");
            }
        }

        /// <summary>
        /// Waits for the Purchasable result; if it is false, nothing happens.
        /// </summary>
        [Binding]
        public void OnPurchaseButtonPressed()
        {
            Purchasable.GetResult().Done(isPurchasable =>
            {
                if (isPurchasable)
                {
                    // Finds any building in the loaded base that is upgrading or building its
                    // first level. While one exists, the player is offered to finish it with runes
                    // before a new building is placed.
                    var constructionBuilding = _baseProvider.LoadedBase.ParcelBuildings.Values
                        .FirstOrDefault(pb => pb.IsUpgrading || pb.IsConstructingFirstLevel);

                    if (constructionBuilding != null)
                    {
                        // Remaining construction seconds are clamped to the range 0 to
                        // int.MaxValue before the rune conversion, so an overdue building costs
                        // ConvertToRunes(0). For example, 90 seconds left gives
                        // ConvertToRunes(90).
                        var runeCost = RuneConversion.ConvertToRunes(
                            (uint) Mathf.Clamp((float) (constructionBuilding.BuildingAvailableAt -
                                                        IxnovioTime.UtcNow).TotalSeconds,
                                0,
                                (float) int.MaxValue));
                        // If the text lookup fails, the fallback list has a null title and an
                        // English message with the same rune cost, so the dialog is still shown.
                        _textProvider.GetText(new TextWithArgs("OnlyOneBuildingConstructionError.Title"),
                                new TextWithArgs("OnlyOneBuildingConstructionError.Message", runeCost.ToString()))
                            .Catch(
                                (ex) => new List<string>()
                                {
                                    null, $"Only one building may be built or upgraded at a time! Spend {runeCost} runes to finish current construction?"
                                }).Then(
                                titleAndMessage => _dialogService.DisplayAlert(titleAndMessage[0], titleAndMessage[1],
                                    true, false))
                            .Then(decision =>
                            {
                                // The player accepted, so check whether they hold enough runes.
                                if (decision)
                                {
                                    return _playerInventory.CanAfford(new Resource()
                                    {
                                        ResourceType = ItemTypeEnum.Rune,
                                        ResourceValue = runeCost
                                    });
                                }

                                // Declining rejects the promise, so the Done callback below does
                                // not run and nothing else happens.
                                return Promise<bool>.Rejected(new Exception("User doesnt want to use runes"));
                            }).Done(canAfford =>
                            {
                                // The building may have finished while the dialog was open. Runes
                                // are applied only when it is still under construction and the
                                // player can pay.
                                if (canAfford && !constructionBuilding.IsDoneBuilding)
                                {
                                    // The controller lookup by grid position may fail, leaving the
                                    // controller null; the null check below covers that case.
                                    _baseViewer.TryGetBaseBuildingController((GridPosition)constructionBuilding.GridPos,
                                        out var constructionBaseBuildingController);
                                    _baseProvider.ApplyRunes(constructionBuilding)
                                        .Done(newBuilding =>
                                        {
                                            if (constructionBaseBuildingController != null)
                                            {
                                                // Swaps in the building returned after the runes are
                                                // applied, so the scene shows the finished state.
                                                constructionBaseBuildingController.ParcelBuilding =
                                                    newBuilding;
                                            }

                                            try
                                            {
                                                _editingBase.EditNewBuilding(BuildingType);
                                            }
                                            catch (Exception e)
                                            {
                                                Log.Exception(e.ToString(),
                                                    $"{nameof(BuildListEntryViewModel)}.{nameof(OnPurchaseButtonPressed)}() Failed to edit new building");
                                            }

                                            // The view switches to editing even if EditNewBuilding
                                            // threw, because the exception is caught and logged
                                            // above.
                                            _baseViewStateSignal.Fire(BaseViewState.EditingBase);
                                        });
                                }
                                else if (!canAfford)
                                {
                                    // If the title and message lookup fails, English fallbacks are
                                    // used. Agreeing in the dialog opens the in-app purchase shop.
                                    _textProvider.GetText(new[] {"NotEnoughRunes.Title", "NotEnoughRunes.Message"})
                                        .Catch(ex => new List<string>()
                                        {
                                            "Not enough runes!", "Visit shop to aquire more runes?"
                                        }).Then(notEnoughRunesText =>
                                            _dialogService.DisplayAlert(notEnoughRunesText[0], notEnoughRunesText[1],
                                                true, false))
                                        .Done(wantsToVisitShop =>
                                        {
                                            if (wantsToVisitShop)
                                            {
                                                _baseViewStateSignal.Fire(BaseViewState.InAppPurchaseShop);
                                            }
                                        });
                                }
                                else
                                {
                                    // The player can pay, but the building finished on its own
                                    // meanwhile, so placement starts without spending runes.
                                    try
                                    {
                                        _editingBase.EditNewBuilding(BuildingType);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Exception(e.ToString(),
                                            $"{nameof(BuildListEntryViewModel)}.{nameof(OnPurchaseButtonPressed)}() Failed to edit new building");
                                    }

                                    _baseViewStateSignal.Fire(BaseViewState.EditingBase);
                                }
                            });
                    }
                    else
                    {
                        // No building is under construction, so placement starts immediately.
                        try
                        {
                            _editingBase.EditNewBuilding(BuildingType);
                        }
                        catch (Exception e)
                        {
                            Log.Exception(e.ToString(),
                                $"{nameof(BuildListEntryViewModel)}.{nameof(OnPurchaseButtonPressed)}() Failed to edit new building");
                        }

                        _baseViewStateSignal.Fire(BaseViewState.EditingBase);
                    }
                }
            });
        }

        /// <summary>
        /// Builds a level-1 ParcelBuilding from the sample building's stats, hands it to the
        /// upgrade provider and switches to the building-info view, so information is shown without
        /// an existing building.
        /// </summary>
        [Binding]
        public void OnBuildingIconPressed()
        {
            var localBuilding = new ParcelBuilding
            {
                StorageItems = BuildingType.SampleBuilding.StorageItems,
                TroopLevelsCap = BuildingType.SampleBuilding.TroopLevelsCap,
                BuildingHp = BuildingType.SampleBuilding.BuildingHp,
                DefenseUnitsGenerationTimeSpans = BuildingType.SampleBuilding.DefenseUnitsGenerationTimeSpans,
                DefenseDamageValue = BuildingType.SampleBuilding.DefenseDamageValue,
                DefenseTargetRange = BuildingType.SampleBuilding.DefenseTargetRange,
                DefenseDamageFrequency = BuildingType.SampleBuilding.DefenseDamageFrequency,
                DefenseDamageDelay = BuildingType.SampleBuilding.DefenseDamageDelay,
                DefenseSplashRadius = BuildingType.SampleBuilding.DefenseSplashRadius,
                BuildWaitTime = BuildingType.SampleBuilding.BuildWaitTime,
                BuildingLevel = 1,
                BuildingSize = BuildingType.SampleBuilding.BuildingSize,
                ParcelBuildingType = BuildingType.SampleBuilding.ParcelBuildingType,
                DefenseInnerRadius = BuildingType.SampleBuilding.DefenseInnerRadius,
                SentryUnitCounts = BuildingType.SampleBuilding.SentryUnitCounts

            };
            _upgradeProvider.Setup(localBuilding);
            _baseViewStateSignal.Fire(BaseViewState.BuildingInfo);
        }

        /// <summary>
        /// Receives the signal for every building type. An entry no longer listed in the build
        /// menu's PossibleEntries removes all three of its handlers and returns, so stale entries
        /// detach on the next signal.
        /// </summary>
        private void OnUpdateBuildMenuEntry(ParcelBuildingTypeEnum baseBuildingType)
        {
            try
            {
                if (!_buildMenuViewModel.PossibleEntries.Contains(this))
                {
                    try
                    {
                        _updateBuildMenuEntrySignal -= OnUpdateBuildMenuEntry;
                    }
                    catch (Exception e)
                    {
                    }

                    try
                    {
                        _greatHallProvider.OnGreatHallLevelChanged -= GreatHallProviderOnGreatHallLevelChanged;
                    }
                    catch (Exception e)
                    {
                    }

                    try
                    {
                        _universityProvider.OnCurrentResearchItemFinishResearching -= UniversityProviderResearchFinish;
                    }
                    catch (Exception e)
                    {
                    }

                    return;
                }

                // Only a change to this entry's own building type refreshes it.
                if (baseBuildingType == _buildingType.ParcelBuildingType)
                {
                    // The current count comes from the building type provider. If no match is
                    // found, BuildingAmount keeps its value.
                    var entry =
                        _buildingTypeProvider.BuildingTypes.FirstOrDefault(pbte =>
                            pbte.ParcelBuildingType == _buildingType.ParcelBuildingType);
                    if (entry != null)
                    {
                        BuildingAmount = entry.CurrentBuildingCount;
                    }

                    // Costs are notified before Purchasable, and the build time is refreshed last.
                    UpdateCostBindings();
                    Purchasable.OnPropertyChanged();

                    UpdateBuildTime();
                }
            }
            catch (Exception e)
            {
                Log.Exception(e.ToString(), $"{nameof(BuildListEntryViewModel)}.{nameof(OnUpdateBuildMenuEntry)}() Failed");
            }
        }


        /// <summary>
        /// Shows the wait time at the lowest key of BuildWaitTime. If the type, the sample building
        /// or the table is null, BuildTime keeps its previous value.
        /// </summary>
        public void UpdateBuildTime()
        {
            if (BuildingType != null && BuildingType.SampleBuilding != null &&
                BuildingType.SampleBuilding.BuildWaitTime != null &&
                BuildingType.SampleBuilding.BuildWaitTime.TryGetValue(
                    BuildingType.SampleBuilding.BuildWaitTime.Keys.Min(),
                    out var buildTimeSpan))
            {
                BuildTime = buildTimeSpan.ToFriendlyString();
            }
        }

        /// <summary>
        /// Notifies the three affordability promises first, then the three cost values. Any
        /// exception here is caught and ignored.
        /// </summary>
        private void UpdateCostBindings()
        {
            try
            {
                CanAffordGoldCost.OnPropertyChanged();

                CanAffordWoodCost.OnPropertyChanged();

                CanAffordStoneCost.OnPropertyChanged();

                OnPropertyChanged(nameof(StoneCost));
                OnPropertyChanged(nameof(WoodCost));
                OnPropertyChanged(nameof(GoldCost));
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Picks the MaxBuildingCount entries whose cap is above the current limit and orders them
        /// by cap, so the first one names the nearest Great Hall level that raises the cap. For
        /// example, a limit of 2 with caps {1:2, 3:3, 5:4} gives level 3.
        /// </summary>
        private void UpdateLevelUpText()
        {
            var largestLockedGreatHallEntry = BuildingType.MaxBuildingCount
                .Where(pair => pair.Value > BuildingLimit)
                .OrderBy(pair => pair.Value).ToArray();

            if (largestLockedGreatHallEntry.Any())
            {
                LevelUpText = $"Upgrade your Great Hall to level {largestLockedGreatHallEntry[0].Key} to build more!";
            }
            else
            {
                LevelUpText = "You've maxed out this building type!";
            }

            // The research message replaces the Great Hall message. Research names are appended
            // without separators as their text lookups complete, and the text is assigned right
            // after the loop.
            if (!HasRequiredResearch)
            {
                var levelUpTextBuilding = new StringBuilder($"Research ");
                foreach (var researchType in BuildingType.RequiredResearch)
                {
                    _textProvider.GetText($"{researchType.ToString()}")
                        .Done((text) => { levelUpTextBuilding.Append(text); },
                            ex =>
                            {
                                // If a research name's text lookup fails, the enum name is
                                // appended instead and the error is logged.
                                levelUpTextBuilding.AppendFormat("{0}", researchType.ToString());
                                Log.Exception(ex.Message,
                                    $"{nameof(BuildListEntryViewModel)}.{nameof(UpdateLevelUpText)}");
                            });
                }

                levelUpTextBuilding.Append(" in the University!");
                LevelUpText = levelUpTextBuilding.ToString();
            }

            // The tutorial message replaces both earlier messages. It is set asynchronously, with
            // an English fallback if the key is missing.
            if (LockedByTutorial)
            {
                _textProvider.GetText($"BuildingLockedByTutorial")
                    .Done(text => LevelUpText = text,
                        ex =>
                        {
                            LevelUpText = "Complete the tutorial to unlock this building!";
                            Log.Trace(ex.ToString());
                        });
            }
        }

        /// <summary>
        /// Loads the UI asset bundle, picks a sprite sheet by list category (Base and unknown
        /// categories share the utility sheet), and finds the level-1 sprite for this type.
        /// </summary>
        private void SetupBuildingSpriteFromBuildingType(ParcelBuildingTypeEntry buildingType)
        {
            AssetBundleProvider.UI().Done(assetBundle =>
            {
                var spriteSheetName = string.Empty;
                switch (buildingType.BuildingListEntry)
                {
                    case ParcelBuildingListEntryEnum.Base:
                        spriteSheetName = "Illustrations_BldgsUtility";
                        break;
                    case ParcelBuildingListEntryEnum.Resource:
                        spriteSheetName = "Illustrations_BldgsResource";
                        break;
                    case ParcelBuildingListEntryEnum.Defense:
                        spriteSheetName = "Illustrations_BldgsDefense";
                        break;
                    default:
                        spriteSheetName = "Illustrations_BldgsUtility";
                        break;
                }

                // The suffix is built from the lower-cased type name; for a type named Farm it
                // would be "_farm-lvl01_FINAL".
                var neededSpriteEndName =
                    $"_{buildingType.ParcelBuildingType.ToString().ToLower()}-lvl01_FINAL";
                // The name match ignores case. If no sprite matches, FirstOrDefault yields null
                // and BuildingSprite is set to null.
                assetBundle.FetchSpritesWithSpriteSheetName(spriteSheetName)
                    .Then(sprites => sprites.FirstOrDefault(sprite =>
                        sprite.name.EndsWith(neededSpriteEndName,
                            StringComparison.OrdinalIgnoreCase)))
                    .Done(buildingSprite => BuildingSprite = buildingSprite);
            });
        }
    }
}
