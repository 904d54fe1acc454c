/*
 * Drives a bindable troop detail panel that shows either general info or an upgrade preview for
 * the TroopUnit it is given. Assigning Troop, directly or through the two signals hooked in the
 * constructor, runs UpdateProperties, which fills the shared stats and then either the info fields
 * or the upgrade fields, depending on ShowUpgrade. Most values come back through promises from the
 * text, army, inventory and asset-bundle services, so properties fill in as each call completes,
 * in no fixed order. Several numeric setters hold back their change notification until the
 * matching Max value is large enough. The upgrade button copies computed values into
 * TroopUpgradingViewModel and switches the base view state.
 */
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Common;
using System.Linq;
using RSG;
using UnityWeld.Binding;
using Ixnovio.Api.Poco;
using UnityEngine.UI;
using Zenject;
using System;

namespace Ixnovio.Mobile.Modules.Baseview
{
	[Binding]
	public class SoldierInfoViewModel : ViewModel
	{
		IArmyProvider _armyProvider;
		IBaseProvider _baseProvider;
		IPlayerInventory _playerInventory;
		ITextProvider _textProvider;
		IDialogService _dialogService;

		/// <summary>
		/// Signals and the upgrade view model are injected once and shared with other listeners.
		/// Firing _baseViewStateSignal is how this panel closes itself or moves to the upgrade
		/// animation.
		/// </summary>
		BaseViewStateSignal _baseViewStateSignal;
		SoldierInfoViewModelUpdateSignal _soldierInfoViewModelUpdateSignal;
		TrainingCardSelectedSignal _trainingCardSelectedSignal;
		TroopUpgradingViewModel _troopUpgradingViewModel;

		/// <summary>
		/// This is the state restored by OnExitButtonPressed, so whoever opens this panel must set
		/// it first. If nobody sets it, the exit button fires the enum's default value.
		/// </summary>
		public BaseViewState LastState { get; set; }
		public TroopUnit Troop
		{
			get { return _troop; }
			// Every assignment triggers a full refresh, even when the same unit is assigned again.
			// ShowUpgrade has to be set before this, because UpdateProperties reads it to choose
			// between the info path and the upgrade path.
			set
			{
				_troop = value;
				UpdateProperties();
			}
		}
		private TroopUnit _troop;

		/// <summary>
		/// Changing this on its own does not refresh anything. It only affects the next Troop
		/// assignment.
		/// </summary>
		[Binding] public bool ShowUpgrade
		{
			get
			{
				return _showUpgrade;
			}
			set
			{
				_showUpgrade = value;
				OnPropertyChanged("ShowUpgrade");
			}
		}
		private bool _showUpgrade;
		[Binding] public TroopTypeEnum TroopType
		{
			get
			{
				return _troopType;
			}
			set
			{
				_troopType = value;
				OnPropertyChanged("TroopType");
			}
		}
		private TroopTypeEnum _troopType;
		[Binding] public string SoldierName
		{
			get { return _soldierName; }
			set
			{
				// The name is stored upper-cased, so a name resolved as "Knight" is bound as
				// "KNIGHT". The field initializer below is what the view shows until the text
				// lookup in UpdateSharedProperties resolves.
				_soldierName = value.ToUpper();
				OnPropertyChanged("SoldierName");
			}
		}
		string _soldierName = "RandySavageBrother";

		[Binding] public int CurrentHP
		{
			get { return _currentHP; }
			set
			{
				_currentHP = value;
				// The field is updated at once, but the notification waits until MaxHP is at least
				// the new value. MaxHP is filled asynchronously from GetTroopStats, so a bar bound
				// to both never fires with current above max. For example, HP 300 with MaxHP still
				// 0 notifies only once MaxHP becomes 300 or more. If MaxHP never gets that high,
				// no notification fires at all.
				var currentHPPromiseTimer = new PromiseTimer().Run();
				currentHPPromiseTimer.WaitUntil(timeData =>
				{
					return MaxHP >= value;
				}
				).Done(() =>
				{
					currentHPPromiseTimer.Stop();
					OnPropertyChanged("CurrentHP");
				}
				);
			}
		}
		private int _currentHP;
		[Binding] public int MaxHP
		{
			get
			{
				return _maxHP;
			}
			set
			{
				_maxHP = value;
				OnPropertyChanged("MaxHP");
			}
		}
		private int _maxHP;

