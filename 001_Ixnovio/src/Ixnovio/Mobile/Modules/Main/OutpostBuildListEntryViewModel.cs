/*
 * Backs one entry of the outpost build menu and exposes, for binding, one building type's name,
 * sprite, count and limit, lock state, costs and purchase state. The constructor starts async
 * loads for text and the sprite, reads the great hall level to set the limit, and runs the
 * BuildingType setter to resolve research and blurb. It then subscribes to great hall, university,
 * building list and inventory events. Those handlers refresh the limit, research flag, count and
 * affordability through UpdatePurchasable and UpdateLockedText, and change notifications make
 * bindings re-read derived values such as Unlocked and LimitText. Presses go to the owning
 * OutpostBuildMenuViewModel, and Dispose removes the four subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using Ixnovio.Common;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// View-model for one outpost build menu entry; it stays subscribed to the great hall,
    /// university, building list and inventory events until its menu disposes it.
    /// </summary>
    [Binding]
    public class OutpostBuildListEntryViewModel : ViewModel, IDisposable
    {
        //injected
        private IPlayerInventory _playerInventory;
        private ITextProvider _textProvider;
        private IGreatHallProvider _greatHallProvider;
        private IUniversityProvider _universityProvider;
        private IOutpostUpgradeProvider _outpostUpgradeProvider;
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        /// <summary>
        /// Owning menu; purchase and info presses are handed to it with this entry's BuildingType.
        /// </summary>
        private OutpostBuildMenuViewModel _outpostBuildMenuViewModel;

        //private
        private string _entryName;
        private Sprite _buildingSprite;
        /// <summary>
        /// Building type shown by this entry; it is replaced whenever a building list update
        /// carries a matching type, and every cost, time and text lookup reads it.
        /// </summary>
        private BuildingTypeEntry _buildingType;
        private string _buildTime;
        private int _buildingAmount;
        private int _buildingLimit;
        /// <summary>
        /// Last value computed by the Unlocked getter, null before the first read; comparing
        /// against it lets the getter rebuild LockedText only when the lock state flips.
        /// </summary>
        private bool? _unlocked;
        private bool _hasRequiredResearch;
        private string _lockedText;
        private string _buildingBlurbText;
        private bool _purchasable;
        private string _purchaseText;

        //Init State
        [Inject]
        public OutpostBuildListEntryViewModel(BuildingTypeEntry buildingType, IPlayerInventory playerInventory,
            ITextProvider textProvider, IGreatHallProvider greatHallProvider, IUniversityProvider universityProvider, IPlayerBuildingsProvider playerBuildingsProvider,
            OutpostBuildMenuViewModel outpostBuildMenuViewModel, IOutpostUpgradeProvider outpostUpgradeProvider)
        {
            // Stored directly so the great hall callback below can already read it if it calls
            // UpdateLockedText before the BuildingType setter runs.
            _buildingType = buildingType;

            // EntryType is fixed here and is the key PlayerBuildingsOnMapBuildListChange matches
            // against when a new list arrives.
            EntryType = buildingType.BuildingType;

            _textProvider = textProvider;
            _greatHallProvider = greatHallProvider;
            _universityProvider = universityProvider;

            _outpostBuildMenuViewModel = outpostBuildMenuViewModel;

            _outpostUpgradeProvider = outpostUpgradeProvider;
            _playerBuildingsProvider = playerBuildingsProvider;

            // The enum name doubles as the text key for the display name.
            _textProvider.GetText(buildingType.BuildingType.ToString())
                .Done(entryName => EntryName = entryName);
                
            BuildingAmount = buildingType.CurrentBuildingCount;

            // MaxBuildingCount maps great hall level to capacity, so a map of {1:2, 2:4} at level
            // 2 gives a limit of 4. A level with no entry leaves maxCapacity at 0, which makes
            // BuildingLimit 0 and Unlocked false.
            _greatHallProvider
                .GetGreatHallLevel()
                .Done(greatHallLevel =>
                {
                    uint maxCapacity;
                    buildingType.MaxBuildingCount.TryGetValue(greatHallLevel, out maxCapacity);
                    BuildingLimit = (int) maxCapacity;
                    UpdateLockedText();
                });

            // Assigned before the BuildingType setter and UpdatePurchasable, since
            // UpdatePurchasable asks this inventory whether the level-1 cost is affordable.
            _playerInventory = playerInventory;

            // Going through the setter resolves HasRequiredResearch and loads the blurb text; the
            // field already holds the same value.
            BuildingType = buildingType;
            UpdatePurchasable();
            UpdateBuildTime();

            SetupBuildingSpriteFromBuildingType(buildingType);

            // Subscriptions come last, after all state is set; each one is removed again in
            // Dispose.
            _greatHallProvider.OnGreatHallLevelChanged += GreatHallProviderOnGreatHallLevelChanged;
            _universityProvider.OnCurrentResearchItemFinishResearching += UniversityProviderResearchFinish;
            playerBuildingsProvider.OnMapBuildListChange += PlayerBuildingsOnMapBuildListChange;
            _playerInventory.OnInventoryItemsChanged += PlayerInventoryOnInventoryItemsChanged;
        }

        [Binding]
        public string EntryName
        {
            get { return _entryName; }
            set
            {
                _entryName = value;
                OnPropertyChanged("EntryName");
            }
        }

        [Binding]
        public Sprite BuildingSprite
        {
            get { return _buildingSprite; }
            set
            {
                // A null sprite, for example when no sprite in the bundle matches the name, is
                // swapped for a 1x1 fully transparent sprite so the bound image never receives
                // null.
                if (value == null)
                {
                    var texture = new Texture2D(1, 1, TextureFormat.RGBAHalf, false);

                    var transparent = new Color(0f, 0f, 0f, 0f);

                    // set the pixel values
                    texture.SetPixel(0, 0, transparent);

                    // Apply the changes to the pixels
                    texture.Apply();

                    // Pivot 0.5, 0.5 centres the sprite on its single pixel.
                    _buildingSprite = Sprite.Create(texture,
                        new Rect(0f, 0f, texture.width, texture.height),
                        new Vector2(0.5f, 0.5f));
                }
                else
                {
                    _buildingSprite = value;
                }

                OnPropertyChanged("BuildingSprite");
            }
        }

        /// <summary>
        /// Not bound; set once in the constructor and used to find this entry's type in building
        /// list updates.
        /// </summary>
        public BuildingTypeEnum EntryType { get; set; }

        /// <summary>
        /// Changing the type starts two async lookups: whether all required research is done, and
        /// the blurb text under '&lt;type&gt;.BlurbDescription'. No change notification is raised
        /// for BuildingType itself.
        /// </summary>
        public BuildingTypeEntry BuildingType
        {
            get
            {
                return _buildingType;
            }

            set
            {
                _buildingType = value;

                // With no required research the flag is set at once, so a type without
                // prerequisites is never held back by research.
                if (BuildingType.RequiredResearch.Any())
                {
                    _universityProvider.HasResearched(BuildingType.RequiredResearch.ToArray())
                        .Done(
                            hasResearched =>
                            {
                                HasRequiredResearch = hasResearched;
                                UpdateLockedText();
                            });
                }
                else
                {
                    HasRequiredResearch = true;
                    UpdateLockedText();
                }

                _textProvider.GetText(string.Format("{0}.BlurbDescription", BuildingType.BuildingType))
                    .Done(
                        blurbText => { BuildingBlurbText = blurbText; },
                        ex =>
                        {
                            // A missing blurb is only logged, and BuildingBlurbText keeps its
                            // previous value.
                            Log.Exception(ex.Message,
                                string.Format("Unable to find text: {0}.BlurbDescription", BuildingType.BuildingType));
                        });
            }
        }

        [Binding]
        public string BuildTime
        {
            get { return _buildTime; }
            set
            {
                _buildTime = value;
                OnPropertyChanged("BuildTime");
            }
        }

        [Binding]
        public int BuildingAmount
        {
            get
            {
                return _buildingAmount;
            }
            set
            {
                // Unlocked and LimitText have no setters and depend on the count, so their
                // notifications are raised here.
                _buildingAmount = value;
                OnPropertyChanged("BuildingAmount");
                OnPropertyChanged("Unlocked");
                OnPropertyChanged("LimitText");
            }
        }

        [Binding]
        public int BuildingLimit
        {
            get { return _buildingLimit; }
            set
            {
                // As with BuildingAmount, the limit feeds both derived properties, so their
                // notifications are raised too.
                _buildingLimit = value;
                OnPropertyChanged("BuildingLimit");
                OnPropertyChanged("Unlocked");
                OnPropertyChanged("LimitText");
            }
        }

        [Binding]
        public string LimitText
        {
            // Count over limit: 2 built with a limit of 4 reads '2/4'.
            get { return string.Format("{0}/{1}", BuildingAmount, BuildingLimit); }
        }

        [Binding]
        public bool Unlocked
        {
            get
            {
                // Requires research, a positive limit and room left. With a limit of 4, an amount
                // of 3 gives true and an amount of 4 gives false; a limit of 0 always gives false.
                var newUnlocked = HasRequiredResearch && (BuildingLimit > 0 && BuildingAmount < BuildingLimit);
                // The first read, or any read whose result differs from the cached _unlocked,
                // stores the new value and rebuilds LockedText.
                if (!_unlocked.HasValue || (_unlocked.HasValue && _unlocked.Value != newUnlocked))
                {
                    _unlocked = newUnlocked;
                    UpdateLockedText();
                }
                       
                return newUnlocked;
            }
        }

        [Binding]
        public bool HasRequiredResearch
        {
            get { return _hasRequiredResearch; }
            set
            {
                // Unlocked depends on this flag, so its binding is told to re-read as well.
                _hasRequiredResearch = value;
                OnPropertyChanged("HasRequiredResearch");
                OnPropertyChanged("Unlocked");
            }
        }

        [Binding]
        public string LockedText
        {
            get { return _lockedText; }
            set
            {
                _lockedText = value;
                OnPropertyChanged("LockedText");
            }
        }

        [Binding]
        public string BuildingBlurbText
        {
            get { return _buildingBlurbText; }
            set
            {
                _buildingBlurbText = value;
                OnPropertyChanged("BuildingBlurbText");
            }
        }

        [Binding]
        public bool Purchasable
        {
            get { return _purchasable; }
            set
            {
                _purchasable = value;
                OnPropertyChanged("Purchasable");
            }
        }

        [Binding]
        public string PurchaseText
        {
            get { return _purchaseText; }
            set
            {
                _purchaseText = value;
                OnPropertyChanged("PurchaseText");
            }
        }

        [Binding]
        public int GoldCost
        {
            get
            {
                List<Resource> buildCosts;
                // Costs come from the level-1 entry of the sample building; a missing level or a
                // missing gold entry gives 0.
                if (!BuildingType.SampleBuilding.BuildCost.TryGetValue(1, out buildCosts))
                    buildCosts = new List<Resource>();

                var cost = buildCosts.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Gold)
                           ?? new Resource {ResourceValue = 0};

                return cost.ResourceValue;
            }
        }

        private NotifyPromise<bool> _canAffordGoldCost;

        [Binding]
        public NotifyPromise<bool> CanAffordGoldCost
        {
            get
            {
                // Created on first read and then reused. It starts at false and is handed a
                // function that asks the inventory whether GoldCost in gold is affordable, reading
                // GoldCost when that function is called.
                return _canAffordGoldCost ??
                       (_canAffordGoldCost =
                           new NotifyPromise<bool>(false,
                               () =>
                                   _playerInventory.CanAfford(new Resource
                                   {
                                       ResourceValue = GoldCost,
                                       ResourceType = ItemTypeEnum.Gold
                                   })));
            }
        }

        [Binding]
        public int WoodCost
        {
            get
            {
                List<Resource> buildCosts;
                // Same level-1 lookup as GoldCost, picking the wood entry.
                if (!BuildingType.SampleBuilding.BuildCost.TryGetValue(1, out buildCosts))
                    buildCosts = new List<Resource>();

                var cost = buildCosts.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Wood)
                           ?? new Resource {ResourceValue = 0};

                return cost.ResourceValue;
            }
        }

        private NotifyPromise<bool> _canAffordWoodCost;

        [Binding]
        public NotifyPromise<bool> CanAffordWoodCost
        {
            get
            {
                // Same lazy pattern as CanAffordGoldCost, for wood.
                return _canAffordWoodCost ??
                       (_canAffordWoodCost =
                           new NotifyPromise<bool>(false,
                               () =>
                                   _playerInventory.CanAfford(new Resource
                                   {
                                       ResourceValue = WoodCost,
                                       ResourceType = ItemTypeEnum.Wood
                                   })));
            }
        }

        [Binding]
        public int StoneCost
        {
            get
            {
                List<Resource> buildCosts;
                // Same level-1 lookup as GoldCost, picking the stone entry.
                if (!BuildingType.SampleBuilding.BuildCost.TryGetValue(1, out buildCosts))
                    buildCosts = new List<Resource>();

                var cost = buildCosts.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Stone)
                           ?? new Resource {ResourceValue = 0};

                return cost.ResourceValue;
            }
        }

        private NotifyPromise<bool> _canAffordStoneCost;

        [Binding]
        public NotifyPromise<bool> CanAffordStoneCost
        {
            get
            {
                // Same lazy pattern as CanAffordGoldCost, for stone.
                return _canAffordStoneCost ??
                       (_canAffordStoneCost =
                           new NotifyPromise<bool>(false,
                               () =>
                                   _playerInventory.CanAfford(new Resource
                                   {
                                       ResourceValue = StoneCost,
                                       ResourceType = ItemTypeEnum.Stone
                                   })));
            }
        }

        [Binding]
        public void OnPurchaseButtonPressed()
        {
            // Both flags are checked, so a press does nothing while the entry is locked or not
            // purchasable.
            if (Unlocked && Purchasable)
                _outpostBuildMenuViewModel.EntryPurchaseButtonPressed(BuildingType);
        }       

        [Binding]
        public void OnBuildingIconPressed()
        {
            // Builds a level-1 MapEntity from the sample building's data. Setup runs before the
            // menu is told, so the upgrade provider already holds this entity when the info press
            // is handled.
            var map = new MapEntity()
            {
                BuildingResource = BuildingType.SampleBuilding.BuildingResource,
                OutpostProduction = BuildingType.SampleBuilding.OutpostProduction,
                BuildingLevel = 1,
                BuildingType = BuildingType.BuildingType,
                GreatHallLevelRequired = BuildingType.SampleBuilding.GreatHallLevelRequired,
                BuildCost = BuildingType.SampleBuilding.BuildCost
            };

            _outpostUpgradeProvider.Setup(map);

            _outpostBuildMenuViewModel.EntryInfoButtonPressed(BuildingType);
        }

        private void GreatHallProviderOnGreatHallLevelChanged(uint newGreatHallLevel)
        {
            try
            {
                // The handler runs for every great hall change, so it first checks that a type is
                // set.
                if (BuildingType != null)
                {
                    uint maxCapacity;
                    // Unlike the constructor, a level with no capacity entry (maxCapacity 0) keeps
                    // the previous limit instead of dropping it to 0.
                    BuildingType.MaxBuildingCount.TryGetValue(newGreatHallLevel, out maxCapacity);

                    if (maxCapacity != 0)
                        BuildingLimit = (int) maxCapacity;

                    // The limit affects Unlocked, so purchasability is recomputed.
                    UpdatePurchasable();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "OutpostBuildListEntryViewModel.GreatHallProviderOnGreatHallLevelChanged() Failed!");
            }
        }

        private void UniversityProviderResearchFinish(ResearchItem newResearchItem)
        {
            try
            {
                // Only a finished item that is one of this type's prerequisites triggers a
                // recheck. All prerequisites are queried again, because one finish may not
                // complete the set.
                if (BuildingType.RequiredResearch.Contains(newResearchItem.ItemType))
                {
                    _universityProvider.HasResearched(BuildingType.RequiredResearch.ToArray())
                        .Done(
                            hasResearched =>
                            {
                                HasRequiredResearch = hasResearched;
                                // The HasRequiredResearch setter raises the Unlocked notification,
                                // and UpdatePurchasable then folds the new lock state into
                                // Purchasable and PurchaseText.
                                UpdatePurchasable();
                            });
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "OutpostBuildListEntryViewModel.UniversityProviderResearchFinish() Failed!");
            }
        }

        public void UpdateBuildTime()
        {
            // Cleared first; the steps below always assign it again.
            BuildTime = string.Empty;

            TimeSpan sampleBuildWaitTime;
            // The wait time comes from the level-1 entry; a missing entry leaves the default
            // TimeSpan.
            BuildingType.SampleBuilding.BuildWaitTime.TryGetValue(1,
                out sampleBuildWaitTime);

            BuildTime = sampleBuildWaitTime.ToFriendlyString();

            // An empty friendly string is shown as 'Instant'.
            if (string.IsNullOrEmpty(BuildTime))
                BuildTime = "Instant";
        }

        public void UpdatePurchasable()
        {
            // Starts from the lock state; the affordability answer can only narrow it through &=,
            // so a locked entry never becomes purchasable here.
            Purchasable = Unlocked;

            List<Resource> buildCosts;
            if (!_buildingType.SampleBuilding.BuildCost.TryGetValue(1, out buildCosts))
                buildCosts = new List<Resource>();

            // Asks the inventory about the whole level-1 cost list; an empty list is passed when
            // no level-1 cost exists.
            _playerInventory.CanAfford(buildCosts.ToArray()).Done(canAfford =>
            {
                Purchasable &= canAfford;
                
                if(Purchasable)
                    PurchaseText = "Purchase";
                else
                    PurchaseText = "Unavailable";
            });

            // PurchaseText is set from the current Purchasable in case the affordability promise
            // has not resolved yet. When it resolves, the callback narrows Purchasable and writes
            // the text again.
            if (Purchasable)
                PurchaseText = "Purchase";
            else
                PurchaseText = "Unavailable";
        }

        private void PlayerBuildingsOnMapBuildListChange(IEnumerable<BuildingTypeEntry> buildingTypeEntry)
        {
            try
            {
                // Matching uses EntryType, which is fixed at construction; a list without this
                // type leaves the entry unchanged.
                var found = buildingTypeEntry.FirstOrDefault(bte => bte.BuildingType == EntryType);
                if (found != null)
                {
                    // Setting BuildingType reruns the research and blurb lookups for the new
                    // entry.
                    BuildingType = found;
                    BuildingAmount = found.CurrentBuildingCount;
                    // The count decides Unlocked; a deletion changes nothing else that checks it again.
                    UpdatePurchasable();
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "OutpostBuildListEntryViewModel.PlayerBuildingsOnMapBuildListChange() Failed!");
            }
        }

        /// <summary>
        /// Raises change notifications for the three cost values, and calls OnPropertyChanged on
        /// the stone and wood affordability promises, creating them if they were not yet read.
        /// </summary>
        private void UpdateCostBindings()
        {
            CanAffordStoneCost.OnPropertyChanged();
            CanAffordWoodCost.OnPropertyChanged();
            CanAffordStoneCost.OnPropertyChanged();

            OnPropertyChanged("StoneCost");
            OnPropertyChanged("WoodCost");
            OnPropertyChanged("GoldCost");
        }

        /// <summary>
        /// Chooses the lock message. Capacities above the current limit are taken smallest first,
        /// and the key of the first one is the nearest great hall level that raises the cap; with
        /// {1:2, 2:4, 3:6} and a limit of 2 this gives level 2. The array is built before the great
        /// hall promise, so it reflects BuildingLimit at call time.
        /// </summary>
        private void UpdateLockedText()
        {
            //Update message appends
            var largerCapacities = BuildingType.MaxBuildingCount.Where(pair => pair.Value > BuildingLimit)
                .OrderBy(pair => pair.Value).ToArray();
                
            _greatHallProvider.GetGreatHallLevel()
                .Done(greatHallLevel =>
                {
                    // Level 0 means no great hall, and that message takes priority over the
                    // upgrade and maxed messages.
                    if(greatHallLevel == 0)
                    {
                        _textProvider.GetText("MustBuildGreatHall")
                            .Done(mustBuildGreatHallValue => LockedText = mustBuildGreatHallValue,
                                ex =>
                                {
                                    Log.Exception(ex.Message, "TextProvider.GetText(\"MustBuildGreatHall\") Failed");
                                    // Each branch falls back to a fixed English text when the key
                                    // lookup fails.
                                    LockedText = "You must build a Great Hall before building an Outpost";
                                });
                    }
                    else if (largerCapacities.Any())
                    {
                        _textProvider.GetText(new TextWithArgs("MustUpgradeGreatHall", largerCapacities[0].Key.ToString()))
                            .Done(mustUpgradeValue => LockedText = mustUpgradeValue, ex =>
                            {
                                Log.Exception(ex.Message, "TextProvider.GetText(\"MustUpgradeGreatHall\") Failed");
                                LockedText = string.Format("Upgrade your Great Hall to level {0} to build more!",
                                    largerCapacities[0].Key);
                            });
                    }
                    else
                    {
                        // No level offers more capacity than the current limit, so this type is at
                        // its ceiling.
                        _textProvider.GetText("BuildingTypeMaxed")
                            .Done(buildingTypeMaxed => LockedText = buildingTypeMaxed, ex =>
                            {
                                Log.Exception(ex.Message, "TextProvider.GetKey(\"BuildingTypeMaxed\") Failed");
                                LockedText = "You've maxed out this building type!";
                            });
                    }
                });

            // Missing research builds its own message alongside the great hall one. Both write
            // LockedText, so the view shows whichever promise resolves last.
            if (!HasRequiredResearch)
            {
                var levelUpTextBuilding = new StringBuilder("Research ");
                var researchTextPromises = new List<IPromise<string>>();

                // One text lookup per required research item; all of them are awaited together
                // before the message is built.
                foreach (var item in BuildingType.RequiredResearch)
                    researchTextPromises.Add(_textProvider.GetText(item.ToString()));

                Promise<string>.All(researchTextPromises)
                    .Done(researchTexts =>
                    {
                        foreach (var researchText in researchTexts)
                        {
                            // Each name is followed by a space, so two items A and B yield
                            // 'Research A B in the University!'.
                            levelUpTextBuilding.AppendFormat("{0} ", researchText);
                        }
                            
                        levelUpTextBuilding.Append("in the University!");

                        LockedText = levelUpTextBuilding.ToString();
                    });
            }
        }

        private void SetupBuildingSpriteFromBuildingType(BuildingTypeEntry buildingType)
        {
            // The base uses one named sprite from a sub-asset set, and other types search a
            // resource sprite sheet by name.
            if (buildingType.BuildingType == BuildingTypeEnum.Base)            
            {
                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Illustrations_BldgsUtility.001"))
                    .Then(allSprites => Promise<Sprite>.Resolved(
                        allSprites.FirstOrDefault(sprite => sprite.name == "Illustrations_BldgsUtility.001_centertower-lvl01_FINAL")))
                    .Done(buildingSprite =>
                {
                    // A null result from FirstOrDefault becomes the transparent placeholder
                    // through the BuildingSprite setter.
                    BuildingSprite = buildingSprite;
                }, ex =>
                {
                    // Load failures are only logged, and the sprite stays unset.
                    Log.Exception(ex.Message, "OutpostBuildListEntryViewModel.SetupBuildingSpriteFromBuildingType()");
                });
            }
            else
            {
                // Derives the sprite key from the enum name by dropping 'Outpost' and lowercasing,
                // so a value named OutpostMill would match any sprite whose name contains
                // 'mill-lvl01'.
                var outpostName = buildingType.BuildingType.ToString()
                    .Replace("Outpost", string.Empty)
                    .ToLowerInvariant();

                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("Illustrations_BldgsResource"))
                    .Then(allSprites => Promise<Sprite>.Resolved(
                        allSprites.FirstOrDefault(sprite => sprite.name.Contains(string.Format("{0}-lvl01", outpostName)))))
                    .Done(buildingSprite =>
                {
                    BuildingSprite = buildingSprite;
                }, ex =>
                {
                    Log.Exception(ex.Message, "OutpostBuildListEntryViewModel.SetupBuildingSpriteFromBuildingType()");
                });                
            }
        }

        private void PlayerInventoryOnInventoryItemsChanged(IEnumerable<Resource> newInventoryItems)
        {
            try
            {
                // Any inventory change can alter affordability, so purchasability is recomputed
                // without looking at which items changed.
                UpdatePurchasable();
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "OutpostBuildListEntryViewModel.PlayerInventoryOnInventoryItemsChanged() Failed!");
            }
        }

        public void Dispose()
        {
            // Removes the four handlers added in the constructor; until this runs, the providers
            // keep references to this entry and keep calling it.
            _greatHallProvider.OnGreatHallLevelChanged -= GreatHallProviderOnGreatHallLevelChanged;
            _universityProvider.OnCurrentResearchItemFinishResearching -= UniversityProviderResearchFinish;
            _playerBuildingsProvider.OnMapBuildListChange -= PlayerBuildingsOnMapBuildListChange;
            _playerInventory.OnInventoryItemsChanged -= PlayerInventoryOnInventoryItemsChanged;
        }

        /// <summary>
        /// Zenject factory that takes the BuildingTypeEntry at creation; the other constructor
        /// parameters are injected.
        /// </summary>
        public class Factory : Factory<BuildingTypeEntry, OutpostBuildListEntryViewModel>
        {
        }
    }
}
