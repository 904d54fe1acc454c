/*
 * Controls whether the base view's barracks button is shown, and owns its new-troop alert icon.
 * The button is enabled only when the loaded base is the player's own and at least one of its
 * barracks has finished building. This check reruns whenever the base loads or the player's
 * inventory changes. Pressing the button switches the base view to the barracks state through the
 * shared signal.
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
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [UnityWeld.Binding.Binding]
    public class BarracksButtonViewModel : ViewModel
    {
        #region Fields

        private IPlayerInventory _playerInventory;
        private IBaseProvider _baseProvider;
        private BaseViewStateSignal _baseViewStateSignal;
        private AlertIconViewModel.Factory _alertIconViewModelFactory;
        /// <summary>
        /// Created on the first read of BarracksButtonAlertIcon and reused afterwards.
        /// </summary>
        private AlertIconViewModel _barracksButtonAlertIcon;
        private bool _barracksButtonActive;
        private bool _alertIconActive;

        #endregion


        #region Constructors

        [Inject]
        public BarracksButtonViewModel
        (
            BaseViewStateSignal baseViewStateSignal,
            IPlayerInventory playerInventory,
            IBaseProvider baseProvider,
            AlertIconViewModel.Factory alertIconViewModelFactory
        )
        {
            _baseViewStateSignal = baseViewStateSignal;
            _baseProvider = baseProvider;
            _playerInventory = playerInventory;
            _alertIconViewModelFactory = alertIconViewModelFactory;

            // Both events lead to the same check, so a base load or any inventory change
            // re-evaluates the button.
            _playerInventory.OnInventoryItemsChanged += OnPlayerInventoryItemsChanged;
            _baseProvider.OnBaseLoaded += ActivateBarracksButton;
        }

        #endregion


        #region Bindings

        [UnityWeld.Binding.Binding]
        public AlertIconViewModel BarracksButtonAlertIcon
        {
            get
            {
                if (_barracksButtonAlertIcon == null)
                {
                    // The icon reacts only to the NewTroopDiscovered alert type.
                    _barracksButtonAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.NewTroopDiscovered
                    });
                }

                return _barracksButtonAlertIcon;
            }
        }


        [UnityWeld.Binding.Binding]
        public bool BarracksButtonActive
        {
            get
            {
                return _barracksButtonActive;
            }


            set
            {
                _barracksButtonActive = value;
                // The view is notified on every set, even when the value is unchanged.
                OnPropertyChanged("BarracksButtonActive");
            }
        }

        #endregion


        #region Event handlers

        private void OnPlayerInventoryItemsChanged
        (
            System.Collections.Generic.IEnumerable<Resource> newInventoryItems
        )
        {
            try
            {
                // Exceptions thrown while starting the check are logged instead of propagating to
                // the code that raised the inventory event.
                ActivateBarracksButton();

            }
            catch (Exception ex)
            {
                Log.Exception
                (
                    ex.ToString(),
                    "BarracksButtonViewModel.OnPlayerInventoryItemsChanged() - Failed!"
                );
            }
        }
        #endregion


        #region Private methods
        private void ActivateBarracksButton()
        {
            // Each call starts its own timer, which checks on every tick until a base is loaded
            // and then stops itself.
            var loadBasePromise = new PromiseTimer().Run();

            loadBasePromise
                .WaitUntil(timeData => _baseProvider.LoadedBase != null)
                .Then(() =>
                {
                    loadBasePromise.Stop();
                })
                .Done
                (() =>
                {
                    // For a base that is not the player's, the button keeps its current state.
                    if (_baseProvider.LoadedBase.IsPlayers)
                    {
                        var barracks = _baseProvider
                        .LoadedBase
                        .ParcelBuildings
                        .Where(pb => pb.Value.ParcelBuildingType == ParcelBuildingTypeEnum.Barrack);

                        // One finished barracks is enough: one done and one still building gives
                        // true, and none done gives false.
                        BarracksButtonActive = barracks.Any(pb => pb.Value.IsDoneBuilding);
                    }
                });
        }


        /// <summary>
        /// Not a binding. Setting it forwards the value to the icon's ParentOverride and creates
        /// the icon first if needed.
        /// </summary>
        public bool AlertIconActive
        {
            get { return _alertIconActive; }
            set
            {
                _alertIconActive = value;
                BarracksButtonAlertIcon.ParentOverride = AlertIconActive;
            }
        }
        #endregion


        #region Public methods
        [UnityWeld.Binding.Binding]
        public void OnBarracksPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.Barracks);
        }

        #endregion
    }
}