		[Binding] public int CurrentDPH
		{
			get { return _currentDPH; }
			set
			{
				_currentDPH = value;
				// Uses the same deferral as CurrentHP, gated on MaxDPH.
				var currentDPHPromiseTimer = new PromiseTimer().Run();
				currentDPHPromiseTimer.WaitUntil(timeData =>
				{
					return MaxDPH >= value;
				}
				).Done(() =>
				{
					currentDPHPromiseTimer.Stop();
					OnPropertyChanged("CurrentDPH");
				}
				);
			}
		}
		private int _currentDPH;
		[Binding] public int MaxDPH
		{
			get
			{
				return _maxDPH;
			}
			set
			{
				_maxDPH = value;
				OnPropertyChanged("MaxDPH");
			}
		}
		private int _maxDPH;
		[Binding] public int CurrentRecruitCost
		{
			get
			{
				return _currentRecruitCost;
			}
			set
			{
				_currentRecruitCost = value;

				// Uses the same deferral as CurrentHP, gated on MaxRecruitCost.
				var currentRecruitCostPromiseTimer = new PromiseTimer().Run();
				currentRecruitCostPromiseTimer.WaitUntil(timeData =>
				{
					return MaxRecruitCost >= value;
				}
				).Done(() =>
				{
					currentRecruitCostPromiseTimer.Stop();
					OnPropertyChanged("CurrentRecruitCost");
				}
				);
			}
		}
		private int _currentRecruitCost;
		[Binding] public int MaxRecruitCost
		{
			get
			{
				return _maxRecruitCost;
			}
			set
			{
				_maxRecruitCost = value;
				OnPropertyChanged("MaxRecruitCost");
			}
		}
		private int _maxRecruitCost;
		[Binding] public string RecruitmentTimeText
		{
			get
			{
				return _recruitmentTimeText;
			}
			set
			{
				_recruitmentTimeText = value;
				OnPropertyChanged("RecruitmentTimeText");
			}
		}
		private string _recruitmentTimeText;
		[Binding] public AttackTypeEnum AttackType
		{
			get
			{
				return _attackType;
			}
			set
			{
				_attackType = value;
				OnPropertyChanged("AttackType");
			}
		}
		private AttackTypeEnum _attackType;
		[Binding] public string AttackTypeText
		{
			get
			{
				return _attackTypeText;
			}
			set
			{
				_attackTypeText = value;
				OnPropertyChanged("AttackTypeText");
			}
		}
		private string _attackTypeText;
		[Binding] public Sprite AttackTypeSprite
		{
			get { return _attackTypeSprite; }
			set
			{
				_attackTypeSprite = value;
				OnPropertyChanged("AttackTypeSprite");
			}
		}
		private Sprite _attackTypeSprite;
		[Binding] public string FavoriteTargetText
		{
			get
			{
				return _favoriteTargetText;
			}
			set
			{
				_favoriteTargetText = value;
				OnPropertyChanged("FavoriteTargetText");
			}
		}
		private string _favoriteTargetText;
		[Binding] public int HousingSpace
		{
			get
			{
				return _housingSpace;
			}
			set
			{
				_housingSpace = value;
				OnPropertyChanged("HousingSpace");
			}
		}
		private int _housingSpace;
		[Binding] public string TroopSpeedText
		{
			get
			{
				return _troopSpeedText;
			}
			set
			{
				_troopSpeedText = value;
				OnPropertyChanged("TroopSpeedText");
			}
		}
		private string _troopSpeedText;
		[Binding] public string AttackSpeedText
		{
			get
			{
				return _attackSpeedText;
			}
			set
			{
				_attackSpeedText = value;
				OnPropertyChanged("AttackSpeedText");
			}
		}
		private string _attackSpeedText;
		[Binding] public string RangeTypeText
		{
			get
			{
				return _rangeTypeText;
			}
			set
			{
				_rangeTypeText = value;
				OnPropertyChanged("RangeTypeText");
			}
		}
		public string _rangeTypeText;
		[Binding] public Sprite RangeTypeSprite
		{
			get
			{
				return _rangeTypeSprite;
			}
			set
			{
				_rangeTypeSprite = value;
				OnPropertyChanged("RangeTypeSprite");
			}
		}
		private Sprite _rangeTypeSprite;
		[Binding] public string CurrentLevelText
		{
			get
			{
				return _currentLevelText;
			}
			set
			{
				_currentLevelText = value;
				OnPropertyChanged("CurrentLevelText");
			}
		}
		private string _currentLevelText;
		[Binding] public string DescriptionText
		{
			get
			{
				return _descriptionText;
			}
			set
			{
				_descriptionText = value;
				OnPropertyChanged("DescriptionText");
			}
		}
		private string _descriptionText;
		[Binding] public string NextLevelText
		{
			get
			{
				return _nextLevelText;
			}
			set
			{
				_nextLevelText = value;
				OnPropertyChanged("NextLevelText");
			}
		}
		private string _nextLevelText;
		[Binding] public int IncreaseHP
		{
			get
			{
				return _increaseHP;
			}
			set
			{
				_increaseHP = value;
				// The increase is compared against MaxHP, not against the next-level total. For
				// example, an increase of 20 notifies as soon as MaxHP is at least 20.
				var increaseHPPromiseTimer = new PromiseTimer().Run();
				increaseHPPromiseTimer.WaitUntil(timeData =>
				{
					return MaxHP >= value;
				}
				).Done(() =>
				{
					increaseHPPromiseTimer.Stop();
					OnPropertyChanged("IncreaseHP");
				}
				);
			}
		}
		private int _increaseHP;
		[Binding] public string IncreaseHPText
		{
			get
			{
				return _increaseHPText;
			}
			set
			{
				_increaseHPText = value;
				OnPropertyChanged("IncreaseHPText");
			}
		}
		private string _increaseHPText;
		[Binding] public int IncreaseDPH
		{
			get { return _increaseDPH; }
			set
			{
				_increaseDPH = value;
				var increaseDPHPromiseTimer = new PromiseTimer().Run();
				increaseDPHPromiseTimer.WaitUntil(timeData =>
				{
					return MaxDPH >= value;
				}
				).Done(() =>
				{
					increaseDPHPromiseTimer.Stop();
					OnPropertyChanged("IncreaseDPH");
				}
				);
			}
		}
		private int _increaseDPH;
		[Binding] public string IncreaseDPHText
		{
			get
			{
				return _increaseDPHText;
			}
			set
			{
				_increaseDPHText = value;
				OnPropertyChanged("IncreaseDPHText");
			}
		}
		private string _increaseDPHText;
		[Binding] public int IncreaseRecruitCost
		{
			get
			{
				return _increaseRecruitCost;
			}
			set
			{
				_increaseRecruitCost = value;
				// Uses the same deferral as IncreaseHP, gated on MaxRecruitCost.
				var increaseRecruitCostPromiseTimer = new PromiseTimer().Run();
				increaseRecruitCostPromiseTimer.WaitUntil(timeData =>
				{
					return MaxRecruitCost >= value;
				}
				).Done(() =>
				{
					increaseRecruitCostPromiseTimer.Stop();
					OnPropertyChanged("IncreaseRecruitCost");
				}
				);
			}
		}
		private int _increaseRecruitCost;
		[Binding] public string IncreaseRecruitCostText
		{
			get
			{
				return _increaseRecruitCostText;
			}
			set
			{
				_increaseRecruitCostText = value;
				OnPropertyChanged("IncreaseRecruitCostText");
			}
		}
		private string _increaseRecruitCostText;
		[Binding] public int Cards
		{
			get
			{
				return _cards;
			}
			set
			{
				_cards = value;
				OnPropertyChanged("Cards");
				// The ratio is recalculated from whichever side changed, so after both Cards and
				// CardsNeeded are set it reflects the pair. For example, 30 of 50 gives 0.6. Float
				// division means a CardsNeeded of 0 gives infinity (or NaN when Cards is also 0)
				// instead of throwing.
				CardCountRatio = (float)value / (float)CardsNeeded;
			}
		}
		private int _cards;
		[Binding] public int CardsNeeded
		{
			get
			{
				return _cardsNeeded;
			}
			set
			{
				_cardsNeeded = value;
				OnPropertyChanged("CardsNeeded");
				// Mirrors the Cards setter. It uses the current Cards, which may still be the
				// previous troop's count until Cards is assigned.
				CardCountRatio = (float)Cards / (float)value;
			}
		}
		private int _cardsNeeded;
		[Binding] public float CardCountRatio
		{
			get
			{ return _cardCountRatio; }
			set
			{
				_cardCountRatio = value;
				OnPropertyChanged("CardCountRatio");
			}
		}
		private float _cardCountRatio;
		[Binding] public string CardBarText
		{
			get
			{
				return _cardBarText;
			}
			set
			{
				_cardBarText = value;
				OnPropertyChanged("CardBarText");
			}
		}
		private string _cardBarText;
		/// <summary>
		/// Set in two stages in UpdateUpgradeProperties: first from card count and level cap, then
		/// possibly lowered by an asynchronous gold affordability check. OnUpgradeButtonPressed
		/// also toggles it while a request is pending.
		/// </summary>
		[Binding] public bool CanUpgrade
		{
			get { return _canUpgrade; }
			set
			{
				_canUpgrade = value;
				OnPropertyChanged("CanUpgrade");
			}
		}
		private bool _canUpgrade;
		/// <summary>
		/// True when the training ground's cap for troop levels has already been reached by this
		/// card. In that case upgrading is blocked regardless of card count.
		/// </summary>
		[Binding] public bool NeedsLevel
		{
			get { return _needsLevel; }
			set
			{
				_needsLevel = value;
				OnPropertyChanged("NeedsLevel");
			}
		}
		private bool _needsLevel;
		/// <summary>
		/// Holds the training ground level the player must reach, one above its current level.
		/// </summary>
		[Binding] public int TrainingGroundLevelCap
		{
			get { return _trainingGroundLevelCap; }
			set
			{
				_trainingGroundLevelCap = value;
				OnPropertyChanged("TrainingGroundLevelCap");
			}
		}
		private int _trainingGroundLevelCap;
		[Binding] public int UpgradeCost
		{
			get
			{
				return _upgradeCost;
			}
			set
			{
				_upgradeCost = value;
				OnPropertyChanged("UpgradeCost");
			}
		}
		private int _upgradeCost;

