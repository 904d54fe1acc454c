/*
 * Builds and maintains the list of trainable mercenary troop cards for a training screen, bound to
 * the UI through UnityWeld. Troop stats from the army provider and cards from the player inventory
 * arrive asynchronously and are merged into PossibleEntries, the full set of entry view models.
 * The tab methods then filter and sort that set into ListEntries, the bound list the view shows.
 * Inventory and troop-stat change events keep PossibleEntries current, and setting ActiveTabIndex
 * to -1 after a change lets the next tab call rebuild ListEntries, because each tab method does
 * nothing while its own index is already active. A shared selection signal clears the Selected
 * flag of every shown entry whenever a card is picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class TrainingGroundViewModel : ViewModel
    {
        private TrainingListEntryViewModel.Factory _trainingListEntryViewModelFactory;
        private IPlayerInventory _playerInventory;
        private IArmyProvider _armyProvider;

        private BaseViewStateSignal _baseViewStateSignal;
        private TrainingCardSelectedSignal _trainingCardSelectedSignal;

        private ITextProvider _textProvider;

        /// <summary>
        /// Every entry the player could train, regardless of tab; ListEntries is a filtered, sorted
        /// copy built only by the tab methods, so changes here reach the view only after the next
        /// rebuild.
        /// </summary>
        private List<TrainingListEntryViewModel> _possibleEntries = new List<TrainingListEntryViewModel>();
        private ObservableList<TrainingListEntryViewModel> _listEntries = new ObservableList<TrainingListEntryViewModel>();
        /// <summary>
        /// 0 is melee, 1 all troops, 2 ranged; -1 marks the list as stale so that no tab method
        /// skips its rebuild.
        /// </summary>
        private int _activeTabIndex;

        [Inject]
        public TrainingGroundViewModel(TrainingListEntryViewModel.Factory trainingListEntryViewModelFactory, 
            IPlayerInventory playerInventory, 
            IArmyProvider armyProvider, 
            BaseViewStateSignal baseViewStateSignal, 
            TrainingCardSelectedSignal trainingCardSelectedSignal, 
            ITextProvider textProvider)
        {
            _trainingListEntryViewModelFactory = trainingListEntryViewModelFactory;
            _playerInventory = playerInventory;
            _armyProvider = armyProvider;
            _textProvider = textProvider;
            _baseViewStateSignal = baseViewStateSignal;
            _trainingCardSelectedSignal = trainingCardSelectedSignal;

            // Runs asynchronously; PossibleEntries fills as the provider calls complete, which may
            // be after the constructor returns.
            SetupPossibleEntries();

            // Any card firing the selection signal deselects all shown entries; the pressed entry
            // sets its own flag afterwards, so only that card stays selected.
            _trainingCardSelectedSignal += ((TroopUnit troop) =>
            {
                ResetSelectedCard();
            });

            _playerInventory.OnCardItemsChanged += UpdateCards;
            _armyProvider.OnTroopStatsChanged += OnArmyProviderTroopStatsChanged;
        }

        public List<TrainingListEntryViewModel> PossibleEntries
        {
            get { return _possibleEntries; }
            set { _possibleEntries = value; }
        }

        [Binding]
        public ObservableList<TrainingListEntryViewModel> ListEntries
        {
            get { return _listEntries; }
            set
            {
                _listEntries = value;
                OnPropertyChanged("ListEntries");
            }
        }

        [Binding]
        public int ActiveTabIndex
        {
            get { return _activeTabIndex; }
            set
            {
                // Equal values return early, so bound views get no redundant change notification.
                if (_activeTabIndex == value)
                {
                    return;
                }
                _activeTabIndex = value;
                OnPropertyChanged("ActiveTabIndex");
            }
        }

        public void SetupPossibleEntries()
        {
            _armyProvider.GetTroopStats().Done((troopStats) =>
            {
                // Cleared inside the callback, so the old entries remain until fresh stats arrive;
                // entries are then appended one by one as each card request completes.
                PossibleEntries.Clear();

                foreach (var troopStat in troopStats)
                {
                    // Skips troop types with no levels, and types whose lowest-level unit is not a
                    // mercenary.
                    if (troopStat.Value.Count <= 0 || (troopStat.Value.Count > 0 && !troopStat.Value[troopStat.Value.Keys.Min()].IsMercenary))
                    {
                        continue;
                    }

                    _playerInventory.GetCard((ItemTypeEnum)troopStat.Key).Done((cardItem) =>
                    {
                        // Cards with level 0 or below get no entry.
                        if (cardItem.CurrentLevel <= 0)
                        {
                            return;
                        }
                        
                        // Cards whose MercenaryType value is below this constant are left out;
                        // UpdateCards applies the same cutoff.
                        const int firstMercenaryCardTypeIndex = 11;
                        if (((int)cardItem.MercenaryType) < firstMercenaryCardTypeIndex)
                        {
                            return;
                        }

                        // Uses the troop's stats at the card's current level, so the stats
                        // dictionary must hold that level for the type, or the dictionary indexer
                        // throws.
                        AddPossibleEntry(cardItem, troopStats[troopStat.Key][cardItem.CurrentLevel]);
                    });
                }
            });
        }

        /// <summary>
        /// Creates an entry through the Zenject factory, fills it from the card and troop unit, and
        /// appends it to PossibleEntries without touching ListEntries.
        /// </summary>
        private void AddPossibleEntry(Card newCard, TroopUnit newTroopUnit)
        {
            TrainingListEntryViewModel newEntry = _trainingListEntryViewModelFactory.Create();
            newEntry.Available = true;
            newEntry.Troop = newTroopUnit;
            newEntry.CardCount = (int) newCard.Count;
            newEntry.NextLevelCardCount = (int) newCard.NextLevelCount;

            // LevelText is set only when the localized word arrives; on failure a fixed English
            // label is used, e.g. level 3 gives Level 3 with the number wrapped in a rich-text
            // color tag.
            _textProvider.GetText("level").Done(levelText => 
            {
                newEntry.LevelText = string.Format("{0} <color=#FBED42FF>{1}</color>", levelText, newCard.CurrentLevel);
            }, ex => 
            {
                newEntry.LevelText = string.Format("Level <color=#FBED42FF>{0}</color>", newCard.CurrentLevel);
            });

            // Takes the first gold entry of the upgrade cost; -1 means the card lists no gold
            // cost.
            newEntry.UpgradeCost = newCard.UpgradeCost.FirstOrDefault(resource => resource.ResourceType == ItemTypeEnum.Gold)?.ResourceValue ?? -1;
            PossibleEntries.Add(newEntry);
        }

        /// <summary>
        /// Each tab method returns early when its index is already active, so this rebuilds nothing
        /// for 0, 1 or 2; only an index outside those, such as the stale marker -1, causes a
        /// rebuild, and that lands on the ranged tab.
        /// </summary>
        public void UpdateTab()
        {
            if (ActiveTabIndex == 0)
            {
                MeleeTabPressed();
            }
            else if (ActiveTabIndex == 1)
            {
                AllTroopsTabPressed();
            }
            else
            {
                RangedTabPressed();
            }
        }

        /// <summary>
        /// Touches only the shown ListEntries; entries filtered out by the current tab keep their
        /// flag.
        /// </summary>
        public void ResetSelectedCard()
        {
            for (int i = 0; i < ListEntries.Count; i++)
            {
                ListEntries[i].Selected = false;
            }
        }

        /// <summary>
        /// Handles inventory card changes: refreshes a matching entry when its counts differ, or
        /// adds a new entry when no entry has that troop type.
        /// </summary>
        private void UpdateCards(IEnumerable<Card> cardItems)
        {
            
            foreach (var card in cardItems)
            {
                if (card.CurrentLevel <= 0)
                {
                    continue;
                }
                
                const int firstMercenaryCardTypeIndex = 11;
                if (((int)card.MercenaryType) < firstMercenaryCardTypeIndex)
                {
                    continue;
                }

                // Entries are matched by comparing the numeric values of TroopType and
                // MercenaryType.
                TrainingListEntryViewModel entry = PossibleEntries.FirstOrDefault(recruitEntry => ((int)recruitEntry.TroopType) == ((int)card.MercenaryType));
                if (entry != null)
                {
                    // Only a change in card count or next-level count triggers a refresh; a card
                    // whose level changed but whose counts are equal leaves the entry as it is.
                    if (entry.CardCount != (long) card.Count || entry.NextLevelCardCount != (long) card.NextLevelCount)
                    {
                        entry.Available = true;
                        entry.CardCount = (int) card.Count;
                        entry.NextLevelCardCount = (int) card.NextLevelCount;
                        
                        _textProvider.GetText("level").Done(levelText => 
                        {
                            entry.LevelText = string.Format("{0} <color=#FBED42FF>{1}</color>", levelText, card.CurrentLevel);
                        }, ex => 
                        {
                            entry.LevelText = string.Format("Level <color=#FBED42FF>{0}</color>", card.CurrentLevel);
                        });

                        entry.UpgradeCost = card.UpgradeCost.FirstOrDefault(resource => resource.ResourceType == ItemTypeEnum.Gold)?.ResourceValue ?? -1;
                        // The troop is replaced asynchronously, which also resets TroopType from
                        // the new unit.
                        _armyProvider.GetTroopStat(entry.TroopType, card.CurrentLevel).Done((troopUnit) =>
                        {
                            entry.Troop = troopUnit;
                        });
                    }
                }
                else
                {
                    _armyProvider.GetTroopStat((TroopTypeEnum)card.MercenaryType, card.CurrentLevel).Done((troopStat) =>
                    {
                        // Checked again in the callback because another request may have added
                        // this type while this one was pending, e.g. two change events for the
                        // same card.
                        if (PossibleEntries.Any(trainingEntry => trainingEntry.TroopType == troopStat.TroopType))
                        {
                            return;
                        }

                        AddPossibleEntry(card, troopStat);

                        // Marks the list stale; ListEntries itself is not rebuilt here.
                        ActiveTabIndex = -1;
                    }, (ex) =>
                    {
                        Log.Exception(ex.Message, "TrainingGroundViewModel.UpdateCards");
                    });
                }
            }
        }

        private void OnArmyProviderTroopStatsChanged(Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>> newTroopUnitCollection)
        {
            // Fetches stats and cards anew, then marks the tab stale so the next tab call rebuilds
            // ListEntries.
            SetupPossibleEntries();
            ActiveTabIndex = -1;
        }

        [Binding]
        public void MeleeTabPressed()
        {
            if (ActiveTabIndex != 0)
            {
                ActiveTabIndex = 0;
                ResetSelectedCard();
                // Melee means attack range of 1.5 or less. The sort key is integer CardCount /
                // NextLevelCardCount, so 7 of 5 and 5 of 5 both score 1 and fall back to raw
                // CardCount, putting 7 first; a maxed entry with NextLevelCardCount 0 scores minus
                // its CardCount and sorts below any entry with a non-negative score.
                ListEntries = PossibleEntries.Where(possibleEntry => possibleEntry.Troop.Range <= 1.5f).OrderByDescending(viewModel => viewModel.NextLevelCardCount != 0 ? viewModel.CardCount / viewModel.NextLevelCardCount : viewModel.CardCount / -1).ThenByDescending(viewModel => viewModel.CardCount).ToObservableList();
            }
        }
        
        [Binding]
        public void AllTroopsTabPressed()
        {
            if (ActiveTabIndex != 1)
            {
                ActiveTabIndex = 1;
                ResetSelectedCard();
                // Same ordering as the melee tab, over all entries without a range filter.
                ListEntries = PossibleEntries.OrderByDescending(viewModel => viewModel.NextLevelCardCount != 0 ? viewModel.CardCount / viewModel.NextLevelCardCount : viewModel.CardCount / -1).ThenByDescending(viewModel => viewModel.CardCount).ToObservableList();
            }
        }
        
        [Binding]
        public void RangedTabPressed()
        {
            if (ActiveTabIndex != 2)
            {
                ActiveTabIndex = 2;
                ResetSelectedCard();
                // Ranged means attack range above 1.5, the exact complement of the melee filter.
                ListEntries = PossibleEntries.Where(possibleEntry => possibleEntry.Troop.Range > 1.5f).OrderByDescending(viewModel => viewModel.NextLevelCardCount != 0 ? viewModel.CardCount / viewModel.NextLevelCardCount : viewModel.CardCount / -1).ThenByDescending(viewModel => viewModel.CardCount).ToObservableList();
            }
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            // Switches the base view back to editing, then clears the selection among shown
            // entries.
            _baseViewStateSignal.Fire(BaseViewState.EditingBase);
            ResetSelectedCard();
        }
    }
}
