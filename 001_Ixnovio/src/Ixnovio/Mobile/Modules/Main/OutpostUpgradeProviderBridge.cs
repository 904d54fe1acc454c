/*
 * Fills the shared outpost upgrade view model from a MapEntity: stat rows, level stars, resource
 * requirements, level icons, current level, build time and the great-hall requirement. Setup is
 * the entry point. It resets EnableUpgradeButton to true, then calls the private builders in
 * order, and each returned list replaces the bound list. Requirement amounts and the great-hall
 * check arrive through promise callbacks from the inventory and great-hall providers. Those fields
 * may be filled only after Setup returns, and those callbacks write EnableUpgradeButton.
 * MapEntity's per-level dictionaries are read with BuildingLevel + 1 as the key for the next
 * upgrade.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    public class OutpostUpgradeProviderBridge : IOutpostUpgradeProvider
    {
        #region Depenancy Injection Fields

        /// <summary>
        /// The one view model instance that Setup, every builder and every callback below write
        /// into; it is updated in place on each Setup rather than replaced.
        /// </summary>
        private OutpostUpgradeViewModel _outpostUpgradeViewModel;
        private OutpostUpgradeRequirementViewModel.Factory _outpostUpgradeRequirementsFactory;
        private OutpostUpgradeStatsViewModel.Factory _outpostUpgradeStatsFactory;
        private OutpostUpgradeIconViewModel.Factory _outpostUpgradeIconsFactory;
        private OutpostUpgradeStarViewModel.Factory _outpostUpgradeStarsFactory;
        private IPlayerInventory _playerInventory;
        private IGreatHallProvider _greatHallProvider;

        #endregion

        /// <summary>
        /// Zenject calls this constructor; it only stores the dependencies, and nothing is read
        /// from them until Setup runs.
        /// </summary>
        [Inject]
        public OutpostUpgradeProviderBridge(
            OutpostUpgradeStatsViewModel.Factory outpostUpgradeStatsFactory,
            OutpostUpgradeRequirementViewModel.Factory outpostUpgradeRequirementsFactory,
            OutpostUpgradeIconViewModel.Factory outpostUpgradeIconsFactory,
            OutpostUpgradeStarViewModel.Factory starsFactory,
            IPlayerInventory playerInventory,
            IGreatHallProvider greatHallProvider,
            OutpostUpgradeViewModel outpostUpgradeViewModel
        )
        {
            _outpostUpgradeStatsFactory = outpostUpgradeStatsFactory;
            _outpostUpgradeRequirementsFactory = outpostUpgradeRequirementsFactory;
            _outpostUpgradeIconsFactory = outpostUpgradeIconsFactory;
            _outpostUpgradeStarsFactory = starsFactory;
            _playerInventory = playerInventory;
            _greatHallProvider = greatHallProvider;
            _outpostUpgradeViewModel = outpostUpgradeViewModel;
        }

        public void Setup(MapEntity outpost)
        {
            // Reset first so a disabled state from an earlier Setup does not carry over; the
            // affordability and great-hall callbacks write this flag again later.
            _outpostUpgradeViewModel.EnableUpgradeButton = true;
            _outpostUpgradeViewModel.UpgradeStarsList.Clear();
            _outpostUpgradeViewModel.OutpostType = outpost.BuildingResource.ResourceType;
            // SetUpgradeStats reads IsUpgrading from the view model, which Setup does not set, so
            // it sees whatever value the caller left there beforehand.
            var upgradeStats = SetUpgradeStats(outpost);
            _outpostUpgradeViewModel.UpgradeStatsList.Clear();
            _outpostUpgradeViewModel.UpgradeStatsList = upgradeStats.ToObservableList();
            var upgradeStars = SetStars(outpost);
            _outpostUpgradeViewModel.UpgradeStarsList.Clear();
            _outpostUpgradeViewModel.UpgradeStarsList = upgradeStars.ToObservableList();
            // The rows come back before their CurrentAmount and MeetsRequirement are known,
            // because those come from inventory promises.
            var upgradeRequirements = SetUpgradeRequirements(outpost);
            _outpostUpgradeViewModel.UpgradeRequirementsList.Clear();
            _outpostUpgradeViewModel.UpgradeRequirementsList = upgradeRequirements.ToObservableList();
            var upgradeIcons = SetUpgradeIcons(outpost);
            _outpostUpgradeViewModel.UpgradeIconsList.Clear();
            _outpostUpgradeViewModel.UpgradeIconsList = upgradeIcons.ToObservableList();
            _outpostUpgradeViewModel.CurrentLevel = outpost.BuildingLevel;
            _outpostUpgradeViewModel.BuildingType = outpost.BuildingType;
            // A missing entry for the next level leaves time at its default value.
            outpost.BuildWaitTime.TryGetValue((uint)(outpost.BuildingLevel + 1), out var time);
            _outpostUpgradeViewModel.TimeToBuild = time;
            _greatHallProvider
                .GetGreatHallLevel()
                .Done(level =>
                {
                    // A missing entry for the next level leaves ghRequired at 0, so no great-hall
                    // requirement is flagged for a non-negative level.
                    outpost.GreatHallLevelRequired.TryGetValue((uint)(outpost.BuildingLevel + 1), out var ghRequired);
                    var ghNeeded = ghRequired > level;
                    // ANDed with the current flag, so a false already written by an affordability
                    // callback is kept; an affordability callback that completes afterwards writes
                    // its own result over this one.
                    _outpostUpgradeViewModel.EnableUpgradeButton = !ghNeeded && _outpostUpgradeViewModel.EnableUpgradeButton;
                    _outpostUpgradeViewModel.GHUpgradeRequired = ghNeeded;
                    _outpostUpgradeViewModel.GHLevelRequired = (int) ghRequired;
                });
        }

        /// <summary>
        /// Always builds four icons, choosing one of three layouts by level. Example: level 3 with
        /// last BuildCost key 5 takes the last branch and gives levels 2 (hidden), 3 (active with
        /// arrow), 4 (active) and 5 (unknown).
        /// </summary>
        private List<OutpostUpgradeIconViewModel> SetUpgradeIcons(MapEntity outpost)
        {
            var icons = new List<OutpostUpgradeIconViewModel>();
            // Level 1 has no earlier level, so the strip starts at 1 and shows 3 and 4 as unknown;
            // this test runs first, so it wins even if 2 is the last BuildCost key.
            if (outpost.BuildingLevel == 1) // create all 4 icons
            {
                var currentIcon = _outpostUpgradeIconsFactory.Create();
                currentIcon.BuildingTypeLevel = new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType,1);
                currentIcon.IsActive = true;
                currentIcon.IsArrowActive = true;
                currentIcon.isUnknown = false;

                var iconForSafeTransition = _outpostUpgradeIconsFactory.Create();
                iconForSafeTransition.BuildingTypeLevel = new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType,2);
                iconForSafeTransition.IsActive = true;
                iconForSafeTransition.isUnknown = false;

                // Unknown icons
                var leftUnknown = _outpostUpgradeIconsFactory.Create();
                leftUnknown.BuildingTypeLevel = new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType,3);
                leftUnknown.IsActive = false;
                leftUnknown.isUnknown = true;

                var rightUnknown = _outpostUpgradeIconsFactory.Create();
                rightUnknown.BuildingTypeLevel = new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType,4);
                rightUnknown.IsActive = false;
                rightUnknown.isUnknown = true;
                
                icons.Add(currentIcon);
                icons.Add(iconForSafeTransition);
                icons.Add(leftUnknown);
                icons.Add(rightUnknown);
            }
            else if (outpost.BuildingLevel + 1 == outpost.BuildCost.Keys.Last()) // create icon that is finished
            {
                var twoAgo = _outpostUpgradeIconsFactory.Create();
                twoAgo.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel - 2);
                twoAgo.IsActive = false; // Make Not Visible
                
                var previous = _outpostUpgradeIconsFactory.Create();
                previous.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel - 1);
                previous.IsActive = false;
                
                // mimic level up, so we can see the transition to building maxxed
                var current = _outpostUpgradeIconsFactory.Create();
                current.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel);
                current.IsActive = true;
                current.IsArrowActive = true;
                
                // maxxing out previous icon
                var maxIcon = _outpostUpgradeIconsFactory.Create();
                maxIcon.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel + 1);
                maxIcon.IsActive = true;

                icons.Add(twoAgo);
                icons.Add(previous);
                icons.Add(current);
                icons.Add(maxIcon);
            }
            else
            {
                var previous = _outpostUpgradeIconsFactory.Create();
                previous.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel - 1);
                previous.IsActive = false;

                var current = _outpostUpgradeIconsFactory.Create();
                current.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel);
                current.IsActive = true;
                current.IsArrowActive = true;

                var next = _outpostUpgradeIconsFactory.Create();
                next.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel + 1);
                next.IsActive = true;

                var unknown = _outpostUpgradeIconsFactory.Create();
                unknown.BuildingTypeLevel =
                    new KeyValuePair<BuildingTypeEnum, int>(outpost.BuildingType, outpost.BuildingLevel + 2);
                unknown.IsActive = false;
                unknown.isUnknown = true;

                icons.Add(previous);
                icons.Add(current);
                icons.Add(next);
                icons.Add(unknown);
            }

            return icons;
        }

        /// <summary>
        /// Returns one row per resource in the next level's BuildCost. It returns none at max level
        /// or when that level has no entry, and then EnableUpgradeButton is not touched here.
        /// </summary>
        private List<OutpostUpgradeRequirementViewModel> SetUpgradeRequirements(MapEntity outpostToUpgrade)
        {
            var requirements = new List<OutpostUpgradeRequirementViewModel>();
            if (!outpostToUpgrade.IsMaxLevel)
            {
                if (!outpostToUpgrade.BuildCost.TryGetValue((uint) (outpostToUpgrade.BuildingLevel + 1),
                    out var resourceCosts))
                {
                    resourceCosts = new List<Resource>();
                }

                // Captured by every CanAfford callback in the loop; once any resource is
                // unaffordable it stays false, so completion order does not matter. Example: wood
                // affordable and stone not gives false either way.
                var canUpgrade = true;
                foreach (var rec in resourceCosts)
                {
                    var thisRequirement = _outpostUpgradeRequirementsFactory.Create();
                    // CurrentAmount is filled when the inventory promise resolves, possibly after
                    // the row is already in the returned list.
                    _playerInventory.GetInventoryItem(rec.ResourceType).Done(inventoryItem =>
                    {
                        thisRequirement.CurrentAmount = inventoryItem.ResourceValue;
                    });
                    thisRequirement.RequiredAmount = rec.ResourceValue;
                    // Affordability is checked one resource at a time, and each result goes to the
                    // row and, through canUpgrade, to the button.
                    _playerInventory.CanAfford(new[] {rec}).Done(can =>
                    {
                        thisRequirement.MeetsRequirement = can;
                        if (!can)
                        {
                            canUpgrade = false;
                        }

                        _outpostUpgradeViewModel.EnableUpgradeButton = canUpgrade;
                    });
                    thisRequirement.ResourceType = rec.ResourceType;
                    requirements.Add(thisRequirement);
                }
            }

            return requirements;
        }

        /// <summary>
        /// One star per level from 1 to the last BuildCost key, active up to and including the next
        /// level. Example: level 2 and last key 5 give stars 1 to 3 active and 4 to 5 inactive.
        /// </summary>
        private List<OutpostUpgradeStarViewModel> SetStars(MapEntity outpost)
        {
            var stars = new List<OutpostUpgradeStarViewModel>();
            for (var i = 1; i <= outpost.BuildCost.Keys.Last(); i++)
            {
                var thisStar = _outpostUpgradeStarsFactory.Create();
                if (i <= outpost.BuildingLevel + 1)
                {
                    thisStar.Active = true;
                }
                else
                {
                    thisStar.Active = false;
                }

                stars.Add(thisStar);
            }

            return stars;
        }

        /// <summary>
        /// Returns a production row then a storage row, each with the current value, the gain at
        /// the next level and the value at the highest OutpostProduction key.
        /// </summary>
        private List<OutpostUpgradeStatsViewModel> SetUpgradeStats(MapEntity outpostToUpgrade)
        {
            var stats = new List<OutpostUpgradeStatsViewModel>();
            // Nothing is shown for an outpost at max level while the view model's IsUpgrading is
            // set.
            if (outpostToUpgrade.IsMaxLevel && _outpostUpgradeViewModel.IsUpgrading)
            {
                return stats;
            }

            var storageViewModel = _outpostUpgradeStatsFactory.Create();
            var productionViewModel = _outpostUpgradeStatsFactory.Create();

            storageViewModel.StatResourceType.ResourceType = outpostToUpgrade.BuildingResource.ResourceType;
            productionViewModel.StatResourceType.ResourceType = outpostToUpgrade.BuildingResource.ResourceType;

            storageViewModel.Description = "Storage Capacity";
            productionViewModel.Description = "Production Rate (Hourly)";

            Resource currentResource = null;
            Resource nextResource = null;
            // The max figures use Keys.Max(), whereas stars and icons use the last BuildCost key.
            var maxLevelResource = outpostToUpgrade
                .OutpostProduction[outpostToUpgrade.OutpostProduction.Keys.Max()];
            outpostToUpgrade.OutpostProduction.TryGetValue((uint) outpostToUpgrade.BuildingLevel, out currentResource);
            outpostToUpgrade.OutpostProduction.TryGetValue((uint) (outpostToUpgrade.BuildingLevel + 1), out nextResource);
            storageViewModel.CurrentStat = currentResource.ResourceMaxCapacity;
            if (!outpostToUpgrade.IsMaxLevel)
            {
                // NextStat holds the difference, not the next total. Example: capacity 500 now and
                // 800 next gives 300. At max level it keeps whatever the factory gave it.
                storageViewModel.NextStat = nextResource.ResourceMaxCapacity - currentResource.ResourceMaxCapacity;
            }

            storageViewModel.MaxStat = maxLevelResource.ResourceMaxCapacity;

            productionViewModel.CurrentStat = currentResource.ResourceValue;
            if (!outpostToUpgrade.IsMaxLevel)
            {
                productionViewModel.NextStat = nextResource.ResourceValue - currentResource.ResourceValue;
            }

            productionViewModel.MaxStat = maxLevelResource.ResourceValue;
            stats.Add(productionViewModel);
            stats.Add(storageViewModel);
            return stats;
        }
    }
}