		[Inject]
		public SoldierInfoViewModel(IArmyProvider armyProvider,
									IBaseProvider baseProvider,
									IPlayerInventory playerInventory,
									IDialogService dialogService,
									BaseViewStateSignal baseViewStateSignal,
									SoldierInfoViewModelUpdateSignal soldierInfoViewModelUpdateSignal,
									TrainingCardSelectedSignal trainingCardSelectedSignal,
									TroopUpgradingViewModel troopUpgradingViewModel,
									ITextProvider textProvider)
		{
			_armyProvider = armyProvider;
			_baseProvider = baseProvider;
			_playerInventory = playerInventory;
			_textProvider = textProvider;
			_dialogService = dialogService;

			_baseViewStateSignal = baseViewStateSignal;
			_soldierInfoViewModelUpdateSignal = soldierInfoViewModelUpdateSignal;
			_trainingCardSelectedSignal = trainingCardSelectedSignal;
			_troopUpgradingViewModel = troopUpgradingViewModel;

			// Both signals just reassign Troop, so either one triggers a full refresh through the
			// Troop setter. The handlers are added with += and never removed here.
			_soldierInfoViewModelUpdateSignal += troop => Troop = troop;
			_trainingCardSelectedSignal += troop => Troop = troop;
		}

		void UpdateProperties()
		{
			UpdateSharedProperties();
			// Shared properties are always refreshed. After that only one of the two branches
			// runs, and fields from the other branch keep their previous troop's values.
			if (ShowUpgrade)
			{
				UpdateUpgradeProperties();
			}
			else
			{
				UpdateInfoProperties();
			}
		}

