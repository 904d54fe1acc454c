/*
 * Runs the barracks screen: a recruit tab of troop types, the player's trained army grouped by
 * type, and a training queue made of a head entry (CurrentlyRecruiting) followed by
 * NowRecruitingListEntries. RecruitNewUnit adds units to the local queue at once and collects
 * their types in _troopsToRecruit. Tick then sends that batch through HandleRecruitingNewUnits
 * once about one second has passed with no new recruits. Server replies are checked against local
 * counts, and on any mismatch SetupBarracksViewModel reloads everything. The shared flags
 * _isWaitingOnRecruitNewUnit, _isSendingRecruitRequest and _isSendingCompletionRequest control the
 * minus button, rune completion and inventory refreshes, and new-card animations play one at a
 * time until the view calls OnCardAnimationFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Rune;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Mobile.Modules.Baseview;

namespace Ixnovio.Mobile.Modules.Baseview
{
	[Binding]
	public class BarracksViewModel : ViewModel, ITickable, IInitializable
	{
		private BaseViewStateSignal _baseViewStateSignal;
		private RecruitListEntryViewModel.Factory _recruitListEntryViewModelFactory;
		private ArmyListEntryViewModel.Factory _armyListEntryViewModelFactory;
		private NowRecruitingListEntryViewModel.Factory _nowRecruitingListEntryViewModelFactory;
		private IArmyProvider _armyProvider;
		private IPlayerInventory _playerInventory;
		private IBaseProvider _baseProvider;
		private IDialogService _dialogService;
		private ITime _time;
		private ISoundProvider _soundProvider;
		private ISoundService _soundService;
		private ITextProvider _textProvider;
		private IAlertIconService _alertIconService;

		/// <summary>
		/// The state the exit button returns to. OnBaseViewStateChange only ever sets it to
		/// EditingBase or PlayerBaseView, so leaving the barracks never lands back in the barracks.
		/// </summary>
		private BaseViewState _lastState = BaseViewState.PlayerBaseView;
		private AlertIconViewModel _barracksButtonAlertIconViewModel;
		/// <summary>
		/// Head of the training queue. When it is null, the CurrentlyRecruiting getter builds a
		/// placeholder, so callers can read SoldierAmount without checking for null.
		/// </summary>
		private NowRecruitingListEntryViewModel _currentlyRecruiting = null;
		/// <summary>
		/// DateTime.MaxValue means no finish time is known. Tick skips the countdown text while it
		/// holds that value.
		/// </summary>
		private DateTime _lastWaitTime = DateTime.MaxValue;
		private string _totalWaitTimeText = "Calculating...";
		private bool _canClickMinus = true;
		private ObservableList<RecruitListEntryViewModel> _recruitListEntries = new ObservableList<RecruitListEntryViewModel>();
		private ObservableList<ArmyListEntryViewModel> _armyListEntries = new ObservableList<ArmyListEntryViewModel>();
		private ObservableList<NowRecruitingListEntryViewModel> _nowRecruitingListEntries = new ObservableList<NowRecruitingListEntryViewModel>();
		private int _activeTabIndex = 0;
		private float _armySize = 0f;
		/// <summary>
		/// -1 marks an unknown capacity. SetupArmyStrings shows 63 in its place.
		/// </summary>
		private float _armyCapacity = -1f;
		private string _armyBarText = "?/?";
		private string _armyTabText = "Army";

		private bool _isSendingCompletionRequest = false;

		private bool _exitButtonPulsing = false;

		/// <summary>
		/// Set while troop types are queued locally but not yet sent to the server.
		/// </summary>
		private bool _isWaitingOnRecruitNewUnit = false;
		/// <summary>
		/// Set while a CreateBarrackUnits request is in flight. No new batch starts until it
		/// clears.
		/// </summary>
		private bool _isSendingRecruitRequest = false;
		/// <summary>
		/// Troop types waiting for the next batched recruit request, kept in the order they were
		/// tapped.
		/// </summary>
		private List<TroopTypeEnum> _troopsToRecruit = new List<TroopTypeEnum>();
		/// <summary>
		/// Seconds of delta time added up since the last recruit tap. The batch is sent when this
		/// reaches 1.
		/// </summary>
		private float _recruitUnitsWaitTime = 0.0f;

		private bool _blockUI = false;

		private TroopTypeEnum _newTroop;
		private string _newTroopName;
		/// <summary>
		/// Cards the player owns that are not yet marked as in the barracks, at most one per type.
		/// They are queued for the new-troop animation.
		/// </summary>
		private List<Ixnovio.Api.Poco.Card> _newCards = new List<Ixnovio.Api.Poco.Card>();
		private bool _newCardAnimationPlaying = false;
		public event NewCardFinishedEventHandler NewCardAnimationFinishedHandler;

		/// <summary>
		/// True while the barracks view state is active. It stops card changes from rebuilding the
		/// recruit tab during that time.
		/// </summary>
		private bool _inBarracksState = false;

		
		[Inject]
		public BarracksViewModel(
			BaseViewStateSignal baseViewStateSignal,
			RecruitListEntryViewModel.Factory recruitListEntryViewModelFactory,
			ArmyListEntryViewModel.Factory armyListEntryViewModelFactory,
			NowRecruitingListEntryViewModel.Factory nowRecruitingListEntryViewModelFactory,
			IBaseProvider baseProvider,
			IArmyProvider armyProvider,
			IPlayerInventory playerInventory,
			IDialogService dialogService, 
			ITime time, 
			ISoundProvider soundProvider,
			ISoundService soundService, 
			ITextProvider textProvider, 
			IAlertIconService alertIconService,
			BarracksButtonViewModel barracksButtonViewModel
		)
		{
			_baseViewStateSignal = baseViewStateSignal;
			_recruitListEntryViewModelFactory = recruitListEntryViewModelFactory;
			_armyListEntryViewModelFactory = armyListEntryViewModelFactory;
			_nowRecruitingListEntryViewModelFactory = nowRecruitingListEntryViewModelFactory;
			_armyProvider = armyProvider;
			_playerInventory = playerInventory;
			_baseProvider = baseProvider;
			_dialogService = dialogService;
			_time = time;
			_soundProvider = soundProvider;
			_soundService = soundService;
			_textProvider = textProvider;
			_alertIconService = alertIconService;
			_barracksButtonAlertIconViewModel = barracksButtonViewModel.BarracksButtonAlertIcon;

			// The same handlers are fed by Initialize's first fetches and by later inventory
			// events, so both paths update the view in one way.
			_playerInventory.OnCardItemsChanged += OnPlayerInventoryCardItemsChanged;
			_playerInventory.OnInventoryItemsChanged += OnPlayerInventoryItemsChanged;

			// Tracks every view-state change so _inBarracksState and _lastState stay current.
			_baseViewStateSignal += OnBaseViewStateChange;
		}

		[Binding]
		public NowRecruitingListEntryViewModel CurrentlyRecruiting
		{
			get
			{
				// Lazily builds a head entry from a blank BarrackUnit and removes that unit again.
				// If the factory throws, the error is logged and null is returned.
				if (_currentlyRecruiting == null)
				{
					BarrackUnit barrackUnit = new BarrackUnit();
					try
					{
						var currentlyRecruiting = _nowRecruitingListEntryViewModelFactory.Create(barrackUnit);
						currentlyRecruiting.RemoveFirstUnit();
						_currentlyRecruiting = currentlyRecruiting;
					}
					catch (Exception e) {
						Debug.LogException(e);
					}
				}

				return _currentlyRecruiting;
			}
			set
			{
				_currentlyRecruiting = value;
				OnPropertyChanged("CurrentlyRecruiting");
			}
		}

		public DateTime LastWaitTime
		{
			get
			{
				return _lastWaitTime;
			}
			set
			{
				_lastWaitTime = value;
			}
		}

		[Binding]
		public string TotalWaitTimeText
		{
			get
			{
				return _totalWaitTimeText;
			}
			set
			{
				_totalWaitTimeText = value;
				OnPropertyChanged("TotalWaitTimeText");
				OnPropertyChanged("RuneCost");
				OnPropertyChanged("ShouldShowRuneButton");
			}
		}

		[Binding]
		public bool ShouldShowRuneButton
		{
			get
			{
				// True when the finish time is now or later and something is queued, either in the
				// head entry or in a later entry.
				return (LastWaitTime - IxnovioTime.UtcNow).TotalSeconds >= 0 && (CurrentlyRecruiting.SoldierAmount > 0 || NowRecruitingListEntries.Count > 0);
			}
		}

		[Binding]
		public int RuneCost
		{
			get
			{
				// Remaining seconds are clamped to the range 0 to int.MaxValue before the cast to
				// uint. A finish time in the past gives 0 rather than wrapping around; one 90
				// seconds ahead passes 90 to ConvertToRunes.
				var newSeconds = (uint)Mathf.Clamp((float)(LastWaitTime - IxnovioTime.UtcNow).TotalSeconds, 0f, int.MaxValue);
				return RuneConversion.ConvertToRunes(newSeconds);
			}
		}

		[Binding]
		public bool CanClickMinus
		{
			get
			{
				// Any pending recruit or completion request disables the button, whatever
				// _canClickMinus holds.
				return !_isSendingRecruitRequest && !_isWaitingOnRecruitNewUnit && !_isSendingCompletionRequest && _canClickMinus;
			}
			set
			{
				_canClickMinus = value;
				OnPropertyChanged("CanClickMinus");
			}
		}

		[Binding]
		public bool CanRecruit
		{
			get
			{
				// && binds tighter than ||, so this reads as: head empty, or head's last finish
				// known, or (entries queued and none of them has an unknown finish).
				return CurrentlyRecruiting.SoldierAmount <= 0
					|| CurrentlyRecruiting.GetLastAvailableAtTime() != DateTime.MaxValue
					|| NowRecruitingListEntries.Count > 0
					&& !NowRecruitingListEntries.Any(nrlevm => nrlevm.GetLastAvailableAtTime() == (DateTime.MaxValue));
			}
		}
       
		public void Initialize()
		{
			// The queue is rebuilt first, so SetupLastWaitTime has data once the army and
			// inventory fetches begin.
			SetupCurrentlyRecruiting ();

			SetupArmyEntries();

			_playerInventory.GetInventoryItems()
				.Done(inventoryItems =>
				{
					OnPlayerInventoryItemsChanged(inventoryItems);
				});

			_playerInventory.GetCardItems()
				.Done(cardItems =>
				{
					OnPlayerInventoryCardItemsChanged(cardItems);
				});
		}

		public void Tick()
		{
			if (CurrentlyRecruiting != null)
			{
				// The per-entry countdown is blanked on every frame; only TotalWaitTimeText
				// carries the countdown.
				CurrentlyRecruiting.TimeLeftText = string.Empty;
				CurrentlyRecruiting.UpdatePercentageComplete();
			}

			if (LastWaitTime != DateTime.MaxValue)
			{
				// Setting this also raises change notices for RuneCost and ShouldShowRuneButton,
				// so both refresh every frame.
				TotalWaitTimeText = LastWaitTime.ToCountdownText();
			}

			// Drives the batching of recruit requests using the frame delta time.
			HandleRecruitingNewUnits();
		}
        
		[Binding]
		public ObservableList<RecruitListEntryViewModel> RecruitListEntries
		{
			get
			{
				return _recruitListEntries;
			}
			set
			{
				_recruitListEntries = value;
				OnPropertyChanged("RecruitListEntries");
			}
		}

		[Binding]
		public ObservableList<ArmyListEntryViewModel> ArmyListEntries
		{
			get
			{
				return _armyListEntries;
			}
			set
			{
				_armyListEntries = value;
				OnPropertyChanged("ArmyListEntries");
			}
		}

		[Binding]
		public ObservableList<NowRecruitingListEntryViewModel> NowRecruitingListEntries
		{
			get
			{
				return _nowRecruitingListEntries;
			}
			set
			{
				_nowRecruitingListEntries = value;
				OnPropertyChanged("NowRecruitingListEntries");
			}
		}
        
		[Binding]
		public int ActiveTabIndex
		{
			get
			{
				return _activeTabIndex;
			}
			set
			{
				// Unchanged values raise no notice, so repeated tab presses cause no rebind.
				if (_activeTabIndex == value)
					return ;
				
				_activeTabIndex = value;
				OnPropertyChanged("ActiveTabIndex");
			}
		}

		[Binding] 
		public float ArmySize
		{
			get
			{
				return _armySize;
			}
			set
			{
				if (_armySize == value)
					return;
				
				_armySize = value;
				OnPropertyChanged("ArmySize");
				// Every change to the size re-formats the bar and tab strings.
				SetupArmyStrings();
			}
		}

		[Binding] 
		public float ArmyCapacity
		{
			get
			{
				return _armyCapacity;
			}
			set
			{
				if (_armyCapacity == value)
					return;

				_armyCapacity = value;
				OnPropertyChanged("ArmyCapacity");
				SetupArmyStrings();
			}
		}

		[Binding] 
		public string ArmyBarText
		{
			get
			{
				return _armyBarText;
			}
			set
			{
				// The guard compares against the property getter, which returns the same backing
				// field.
				if (ArmyBarText == value)
					return ;

				_armyBarText = value;
				OnPropertyChanged("ArmyBarText");
			}
		}

		[Binding]
		public string ArmyTabText
		{
			get
			{
				return _armyTabText;
			}
			set
			{
				if (_armyTabText == value)
					return;

				_armyTabText = value;
				OnPropertyChanged("ArmyTabText");
			}
		}

		[Binding]
		public void RecruitTabPressed()
		{
			ActiveTabIndex = 0;
		}

		[Binding]
		public void ArmyTabPressed()
		{
			ActiveTabIndex = 1;
		}

		[Binding]
		public void CompleteWithRunesTabPressed()
		{
			// The rune cost is read when the dialog opens. The player confirms that amount even if
			// the countdown moves on.
			var uiTextPromise = _dialogService.DisplayAlert("Speed Up!", string.Format("Would you like to spend {0} rune{1} to finish training all troops?", RuneCost, RuneCost > 1 ? "s" : string.Empty), true);
			uiTextPromise.Done(decision =>
					{
						if(decision)
						{
							// Set before any other work so CanClickMinus turns false at once and
							// HandleRecruitingNewUnits skips its reconciliation.
							_isSendingCompletionRequest = true;
							OnPropertyChanged ("CanClickMinus");

							// Moves the head's units into the army list locally before the server
							// answers. Entries after the head stay where they are.
							while (CurrentlyRecruiting.SoldierAmount > 0)
							{
								CurrentlyRecruiting.MoveFirstToArmyList();
							}

							// The sound promise is started but not awaited.
							_soundProvider.SoundsEffects.Then(soundsEffects =>
							{
								return _soundService.PlayEffect(soundsEffects.TrainingCompleteSound);
							});

							SetupLastWaitTime();

							// Polls until any pending or in-flight recruit batch is done, so runes
							// are applied only after the server holds every queued unit.
							var completeWithRunesPromiseTimer = new PromiseTimer().Run();

							completeWithRunesPromiseTimer
								.WaitWhile(timeData => _isSendingRecruitRequest || _isWaitingOnRecruitNewUnit)
								.Then(() => completeWithRunesPromiseTimer.Stop())
								.Then(() =>
								{
									return _armyProvider.ApplyRunesOnRecruitingBarrackUnits(); 
								})
								.Finally(() =>
								{
									_isSendingCompletionRequest = false;
									OnPropertyChanged ("CanClickMinus");
								})
								.Done(army =>
								{
									// Expected total is all queued units plus all army units. If
									// it differs from the server's available plus training count,
									// the whole view is reloaded.
									var expectedValue = NowRecruitingListEntries.Sum(nrlevm => nrlevm.SoldierAmount) + ArmyListEntries.Sum(alevm => alevm.SoldierAmount) + CurrentlyRecruiting.SoldierAmount;
									var actualValue = army.AvailableTroopUnits.Count() + army.TrainingTroopUnits.Count(); 
								
									if(actualValue != expectedValue)
									{
										SetupBarracksViewModel ();
									}
								
									Log.Trace("Successfully Applied Runes on recruiting barrack units!", "BarracksViewModel.CompleteWithRunesTabPressed() - Success");
								}, ex =>
								{
									// On failure the local changes made above are thrown away by
									// reloading from the server.
									Log.Exception(ex.Message, "BarracksViewModel.CompleteWithRunesTabPressed() - Failed!");
									SetupBarracksViewModel ();
								});
						}
					});
		}
        
		[Binding]
		public void OnExitButtonPressed()
		{
			// Returns to whichever base view was active before entering the barracks.
			_baseViewStateSignal.Fire(_lastState);
		}

		[Binding]
		public bool ExitButtonPulsing
		{
			get
			{
				return _exitButtonPulsing;
			}
			set
			{
				_exitButtonPulsing = value;
				OnPropertyChanged("ExitButtonPulsing");
			}
		}
        
		public void SetupBarracksViewModel ()
		{
			// fetch new army data
			SetupCurrentlyRecruiting ();
			SetupArmyEntries ();
			SetupLastWaitTime ();
		}

		public void AddToArmy(params BarrackUnit[] barrackUnits)
		{
			foreach (BarrackUnit barrackUnit in barrackUnits)
			{
				// Keeps one army entry per mercenary type: a unit joins the existing entry or
				// starts a new one.
				ArmyListEntryViewModel alevm = ArmyListEntries.FirstOrDefault(v => v.MercenaryType == barrackUnit.UnitType);
				if (alevm != null)
				{
					alevm.AddBarrackUnit(barrackUnit);
				}
				else
				{
					var newArmyListEntry = _armyListEntryViewModelFactory.Create(barrackUnit);
					ArmyListEntries.Add(newArmyListEntry);
				}
			}
		}

		public void SetupLastWaitTime()
		{
			// If the head is empty, the finish time is now, so RuneCost is 0. Otherwise it is the
			// last queued entry's final finish time, or the head's when no other entries exist.
			if (CurrentlyRecruiting.SoldierAmount == 0)
			{
				LastWaitTime = IxnovioTime.UtcNow;
			}
			else if (NowRecruitingListEntries.Count > 0)
			{
				LastWaitTime = NowRecruitingListEntries[NowRecruitingListEntries.Count - 1].GetLastAvailableAtTime();
			}
			else
			{
				LastWaitTime = CurrentlyRecruiting.GetLastAvailableAtTime();
			}
		}

		public IPromise RecruitNewUnit(TroopTypeEnum troopTypeEnum)
		{
			// The returned promise resolves once the unit is placed in the local queue, not when
			// the server confirms it.
			var recruitUnitPromise = new Promise();

			// Resetting the timer on each tap delays sending until taps stop for about a second.
			_recruitUnitsWaitTime = 0f;
			_troopsToRecruit.Add(troopTypeEnum);
			_isWaitingOnRecruitNewUnit = true;
			OnPropertyChanged("CanClickMinus");

			var loadBasePromise = new PromiseTimer().Run();
			// Waits until a base is loaded, because the wait time below depends on its barracks
			// buildings.
			loadBasePromise.WaitUntil(timeData =>
			{
				return _baseProvider.LoadedBase != null;
			})
				.Then(() =>
				{
					loadBasePromise.Stop();
				})
				.Then(() =>
				{
					// If the card lookup fails, the next Catch substitutes a level-1 card so the
					// stat lookup still runs.
					return _playerInventory.GetCard((ItemTypeEnum)troopTypeEnum);
				})
				.Catch(ex => new Card() { 
					CurrentLevel = 1,
					MercenaryType = (ItemTypeEnum)troopTypeEnum,
					Count = 1,
					NextLevelCount = 2,
					UpgradeCost = new List<Resource>() {
					new Resource() {
					ResourceType = ItemTypeEnum.Gold,
					ResourceValue = 100
					}
					}
				})
				.Then(card =>
				{
					return _armyProvider.GetTroopStat(troopTypeEnum, card.CurrentLevel);
				})
				.Catch(ex => {
					// Fallback stat when the lookup fails: a single level-1 entry of
					// TimeSpan.MaxValue and one army space.
					TroopUnit result = new TroopUnit(new Dictionary<uint, TimeSpan>() {
						[1u] = TimeSpan.MaxValue
					});
					result.ArmySpace = 1;
					return result;
				})
				.Then(troopStat =>
				{
					// Army size grows at once, before the server confirms the unit.
					ArmySize += troopStat.ArmySpace;

					var parcelBuildings = _baseProvider.LoadedBase.ParcelBuildings.Where(pb => pb.Value.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack);
					var barracksCount = parcelBuildings.Count(pb => pb.Value.IsDoneBuilding == true);
					// The wait time comes from the number of finished barracks buildings; ones
					// still under construction are not counted.
					var waitTime = troopStat.GetBarracksWaitTime((uint) barracksCount);

					return waitTime;
				})
				.Done(waitTime =>
				{
					// Joins the head when no later entries exist and the head is empty or the same
					// type. The new unit starts when the head's last unit finishes; if that is
					// 10:05 with a 30 s wait, AvailableAfter is 10:05:30.
					if (NowRecruitingListEntries.Count <= 0
					    && (CurrentlyRecruiting.MercenaryType == TroopTypeEnum.None
					        || CurrentlyRecruiting.MercenaryType == troopTypeEnum))
					{
						DateTime createdAt = CurrentlyRecruiting.GetLastAvailableAtTime();
						
						BarrackUnit barrackUnit = new BarrackUnit()
						{
							UnitType = troopTypeEnum,
							CreatedAt = createdAt,
							AvailableAfter = waitTime == TimeSpan.MaxValue ? DateTime.MaxValue : createdAt.Add(waitTime)
						};
						CurrentlyRecruiting.AddUnit(barrackUnit);

						if (CurrentlyRecruiting.SoldierAmount == 1)
						{
							// The first unit in an empty head sets the timer to 1, so the next
							// Tick sends the batch without the usual one-second delay.
							_recruitUnitsWaitTime = 1;
						}
					}
					else if (NowRecruitingListEntries.Count > 0 
					         && NowRecruitingListEntries[NowRecruitingListEntries.Count - 1].MercenaryType == troopTypeEnum)
					{
						// When the last queued entry has the same type, the unit extends that
						// entry and is chained after its final unit.
						DateTime createdAt = NowRecruitingListEntries[NowRecruitingListEntries.Count - 1].GetLastAvailableAtTime();
						BarrackUnit barrackUnit = new BarrackUnit()
						{
							UnitType = troopTypeEnum,
							CreatedAt = createdAt,
							AvailableAfter = waitTime == TimeSpan.MaxValue ? DateTime.MaxValue : createdAt.Add(waitTime),
						};

						NowRecruitingListEntryViewModel nrlevm = NowRecruitingListEntries[NowRecruitingListEntries.Count - 1];
						nrlevm.AddUnit(barrackUnit);
					}
					else
					{
						// A different type starts a new entry chained after the last entry, or
						// after the head when no entries exist.
						DateTime createdAt = NowRecruitingListEntries.Count > 0
							? NowRecruitingListEntries[NowRecruitingListEntries.Count - 1].GetLastAvailableAtTime()
							: CurrentlyRecruiting.GetLastAvailableAtTime();
						BarrackUnit barrackUnit = new BarrackUnit()
						{
							UnitType = troopTypeEnum,
							CreatedAt = createdAt,
							AvailableAfter = waitTime == TimeSpan.MaxValue ? DateTime.MaxValue : createdAt.Add(waitTime),
						};

						var newRecruitingListEntry = _nowRecruitingListEntryViewModelFactory.Create(barrackUnit);
						NowRecruitingListEntries.Add(newRecruitingListEntry);
					}

					SetupLastWaitTime();
					recruitUnitPromise.Resolve();
				});

			return recruitUnitPromise;
		}

		void HandleRecruitingNewUnits()
		{
			// Time only builds up while a batch is pending and no request is in flight. Taps made
			// during a request wait for it to finish.
			if (_isWaitingOnRecruitNewUnit && !_isSendingRecruitRequest)
			{
				_recruitUnitsWaitTime += _time.DeltaTime;
				if (_recruitUnitsWaitTime >= 1.0f)
				{
					// The batch is copied before clearing, so taps arriving during the request
					// start a new batch.
					List<TroopTypeEnum> troopsToRecruit = _troopsToRecruit.ToList();

					_troopsToRecruit.Clear();
					_isWaitingOnRecruitNewUnit = false;
					OnPropertyChanged("CanClickMinus");
					_recruitUnitsWaitTime = 0f;
					_isSendingRecruitRequest = true;

					OnPropertyChanged("CanClickMinus");

					Debug.Log("Recruit Request Sent!");
					// Snapshot of the local total, including the units just queued. It is compared
					// with the server's reply below.
					var currentAmount = NowRecruitingListEntries.Sum(nrlevm => nrlevm.SoldierAmount) + ArmyListEntries.Sum(alevm => alevm.SoldierAmount) + CurrentlyRecruiting.SoldierAmount;

					_armyProvider.CreateBarrackUnits(troopsToRecruit)
						.Finally(() =>
						{
							_isSendingRecruitRequest = false;
							OnPropertyChanged("CanClickMinus");
							Debug.Log("Recruit Request Recieved!");
						})
						.Done(army =>
						{
							// The rune completion path does its own count check, so this one is
							// skipped while that runs.
							if(!_isSendingCompletionRequest)
							{
								var actualValue = army.AvailableTroopUnits.Count() + army.TrainingTroopUnits.Count();
								if(actualValue != currentAmount)
								{
									// A count mismatch means local and server state differ, so
									// everything is reloaded.
									SetupBarracksViewModel();
								}
								else
								{
									// When counts agree, only timestamps and ids are copied from
									// the server's recruiting list.
									_armyProvider.GetRecruitingBarrackUnits()
									             .Done(barrackUnits =>
						             			{
										UpdateWithBarrackUnits(barrackUnits);
									});
								}
							}
						}, ex =>
						{
							Log.Exception(ex.Message, "BarracksViewModel.HandleRecruitingNewUnits() - Failed _armyProvider.CreateBarrackUnits()");
							SetupBarracksViewModel();
						});
				}
			}
		}

		public void UpdateWithBarrackUnits(IEnumerable<BarrackUnit> barrackUnits)
		{
			List<BarrackUnit> barrackUnitList = barrackUnits.ToList();
			List<NowRecruitingListEntryViewModel> nowRecruitingListEntryViewModels = NowRecruitingListEntries.ToList();

			// The head and the queued entries are treated as one ordered queue.
			nowRecruitingListEntryViewModels.Insert(0, CurrentlyRecruiting);
			// Server units plus still-unsent types must equal the local total. With 3 queued
			// locally, 1 unsent and 2 on the server, it matches, and the first 2 local slots are
			// synced.
			if (barrackUnitList.Count + _troopsToRecruit.Count == nowRecruitingListEntryViewModels.Sum(nrlevm => nrlevm.SoldierAmount))
			{
				foreach (NowRecruitingListEntryViewModel nrlevm in nowRecruitingListEntryViewModels)
				{
					for (var i = 0; i < nrlevm.SoldierAmount; i++)
					{
						if (barrackUnitList.Count == 0)
						{
							// Once the server list runs out, every later inner loop breaks at
							// once, so the remaining slots keep their local values.
							break;
						}

						// Sync Available After
						nrlevm.TryUpdateAvailableAfter(barrackUnitList[0].AvailableAfter, i);

						// Sync Created At
						nrlevm.TryUpdateCreatedAt(barrackUnitList[0].CreatedAt, i);

						// Sync Troop Id
						nrlevm.TryUpdateTroopId(barrackUnitList[0].Id, i);

						// Consumes server units in order, matching them slot by slot with the
						// local queue.
						barrackUnitList.RemoveAt(0);
					}
				}
			}
			else
			{
				SetupBarracksViewModel();
			}
		}

		private void SetupArmyStrings()
		{
			float epsilon = 0.0008f;
			// The float compare against -1 uses a tolerance. With size 12 and capacity -1 this
			// gives "12/63" and the tab text "ARMY [12/63]".
			ArmyBarText = string.Format("{0}/{1}", ArmySize, Math.Abs(ArmyCapacity - -1f) < epsilon ? 63 : ArmyCapacity);
			ArmyTabText = string.Format("ARMY [{0}]", ArmyBarText);
		}

		public void SetupArmyEntries()
		{
			// Clears at once and refills when the fetch resolves, so the list is empty in between.
			ArmyListEntries.Clear();
			_armyProvider.GetAvailableBarrackUnits().Done(barrackUnits =>
			{
				foreach (var barrackUnit in barrackUnits)
				{
					ArmyListEntryViewModel alevm = ArmyListEntries.FirstOrDefault(v => v.MercenaryType == barrackUnit.UnitType);
					if (alevm != null)
					{
						alevm.AddBarrackUnit(barrackUnit);
					}
					else
					{
						var newArmyListEntry = _armyListEntryViewModelFactory.Create(barrackUnit);
						ArmyListEntries.Add(newArmyListEntry);
					}
				}
			});
		}

		private void SetupCurrentlyRecruiting()
		{
			// Clearing the head lets the getter create a fresh placeholder on next access.
			NowRecruitingListEntries.Clear();
			CurrentlyRecruiting = null;

			_armyProvider.GetRecruitingBarrackUnits().Done(recruitingUnits =>
			{
				// Server order is taken as queue order. The first unit fills the head, and a run
				// of the same type joins it; once a later entry exists, all further units go
				// there. For example, [A, A, B, A] gives head A×2, then B×1, then A×1.
				foreach (var recruitingUnit in recruitingUnits)
				{
					if (NowRecruitingListEntries.Count > 0)
					{
						if (NowRecruitingListEntries[NowRecruitingListEntries.Count - 1].MercenaryType == recruitingUnit.UnitType)
						{
							NowRecruitingListEntries[NowRecruitingListEntries.Count - 1].AddUnit(recruitingUnit);
						}
						else
						{
							var newRecruitingListEntry = _nowRecruitingListEntryViewModelFactory.Create(recruitingUnit);
							NowRecruitingListEntries.Add(newRecruitingListEntry);
						}
					}
					else if (CurrentlyRecruiting == null
					         || CurrentlyRecruiting.SoldierAmount == 0)
					{
						CurrentlyRecruiting = _nowRecruitingListEntryViewModelFactory.Create(recruitingUnit);
					}
					else if (CurrentlyRecruiting.MercenaryType == recruitingUnit.UnitType)
					{
						CurrentlyRecruiting.AddUnit(recruitingUnit);
					}
					else
					{
						var newRecruitingListEntry = _nowRecruitingListEntryViewModelFactory.Create(recruitingUnit);
						NowRecruitingListEntries.Add(newRecruitingListEntry);
					}
				}

				SetupLastWaitTime();
			});
		}

		public void SetupRecruitTab()
		{
			// Entries are built for each troop whose lowest-level stat is a mercenary. They start
			// unavailable until a matching card is found.
			var possibleEntries = new List<RecruitListEntryViewModel>();
			_armyProvider.GetTroopStats().Done(troopStats =>
			{
				foreach (var troopStat in troopStats)
				{
					// The Count check guards Keys.Min, which throws on an empty dictionary.
					if (troopStat.Value.Count > 0 && troopStat.Value[troopStat.Value.Keys.Min ()].IsMercenary)
					{
						RecruitListEntryViewModel newViewModel = _recruitListEntryViewModelFactory.Create(troopStat.Key);
						newViewModel.Available = false;
						possibleEntries.Add(newViewModel);
					}
				}

				_playerInventory.GetCardItems()
					.Done(cardItems =>
						{
							// _newCards is rebuilt from scratch each time, so only cards still
							// missing from the barracks are animated.
							_newCards.Clear();
							foreach (var card in cardItems)
							{
								// Cards at level 0 or with a type up to Troop are skipped.
								if (card.CurrentLevel <= 0 || card.MercenaryType <= ItemTypeEnum.Troop)
									continue;

								// Troop and item enums are compared through their int values.
								RecruitListEntryViewModel recruit = possibleEntries.FirstOrDefault(recruitEntry => (int)recruitEntry.MercenaryType == (int)card.MercenaryType);
								if (recruit != null)
								{
									// A recruit is available only once its card is marked in the
									// barracks. Other cards are queued for animation, one per
									// type.
									recruit.Available = card.InBarracks;
									if (!card.InBarracks && _newCards.All(newCard => newCard.MercenaryType != card.MercenaryType))
									{
										_newCards.Add(card);
									}
								}
							}


							RecruitListEntries.Clear();
							// The list is replaced with a new instance, raising a
							// RecruitListEntries change notice.
							RecruitListEntries = possibleEntries.ToObservableList();
							SetupLastWaitTime();
						});
			});
		}

		[Binding]
		public bool BlockUI
		{
			get
			{
				return _blockUI;
			}

			private set
			{
				_blockUI = value;
				OnPropertyChanged("BlockUI");
			}
		}

		[Binding]
		public void CheckNewCards()
		{
			// Input is blocked for the whole animation chain. Finally lifts the block even when a
			// step fails.
			BlockUI = true;
			PlayAnimationForNewCards().Finally(() =>
			{
				BlockUI = false;
			}).Done(() =>
			{
				// Alert icons are dismissed only after every queued card has been animated.
				if (_barracksButtonAlertIconViewModel.IsActive)
				{
					_alertIconService.DismissAlertIcons(_barracksButtonAlertIconViewModel.AlertTypes);
				}
			});
		}

		[Binding]
		public TroopTypeEnum NewTroop
		{
			get
			{
				return _newTroop;
			}
			set
			{
				_newTroop = value;
				OnPropertyChanged("NewTroop");
				// The display name is looked up by the enum's name and arrives later, through
				// NewTroopName.
				_textProvider.GetText(NewTroop.ToString()).Done(text =>
				{
					NewTroopName = text;
				}, ex =>
				{
					Log.Exception(ex.Message, "BarracksViewModel.NewTroop.Set");
				});
			}
		}

		[Binding]
		public string NewTroopName
		{
			get
			{
				return _newTroopName;
			}
			set
			{
				_newTroopName = value;
				OnPropertyChanged("NewTroopName");
			}
		}

		private IPromise PlayAnimationForNewCards()
		{
			// With nothing queued, this resolves at once, which also ends the recursion below.
			if (_newCards.Count <= 0)
			{
				return Promise.Resolved();
			}

			// Sorting by type fixes the order in which the cards are shown.
			_newCards = _newCards.OrderBy(card => card.MercenaryType).ToList();

			var playNewCardAnimationPromise = new Promise();

			NewTroop = (TroopTypeEnum)_newCards[0].MercenaryType;

			// Marks the troop as in the barracks on the server without waiting. A failure is only
			// logged.
			_playerInventory.SetRecruitInBarracks(NewTroop)
				.Done(() =>
				{
					// No Op
				}, ex =>
				{
					Log.Exception(ex.Message, "BarracksViewModel.PlayAnimationForNewCards");
				});

			PlayNewTroopSound();

			// Cleared by OnCardAnimationFinished, which the view calls when the animation ends.
			_newCardAnimationPlaying = true;
			var playerCardAnimationPromiseTimer = new PromiseTimer().Run();
			playerCardAnimationPromiseTimer
				.WaitWhile(timeData => _newCardAnimationPlaying)
				.Done(() =>
				{
					// The shown card stays at index 0 during its animation, which lets
					// MakeRecruitAvailable find it.
					if (_newCards.Count > 0)
					{
						_newCards.RemoveAt(0);
					}

					if (_newCards.Count > 0)
					{
						// Each recursive call handles the next card. The outer promise resolves
						// only after the last one is done.
						PlayAnimationForNewCards().Done(() =>
							{
								playNewCardAnimationPromise.Resolve();
							});
					}
					else
					{
						playNewCardAnimationPromise.Resolve();
						// After the last card the handler can fire twice: once here and once in
						// OnCardAnimationFinished.
						if (NewCardAnimationFinishedHandler != null)
						{
							NewCardAnimationFinishedHandler.Invoke();
						}
					}
				});

			return playNewCardAnimationPromise;
		}

		[Binding]
		public void OnCardAnimationFinished()
		{
			// Lets the polling timer in PlayAnimationForNewCards move on to the next card.
			_newCardAnimationPlaying = false;
			if (NewCardAnimationFinishedHandler != null)
			{
				NewCardAnimationFinishedHandler.Invoke();
			}
		}

		private void PlayNewTroopSound()
		{
			// Plays the first placed sound of the troop's sound set. Types without a case use the
			// Axeman set.
			switch (NewTroop)
			{
				case TroopTypeEnum.Axeman:
					_soundProvider.AxemanUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
				case TroopTypeEnum.Archer:
					_soundProvider.ArcherUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
				case TroopTypeEnum.Catapult:
					_soundProvider.CatapultUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
				case TroopTypeEnum.Dragon:
					_soundProvider.DragonUnit.Done(soundUnit =>
					{
						_soundService.PlayEffect(soundUnit.PlacedSounds[0]);
					});
					break;
				case TroopTypeEnum.Raider:
					_soundProvider.RaiderUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
				case TroopTypeEnum.Sorceress:
					_soundProvider.SorceressUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
				case TroopTypeEnum.WarElephant:
					_soundProvider.WarElephantUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
				default:
					_soundProvider.AxemanUnit.Done(soundsUnit =>
					{
						_soundService.PlayEffect(soundsUnit.PlacedSounds[0]);
					});
					break;
			}
		}

		[Binding]
		public void MakeRecruitAvailable()
		{
			// Index 0 is the card being animated, so only that recruit is made available.
			if (_newCards.Count > 0)
			{
				RecruitListEntryViewModel newRecruit = RecruitListEntries.FirstOrDefault(recruit => (int)recruit.MercenaryType == (int)_newCards[0].MercenaryType);
				if (newRecruit != null)
				{
					newRecruit.Available = true;
				}
			}
		}

		private void OnPlayerInventoryCardItemsChanged(IEnumerable<Card> newCardItems)
		{
			// Outside the barracks state, card changes rebuild the recruit tab.
			if (!_inBarracksState)
			{
				SetupRecruitTab();
			}
		}

		private void OnPlayerInventoryItemsChanged(IEnumerable<Resource> newInventoryItems)
		{
			try
			{
				// While a batch is pending or in flight, server values would overwrite the army
				// size added locally. The update is deferred until both flags clear, then the
				// inventory is fetched again and this handler runs again.
				if (!_isWaitingOnRecruitNewUnit && !_isSendingRecruitRequest)
				{
					// The Troop resource carries both army size and capacity. Without it, the
					// change is ignored.
					var playerArmySpace = newInventoryItems.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Troop);
					if (playerArmySpace == null)
					{
						return;
					}

					ArmySize = playerArmySpace.ResourceValue;
					ArmyCapacity = playerArmySpace.ResourceMaxCapacity;
					SetupArmyStrings();
				}
				else
				{
					// Polls each frame until recruiting is idle, then stops the timer before
					// fetching again.
					var updateLaterPromiseTimer = new PromiseTimer().Run();
					updateLaterPromiseTimer.WaitUntil(timeData =>
						{
							return !_isWaitingOnRecruitNewUnit && !_isSendingRecruitRequest;
						})
						.Then(() =>
						{
							updateLaterPromiseTimer.Stop();
						})
						.Then(() =>
						{
							return _playerInventory.GetInventoryItems();
						})
						.Done(updatedInventoryItems =>
						{
							OnPlayerInventoryItemsChanged(updatedInventoryItems);
						});
				}
			}
			catch (Exception e)
			{
				Log.Exception(e.ToString(), "BarracksViewModel.OnPlayerInventoryItemsChanged() Failed!");
			}
		}

		private void OnBaseViewStateChange(BaseViewState baseViewState)
		{
			// Any state other than Barracks clears the flag, which lets card changes rebuild the
			// recruit tab again.
			_inBarracksState = (baseViewState == BaseViewState.Barracks);

			// Only these base views are remembered as exit targets.
			if (baseViewState == BaseViewState.EditingBase || baseViewState == BaseViewState.PlayerBaseView)
			{
				_lastState = baseViewState;
			}
		}
	}
}
