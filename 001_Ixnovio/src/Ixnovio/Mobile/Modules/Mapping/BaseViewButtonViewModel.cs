/*
 * Binding view model for the button that switches from the map to the player's base view. On
 * construction it requests the player's base and retries every 2.5 seconds until the request
 * succeeds, and only then does it make the button active. Pressing the button fetches the base
 * again, sets the loading screen art, broadcasts the base's location and identity, and switches
 * the game state. Its alert icon view model is created on first read and reused afterwards.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Extensions;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class BaseViewButtonViewModel : ViewModel
    {
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        private BaseInfoSignal _baseInfoSignal;
        private GameStateSignal _gameStateSignal;
        private MappingStateSignal _mappingStateSignal;
        private AlertIconViewModel.Factory _alertIconViewModelFactory;
        private LoadingScreenViewModel _loadingScreenViewModel;
        private AlertIconViewModel _baseViewButtonAlertIcon;
        /// <summary>
        /// Starts false and is set true only by SetupBaseButtonPromise once the base has been
        /// fetched; nothing in this class sets it back to false.
        /// </summary>
        private bool _baseButtonActive;

        public BaseViewButtonViewModel(IPlayerBuildingsProvider playerBuildingsProvider, GameStateSignal gameStateSignal, BaseInfoSignal baseInfoSignal, MappingStateSignal mappingStateSignal, AlertIconViewModel.Factory alertIconViewModelFactory, LoadingScreenViewModel loadingScreenViewModel)
        {
            _gameStateSignal = gameStateSignal;
            _baseInfoSignal = baseInfoSignal;
            _mappingStateSignal = mappingStateSignal;
            _playerBuildingsProvider = playerBuildingsProvider;
            _alertIconViewModelFactory = alertIconViewModelFactory;
            _loadingScreenViewModel = loadingScreenViewModel;

            SetupBaseButtonPromise();
        }

        [Binding]
        public AlertIconViewModel BaseViewButtonAlertIcon
        {
            get
            {
                // Created on first access and cached, so every binding shares one alert icon. The
                // list gives the alert types passed to the factory for this icon, covering
                // construction, citizens, tax, troops and building unlocks.
                return _baseViewButtonAlertIcon ??
                       (_baseViewButtonAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>()
                           {
                               AlertTypeEnum.BuildingConstructionComplete,
                               AlertTypeEnum.CitizenAvailable,
                               AlertTypeEnum.FirstCitizenAvailable,
                               AlertTypeEnum.TaxAtMaximumCapacity,
                               AlertTypeEnum.NewTroopDiscovered,
                               AlertTypeEnum.TreasuryUnlocked,
                               AlertTypeEnum.LumberYardUnlocked,
                               AlertTypeEnum.StoneStorageUnlocked,
                               AlertTypeEnum.HouseUnlocked,
                               AlertTypeEnum.BarracksUnlocked,
                               AlertTypeEnum.UniversityUnlocked,
                               AlertTypeEnum.TrainingGroundUnlocked,
                               AlertTypeEnum.WallUnlocked,
                               AlertTypeEnum.TurretUnlocked,
                               AlertTypeEnum.MortarUnlocked,
                               AlertTypeEnum.BarrelRocketUnlocked,
                               AlertTypeEnum.SentryPostUnlocked
                           }));
            }
        }

        [Binding]
        public bool BaseButtonActive
        {
            get { return _baseButtonActive; }

            set
            {
                _baseButtonActive = value;
                OnPropertyChanged("BaseButtonActive");
            }
        }

        #region Binding Events

        [Binding]
        public void OnBaseButtonPressed()
        {
            // The base is fetched again on every press rather than cached. No rejection handler is
            // supplied here, so a failed fetch changes neither the loading art nor the game state.
            _playerBuildingsProvider.GetPlayerBase().Done(
                playerBase =>
                {
                    _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.BaseView;
                    // Base info goes out before the state change so whatever handles
                    // BaseView already knows which base to show.
                    _baseInfoSignal.Fire(new BaseInfo(
                        (uint)playerBase.Location.x,
                        (uint)playerBase.Location.y,
                        playerBase.ParcelId,
                        playerBase.IsPlayers,
                        playerBase.BuildingName,
                        playerBase.EntityId));

                    _gameStateSignal.Fire(GameState.BaseView);
                });
        }

        #endregion

        #region ViewModel View Handlers

        /// <summary>
        /// On success it activates the button. On failure it starts a fresh timer, waits 2.5
        /// seconds, stops that timer and calls itself again, so the request repeats every 2.5
        /// seconds for as long as it keeps failing, with no retry limit.
        /// </summary>
        private void SetupBaseButtonPromise()
        {
            _playerBuildingsProvider.GetPlayerBase().Done(playerBase =>
            {
                BaseButtonActive = true;
            }, ex =>
            {
                // Each failed attempt gets its own timer, which is stopped after its wait before
                // the next attempt begins.
                var baseButtonPromiseTimer = new PromiseTimer().Run();
                baseButtonPromiseTimer.WaitFor(2.5f).Then(() =>
                {
                    baseButtonPromiseTimer.Stop();
                }).Done(() =>
                {
                    SetupBaseButtonPromise();
                });
            });
        }

        #endregion
    }
}