		void UpdateSharedProperties()
		{
			// TroopType is set synchronously first, because the max-stats callback below and the
			// description key in UpdateInfoProperties both read it.
			TroopType = Troop.TroopType;

			// TEXT
			_textProvider.GetText(Troop.TroopType.ToString())
						 .Done(
								troopName => SoldierName = troopName,
								ex => Debug.LogError(ex.Message)
							  );

			// HP
			CurrentHP = Troop.Hp;

			// DPH
			CurrentDPH = (int)Troop.Damage;

			// RECRUIT COST
			CurrentRecruitCost = Troop.BarracksCost.FirstOrDefault(resource => resource.ResourceType == ItemTypeEnum.Gold).ResourceValue;

			// ATTACK TYPE
			GetAttackTypeSpriteFromRange(Troop.Range).Done(sprite => AttackTypeSprite = sprite);
			// A range of 1.5 or less counts as melee, so 1.5 gives "Melee" and 1.6 gives "Ranged".
			// The same boundary is used by GetAttackTypeSpriteFromRange, GetRangeTypeString and
			// GetRangeTypeSprite.
			AttackTypeText = Troop.Range <= 1.5f ? "Melee" : "Ranged";

			// MAX STATS
			_armyProvider.GetTroopStats()
						 .Done(
								allTroopStats =>
								{
									// The troop stats are keyed by troop type and then by level.
									// The entry for this type is found by its key, and if no entry
									// matches, Value is null and the max stats stay unchanged.
									var specificTroopStats = allTroopStats
										.FirstOrDefault(troopStat => troopStat.Key == TroopType).Value;
									if (specificTroopStats != null)
									{
										TroopUnit troopStat;
										// The highest level key is treated as the maximum, so
										// MaxHP, MaxDPH and MaxRecruitCost come from the top-level
										// stats. The Current and Increase setters wait on these
										// values before notifying.
										specificTroopStats.TryGetValue(specificTroopStats.Keys.Max(), out troopStat);
										if (troopStat != null)
										{
											MaxHP = troopStat.Hp;
											MaxDPH = (int)troopStat.Damage;
											MaxRecruitCost = troopStat.BarracksCost.FirstOrDefault(resource => resource.ResourceType == ItemTypeEnum.Gold).ResourceValue;
										}
									}
								},
								ex => Log.Exception(ex.Message, "SoldierInfoViewModel.UpdateSharedProperties: Failed to get max stats!")
							   );

			// RECRUIT COOLDOWN
			var troopBarrackCount = _baseProvider.LoadedBase.ParcelBuildings.Count(parcelBuilding => parcelBuilding.Value.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack);
			// The wait time depends on how many Barrack buildings the loaded base has. This count
			// is taken synchronously from LoadedBase, so a base must be loaded before a troop is
			// assigned.
			RecruitmentTimeText = Troop.GetBarracksWaitTime((uint)troopBarrackCount).ToFriendlyString();

			AttackType = Troop.AttackType;

			FavoriteTargetText = Troop.PreferredTarget.ToString();

			HousingSpace = Troop.ArmySpace;

			// Each of these four lookups resolves independently and writes its own property when
			// it finishes.
			GetTroopSpeedString(Troop.Speed).Done(speedText => TroopSpeedText = speedText);
			GetAttackSpeedString(Troop.HitSpeed).Done(attackSpeedText => AttackSpeedText = attackSpeedText);
			GetRangeTypeString(Troop.Range).Done(rangeTypeText => RangeTypeText = rangeTypeText);
			GetRangeTypeSprite(Troop.Range).Done(rangeTypeSprite => RangeTypeSprite = rangeTypeSprite);
		}

