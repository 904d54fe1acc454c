/*
 * Represents one entry of a barracks training queue, a list of units of one troop type whose first
 * unit is the one in training, bound to the UI as type, localized name, count, countdown and
 * progress. Reading PercentageComplete is not passive: once the first unit's time is up it hands
 * that unit to the barracks army and may promote the next queued entry. OnMinusPressed removes the
 * last unit locally at once and reorganises the barracks queue when the entry empties. It then
 * sends the server removal through a chain that waits on the barracks CanClickMinus flag, so
 * removal requests go out one at a time.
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
using Ixnovio.Tutorial;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class NowRecruitingListEntryViewModel : ViewModel
    {
        /// <summary>
        /// Zenject factory taking the seed BarrackUnit; the other constructor parameters are
        /// injected.
        /// </summary>
        public class Factory : Factory<BarrackUnit, NowRecruitingListEntryViewModel>
        {
        }

        /// <summary>
        /// Units in queue order; index 0 drives TimeLeftText and PercentageComplete, and the last
        /// one is what the minus button removes.
        /// </summary>
        private List<BarrackUnit> _barrackUnits = new List<BarrackUnit>();
        private BarracksViewModel _barrackViewModel;
        private IArmyProvider _armyProvider;
        private IPlayerInventory _playerInventory;
        private ITextProvider _textProvider;
        private ITutorialService _tutorialService;
        private IDialogService _dialogService;
        private ISoundProvider _soundProvider;
        private ISoundService _soundService;

        /// <summary>
        /// Text set through the TimeLeftText setter is shown as is; while it is empty the getter
        /// computes a countdown from the first unit.
        /// </summary>
        private string _timeLeftText = string.Empty;
        /// <summary>
        /// Last computed text, reused while the first unit's AvailableAfter is DateTime.MaxValue.
        /// </summary>
        private string _previousTimeLeftText = string.Empty;

        private TroopTypeEnum _mercenaryType;
        private float _lastPercentageComplete = 0f;
        private int _soldierAmount;
        private string _soldierName;

        /// <summary>
        /// Ids taken newest first by minus presses whose unit had no Id; each such press sends the
        /// last one.
        /// </summary>
        public List<string> TroopIdsToRemove { get; } = new List<string>();

        [Inject]
        public NowRecruitingListEntryViewModel(BarrackUnit barrackUnit,
            IArmyProvider armyProvider,
            IPlayerInventory playerInventory,
            ITextProvider textProvider,
            BarracksViewModel barracksViewModel,
            ITutorialService tutorialService,
            IDialogService dialogService,
            ISoundProvider soundProvider,
            ISoundService soundService)
        {
            _barrackUnits.Add(barrackUnit);
            _mercenaryType = barrackUnit.UnitType;
            _barrackViewModel = barracksViewModel;
            // The list holds only the seed unit here, so this is 1.
            SoldierAmount = _barrackUnits.Count;
            _armyProvider = armyProvider;
            _tutorialService = tutorialService;
            _dialogService = dialogService;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _playerInventory = playerInventory;
            _textProvider = textProvider;
            OnPropertyChanged("MercenaryType");
        }

        public List<BarrackUnit> BarrackUnits => _barrackUnits;

        [Binding]
        public TroopTypeEnum MercenaryType
        {
            get
            {
                // None marks a type cleared when the entry emptied; it is re-derived from the
                // first unit, so an entry refilled through AddUnit takes the new unit's type.
                if (_mercenaryType == TroopTypeEnum.None)
                {
                    var firstOrDefault = _barrackUnits.FirstOrDefault();

                    if (firstOrDefault != null)
                    {
                        _mercenaryType = firstOrDefault.UnitType;
                        return _mercenaryType;
                    }

                    _mercenaryType = TroopTypeEnum.None;
                }

                return _mercenaryType;
            }
        }

        [Binding]
        public string TimeLeftText
        {
            get
            {
                if (string.IsNullOrEmpty(_timeLeftText))
                {
                    if (_barrackUnits.Count > 0)
                    {
                        DateTime availableAfterTime = _barrackUnits.First().AvailableAfter;
                        // DateTime.MaxValue means no end time yet; the text then stays on the last
                        // countdown shown, or Training if none was shown.
                        var newTime = availableAfterTime.Equals(DateTime.MaxValue)
                            ? !string.IsNullOrEmpty(_previousTimeLeftText) ? _previousTimeLeftText : "Training"
                            : availableAfterTime.ToCountdownText();
                        _previousTimeLeftText = newTime;
                        return newTime;
                    }

                    return "Training";
                }

                return _timeLeftText;
            }

            set
            {
                _timeLeftText = value;
                OnPropertyChanged("TimeLeftText");
            }
        }

        public void UpdatePercentageComplete()
        {
            OnPropertyChanged("PercentageComplete");
        }

        [Binding]
        public float PercentageComplete
        {
            get
            {
                if (_barrackUnits.Count <= 0)
                {
                    return 0;
                }

                var firstUnit = _barrackUnits[0];
                var waitTimeStart = firstUnit.CreatedAt;
                var availableAfter = firstUnit.AvailableAfter;
                // MinValue or MaxValue stand for missing times; the last computed ratio is
                // returned so the displayed value holds until real times arrive.
                if (waitTimeStart.Equals(DateTime.MinValue) || availableAfter.Equals(DateTime.MaxValue))
                {
                    return _lastPercentageComplete;
                }

                var waitTime = (availableAfter - waitTimeStart).TotalSeconds;
                // A zero or negative duration becomes a huge divisor, giving a ratio near 0; the
                // UtcNow >= availableAfter test below still completes the unit.
                if (waitTime <= 0)
                {
                    waitTime = Double.MaxValue;
                }

                // Example: created at T, due at T+100 s, read at T+25 s gives 25 / 100 = 0.25. The
                // ratio is not clamped, so past the end it exceeds 1.
                float percentageComplete = (float) ((IxnovioTime.UtcNow - waitTimeStart).TotalSeconds / waitTime);
                _lastPercentageComplete = percentageComplete;
                // Completion happens on read: the first unit moves to the army, and the
                // training-complete sound plays when the SoundsEffects promise resolves. A later
                // read measures the next unit.
                if (percentageComplete >= 1 || IxnovioTime.UtcNow >= availableAfter)
                {
                    MoveFirstToArmyList();
                    _soundProvider.SoundsEffects.Done(soundsUnit =>
                    {
                        _soundService.PlayEffect(soundsUnit.TrainingCompleteSound);
                    });
                }

                return percentageComplete;
            }
        }

        [Binding]
        public int SoldierAmount
        {
            get { return _soldierAmount; }
            set
            {
                _soldierAmount = value;
                OnPropertyChanged("SoldierAmount");
            }
        }

        [Binding]
        public string SoldierName
        {
            get
            {
                if (string.IsNullOrEmpty(_soldierName))
                {
                    _soldierName = MercenaryType.ToString();

                    // The enum name is cached and shown first; the localized text replaces it when
                    // the text provider resolves, with a change notice so bindings re-read.
                    _textProvider.GetText(MercenaryType.ToString()).Done(soldierName =>
                    {
                        _soldierName = soldierName;
                        OnPropertyChanged("SoldierName");
                    });
                }

                return _soldierName;
            }
        }

        /// <summary>
        /// Minus presses still waiting to send their server request, split by whether the removed
        /// unit had an Id; each press increments one and decrements it when its request is sent.
        /// </summary>
        public int WaitingRemovalRequests { get; private set; } = 0;
        public int NonWaitingRemovalRequests { get; private set; } = 0;

        [Binding]
        public void OnMinusPressed()
        {
            if (_tutorialService.IsInTutorial)
            {
                _dialogService.ShowText("Cannot stop recruiting during tutorial!", 2f, Color.red);
                return;
            }

            var lastUnit = _barrackUnits.LastOrDefault();

            if (lastUnit != null)
            {
                int armySpaceChange = 0;

                // The army space freed by the removed unit comes from its card level and troop
                // stats; a failure at either step falls back to a default, a level 1 card or a
                // stat with ArmySpace 1. The subtraction runs when this chain resolves, and
                // armySpaceChange keeps the value so the failure handler below can add it back.
                _playerInventory.GetCard((ItemTypeEnum)MercenaryType)
                    .Catch(ex => new Card
                    {
                        CurrentLevel = 1,
                        MercenaryType = (ItemTypeEnum)MercenaryType,
                        Count = 1,
                        NextLevelCount = 2,
                        UpgradeCost = new List<Resource>()
                        {
                            new Resource()
                            {
                                ResourceType = ItemTypeEnum.Gold,
                                ResourceValue = 100
                            }
                        }
                    })
                    .Then(card => _armyProvider.GetTroopStat(MercenaryType, card.CurrentLevel))
                    .Catch(ex => new TroopUnit(new Dictionary<uint, TimeSpan>() {{ 1, TimeSpan.MaxValue } }) { ArmySpace = 1 })
                    .Done(troopStat =>
                    {
                       armySpaceChange = troopStat.ArmySpace;
                       _barrackViewModel.ArmySize -= armySpaceChange;
                    });

                // The unit leaves the local list before the server is asked.
                RemoveLastUnit();

                if (SoldierAmount <= 0)
                {
                    // When the entry in training empties, the queue head becomes current and its
                    // first unit restarts now with its original duration: a unit created at T and
                    // due at T+60 s gets CreatedAt now and AvailableAfter now + 60 s.
                    if (_barrackViewModel.CurrentlyRecruiting == this)
                    {
                        if (_barrackViewModel.NowRecruitingListEntries.Count > 0)
                        {
                            _barrackViewModel.CurrentlyRecruiting = _barrackViewModel.NowRecruitingListEntries[0];
                            var unitList = _barrackViewModel.CurrentlyRecruiting.BarrackUnits;
                            _barrackViewModel.NowRecruitingListEntries.RemoveAt(0);
                            var time = unitList[0].AvailableAfter - unitList[0].CreatedAt;

                            _barrackViewModel.CurrentlyRecruiting.TryUpdateCreatedAt(IxnovioTime.UtcNow, 0);
                            _barrackViewModel.CurrentlyRecruiting.TryUpdateAvailableAfter(IxnovioTime.UtcNow + time, 0);
                        }
                    }
                    else
                    {
                        // Removing a queued entry can put two entries of the same type next to
                        // each other, so such runs are merged below.
                        _barrackViewModel.NowRecruitingListEntries.Remove(this);
                        if (_barrackViewModel.NowRecruitingListEntries.Count > 0)
                        {
                            if (_barrackViewModel.NowRecruitingListEntries.Count > 1)
                            {
                                List<NowRecruitingListEntryViewModel> unitsToRemove =
                                    new List<NowRecruitingListEntryViewModel>();
                                // An entry whose type equals the one before it gives all its units
                                // to that earlier entry and is dropped after the loop, so the list
                                // is not changed while being indexed.
                                for (int i = 1; i < _barrackViewModel.NowRecruitingListEntries.Count; i++)
                                {
                                    var currentlyRecruitingTroop = _barrackViewModel.NowRecruitingListEntries[i];
                                    var nextCurrentlyRecruitingTroop = _barrackViewModel.NowRecruitingListEntries[i - 1];

                                    if (currentlyRecruitingTroop.MercenaryType ==
                                        nextCurrentlyRecruitingTroop.MercenaryType)
                                    {
                                        while (currentlyRecruitingTroop.SoldierAmount > 0)
                                        {
                                            var barrackUnit = currentlyRecruitingTroop.RemoveFirstUnit();
                                            nextCurrentlyRecruitingTroop.AddUnit(barrackUnit);
                                        }

                                        unitsToRemove.Add(currentlyRecruitingTroop);
                                    }
                                }

                                foreach (NowRecruitingListEntryViewModel unitToRemove in unitsToRemove)
                                {
                                    _barrackViewModel.NowRecruitingListEntries.Remove(unitToRemove);
                                }
                            }

                            // The new head can match the type in training; its units are then
                            // appended to the current entry and that entry's first unit restarts
                            // from now.
                            var nextCurrentlyRecruitingTroopAfterRemove = _barrackViewModel.NowRecruitingListEntries[0];
                            if (nextCurrentlyRecruitingTroopAfterRemove.MercenaryType ==
                                _barrackViewModel.CurrentlyRecruiting.MercenaryType)
                            {
                                while (nextCurrentlyRecruitingTroopAfterRemove.SoldierAmount > 0)
                                {
                                    var barrackUnit = nextCurrentlyRecruitingTroopAfterRemove.RemoveFirstUnit();
                                    _barrackViewModel.CurrentlyRecruiting.AddUnit(barrackUnit);
                                }

                                _barrackViewModel.NowRecruitingListEntries.RemoveAt(0);
                                _barrackViewModel.CurrentlyRecruiting.TryUpdateCreatedAt(IxnovioTime.UtcNow, 0);
                            }
                        }
                    }
                }
                
                _barrackViewModel.SetupLastWaitTime();

                // In case we clicked minus too many times and there are some removals waiting
                bool isUnitTroopIdEmpty = string.IsNullOrEmpty(lastUnit.Id);
                // Units without an Id count as waiting removals, units with one as non-waiting.
                if (isUnitTroopIdEmpty)
                {
                    WaitingRemovalRequests++;
                }
                else
                {
                    NonWaitingRemovalRequests++;
                }

                // The timer polls until CanClickMinus is set, then clears it, so requests from
                // several presses are sent one after another.
                var removeTroopRequestPromiseTimer = new RSG.PromiseTimer().Run();
                removeTroopRequestPromiseTimer.WaitWhile(timeData => !_barrackViewModel.CanClickMinus)
                    .Then(() =>
                    {
                        removeTroopRequestPromiseTimer.Stop();
                        _barrackViewModel.CanClickMinus = false;
                    })
                    .Then(() =>
                    {
                        // A unit with an Id is removed by that Id; otherwise the newest id in
                        // TroopIdsToRemove is used, or null when that list is empty.
                        var troopIdToRemove = string.IsNullOrEmpty(lastUnit.Id) ? TroopIdsToRemove.LastOrDefault() : lastUnit.Id;
                        // Each branch undoes the counter this press incremented; a used id is
                        // popped from TroopIdsToRemove so it is not sent again.
                        if (TroopIdsToRemove.Count > 0 && string.IsNullOrEmpty(lastUnit.Id))
                        {
                            if (string.IsNullOrEmpty(lastUnit.Id))
                            {
                                WaitingRemovalRequests--;
                                TroopIdsToRemove.RemoveAt(TroopIdsToRemove.Count - 1);
                            }
                            else if (TroopIdsToRemove.Contains(lastUnit.Id))
                            {
                                TroopIdsToRemove.Remove(lastUnit.Id);
                            }
                        }
                        else if (string.IsNullOrEmpty(lastUnit.Id))
                        {
                            WaitingRemovalRequests--;
                        }
                        else
                        {
                            NonWaitingRemovalRequests--;
                        }

                        return _armyProvider.RemoveRecruitingBarrackUnit(troopIdToRemove);
                    })
                    .Finally(() => { _barrackViewModel.CanClickMinus = true; })
                    .Done(armyUnits =>
                        {
                            Common.Log.Trace("Successfully removed available barrack unit", "ArmyListEntryViewModel.OnMinusButtonPressed() - Success!");
                            // Finally has already set the flag again; if another press has taken
                            // it since, that press's request runs and this reload is skipped.
                            if (_barrackViewModel.CanClickMinus)
                            {
                                _armyProvider.GetRecruitingBarrackUnits().Done(barrackUnits =>
                                {
                                    _barrackViewModel.UpdateWithBarrackUnits(barrackUnits);
                                    _barrackViewModel.SetupLastWaitTime();
                                });
                            }
                        },
                        ex =>
                        {
                            // On failure the barracks view is rebuilt, the count and wait time
                            // recomputed, and the army space taken above is given back.
                            Common.Log.Exception(ex.Message, "ArmyListEntryViewModel.OnMinusButtonPressed() - Failed!");
                            _barrackViewModel.SetupBarracksViewModel();
                            SoldierAmount = _barrackUnits.Count;
                            _barrackViewModel.SetupLastWaitTime();
                            _barrackViewModel.ArmySize += armySpaceChange;
                        }
                    );
            }
            else
            {
                // An entry with no units is dropped from the queue.
                _barrackViewModel.NowRecruitingListEntries.Remove(this);
            }
        }

        public bool TryUpdateAvailableAfter(DateTime newAvailableAfter, int unitIndex)
        {
            // Writes only when unitIndex is below Count, returning false past the end; the index
            // must not be negative. PercentageComplete is re-raised so the bound progress updates.
            if (_barrackUnits.Count > 0 && unitIndex <= _barrackUnits.Count - 1)
            {
                var barrackUnit = _barrackUnits[unitIndex];
                barrackUnit.AvailableAfter = newAvailableAfter;
                UpdatePercentageComplete();
                return true;
            }

            return false;
        }

        public bool TryUpdateCreatedAt(DateTime newCreatedAt, int unitIndex)
        {
            if (_barrackUnits.Count > 0 && unitIndex <= _barrackUnits.Count - 1)
            {
                var barrackUnit = _barrackUnits[unitIndex];
                barrackUnit.CreatedAt = newCreatedAt;
                UpdatePercentageComplete();
                return true;
            }

            return false;
        }

        public bool TryUpdateTroopId(string troopId, int unitIndex)
        {
            if (_barrackUnits.Count > 0 && unitIndex <= _barrackUnits.Count - 1)
            {
                var barrackUnit = _barrackUnits[unitIndex];
                barrackUnit.Id = troopId;
                return true;
            }

            return false;
        }

        public void AddUnit(BarrackUnit barrackUnitToAdd)
        {
            _barrackUnits.Add(barrackUnitToAdd);
            // A None type means the cached type and name were cleared, so bindings are told to
            // re-read them from the new first unit.
            if (_mercenaryType == TroopTypeEnum.None)
            {
                OnPropertyChanged("MercenaryType");
                OnPropertyChanged("SoldierName");
            }

            SoldierAmount = _barrackUnits.Count;
        }

        /// <summary>
        /// Returns null on an empty list. Emptying clears the cached type and name, so a later
        /// AddUnit of another type shows correct values.
        /// </summary>
        public BarrackUnit RemoveFirstUnit()
        {
            BarrackUnit barrackUnitToReturn = null;
            if (_barrackUnits.Count > 0)
            {
                barrackUnitToReturn = _barrackUnits[0];
                _barrackUnits.RemoveAt(0);
            }

            if (_barrackUnits.Count <= 0)
            {
                _mercenaryType = TroopTypeEnum.None;
                _soldierName = null;
            }

            SoldierAmount = _barrackUnits.Count;
            return barrackUnitToReturn;
        }

        /// <summary>
        /// Same as RemoveFirstUnit but takes from the end of the list.
        /// </summary>
        public BarrackUnit RemoveLastUnit()
        {
            BarrackUnit barrackUnitToReturn = null;
            if (_barrackUnits.Count > 0)
            {
                barrackUnitToReturn = _barrackUnits[_barrackUnits.Count - 1];
                _barrackUnits.RemoveAt(_barrackUnits.Count - 1);
            }

            if (_barrackUnits.Count <= 0)
            {
                _mercenaryType = TroopTypeEnum.None;
                _soldierName = null;
            }

            SoldierAmount = _barrackUnits.Count;
            return barrackUnitToReturn;
        }

        public void MoveFirstToArmyList()
        {
            // Needs at least one unit: index 0 of an empty list throws.
            var firstUnit = _barrackUnits[0];
            RemoveFirstUnit();
            _barrackViewModel.AddToArmy(new[] {firstUnit});
            // When this entry empties, the queue head is promoted to CurrentlyRecruiting, whether
            // or not this entry was the current one.
            if (SoldierAmount <= 0)
            {
                if (_barrackViewModel.NowRecruitingListEntries.Any())
                {
                    _barrackViewModel.CurrentlyRecruiting = _barrackViewModel.NowRecruitingListEntries[0];
                    _barrackViewModel.NowRecruitingListEntries.RemoveAt(0);
                }
            }
        }

        public DateTime GetLastAvailableAtTime()
        {
            if (_barrackUnits.Count > 0)
            {
                // Latest end time among the units, e.g. ends at T+30 s and T+90 s give T+90 s; an
                // end time of MaxValue wins. An empty entry returns now.
                var sortedList = _barrackUnits.OrderBy(bu => bu.AvailableAfter);
                return sortedList.Last().AvailableAfter;
            }

            return IxnovioTime.UtcNow;
        }
    }
}
