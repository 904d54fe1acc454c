/*
 * Backs one outpost slot in the base view UI, holding its building type, level, construction times
 * and resource figures as bound properties and button handlers. The resource amount is projected
 * locally from hours since the last interaction. Projection starts once the reserve, capacity,
 * production rate and both research multipliers have been set. From then on, changes to any of
 * them or to LastInteraction recompute the amount, clamp it to the research-scaled capacity and
 * animate the displayed count. Setters cascade: CompletionTime settles IsUnderConstruction, and
 * leaving the vacancy or construction state registers the entry with the matching timer. Button
 * handlers call the outpost, inventory and building providers through promises, apply results
 * optimistically and restore saved values when a request fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.Sounds;

namespace Ixnovio.Mobile.Modules.Baseview
{
	[Binding]
	public class OutpostsEntryViewModel : ViewModel
	{
		/// <summary>
		/// Slot identifiers passed to the map, outpost and building providers when selecting,
		/// collecting or completing with runes.
		/// </summary>
		public int ParcelID { get; set; }
		public Grid.GridPosition Location { get; set; }
		public string BuildingID { get; set; }
		/// <summary>
		/// Construction start; DateTime.MinValue counts as unset and makes PercentageComplete
		/// return its cached value.
		/// </summary>
		public DateTime CreationTime { get; set; }

		[Binding]
		public string TimeLeftText
		{
			get
			{
                // DateTime.MaxValue marks a build still waiting on the server (set by
                // UpdateVacancyEntry), so a fixed label is shown instead of a countdown.
                return CompletionTime.Equals(DateTime.MaxValue) ? "Constructing" : CompletionTime.ToCountdownText();
			}
		}

		[Binding]
		public int RuneCost
		{
			get
			{
				// Remaining seconds are clamped to 0..int.MaxValue, so a finished build passes 0
				// and the uint cast never sees a negative; e.g. 90 seconds left passes 90.
				return Ixnovio.Rune.RuneConversion.ConvertToRunes(
					(uint) Mathf.Clamp((float) (CompletionTime - IxnovioTime.UtcNow).TotalSeconds, 0.0f, int.MaxValue)
				);
			}
		}

		/// <summary>
		/// Starts at MinValue so a fresh entry does not count as under construction until a real
		/// time is assigned.
		/// </summary>
		DateTime _completionTime = DateTime.MinValue;
		public DateTime CompletionTime
		{
			get
			{
				return _completionTime;
			}
			set
			{
				_completionTime = value;
				OnPropertyChanged(nameof(CompletionTime));
				// Within this class the flag is only recomputed here, so it reflects the clock at
				// the moment of assignment.
				IsUnderConstruction = IxnovioTime.UtcNow < _completionTime;
				// Raised after IsUnderConstruction is updated so bindings read the new state.
				OnPropertyChanged(nameof(TimeLeftText));
				OnPropertyChanged(nameof(PercentageComplete));
				OnPropertyChanged(nameof(RuneCost));
			}
		}

		float _lastPercentageComplete;
		[Binding]
		public float PercentageComplete
		{
			get
			{
				DateTime start = CreationTime;
				DateTime end = CompletionTime;
				// With no usable span (unset start or pending MaxValue end) the last computed
				// fraction is returned, which is 0 before any computation.
				if (start.Equals(DateTime.MinValue) || end.Equals(DateTime.MaxValue))
				{
					return _lastPercentageComplete;
				}
				// E.g. start 10:00, end 12:00, now 11:30: 5400 / 7200 = 0.75.
				double totalOffsetSeconds = (end - start).TotalSeconds;
				float percentageComplete = (float) ((IxnovioTime.UtcNow - start).TotalSeconds / totalOffsetSeconds);
				_lastPercentageComplete = percentageComplete;

				return percentageComplete;
			}
		}

		/// <summary>
		/// Each *Setup flag records that its value was assigned at least once; UpdateResourceAmount
		/// waits for all five.
		/// </summary>
		bool _productionRateSetup;
		int _productionRate;
		public int ProductionRate
		{
			get { return _productionRate; }
			set
			{
				_productionRate = value;
				_productionRateSetup = true;
				UpdateResourceAmount();
			}
		}

		bool _researchProductionMultiplierSetup;
		double _researchProductionMultiplier;
		public double ResearchProductionMultiplier
		{
			get { return _researchProductionMultiplier; }
			private set
			{
				_researchProductionMultiplier = value;
				_researchProductionMultiplierSetup = true;
				UpdateResourceAmount();
			}
		}

		bool _resourceMaxSetup;
		int _resourceMax;
		public int ResourceMax
		{
			get { return _resourceMax; }
			set
			{
				_resourceMax = value;
				_resourceMaxSetup = true;
				SetCapacityFilled();
				UpdateResourceAmount();
			}
		}

		/// <summary>
		/// Starts at 1, but its setup flag stays false until research bonuses arrive, so no
		/// projection uses this default.
		/// </summary>
		double _researchCapacityMultiplier = 1;
		bool _researchCapacityMultiplierSetup;
		public double ResearchCapacityMultiplier
		{
			get { return _researchCapacityMultiplier; }
			private set
			{
				_researchCapacityMultiplier = value;
				_researchCapacityMultiplierSetup = true;
				SetCapacityFilled();
				UpdateResourceAmount();
			}
		}

		public int TotalMaxResource
		{
			get
			{
				// Truncated product, e.g. ResourceMax 500 with multiplier 1.25 gives 625.
				return (int) (ResourceMax * ResearchCapacityMultiplier);
			}
		}

		DateTime _lastInteraction;
		public DateTime LastInteraction
		{
			get
			{
				return _lastInteraction;
			}
			set
			{
				_lastInteraction = value;
				UpdateResourceAmount();
			}
		}

		bool _resourceReserveSetup;
		/// <summary>
		/// -1 until assigned; the setup flag, not this value, gates projection.
		/// </summary>
		int _resourceReserve = -1;
		public int ResourceReserve
		{
			get { return _resourceReserve; }
			set
			{
				_resourceReserve = value;
				OnPropertyChanged(nameof(ResourceAmount));
				_resourceReserveSetup = true;
				UpdateResourceAmount();
			}
		}

		public void UpdateResourceAmount()
		{
			// Until every input has arrived, the amount keeps its previous value.
			if (_resourceReserveSetup && _resourceMaxSetup && _productionRateSetup && _researchProductionMultiplierSetup && _researchCapacityMultiplierSetup)
			{
				/// Gets the time since last collection and multiplies it by the outpost production
				double hoursSinceInteraction = (IxnovioTime.UtcNow - LastInteraction).TotalHours;
				// E.g. 2.5 hours × rate 40 × multiplier 1.5 = 150, plus reserve 20 = 170, then
				// clamped to 0..TotalMaxResource; the int cast drops fractional units.
				ResourceAmount = Mathf.Clamp((int)(hoursSinceInteraction * ProductionRate * ResearchProductionMultiplier) + ResourceReserve, 0, TotalMaxResource);
			}
		}

		/// <summary>
		/// Int32.MinValue marks that no amount has been shown yet; the getter hides it by returning
		/// at least 0.
		/// </summary>
		int _resourceAmount = Int32.MinValue;
		int _newResourceAmount = Int32.MinValue;
		[Binding]
		public int ResourceAmount
		{
			get { return Mathf.Max(_resourceAmount, 0); }
			set
			{
				if (_resourceAmount != value)
				{
					// The first real value is applied at once, without animation.
					if (_resourceAmount == Int32.MinValue)
					{
						_resourceAmount = value;
						SetCapacityFilled();
						OnPropertyChanged(nameof(ResourceAmount));
						OnPropertyChanged(nameof(CanCollect));
					}
					else if (value != _newResourceAmount)
					{
						int amountDiff = Mathf.Abs(_resourceAmount - value);
						const float MaxLerpTime = 0.5f;
						const float MinLerpTime = 0.1f;
						const int MaxInputLerpSpan = 500;
						// Duration grows linearly with the change: 0.1 s for no change up to 0.5 s
						// at 500 units, capped beyond that; e.g. a jump of 250 gives 0.0008 × 250
						// + 0.1 = 0.3 s.
						float newTime = (((MaxLerpTime - MinLerpTime) / MaxInputLerpSpan) * amountDiff + MinLerpTime);
						// Every counting step updates the stored value, fill ratio and display;
						// CanCollect is re-announced only when the counted value equals the
						// target.
						_countLerpController.CountTo(
							newValue =>
						{
							_resourceAmount = newValue;
							SetCapacityFilled();
							OnPropertyChanged(nameof(ResourceAmount));
							if (newValue == value)
								OnPropertyChanged(nameof(CanCollect));
						},
							_resourceAmount,
							value,
							Mathf.Min(newTime, MaxLerpTime));
					}
				}
			}
		}
		
		float _capacityFilled;
		[Binding]
		public float CapacityFilled
		{
			get { return _capacityFilled; }
			set
			{
				_capacityFilled = value;
				OnPropertyChanged(nameof(CapacityFilled));
			}
		}

		public void SetCapacityFilled()
		{
			// Uses the displayed, possibly mid-animation amount, e.g. 150 of 600 gives 0.25.
			CapacityFilled = ResourceAmount / (float) TotalMaxResource;
		}

		[Binding]
		public bool CanCollect
		{
			// True once at least one whole unit is shown.
			get { return ResourceAmount >= 1; }
		}

		[Binding]
		public OutpostEntryTypeEnum OutpostEntryType
		{
			get
			{
				// Checked in priority order: a vacancy wins over None, and both win over
				// construction.
				if (IsVacancy)
					return OutpostEntryTypeEnum.Vacancy;
				else if (IsNone)
					return OutpostEntryTypeEnum.None;
				else if (IsUnderConstruction)
					return OutpostEntryTypeEnum.UnderConstruction;
				
				return OutpostEntryTypeEnum.Outpost;
				
			}
		}
		
		string _entryName = string.Empty;
		[Binding]
		public string EntryName
		{
			get { return _entryName; }
			set
			{
				_entryName = value;
				OnPropertyChanged(nameof(EntryName));
			}
		}

		string _cityName = string.Empty;
		[Binding]
		public string CityName
		{
			get { return _cityName; }
			set
			{
				_cityName = value;
				OnPropertyChanged(nameof(CityName));
			}
		}

		string _foundingDateString = string.Empty;
		[Binding]
		public string FoundingDateString
		{
			get { return _foundingDateString; }
			set
			{
				_foundingDateString = value;
				OnPropertyChanged(nameof(FoundingDateString));
			}
		}

		BuildingTypeEnum _buildingTypeEnum;
		public BuildingTypeEnum BuildingTypeEnum
		{
			get { return _buildingTypeEnum; }
			set
			{
				// Reassigning the same type is ignored, except None, which always reruns setup.
				if (value == _buildingTypeEnum && value != BuildingTypeEnum.None)
					return;
				_buildingTypeEnum = value;
				SetupFromBuildingType();
				// Rebuilt after setup so the pair carries the new type with the current level.
				BuildingKeyValuePair = new KeyValuePair<BuildingTypeEnum, int>(BuildingTypeEnum, BuildingLevel);
			}
		}

		int _buildingLevel;
		[Binding]
		public int BuildingLevel
		{
			get { return _buildingLevel; }
			set
			{
				// A repeated level is ignored unless it is 0.
				if (value == _buildingLevel && value != 0)
					return;
				_buildingLevel = value;
				OnPropertyChanged(nameof(BuildingLevel));
				BuildingKeyValuePair = new KeyValuePair<BuildingTypeEnum, int>(BuildingTypeEnum, BuildingLevel);
			}
		}

		KeyValuePair<BuildingTypeEnum, int> _buildingKeyValuePair;
		[Binding]
		public KeyValuePair<BuildingTypeEnum, int> BuildingKeyValuePair
		{
			get { return _buildingKeyValuePair; }
			set
			{
				_buildingKeyValuePair = value;
				OnPropertyChanged(nameof(BuildingKeyValuePair));
			}
		}

		ItemTypeEnum _resourceType;
		[Binding]
		public ItemTypeEnum ResourceType
		{
			get { return _resourceType; }
			set
			{
				_resourceType = value;
				OnPropertyChanged(nameof(ResourceType));
			}
		}

		Sprite _resourceSprite;
		[Binding]
		public Sprite ResourceSprite
		{
			get { return _resourceSprite; }
			set
			{
				_resourceSprite = value;
				OnPropertyChanged(nameof(ResourceSprite));
			}
		}

		bool _isVacancy;
		[Binding]
		public bool IsVacancy
		{
			get { return _isVacancy; }
			set
			{
				if (_isVacancy != value)
				{
					_isVacancy = value;
					OnPropertyChanged(nameof(IsVacancy));
					OnPropertyChanged(nameof(IsOutpost));
					OnPropertyChanged(nameof(OutpostEntryType));
					// Leaving the vacancy state hands the entry to the completion timer.
					if (!value)
					{
						_outpostCompletionTimer.AddToOutpostEntryList(this);
					}
				}
			}
		}

		bool _isNone;
		[Binding]
		public bool IsNone
		{
			get { return _isNone; }
			set
			{
				_isNone = value;
				OnPropertyChanged(nameof(IsNone));
				OnPropertyChanged(nameof(IsOutpost));
				OnPropertyChanged(nameof(OutpostEntryType));
			}
		}

		bool _isUnderConstruction;
		[Binding]
		public bool IsUnderConstruction
		{
			get { return _isUnderConstruction; }
			set
			{
				if (_isUnderConstruction != value)
				{
					_isUnderConstruction = value;
					OnPropertyChanged(nameof(IsUnderConstruction));
					OnPropertyChanged(nameof(IsOutpost));
					OnPropertyChanged(nameof(OutpostEntryType));
					if (!value)
					{
						// Once construction is over, the entry moves to the resource collection
						// timer.
						_resourceCollectionTimer.AddToOutpostEntryList(this);
					}
				}
			}
		}

		[Binding]
		public bool IsOutpost
		{
			// Anything not under construction, vacant or empty is treated as a working outpost.
			get { return !(IsUnderConstruction || IsVacancy || IsNone); }
		}

		Sprite _buttonSprite;
		[Binding]
		public Sprite ButtonSprite
		{
			get { return _buttonSprite; }
			set
			{
				_buttonSprite = value;
				OnPropertyChanged(nameof(ButtonSprite));
			}
		}

		bool _isLocked;
		[Binding]
		public bool IsLocked
		{
			get { return _isLocked; }
			set
			{
				_isLocked = value;
				OnPropertyChanged(nameof(IsLocked));
				OnPropertyChanged(nameof(NoneText));
			}
		}

		[Binding]
		public string NoneText
		{
			get
			{
				// IsLocked's setter re-announces this property, so the text follows the lock
				// state.
				if (IsLocked)
					return "Upgrade your Great Hall to get more land!";
				else
					return "Purchase a plot of land to build an outpost!";
			}
		}

		DateTime _nextRaidAvailable;

		public DateTime NextRaidAvailable
		{
			get { return _nextRaidAvailable; }
			set
			{
				_nextRaidAvailable = value;
				// Text and shield are derived once per assignment; the shield is up while the next
				// raid time lies ahead.
				NextRaidAvailableText = NextRaidAvailable.ToCountdownText();
				ShieldActive = NextRaidAvailable > IxnovioTime.UtcNow;
			}
		}

		string _nextRaidAvailableText;
		[Binding]
		public string NextRaidAvailableText
		{
			get { return _nextRaidAvailableText; }
			set
			{
				_nextRaidAvailableText = value;
				OnPropertyChanged(nameof(NextRaidAvailableText));
			}
		}

		bool _shieldActive;
		[Binding]
		public bool ShieldActive
		{
			get { return _shieldActive; }
			set
			{
				_shieldActive = value;
				OnPropertyChanged(nameof(ShieldActive));
			}
		}

		private bool _isMaxLevel;
		[Binding]
		public bool IsMaxLevel
		{
			get { return _isMaxLevel; }
			set
			{
				_isMaxLevel = value;
				OnPropertyChanged(nameof(IsMaxLevel));
			}
		}

		BaseViewStateSignal _baseViewStateSignal;
		OutpostPurchasedSignal _outpostPurchasedSignal;
		GameStateSignal _gameStateSignal;

		IPlayerInventory _playerInventory;
		IOutpostListProvider _outpostListProvider;
		ResourceCollectionTimer _resourceCollectionTimer;
		OutpostCompletionTimer _outpostCompletionTimer;
		ICountLerpController _countLerpController;
		IMapBuildingProvider _mapBuildingProvider;
		IPlayerBuildingsProvider _playerBuildingsProvider;
		Ixnovio.Mobile.UI.DialogService.IDialogService _dialogService;
		LoadingScreenViewModel _loadingScreenViewModel;
		ISoundProvider _soundProvider;
		ISoundService _soundService;
		IUniversityProvider _universityProvider;
		ITextProvider _textProvider;

		/// <summary>
		/// The first four arguments come from Factory.Create; the rest are resolved by the
		/// container.
		/// </summary>
		[Inject]
		public OutpostsEntryViewModel(
			BuildingTypeEnum buildingTypeEnum,
			DateTime creationTime,
			DateTime completionTime,
			DateTime lastInteraction,
			BaseViewStateSignal baseViewStateSignal,
			OutpostPurchasedSignal outpostPurchasedSignal,
			GameStateSignal gameStateSignal,
			ISoundProvider soundProvider,
			ISoundService soundService,
			IPlayerInventory playerInventory,
			IOutpostListProvider outpostListProvider,
			Ixnovio.Mobile.UI.DialogService.IDialogService dialogService,
			IPlayerBuildingsProvider playerBuildingsProvider,
			ResourceCollectionTimer resourceCollectionTimer,
			OutpostCompletionTimer outpostCompletionTimer,
			ICountLerpController countLerpController,
			IMapBuildingProvider mapBuildingProvider,
			IUniversityProvider universityProvider,
			ITextProvider textProvider,
			LoadingScreenViewModel loadingScreenViewModel
		)
		{
			_baseViewStateSignal = baseViewStateSignal;
			_outpostPurchasedSignal = outpostPurchasedSignal;
			_gameStateSignal = gameStateSignal;

			_playerInventory = playerInventory;
			_outpostListProvider = outpostListProvider;
			_resourceCollectionTimer = resourceCollectionTimer;
			_outpostCompletionTimer = outpostCompletionTimer;
			_countLerpController = countLerpController;
			_soundProvider = soundProvider;
			_soundService = soundService;
			_mapBuildingProvider = mapBuildingProvider;
			_playerBuildingsProvider = playerBuildingsProvider;
			_dialogService = dialogService;
			_universityProvider = universityProvider;
			_textProvider = textProvider;
			_loadingScreenViewModel = loadingScreenViewModel;

			UpdateEntry(creationTime, completionTime, lastInteraction, buildingTypeEnum);
			// Both multiplier setters run in ResearchBonusSetup, so resource projection cannot
			// start before this promise resolves.
			_universityProvider.GetResearchBonuses().Done(ResearchBonusSetup);
			// Later research completions adjust the multipliers incrementally through
			// OnResearchFinished.
			_universityProvider.OnCurrentResearchItemFinishResearching += OnResearchFinished;
		}

		/// <summary>
		/// Takes the first multiplier bonus for each stat that lists this building type and sets 1
		/// + CummulativeResearchBonus, or 1 when none matches; e.g. 0.25 gives 1.25.
		/// </summary>
		void ResearchBonusSetup(List<ResearchBonus> researchBonuses)
		{
			ResearchBonus capacityBonus =
				researchBonuses.FirstOrDefault(rb =>
					rb.EnumType == EnumCategory.BuildingTypeEnum &&
					rb.EnumValues.Contains((uint)BuildingTypeEnum) &&
					rb.StatApplied == BuffTypeEnum.Capacity &&
					rb.BonusOperator == BuffOperatorEnum.Multiplier
				);

			ResearchCapacityMultiplier = 1 + capacityBonus?.CummulativeResearchBonus ?? 1;

			ResearchBonus productionBonus =
				researchBonuses.FirstOrDefault(rb =>
					rb.EnumType == EnumCategory.BuildingTypeEnum &&
					rb.EnumValues.Contains((uint)BuildingTypeEnum) &&
					rb.StatApplied == BuffTypeEnum.ProductionRate &&
					rb.BonusOperator == BuffOperatorEnum.Multiplier
				);

			ResearchProductionMultiplier = 1 + productionBonus?.CummulativeResearchBonus ?? 1;
		}

		/// <summary>
		/// Adds a single finished item's ResearchBonus on top of the multipliers set by
		/// ResearchBonusSetup.
		/// </summary>
		void OnResearchFinished(ResearchItem finishedResearch)
		{
			if (
				finishedResearch.EnumType == EnumCategory.BuildingTypeEnum &&
				finishedResearch.EnumValues.Contains((uint)BuildingTypeEnum) &&
				finishedResearch.StatApplied == BuffTypeEnum.Capacity &&
				finishedResearch.BonusOperator == BuffOperatorEnum.Multiplier
			)
			{
				ResearchCapacityMultiplier += finishedResearch.ResearchBonus;
			}

			if (
				finishedResearch.EnumType == EnumCategory.BuildingTypeEnum &&
				finishedResearch.EnumValues.Contains((uint)BuildingTypeEnum) &&
				finishedResearch.StatApplied == BuffTypeEnum.ProductionRate &&
				finishedResearch.BonusOperator == BuffOperatorEnum.Multiplier
			)
			{
				// Output earned at the old rate is banked into the reserve, and accrual restarts
				// at AvailableAt, before the multiplier rises; in the other order the new rate
				// would apply to the whole elapsed period. E.g. 2 hours × 40 × 1.0 adds 80.
				double hoursSinceInteraction = (IxnovioTime.UtcNow - LastInteraction).TotalHours;
				ResourceReserve = Mathf.Clamp((int)(hoursSinceInteraction * ProductionRate * ResearchProductionMultiplier) + ResourceReserve, 0, TotalMaxResource);
				LastInteraction = finishedResearch.AvailableAt;
				ResearchProductionMultiplier += finishedResearch.ResearchBonus;
			}
		}

		void OnResearchBonusesChanged(IEnumerable<ResearchBonus> newResearchBonuses)
		{
		}

		/// <summary>
		/// Runs after each accepted building type change: icon, display name, then vacancy and none
		/// flags.
		/// </summary>
		void SetupFromBuildingType()
		{
			SetupResourceSpriteFromBuildingType(BuildingTypeEnum);
			SetupOutpostName(BuildingTypeEnum);
			SetBools(BuildingTypeEnum);
		}

		void SetupResourceSpriteFromBuildingType(BuildingTypeEnum buildingTypeEnum)
		{
			string spriteName = "wood";
			// Any type other than the stone quarry defaults to the wood icon and the Wood item type.
			ResourceType = ItemTypeEnum.Wood;
			if (buildingTypeEnum.Equals(BuildingTypeEnum.LumberMillOutpost))
			{
				spriteName = "wood";
				ResourceType = ItemTypeEnum.Wood;
			} else if (buildingTypeEnum.Equals(BuildingTypeEnum.StoneQuarryOutpost))
			{
				spriteName = "stone";
				ResourceType = ItemTypeEnum.Stone;
			}

			if (!String.IsNullOrEmpty(spriteName))
			{
				// Loading is asynchronous; a sprite whose name contains the resource name is
				// assigned when the sheet arrives, and with several matches the last one wins.
				AssetBundleProvider.UI().Done(assetBundle =>
				{
					assetBundle.FetchSpritesWithSpriteSheetName("Icons_Resources").Done(sprites =>
					{
						for (int i = 0; i < sprites.Count(); i++)
						{
							if (sprites.ToList()[i].name.Contains(spriteName))
							{
								ResourceSprite = sprites.ToList()[i];
							}
						}
					});
				});
			}
		}

		/// <summary>
		/// Vacancy gets a fixed label; other types split the enum name at capitals, e.g.
		/// StoneQuarryOutpost becomes "Stone Quarry Outpost".
		/// </summary>
		void SetupOutpostName(BuildingTypeEnum buildingTypeEnum)
		{
			if (buildingTypeEnum.Equals(BuildingTypeEnum.Vacancy))
			{
				EntryName = "Empty Outpost";
				return;
			}

			string enumString = buildingTypeEnum.ToString();
			string completeString = string.Empty;
			for (int i = 0; i < enumString.Length; i++)
			{
				if (i > 0 && Char.IsUpper(enumString[i]))
					completeString += " ";
					
				completeString += enumString[i];
			}

			EntryName = completeString;
		}

		/// <summary>
		/// IsVacancy's setter registers the entry with the completion timer when it turns false.
		/// </summary>
		void SetBools(BuildingTypeEnum buildingTypeEnum)
		{
			IsNone = buildingTypeEnum.Equals(BuildingTypeEnum.None);
			IsVacancy = buildingTypeEnum.Equals(BuildingTypeEnum.Vacancy);
		}

		/// <summary>
		/// CreationTime goes first so the PercentageComplete notification raised by the
		/// CompletionTime setter reads the new start.
		/// </summary>
		public void UpdateDateTimes(DateTime creationTime, DateTime completionTime, DateTime lastInteraction)
		{
			CreationTime = creationTime;
			CompletionTime = completionTime;
			LastInteraction = lastInteraction;
		}

		/// <summary>
		/// Marks the slot pending with MaxValue completion and interaction times, applies the
		/// chosen type, then asks the provider to build. On success the returned map entity
		/// supplies times, location, level and resource figures; on failure the slot reverts to a
		/// vacancy with default times.
		/// </summary>
		void UpdateVacancyEntry(BuildingTypeEntry buildingTypeEntry)
		{
			UpdateDateTimes(
				DateTime.Now,
				DateTime.MaxValue,
				DateTime.MaxValue
			);
			BuildingTypeEnum = buildingTypeEntry.BuildingType;
			_outpostListProvider.BuildOnVacancy(this, buildingTypeEntry)
				.Done(
					newMapEntity =>
					{
						// Ok now we have to set its variables
						UpdateEntry(
							newMapEntity.LevelStartAt,
							newMapEntity.LevelAvailableAt,
							newMapEntity.LastInteractionDate,
							newMapEntity.BuildingType
						);
						NextRaidAvailable = newMapEntity.NextAvailableRaid;
						ParcelID = (int) newMapEntity.ParcelId;
						Location = (Grid.GridPosition) newMapEntity.Location;
						BuildingLevel = newMapEntity.BuildingLevel;
						IsMaxLevel = newMapEntity.IsMaxLevel;
						CityName = newMapEntity.CityName;
						Resource newVMProductionRate;

						// Production is looked up by the new level; a missing entry falls back to
						// zeros, and the exception below is then thrown after ProductionRate and
						// ResourceMax are assigned.
						if (!newMapEntity.OutpostProduction.TryGetValue((uint) newMapEntity.BuildingLevel, out newVMProductionRate))
						{
							newVMProductionRate = new Resource() {ResourceMaxCapacity =0,ResourceValue=0};
						}
						ProductionRate = newVMProductionRate.ResourceValue;
						ResourceMax = newVMProductionRate.ResourceMaxCapacity;
						if(newVMProductionRate.ResourceValue == 0) { throw new Exception("Map Entity returned has OutpostProduction of 0!"); }
						// The reserve is set last, so its setter's recomputation sees this
						// entity's rate and capacity.
						if(newMapEntity.BuildingResource != null)
						{
							ResourceReserve = newMapEntity.BuildingResource.ResourceValue;
						}
						else { throw new Exception("Map Entity returned has null BuildingResource!"); }
					},
					ex =>
					{
						UnityEngine.Debug.Log("Failed to build outpost!");
						BuildingTypeEnum = BuildingTypeEnum.Vacancy;
						UpdateDateTimes(new DateTime(), new DateTime(), new DateTime());
					}
				);
		}

		/// <summary>
		/// Reads IsVacancy and IsNone as they stand, since UpdateEntry calls this before applying
		/// the building type.
		/// </summary>
		void InitialSort()
		{
			if (IsUnderConstruction)
			{
				_outpostCompletionTimer.AddToOutpostEntryList(this);
			} else if (IsOutpost)
			{
				_resourceCollectionTimer.AddToOutpostEntryList(this);
			}
		}

		/// <summary>
		/// Shared by the constructor, the build callback and rune completion: times first, which
		/// settles IsUnderConstruction, then timer registration, then the type with its name, icon
		/// and flags.
		/// </summary>
		public void UpdateEntry(
			DateTime creationTime,
			DateTime completionTime,
			DateTime lastInteraction,
			BuildingTypeEnum buildingTypeEnum
		)
		{
			UpdateDateTimes(
				creationTime,
				completionTime,
				lastInteraction
			);
			InitialSort();	

			BuildingTypeEnum = buildingTypeEnum;
		}

		[Binding]
		public void OnBuildingIconPressed()
		{
			// Selects this slot on the map provider, then switches the base view to building info.
			_mapBuildingProvider.SetSelected(new BaseInfo(Location.X, Location.Y, ParcelID, true, EntryName, BuildingID));
			_baseViewStateSignal.Fire(BaseViewState.BuildingInfo);
		}

		[Binding]
		public void OnLandClaimButtonPressed()
		{
			// The loading art is set before the state change that opens the map view.
			_loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.MapView;
			_gameStateSignal.Fire(Mobile.StateMachine.GameState.MappingView);
		}

		[Binding]
		public void OnCollectButtonPressed()
		{

			ItemTypeEnum resourceType;
			if (BuildingTypeEnum.Equals(BuildingTypeEnum.LumberMillOutpost))
			{
				resourceType = ItemTypeEnum.Wood;
			} else if (BuildingTypeEnum.Equals(BuildingTypeEnum.StoneQuarryOutpost))
			{
				resourceType = ItemTypeEnum.Stone;
			}else
			{
				// Only lumber mills and stone quarries produce collectable resources. Other types return
				// before any state changes.
				return;
			}

			// Saved so the failure paths below can restore them.
			DateTime prevLastInteractionDate = LastInteraction;
			int prevResourceReserve = ResourceReserve;

			// Optimistic: moving LastInteraction to now recomputes the amount from the reserve
			// alone before the inventory answers.
			LastInteraction = IxnovioTime.UtcNow;

			Resource playerItem;
			_playerInventory.GetInventoryItem(resourceType)
				.Done(
					item =>
					{
						playerItem = (Ixnovio.Api.Poco.Resource) item;
						// A full inventory undoes the optimistic timestamp and shows the localized
						// storage message, or a fixed fallback if the text lookup fails.
						if (playerItem.ResourceValue == playerItem.ResourceMaxCapacity)
						{
							LastInteraction = prevLastInteractionDate;
							_textProvider.GetText(resourceType == ItemTypeEnum.Wood ? "UpgradeYourLumberYard" : "UpgradeYourStoneStorage").Done(
								(text) =>
								{
									_dialogService.ShowText(text, 1.3f, Color.red);
								},
								(ex) =>
								{
									_dialogService.ShowText("You are at capacity for this resource! Upgrade your storage.", 1.3f, Color.red);
								}
							);
						}
						else
						{
							PlayCollectionSound(BuildingTypeEnum);
							
							// Whatever does not fit stays in the outpost, e.g. amount 300 with 120
							// free space leaves a reserve of 180; 0 when everything fits.
							int playerCapacity = playerItem.ResourceMaxCapacity - playerItem.ResourceValue;
							ResourceReserve = Mathf.Max(ResourceAmount - playerCapacity, 0);
							LastInteraction = IxnovioTime.UtcNow;

							// The server's updated building, if returned, replaces the local
							// estimate; a failed request restores both saved values.
							_outpostListProvider.CollectFromOutpost(ParcelID, Location, BuildingID)
								.Done(resourceCollection =>
								{
									MapEntity updatedEntity =
										resourceCollection.UpdatedBuildings.FirstOrDefault();
				
									if (updatedEntity != null)
									{
										LastInteraction = updatedEntity.LastInteractionDate;
										ResourceReserve = updatedEntity.BuildingResource.ResourceValue;
									}
								}, ex =>
								{
									LastInteraction = prevLastInteractionDate;
									ResourceReserve = prevResourceReserve;
								});
						}
					},
					ex =>
					{
						// A failed inventory lookup means nothing was collected, so only the
						// timestamp is restored.
						LastInteraction = prevLastInteractionDate;
					}
				);
		}

		[Binding]
		public void OnUpgradeButtonPressed()
		{
			// The provider receives this entry before the view switches to the upgrade screen.
			_outpostListProvider.SetupOutpostUpgrade(this);
			_baseViewStateSignal.Fire(BaseViewState.OutpostUpgrade);
		}

		[Binding]
		public void OnDeleteButtonPressed()
		{
			_outpostListProvider.DeleteOutpost(this);
		}

		[Binding]
		public void CompleteWithRunesPressed()
		{
			// Shows the current rune cost, pluralized above one; on confirmation the server's new
			// completion and interaction times go through UpdateEntry, keeping CreationTime and
			// type.
			_dialogService.DisplayAlert("Complete Upgrade?", $"Would you like to complete the upgrade with {RuneCost} Rune{(RuneCost > 1 ? "s" : string.Empty)}?", true)
				.Done(decision => {
					if (decision)
					{
						_playerBuildingsProvider.ApplyRunes(Location.X, Location.Y, ParcelID, BuildingID)
							.Done(mapBuilding => {
								UpdateEntry(
									CreationTime,
									mapBuilding.LevelAvailableAt,
									mapBuilding.LastInteractionDate,
									BuildingTypeEnum
								);
							});
					}
				});
		}

		/// <summary>
		/// Picks the wood sound for lumber mills and the stone sound otherwise, and logs any
		/// exception instead of throwing it.
		/// </summary>
		private async Task PlayCollectionSound(BuildingTypeEnum buildingType)
		{
			try
			{
				SoundsEffects soundEffects = await _soundProvider.SoundsEffects.Await();
				Sound sound = await _soundService.PlayEffect(
					buildingType == BuildingTypeEnum.LumberMillOutpost ? soundEffects.WoodCollectSound : soundEffects.StoneCollectSound).Await();
			}
			catch (Exception e)
			{
				Log.Trace(e.ToString());
			}
		}

		/// <summary>
		/// Values returned by OutpostEntryType, chosen in its getter by priority.
		/// </summary>
		public enum OutpostEntryTypeEnum
		{
			Outpost,
			UnderConstruction,
			Vacancy,
			None
		}

		/// <summary>
		/// Zenject factory whose four parameters fill the constructor's building type, creation,
		/// completion and last-interaction arguments.
		/// </summary>
		public class Factory  : Factory<BuildingTypeEnum, DateTime, DateTime, DateTime, OutpostsEntryViewModel>
		{
		}
	}
}