		IPromise<Sprite> GetAttackTypeSpriteFromRange(float range)
		{
			var getAttackSpritePromise = new Promise<Sprite>();
			// Loads the UI bundle, fetches the "Icons_Menu" sheet and picks the first sprite whose
			// name contains "melee" or "ranged", using the 1.5 range boundary. If nothing matches,
			// the promise resolves with null rather than rejecting.
			AssetBundleProvider.UI()
							   .Then(assetBundle => assetBundle.FetchSpritesWithSpriteSheetName("Icons_Menu"))
							   .Then(allSprites => allSprites.FirstOrDefault(sprite => sprite.name.Contains(range <= 1.5f ? "melee" : "ranged")))
							   .Done(neededSprite =>
									 {
										 getAttackSpritePromise.Resolve(neededSprite);
									 },
									 ex =>
									 {
										 getAttackSpritePromise.Reject(ex);
										 Log.Exception(ex.Message, "SoldierInfoViewModel.GetAttackTypeSpriteFromRange");
									 });
			return getAttackSpritePromise;
		}

		IPromise<string> GetTroopSpeedString(float speedStat)
		{
			var getTroopSpeedStringPromise = new Promise<string>();
			const float slowThreshold = 0.4f;
			const float mediumThreshold = 0.8f;
			const float fastThreshold = 1.2f;

			// Higher speed values mean faster troops, checked from the top threshold down. For
			// example, 1.0 is at least 0.8 but below 1.2, so it maps to "fast", and 0.3 falls
			// through to "slow". If the text lookup fails, the promise resolves with an English
			// fallback, so callers never see a rejection.
			if (speedStat >= fastThreshold)
			{
				_textProvider.GetText("supahfast")
							 .Done(supahFastText => getTroopSpeedStringPromise.Resolve(supahFastText),
								   ex => getTroopSpeedStringPromise.Resolve("Supah Fast"));
			}
			else if (speedStat >= mediumThreshold)
			{
				_textProvider.GetText("fast")
							 .Done(fastText => getTroopSpeedStringPromise.Resolve(fastText),
								   ex => getTroopSpeedStringPromise.Resolve("Fast"));
			}
			else if (speedStat >= slowThreshold)
			{
				_textProvider.GetText("medium")
							 .Done(mediumText => getTroopSpeedStringPromise.Resolve(mediumText),
								   ex => getTroopSpeedStringPromise.Resolve("Medium"));
			}
			else
			{
				_textProvider.GetText("slow")
							 .Done(slowText => getTroopSpeedStringPromise.Resolve(slowText),
								   ex => getTroopSpeedStringPromise.Resolve("Slow"));
			}
			return getTroopSpeedStringPromise;
		}

