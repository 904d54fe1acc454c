/*
 * Drives the button that leaves the base for the world map: pressing it sets the loading-screen
 * art to the map view and then fires the MappingView game state. It also exposes an alert icon,
 * created on first use, that tracks daily loot crates, nearby card dealers and unlocked land
 * claims. AlertIconActive passes its value on to that icon as a parent override.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using System.Collections.Generic;
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Mobile.Modules.Main;
    using Ixnovio.Mobile.Signals;
    using Ixnovio.Mobile.StateMachine;
    using Ixnovio.Mobile.UI;
    using UnityWeld.Binding;
    using Zenject;

    [Binding]
    public class WorldButtonViewModel : ViewModel
    {
        private bool _alertIconActive;
        private AlertIconViewModel _worldButtonAlertIcon;
        private GameStateSignal _gameStateSignal;
        private AlertIconViewModel.Factory _alertIconViewModelFactory;
        private LoadingScreenViewModel _loadingScreenViewModel;

        [Inject]
        public WorldButtonViewModel(
            GameStateSignal gameStateSignal,
            AlertIconViewModel.Factory alertIconViewModelFactory,
            LoadingScreenViewModel loadingScreenViewModel
        )
        {
            this._gameStateSignal = gameStateSignal;
            this._alertIconViewModelFactory = alertIconViewModelFactory;
            this._loadingScreenViewModel = loadingScreenViewModel;
        }

        [Binding]
        public AlertIconViewModel WorldButtonAlertIcon
        {
            get
            {
                // Created lazily on first read, so the factory runs once per instance; the
                // AlertIconActive setter also triggers creation.
                if (_worldButtonAlertIcon == null)
                {
                    _worldButtonAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>()
                        { AlertTypeEnum.DailyLootCrateAvailable, AlertTypeEnum.CardDealerNearby, AlertTypeEnum.LandClaimUnlocked });
                }

                return _worldButtonAlertIcon;
            }
        }

        [Binding]
        public void OnWorldButtonPressed()
        {
            // The art is set before the state change so the loading screen shows map art during
            // the transition.
            _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.MapView;
            _gameStateSignal.Fire(GameState.MappingView);
        }

        /// <summary>
        /// Not bound; the value is forwarded to the icon's ParentOverride, creating the icon if
        /// needed.
        /// </summary>
        public bool AlertIconActive
        {
            get => _alertIconActive;
            set
            {
                _alertIconActive = value;
                WorldButtonAlertIcon.ParentOverride = AlertIconActive;
            }
        }
    }
}
