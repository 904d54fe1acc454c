/*
 * Fills the upgrade panel's view model for one chosen base building and sends the upgrade request
 * when the upgrade signal fires. Setup stores the building, then reads its per-level dictionaries,
 * keyed by building level, to compare the current level with level + 1. It picks which detail
 * lists to fill by building type and builds the cost rows. It enables or disables the upgrade
 * button from affordability and the great hall level. Several values (research bonuses, inventory
 * amounts, citizen count, research items) arrive through promise callbacks that write into the
 * view model objects whenever they resolve. UpgradeBuilding runs Setup again on the server's
 * returned building, so the panel moves on to the next level.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RSG;
using Ixnovio.Api;
using Zenject;
using Ixnovio.Api.Poco;
using UnityEngine;
using UnityWeld.Binding;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public class UpgradeProviderBridge : IUpgradeProvider
	{
		/// <summary>
		/// Shared with the panel's bindings; Setup and its helpers overwrite its lists and flags on
		/// every call.
		/// </summary>
		private UpgradeViewModel				_upgradeViewModel;
		private readonly DefenseDetailsViewModel.Factory	_defenseDetailsFactory;
		private readonly UniversityDetailsViewModel.Factory	_universityDetailsFactory;
		private readonly SentryDetailsViewModel.Factory		_sentryDetailsFactory;
		private readonly UpgradeRequirementViewModel.Factory	_requirementsFactory;
		private readonly UpgradeStatsViewModel.Factory		_upgradeStatsFactory;
		private readonly UnlockedUpgradeBuildingViewModel.Factory _unlockBuildingsFactory;
		private UpgradeSignal					_upgradeSignal;
		private readonly UpdateBaseSignal			_updateBaseSignal;
		private readonly BaseViewStateSignal			_baseViewStateSignal;
		private readonly IApiClient				_apiClient;
		private readonly IEditingBase				_editingBase;
		private readonly IPlayerInventory			_playerInventory;
		private readonly IBuildingTypeProvider			_buildingTypeProvider;
		private readonly IUniversityProvider 			_universityProvider;
		private readonly IBaseProvider				_baseProvider;
		private readonly IGreatHallProvider			_greatHallProvider;
		private readonly IBaseViewer				_baseViewer;
		private readonly ISoundService				_soundService;
		private readonly ISoundProvider				_soundProvider;
		
		/// <summary>
		/// Set only from the promise in Setup; GetResearchBonus treats null as "no bonus".
		/// </summary>
		private List<ResearchBonus> _researchBonuses;

		/// <summary>
		/// The building the panel currently describes; every Set* helper and UpgradeBuilding read
		/// it, so Setup must run before any of them.
		/// </summary>
		private ParcelBuilding _buildingToUpgrade;

		[Inject]
		public UpgradeProviderBridge(
			IApiClient apiClient,
			IBaseProvider baseProvider,
			IEditingBase editingBase,
			IGreatHallProvider greatHallProvider,
			UpgradeStatsViewModel.Factory upgradeStatsFactory,
			UpgradeRequirementViewModel.Factory upgradeRequirementsFactory,
			DefenseDetailsViewModel.Factory defenseDetailsFactory,
			UniversityDetailsViewModel.Factory universityDetailsFactory,
			UnlockedUpgradeBuildingViewModel.Factory unlockBuildingsFactory,
			IBuildingTypeProvider buildingTypeProvider,
			IPlayerInventory playerInventory,
			UpgradeSignal upgradeSignal,
			UpdateBaseSignal updateBaseSignal,
			BaseViewStateSignal baseViewStateSignal,
			IBaseViewer baseViewer,
			UpgradeViewModel upgradeViewModel,
			IUniversityProvider universityProvider,
			ISoundService soundService,
			ISoundProvider soundProvider,
			SentryDetailsViewModel.Factory sentryDetailsFactory)
		{
			_apiClient = apiClient;
			_upgradeViewModel = upgradeViewModel;
			_upgradeStatsFactory = upgradeStatsFactory;
			_defenseDetailsFactory = defenseDetailsFactory;
			_universityDetailsFactory = universityDetailsFactory;
			_sentryDetailsFactory = sentryDetailsFactory;
			_requirementsFactory = upgradeRequirementsFactory;
			_unlockBuildingsFactory = unlockBuildingsFactory;
			_playerInventory = playerInventory;
			_buildingTypeProvider = buildingTypeProvider;
			_upgradeSignal = upgradeSignal;
			_baseProvider = baseProvider;
			_editingBase = editingBase;
			_greatHallProvider = greatHallProvider;
			_universityProvider = universityProvider;
			_baseViewStateSignal = baseViewStateSignal;
			_baseViewer = baseViewer;
			_soundProvider = soundProvider;
			_soundService = soundService;

			// Subscribes UpgradeBuilding to the upgrade signal, so firing the signal upgrades
			// whichever building the most recent Setup stored.
			_upgradeSignal += UpgradeBuilding;	
			_updateBaseSignal = updateBaseSignal;
		}

		public ParcelBuilding BuildingToUpgrade { get {return _buildingToUpgrade; } }

		public void Setup (ParcelBuilding upgradeBuilding)
		{
			// If this promise has not resolved when SetUpgradeStats runs below, GetResearchBonus
			// sees null and the research boost figures come out as 0.
			_universityProvider.GetResearchBonuses().Done(rb =>
			{
				_researchBonuses = rb;
			});
			
			// Reset first; SetUpgradeRequirements and then the great hall callback may each turn
			// the button off again, and the later one wins.
			_upgradeViewModel.EnableUpgradeButton = true;
			_upgradeViewModel.DisabledDialogueActive = false;

			_upgradeViewModel.DefenseDetailsList.Clear ();
			_upgradeViewModel.UniversityDetailsList.Clear();
			_upgradeViewModel.SentryDetailsList.Clear();
			_upgradeViewModel.UpgradeStarsList.Clear ();

			_buildingToUpgrade = upgradeBuilding;

			_upgradeViewModel.GreatHallUpgrade = _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower;

			// These five types show storage capacities per resource plus the buildings unlocked at
			// the next level; the defense, university and sentry branches fill their own detail
			// list instead.
			if (_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower ||
			    _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.LumberYard ||
			    _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.House ||
			    _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.Treasury ||
			    _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.StoneStorage)
			{
				var unlockedBuildings = SetStorageStats ();
				_upgradeViewModel.StorageStatsList = unlockedBuildings.ToObservableList ();

				var unlockedBaseBuildings = SetUnlockedBuildings ();
				_upgradeViewModel.UnlockedUpgradeBuildingsList = unlockedBaseBuildings.ToObservableList ();
			}
			else if (_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.Turret ||
                     _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.Mortar ||
                     _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket)
			{
				var defenseDetails = SetDefenseDetails ();
				_upgradeViewModel.DefenseDetailsList = defenseDetails.ToObservableList ();
			}
			else if (_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.University)
			{
				var universityDetails = SetUniversityDetails ();
				_upgradeViewModel.UniversityDetailsList = universityDetails.ToObservableList ();
			}
			else if (_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.SentryPost)
			{
				var sentryDetails = SetSentryDetails ();
				_upgradeViewModel.SentryDetailsList = sentryDetails.ToObservableList ();
			}

			// Built for every type; SetUpgradeStats adds a health row always, plus at most one
			// type-specific row.
			var stats = SetUpgradeStats ();
			_upgradeViewModel.UpgradeStatsList.Clear ();
			_upgradeViewModel.UpgradeStatsList = stats.ToObservableList ();

			var requirements = SetUpgradeRequirements ();
			// Each old requirement is disposed before the list is cleared, because after clearing
			// the view model no longer references it.
			foreach (var oldRequirement in _upgradeViewModel.UpgradeRequirementsList)
				oldRequirement.Dispose ();
			_upgradeViewModel.UpgradeRequirementsList.Clear ();
			_upgradeViewModel.UpgradeRequirementsList = requirements.ToObservableList ();

			// BuildingLevel is the key into every per-level dictionary; level + 1 is the upgrade
			// being previewed.
			_upgradeViewModel.CurrentLevel = (int)_buildingToUpgrade.BuildingLevel;

			_upgradeViewModel.BuildingType = _buildingTypeProvider.BuildingTypes
				.FirstOrDefault (bt => bt.ParcelBuildingType == _buildingToUpgrade.ParcelBuildingType);
			
			TimeSpan timetoBuild;
			// A missing next-level entry leaves timetoBuild as TimeSpan.Zero, the out default.
			_buildingToUpgrade.BuildWaitTime.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out timetoBuild);
			_upgradeViewModel.TimeToBuild = timetoBuild;

			// Disable Upgrading buildings when the GH level does not allow it
			_greatHallProvider.GetGreatHallLevel ().Done (level =>
			{
				uint ghLevelRequired;
				// With no entry for the next level, ghLevelRequired is 0, which never exceeds the
				// level, so this check cannot block. Example: next level needs great hall 5 and
				// the hall is 4, so the button is disabled and 5 is shown.
				_buildingToUpgrade.UpgradeGHLevelRequired.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out ghLevelRequired);
				if (ghLevelRequired > level)
				{
					_upgradeViewModel.EnableUpgradeButton = false;
					_upgradeViewModel.GHUpgradeRequired = true;
					_upgradeViewModel.GHLevelRequired = (int)ghLevelRequired;

				}
				else
				{
					_upgradeViewModel.GHUpgradeRequired = false;
				}
			});

		}

		/// <summary>
		/// Builds the stat rows shown with current, next-level gain and maximum. A missing level
		/// key reads as 0 through TryGetValue.
		/// </summary>
		List<UpgradeStatsViewModel> SetUpgradeStats()
		{
			var upgradeStats = new List<UpgradeStatsViewModel>();

			var healthRecord = _upgradeStatsFactory.Create();
			uint currentHealth;
			_buildingToUpgrade.BuildingHp.TryGetValue (_buildingToUpgrade.BuildingLevel, out currentHealth);
			healthRecord.CurrentStat = (float)currentHealth;
			// The maximum is the value at the highest level key. Example: BuildingHp {1:100,
			// 2:150, 3:200} at level 2 gives current 150, max 200, next gain 50.
			var max = _buildingToUpgrade.BuildingHp.Count > 0 ? _buildingToUpgrade.BuildingHp [_buildingToUpgrade.BuildingHp.Keys.Max ()] : 0;
			healthRecord.MaxStat = max;
			uint nextHealth;
			_buildingToUpgrade.BuildingHp.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextHealth);
			// Reports the gain, not the next absolute value, and clamps it at 0 when the next
			// level is missing or lower.
			healthRecord.NextStat = nextHealth > currentHealth ? nextHealth - currentHealth : 0;
			// With a research multiplier of 0.1 and 150 hp, the boost is 15; fractional results
			// round up through Math.Ceiling.
			var healthResearchBoostApplied = GetResearchBonus (BuffTypeEnum.Health) * currentHealth;
			healthRecord.ResearchBoostStat = (uint)Math.Ceiling (healthResearchBoostApplied);
			healthRecord.StatType = StatTypeEnum.HitPoints;
			upgradeStats.Add (healthRecord);

			List<Resource> resourceMaxCapacity;
			_buildingToUpgrade.StorageItems.TryGetValue (_buildingToUpgrade.BuildingLevel, out resourceMaxCapacity);
			var maxResourceUpgradable = _buildingToUpgrade.StorageItems.Count > 0
                ? _buildingToUpgrade.StorageItems[_buildingToUpgrade.StorageItems.Keys.Max()]
                : new List<Resource>();

			List<Resource> nextResourceMaxCapacity;
			_buildingToUpgrade.StorageItems.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextResourceMaxCapacity);

			// Only the first resource of the current level is shown here; the great hall is
			// excluded even when it has storage. The weapon and barrack branches run only when
			// this condition is false.
			if (resourceMaxCapacity != null && resourceMaxCapacity.Count > 0 && _buildingToUpgrade.ParcelBuildingType != ParcelBuildingTypeEnum.CenterTower)
			{
				try
				{
					var storageRecord = _upgradeStatsFactory.Create();
					// The maximum comes from the first resource listed at the highest level,
					// matched by position rather than by resource type.
					if (maxResourceUpgradable != null) storageRecord.MaxStat = maxResourceUpgradable.FirstOrDefault().ResourceMaxCapacity;
					storageRecord.CurrentStat = resourceMaxCapacity.FirstOrDefault().ResourceMaxCapacity;
					storageRecord.StatType = resourceMaxCapacity.FirstOrDefault().ResourceType.ToStatType ();
					if (nextResourceMaxCapacity != null && nextResourceMaxCapacity.Count > 0)
					{
						int nextMaxCapacity = nextResourceMaxCapacity.FirstOrDefault().ResourceMaxCapacity;
						storageRecord.NextStat = nextMaxCapacity - storageRecord.CurrentStat;
					}
					upgradeStats.Add (storageRecord);
				}
				catch(Exception e)
				{
					Common.Log.Trace (e.ToString ());
				}
			}
			else if(_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.Turret ||
			        _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.Mortar ||
			        _buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket)
			{
				var damageRecord = _upgradeStatsFactory.Create();
				try
				{
					uint damageLevel;
					_buildingToUpgrade.DefenseDamageValue.TryGetValue (_buildingToUpgrade.BuildingLevel, out damageLevel);
					uint nextDamageLevel;
					_buildingToUpgrade.DefenseDamageValue.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextDamageLevel);
					
					damageRecord.CurrentStat = damageLevel;
					damageRecord.NextStat = nextDamageLevel - damageRecord.CurrentStat;
					// Same "value at highest level key" rule as health; the research boost uses
					// the Attack multiplier times the current damage.
					var maxDefense = _buildingToUpgrade.DefenseDamageValue.Count > 0 ?_buildingToUpgrade.DefenseDamageValue[_buildingToUpgrade.DefenseDamageValue.Keys.Max ()] : 0;
					damageRecord.MaxStat = maxDefense;

					var damageResearchBoostApplied = GetResearchBonus (BuffTypeEnum.Attack) * damageLevel;
					damageRecord.ResearchBoostStat = (uint)Math.Ceiling (damageResearchBoostApplied);

					damageRecord.StatType = StatTypeEnum.DamagePerShot;
					upgradeStats.Add (damageRecord);
				}
				catch(Exception e)
				{	
					Common.Log.Trace (e.ToString ());
				}
			}
			else if (_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack)
			{
				var stackRecord = _upgradeStatsFactory.Create ();
				try
				{
					uint stackLevel;
					// For barracks the shown stat is the troop capacity cap, compared level to
					// level like damage.
					_buildingToUpgrade.TroopLevelsCap.TryGetValue (_buildingToUpgrade.BuildingLevel, out stackLevel);
					uint nextStackLevel;
					_buildingToUpgrade.TroopLevelsCap.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextStackLevel);

					stackRecord.CurrentStat = stackLevel;
					stackRecord.NextStat = nextStackLevel - stackRecord.CurrentStat;
					var maxStack = _buildingToUpgrade.TroopLevelsCap.Count > 0 ?_buildingToUpgrade.TroopLevelsCap[_buildingToUpgrade.TroopLevelsCap.Keys.Max ()] : 0;
					stackRecord.MaxStat = maxStack;
					stackRecord.StatType = StatTypeEnum.TroopCapacity;
					upgradeStats.Add (stackRecord);
				}
				catch(Exception e)
				{	
					Common.Log.Trace (e.ToString ());
				}
			}

			return upgradeStats;
		}

		/// <summary>
		/// Builds one row per resource stored at the next level, matched by resource type against
		/// the current and maximum levels. Any exception ends the loop early and returns the rows
		/// built so far.
		/// </summary>
		List<UpgradeStatsViewModel> SetStorageStats()
		{
			var storageStats = new List<UpgradeStatsViewModel>();

			List<Resource> resourceMaxCapacity;
			_buildingToUpgrade.StorageItems.TryGetValue (_buildingToUpgrade.BuildingLevel, out resourceMaxCapacity);
			var maxResourceUpgradable = _buildingToUpgrade.StorageItems.Count > 0
                ? _buildingToUpgrade.StorageItems[_buildingToUpgrade.StorageItems.Keys.Max()]
                : new List<Resource>();
			List<Resource> nextResourceMaxCapacity;
			_buildingToUpgrade.StorageItems.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextResourceMaxCapacity);

			try
			{
				if (nextResourceMaxCapacity == null)
				{
					// At the top level there is no next entry, so the highest level's list stands
					// in and each row shows a gain of 0.
					nextResourceMaxCapacity = maxResourceUpgradable;
				}

				if (nextResourceMaxCapacity != null)
				{
					foreach (var r in nextResourceMaxCapacity)
					{
						var storageRecord = _upgradeStatsFactory.Create();
						storageRecord.MaxStat = maxResourceUpgradable.Where(t => t.ResourceType == r.ResourceType).FirstOrDefault().ResourceMaxCapacity;
						// A resource first stored at the next level shows current 0 and its whole
						// capacity as the gain. Example: gold 1000 now and 1500 next gives a gain
						// of 500.
						if (resourceMaxCapacity != null && resourceMaxCapacity.Exists (res => res.ResourceType == r.ResourceType))
						{
							storageRecord.CurrentStat = resourceMaxCapacity.Find (res => res.ResourceType == r.ResourceType).ResourceMaxCapacity;
							storageRecord.NextStat = r.ResourceMaxCapacity - storageRecord.CurrentStat;
						}
						else
						{
							storageRecord.NextStat = r.ResourceMaxCapacity;
							storageRecord.CurrentStat = 0;
						}
						storageRecord.StatType = r.ResourceType.ToStatType ();
						storageStats.Add (storageRecord);
					}
				}
			}
			catch(Exception e)
			{
				Common.Log.Trace (e.ToString ());
			}

			return storageStats;
		}
		
		/// <summary>
		/// Fills one defense detail from next-level values: the target range, and a splash radius
		/// above 0, which marks it as multiple target. Missing keys give range 0 and single target.
		/// </summary>
		private List<DefenseDetailsViewModel> SetDefenseDetails()
		{
			var defenseDetails = _defenseDetailsFactory.Create ();
			
			float nextRange;
			float splashDamage;
			_buildingToUpgrade.DefenseTargetRange.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextRange);
			_buildingToUpgrade.DefenseSplashRadius.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out splashDamage);
			
			try
			{
				if (splashDamage > 0f)
				{
					defenseDetails.DamageType = "Multiple Target";
				}
				else
				{
					defenseDetails.DamageType = "Single Target";
				}
				
				defenseDetails.Range = (int)nextRange;
			}
			catch(Exception e)
			{
				Common.Log.Trace (e.ToString ());
			}

			return new List<DefenseDetailsViewModel>()
			{
				defenseDetails
			};
		}

		/// <summary>
		/// Returns the detail at once; ResearchAdditions is filled in place when the research items
		/// promise resolves.
		/// </summary>
		private List<UniversityDetailsViewModel> SetUniversityDetails()
		{
			var detail = _universityDetailsFactory.Create ();

			_universityProvider.GetResearchItems ().Done (researches => 
			{
				// Counts research items whose university requirement equals exactly the next
				// level, not those at or below it.
				var nextLevelResearches = researches.Where (res => res.UniversityLevelRequirement == _buildingToUpgrade.BuildingLevel + 1);
				detail.ResearchAdditions = nextLevelResearches.Count();
			});
			return new List<UniversityDetailsViewModel>()
			{
				detail
			};
		}

		/// <summary>
		/// Shows the sentry count and range the next level will have, both read from level + 1.
		/// </summary>
		private List<SentryDetailsViewModel> SetSentryDetails()
		{
			var detail = _sentryDetailsFactory.Create ();
			uint count = 2;
			float range;
			
			_buildingToUpgrade.DefenseTargetRange.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out range);
			_buildingToUpgrade.SentryUnitCounts.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out count);

			detail.SentryCount = (int) count;
			detail.Range = (int)range;
			return new List<SentryDetailsViewModel>()
			{
				detail
			};
		}

		/// <summary>
		/// Gathers the buildings that the level + 1 of the upgraded building makes available. A
		/// type can add two rows: one when it is newly unlocked, another when its allowed count
		/// grows.
		/// </summary>
		private List<UnlockedUpgradeBuildingViewModel> SetUnlockedBuildings()
		{
			var results = new List<UnlockedUpgradeBuildingViewModel> ();

			foreach (var building in _buildingTypeProvider.BuildingTypes)
			{
				// Entries whose required level equals the next level. The key is the level of that
				// type which becomes buildable, and it is passed on as the pair's int.
				var unlockableB = building.SampleBuilding.UpgradeGHLevelRequired.Where (b => b.Value == _buildingToUpgrade.BuildingLevel + 1);
				var unlocked = unlockableB.Select (p => new { p.Key, p.Value })
					.FirstOrDefault ();
				// The projection is an anonymous class, so FirstOrDefault yields null when no
				// entry matches.
				if (unlocked != null)
				{
					var unlockedBuilding = _unlockBuildingsFactory.Create ();
					unlockedBuilding.BuildingType = new KeyValuePair<ParcelBuildingTypeEntry, int> (building, (int)unlocked.Key);
					unlockedBuilding.IsNewBuilding = true;
					results.Add (unlockedBuilding);

				}

				uint currentMaxBuilding = 0;
				uint nextMaxBuilding = 0;

				building.MaxBuildingCount.TryGetValue (_buildingToUpgrade.BuildingLevel, out currentMaxBuilding);
				building.MaxBuildingCount.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out nextMaxBuilding);

				// Both counts must be non-zero and rising. Example: 2 allowed now, 3 at the next
				// level gives one row with AdditionalBuildings 1.
				if (currentMaxBuilding != 0 && nextMaxBuilding != 0 && currentMaxBuilding < nextMaxBuilding)
				{
					var unlockedBuilding = _unlockBuildingsFactory.Create ();
					unlockedBuilding.BuildingType = new KeyValuePair<ParcelBuildingTypeEntry, int> (building, 1);
					unlockedBuilding.AdditionalBuildings = building.MaxBuildingCount [_buildingToUpgrade.BuildingLevel + 1] - building.MaxBuildingCount [_buildingToUpgrade.BuildingLevel];
					results.Add (unlockedBuilding);
				}
			}

			return results;
		}

		/// <summary>
		/// Builds one row per next-level cost resource, plus a citizen row for the great hall, and
		/// sets the upgrade button from the results.
		/// </summary>
		List<UpgradeRequirementViewModel> SetUpgradeRequirements()
		{
			var requirements = new List<UpgradeRequirementViewModel> ();
			List<Resource> levelRequired = new List<Resource>();
			_buildingToUpgrade.BuildCost.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out levelRequired);
			// TryGetValue writes null on a miss, which replaces the initial empty list, so it is
			// rebuilt here to keep the loop valid when there is no cost for the next level.
			if (levelRequired == null) levelRequired = new List<Resource> ();
			var canUpgrade = true;
			foreach (var required in levelRequired)
			{
				var thisRequirement = _requirementsFactory.Create ();
				// CurrentAmount is filled whenever the inventory promise resolves, independently
				// of MeetsRequirement.
				_playerInventory.GetInventoryItem (required.ResourceType).Done (rec => 
				{ 
					thisRequirement.CurrentAmount = (uint)rec.ResourceValue; 
				});
				thisRequirement.RequiredAmount = (uint)required.ResourceValue;
				
				_playerInventory.CanAfford (required).Done (can =>
				{ 
					thisRequirement.MeetsRequirement = can;
					if (!can) { canUpgrade = false; }
				});
				thisRequirement.ResourceType = required.ResourceType;
				requirements.Add (thisRequirement);
			}
			
			if (_buildingToUpgrade.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
			{
				var citizenRequirement = _requirementsFactory.Create ();
				citizenRequirement.ResourceType = ItemTypeEnum.Citizen;
				_greatHallProvider.GetCitizenCount ().Done (citizens =>
				{
					citizenRequirement.CurrentAmount = citizens;
				});
				uint requiredCount = 0;
				_buildingToUpgrade.CitizenCountRequired.TryGetValue (_buildingToUpgrade.BuildingLevel + 1, out requiredCount);
				citizenRequirement.RequiredAmount = requiredCount;
				// Compares against CurrentAmount as it stands here, which holds the citizen count
				// only if GetCitizenCount has already resolved.
				if (citizenRequirement.CurrentAmount >= citizenRequirement.RequiredAmount )
					citizenRequirement.MeetsRequirement = true;
				else
					canUpgrade = false;
				
				requirements.Add (citizenRequirement);
				
			}
			
			
			// A later CanAfford callback changes only its own row's MeetsRequirement, not this
			// flag.
			_upgradeViewModel.EnableUpgradeButton = canUpgrade;

			return requirements;
		}
		
		/// <summary>
		/// Sends the upgrade for the stored building. On success it swaps the returned building
		/// into the panel and its grid controller; otherwise it logs the error.
		/// </summary>
		public void UpgradeBuilding()
		{
			_baseProvider.UpgradeBuilding (_buildingToUpgrade).Done (newBase =>
			{
				IBaseBuildingController buildingController;
				// If no controller exists at the building's grid position, the whole base view is
				// initialized again instead of patching one building.
				if (_baseViewer.TryGetBaseBuildingController ((GridPosition)_buildingToUpgrade.GridPos, out buildingController))
				{
					var newBuilding = newBase.ParcelBuildings [_buildingToUpgrade.GridPos];
					// Running Setup on the returned building makes the panel show the next upgrade
					// step right away.
					Setup (newBuilding);
					buildingController.ParcelBuilding = newBuilding;

					if (newBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower)
					{
						// Keeps the great hall provider's level in step, which the next Setup's
						// great hall check reads.
						_greatHallProvider.SetGreatHallLevel (newBuilding.BuildingLevel, newBuilding.BuildingAvailableAt);
					}

					// Not awaited; the sound runs alongside and its failures stay inside
					// PlayConstructionSounds.
					PlayConstructionSounds();
				}
				else
				{
					_baseViewer.Initialize ();
				}
			}, ex =>
			{
				Common.Log.Exception (string.Format ("Failed To Upgrade Building: {0}", ex.Message), "BaseView UpgradeProviderBridge.UpgradeBuilding failed");
			});
		}

		/// <summary>
		/// Plays the construction effect once the sound set has loaded, then fades it with
		/// durations 1 and 2.5. Every exception is swallowed, so sound problems never affect the
		/// upgrade flow.
		/// </summary>
		private async Task PlayConstructionSounds()
		{
			try
			{
				float fadeInDuration = 1;
				float fadeOutDuration = 2.5f;
				
				var soundsEffects = await _soundProvider.SoundsEffects.Await();
				var sound = await _soundService.PlayEffect(soundsEffects.ConstructionSounds).Await();
				_soundService.FadeOut(sound, fadeInDuration, fadeOutDuration);
			}
			catch (Exception)
			{
				
			}
		}
		
		/// <summary>
		/// Returns the cumulative multiplier from the first research bonus that targets this
		/// building's type, the given stat and the multiplier operator, or 0. Callers multiply it
		/// by the current stat to get the added amount.
		/// </summary>
		private double GetResearchBonus(BuffTypeEnum statType)
		{
			if (_researchBonuses == null)
			{
				return 0;
			}
			
			var bonus = _researchBonuses.FirstOrDefault (rb => 
				rb.EnumType == EnumCategory.ParcelBuildingTypeEnum && 
				rb.EnumValues.Contains ((uint)_buildingToUpgrade.ParcelBuildingType) && 
				rb.StatApplied == statType &&
				rb.BonusOperator == BuffOperatorEnum.Multiplier);
			
			return bonus != null 
				? bonus.CummulativeResearchBonus 
				: 0;
		}

	}
}