		IPromise<string> GetAttackSpeedString(float attackSpeedStat)
		{
			var getAttackSpeedStringPromise = new Promise<string>();
			const float slowThreshold = 4.0f;
			const float mediumThreshold = 2.5f;
			const float fastThreshold = 1.6f;
			// Here a higher value means slower attacks, so the thresholds are checked in
			// descending order with the slow labels first. For example, 3.0 maps to "slow", 2.0 to
			// "medium" and 1.0 to "fast". Failed lookups resolve with English fallbacks.
			if (attackSpeedStat >= slowThreshold)
			{
				_textProvider.GetText("supahslow")
							 .Done(supahSlowText => getAttackSpeedStringPromise.Resolve(supahSlowText),
								   ex => getAttackSpeedStringPromise.Resolve("Supah Slow"));
			}
			else if (attackSpeedStat >= mediumThreshold)
			{
				_textProvider.GetText("slow")
							 .Done(slowText => getAttackSpeedStringPromise.Resolve(slowText),
								   ex => getAttackSpeedStringPromise.Resolve("Slow"));
			}
			else if (attackSpeedStat >= fastThreshold)
			{
				_textProvider.GetText("medium")
							 .Done(mediumText => getAttackSpeedStringPromise.Resolve(mediumText),
								   ex => getAttackSpeedStringPromise.Resolve("Medium"));
			}
			else
			{
				_textProvider.GetText("fast")
							 .Done(fastText => getAttackSpeedStringPromise.Resolve(fastText),
								   ex => getAttackSpeedStringPromise.Resolve("Fast"));
			}
			return getAttackSpeedStringPromise;
		}


		IPromise<string> GetRangeTypeString(float rangeStat)
		{
			var getRangeStringPromise = new Promise<string>();
			// The boundary is the complement of the <= 1.5 test used for AttackTypeText, so both
			// labels always agree. The text key is also used as the fallback string.
			if (rangeStat > 1.5F)
			{
				_textProvider.GetText("Ranged")
							 .Done(rangeText => getRangeStringPromise.Resolve(rangeText),
								   ex => getRangeStringPromise.Resolve("Ranged"));
			}
			else
			{
				_textProvider.GetText("Melee")
							 .Done(rangeText => getRangeStringPromise.Resolve(rangeText),
								   ex => getRangeStringPromise.Resolve("Melee"));
			}
			return getRangeStringPromise;
		}

