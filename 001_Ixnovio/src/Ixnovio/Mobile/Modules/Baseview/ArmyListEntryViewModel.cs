/*
 * Backs one row of the barracks army list. The row holds every barrack unit of a single troop type
 * so it can show their count and a localized name. Units are added and removed through the public
 * methods, which raise the change notices the bound view reads. The minus button removes a unit
 * locally at once. It sends the server removal only when the shared barracks view model's flag
 * lets a request through, so rows sharing that view model send one request at a time, and a
 * failure rebuilds the whole barracks list.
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
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Tutorial;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [UnityWeld.Binding.Binding]
    public class ArmyListEntryViewModel : ViewModel
    {
        #region Fields

        private BaseViewStateSignal _baseViewStateSignal;
        private IArmyProvider _armyProvider;
        private IPlayerInventory _playerInventory;
        private ITextProvider _textProvider;
        private ITutorialService _tutorialService;
        private IDialogService _dialogService;
        /// <summary>
        /// Units of this row's type. The displayed count is this list's length, and the minus
        /// button removes from its end.
        /// </summary>
        private List<BarrackUnit> _barrackUnits = new List<BarrackUnit>();
        private SoldierInfoViewModelUpdateSignal _soldierInfoViewModelUpdateSignal;
        private BarracksViewModel _barracksViewModel;
        /// <summary>
        /// Cached from the constructor's unit, so the type is still known after the list has
        /// emptied.
        /// </summary>
        private TroopTypeEnum _mercenaryType;
        /// <summary>
        /// Holds the raw type name until the localized text arrives, then that text. A null or
        /// empty value makes the next read ask again.
        /// </summary>
        private string _soldierName;
        #endregion


        #region Constructors
        [Inject]
        public ArmyListEntryViewModel
        (
            BarrackUnit barrackUnit,
            BaseViewStateSignal baseViewStateSignal,
            SoldierInfoViewModelUpdateSignal soldierInfoViewModelUpdateSignal,
            IArmyProvider armyProvider,
            IPlayerInventory playerInventory,
            ITextProvider textProvider,
            BarracksViewModel barracksViewModel,
            ITutorialService tutorialService,
            IDialogService dialogService
        )
        {
            _barrackUnits.Add(barrackUnit);
            // The first unit fixes the row's type for every later AddBarrackUnit check.
            _mercenaryType = barrackUnit.UnitType;

            _baseViewStateSignal = baseViewStateSignal;
            _soldierInfoViewModelUpdateSignal = soldierInfoViewModelUpdateSignal;
            _barracksViewModel = barracksViewModel;
            _armyProvider = armyProvider;
            _playerInventory = playerInventory;
            _textProvider = textProvider;
            _tutorialService = tutorialService;
            _dialogService = dialogService;

            OnPropertyChanged("SoldierAmount");
            OnPropertyChanged("SoldierName");
            OnPropertyChanged("MercenaryType");
        }


        #endregion


        #region Properties
        /// <summary>
        /// Set by GetTroop once both the card lookup and the stat lookup resolve. It is passed to
        /// the info screen when the icon is pressed and stays null until then.
        /// </summary>
        public TroopUnit Troop { get; set; }
        #endregion


        #region Bindings
        [UnityWeld.Binding.Binding]
        public TroopTypeEnum MercenaryType
        {
            get
            {
                // None is treated as unset, and the type is then read again from the first
                // stored unit.
                if (_mercenaryType == TroopTypeEnum.None)
                {
                    _mercenaryType = _barrackUnits.First().UnitType;
                }

                return _mercenaryType;
            }
        }


        [UnityWeld.Binding.Binding]
        public int SoldierAmount
        {
            get
            {
                return _barrackUnits.Count;
            }
        }


        [UnityWeld.Binding.Binding]
        public string SoldierName
        {
            get
            {
                if (string.IsNullOrEmpty(_soldierName))
                {
                    // The first read returns the enum's own name right away and starts a text
                    // lookup keyed by it. When the lookup resolves, the field is replaced and a
                    // change notice makes the view read the localized name.
                    _soldierName = MercenaryType.ToString();

                    _textProvider
                        .GetText(MercenaryType.ToString())
                        .Done
                        (
                            soldierName =>
                            {
                                _soldierName = soldierName;
                                OnPropertyChanged("SoldierName");
                            },
                            ex =>
                            {
                                // Clearing the name on failure means the next read shows the raw
                                // name again and starts a new lookup.
                                _soldierName = null;
                            }
                        );
                }

                return _soldierName;
            }
        }
        #endregion


        #region Event handlers
        private void GetTroop()
        {
            // Casts the troop type to an item type to fetch the player's card, then requests the
            // stat at the card's current level. A rejection at either step leaves Troop as it was.
            _playerInventory
                .GetCard((ItemTypeEnum)MercenaryType)
                .Then(card => _armyProvider.GetTroopStat(MercenaryType, card.CurrentLevel))
                .Then(troopStat => Troop = troopStat);
        }
        #endregion


        #region Public Methods
        public void AddBarrackUnit(BarrackUnit barrackUnit)
        {
            // A unit of another type is not stored, yet both change notices are still raised.
            if (MercenaryType == barrackUnit.UnitType)
            {
                _barrackUnits.Add(barrackUnit);
            }

            OnPropertyChanged("SoldierAmount");
            OnPropertyChanged("SoldierName");
        }


        public void RemoveFirstUnit()
        {
            // On an empty list nothing is removed, but the count notice still fires.
            if (_barrackUnits.Count > 0)
            {
                _barrackUnits.RemoveAt(0);
            }

            OnPropertyChanged("SoldierAmount");
        }


        public void RemoveLastUnit()
        {
            if (_barrackUnits.Count > 0)
            {
                _barrackUnits.RemoveAt(_barrackUnits.Count - 1);
            }

            OnPropertyChanged("SoldierAmount");
        }
        #endregion


        #region Functions
        [UnityWeld.Binding.Binding]
        public void OnInfoIconPressed()
        {
            // The info screen receives whatever Troop holds at this moment.
            _soldierInfoViewModelUpdateSignal.Fire(Troop);
            _baseViewStateSignal.Fire(BaseViewState.SoldierInfo);
        }


        [UnityWeld.Binding.Binding]
        public void OnMinusButtonPressed()
        {
            // During the tutorial a press only shows a red message and returns without touching
            // the list or the server.
            if (_tutorialService.IsInTutorial)
            {
                _dialogService.ShowText("Cannot remove troop from army during tutorial!", 2, Color.red);
                return;
            }

            var mercenary = _barrackUnits.LastOrDefault();

            if (mercenary != null)
            {
                // The local list shrinks before the server is asked, so the count drops
                // immediately; for example, 3 units show as 2 at once.
                RemoveLastUnit();

                // When the last unit goes, the row leaves the barracks list right away. The server
                // request below still runs using the cached type.
                if (SoldierAmount <= 0)
                {
                    _barracksViewModel.ArmyListEntries.Remove(this);
                }

                // This timer checks the shared flag on each tick until no other removal request is
                // in progress.
                var removalRequestPromiseTimer = new PromiseTimer().Run();

                //Wait until CanClickMinus is true and the remove available unit request hasn't been made
                removalRequestPromiseTimer
                    .WaitWhile(timeData => !_barracksViewModel.CanClickMinus)
                    .Then(() =>
                    {
                        // Clearing the flag claims the single request slot. Other rows keep
                        // waiting until Finally sets it back, on success or failure.
                        _barracksViewModel.CanClickMinus = false;
                        removalRequestPromiseTimer.Stop();
                    })
                    .Then(() => _armyProvider.RemoveAvailableBarrackUnit(MercenaryType))
                    .Finally(() => _barracksViewModel.CanClickMinus = true)
                    .Done(
                        armyUnits =>
                            Log.Trace
                            (
                                "Successfully removed available barrack unit",
                                "ArmyListEntryViewModel.OnMinusButtonPressed() - Success!"
                            ),

                        ex =>
                        {
                            Log.Exception
                            (
                                ex.Message,
                                "ArmyListEntryViewModel.OnMinusButtonPressed() - Failed!"
                            );

                            //Revert _barrackUnits and _barracksViewModel.ArmyListEntries
                            _barracksViewModel.Initialize();
                        }
                    );
            }
            else
            {
                // A row with no units is dropped from the list without any server call.
                _barracksViewModel.ArmyListEntries.Remove(this);
            }
        }
        #endregion


        #region Factory
        /// <summary>
        /// Zenject factory taking the row's first BarrackUnit; the other constructor arguments come
        /// from the container.
        /// </summary>
        public class Factory : Factory<BarrackUnit, ArmyListEntryViewModel> { }
        #endregion
    }
}