		IPromise<Sprite> GetRangeTypeSprite(float rangeStat)
		{
			var getRangeSpritePromise = new Promise<Sprite>();
			AssetBundleProvider.UI().Done(assetbundle =>
			{
				assetbundle.FetchSpritesWithSpriteSheetName("Icons_Menu").Done(sprites =>
				{
					// Searches for "display-ranged" or "display-melee" and resolves with null if
					// no sprite matches. Failures at either stage reject the promise, and unlike
					// the attack-type sprite they are not logged.
					var typeIcon = sprites.ToList().Where(sprite => sprite.name.Contains(rangeStat > 1.5F ? "display-ranged" : "display-melee")).FirstOrDefault();
					getRangeSpritePromise.Resolve(typeIcon);

				}, ex =>
				{
					getRangeSpritePromise.Reject(ex);
				});

			},
			ex =>
			{
				getRangeSpritePromise.Reject(ex);
			});
			return getRangeSpritePromise;
		}

		void UpdateInfoProperties()
		{
			// Inventory cards are looked up by casting TroopType to ItemTypeEnum, so this relies
			// on the two enums sharing numeric values for troops.
			_playerInventory.GetCard((ItemTypeEnum)Troop.TroopType)
							.Done(card =>
							{
								_textProvider.GetText("level")
											 .Done(levelText => CurrentLevelText = string.Format("{0} {1}", levelText, card.CurrentLevel),
												   ex =>
													{
														CurrentLevelText = string.Format("Level {0}", card.CurrentLevel);
														Log.Exception(string.Format("Could not get text key: {0}", "level"), "SoldierInfoViewModel.UpdateInfoProperties()");
													});
							},
								   ex => Log.Exception(ex.Message, "SoldierInfoViewModle.UpdateInfoProperties: Failed to get current level of troop!"));

			// The description key is built from the enum name, e.g. "X.Description" for a troop
			// type named X. A failed lookup shows a fixed message instead of leaving the field
			// empty.
			_textProvider.GetText(string.Format("{0}.Description", TroopType))
						 .Done(descriptionText => DescriptionText = descriptionText,
							   ex =>
									{
										DescriptionText = "Could not find description!";
										Log.Exception(string.Format("Could not get text key: {0}.Description", TroopType), "SoldierInfoViewModel.UpdateInfoProperties()");
									});
		}

		void UpdateUpgradeProperties()
		{
			_playerInventory.GetCard((ItemTypeEnum)Troop.TroopType)
							.Done(card =>
							{
								_textProvider.GetText("level")
											 .Done(levelText => NextLevelText = string.Format("{0} {1}", levelText, card.CurrentLevel + 1),
												   ex =>
													{
														NextLevelText = string.Format("Level {0}", card.CurrentLevel + 1);
														Log.Exception(string.Format("Could not get text key: {0}", "level"), "SoldierInfoViewModel.UpdateUpgradeProperties()");
													});
								// Fetches the stats one level up and stores the differences from
								// the current values. For example, next HP 120 minus CurrentHP 100
								// gives IncreaseHP 20 and "+20". CurrentHP was set synchronously
								// in UpdateSharedProperties, so it already belongs to this troop
								// here.
								_armyProvider.GetTroopStat(TroopType, card.CurrentLevel + 1)
											 .Done(nextTroopStat =>
												   {

													   IncreaseHP = nextTroopStat.Hp - CurrentHP;
													   IncreaseHPText = string.Format("+{0}", IncreaseHP);

													   IncreaseDPH = (int)nextTroopStat.Damage - CurrentDPH;
													   IncreaseDPHText = string.Format("+{0}", IncreaseDPH);

													   IncreaseRecruitCost = nextTroopStat.BarracksCost.FirstOrDefault(resource => resource.ResourceType == ItemTypeEnum.Gold).ResourceValue - CurrentRecruitCost;
													   IncreaseRecruitCostText = string.Format("+{0}", IncreaseRecruitCost);
												   }
												  );

								uint levelCap = 1u;
								// Takes the first TrainingGround parcel in the loaded base and
								// reads the troop level cap for its current building level.
								var trainingGround = _baseProvider.LoadedBase.ParcelBuildings.Where(pb => pb.Value.ParcelBuildingType == ParcelBuildingTypeEnum.TrainingGround).FirstOrDefault().Value;
								trainingGround.TroopLevelsCap.TryGetValue(trainingGround.BuildingLevel, out levelCap);
								// Cards at or above the cap need a training ground upgrade. For
								// example, with cap 3, a level 3 card sets NeedsLevel to true.
								NeedsLevel = levelCap <= card.CurrentLevel;
								TrainingGroundLevelCap = (int)trainingGround.BuildingLevel + 1;

								// CardsNeeded is assigned before Cards, so the second setter
								// recalculates CardCountRatio using both new values.
								CardsNeeded = (int)card.NextLevelCount;
								Cards = (int)card.Count;
								CardBarText = string.Format("{0}/{1}", Cards, CardsNeeded);
								UpgradeCost = card.UpgradeCost.FirstOrDefault(resource => resource.ResourceType == ItemTypeEnum.Gold).ResourceValue;
								// For example, 50 cards with 50 needed and no level block gives
								// true, after which CanAfford checks the gold UpgradeCost and may
								// set it back to false. When this is already false, no
								// affordability check is made.
								CanUpgrade = Cards >= CardsNeeded && !NeedsLevel;
								if (CanUpgrade)
								{
									_playerInventory.CanAfford(new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = UpgradeCost })
													.Done(canAfford => CanUpgrade = canAfford);
								}

							},
								   ex => Log.Exception(ex.Message, "SoldierInfoViewModle.UpdateInfoProperties: Failed to get current level of troop!"));
		}

		[Binding]
		public void OnExitButtonPressed()
		{
			// Returns to whatever state was stored in LastState before this panel was shown.
			_baseViewStateSignal.Fire(LastState);
		}

		[Binding]
		public void OnUpgradeButtonPressed()
		{
			// Disabling the button before the request keeps a second press from sending another
			// upgrade while the first is pending. The failure handler below turns it back on.
			CanUpgrade = false;
			_playerInventory.UpgradeCard((ItemTypeEnum)TroopType)
									 .Done(newCard =>
									 {
										 _troopUpgradingViewModel.SoldierName = SoldierName;
										 _troopUpgradingViewModel.TroopType = TroopType;
										 // The new card is already upgraded, so one is subtracted
										 // to show the level the animation starts from.
										 _troopUpgradingViewModel.Level = (int)newCard.CurrentLevel - 1;
										 _textProvider.GetText("level")
													  .Done(levelText => _troopUpgradingViewModel.LevelText = string.Format("{0} <color=#FBED42FF>{1}</color>", levelText, _troopUpgradingViewModel.Level),
															ex =>
															 {
																 _troopUpgradingViewModel.LevelText = string.Format("Level <color=#FBED42FF>{0}</color>", _troopUpgradingViewModel.Level);
																 Log.Exception(string.Format("Could not get text key: {0}", "level"), "SoldierInfoViewModel.OnUpgradeButtonPressed()");
															 });
										 // The "Shown" values are the starting point and the plain
										 // values are the targets. Cards go from the old
										 // requirement down to 0, and stats go from current to
										 // current plus increase, e.g. HP 100 to 120.
										 _troopUpgradingViewModel.CardsShown = CardsNeeded;
										 _troopUpgradingViewModel.Cards = 0;
										 _troopUpgradingViewModel.CardsNeededShown = CardsNeeded;
										 _troopUpgradingViewModel.CardsNeeded = (int)newCard.NextLevelCount;
										 _troopUpgradingViewModel.CardRatio = 1.0F;
										 _troopUpgradingViewModel.CanUpgrade = true;
										 _troopUpgradingViewModel.HitpointsShown = CurrentHP;
										 _troopUpgradingViewModel.Hitpoints = CurrentHP + IncreaseHP;
										 _troopUpgradingViewModel.HitpointIncreaseString = string.Format("+{0}", IncreaseHP);
										 _troopUpgradingViewModel.DamagePerHitShown = CurrentDPH;
										 _troopUpgradingViewModel.DamagePerHit = CurrentDPH + IncreaseDPH;
										 _troopUpgradingViewModel.DamagePerHitIncreaseText = string.Format("+{0}", IncreaseDPH);
										 // The state change fires after the upgrade view model is
										 // filled, so the view opens with its data in place. Only
										 // LevelText may still arrive later from the text lookup.
										 _baseViewStateSignal.Fire(BaseViewState.TroopUpgrading);
									 },
										   ex =>
											{
												// On failure the button is turned back on without
												// rechecking cards or gold.
												CanUpgrade = true;
												Log.Exception(ex.Message,
															  "SoldierInfoViewModel.OnUpgradeTroopButtonPressed: Failed to upgrade Troop!");
											});
		}
	}
}
