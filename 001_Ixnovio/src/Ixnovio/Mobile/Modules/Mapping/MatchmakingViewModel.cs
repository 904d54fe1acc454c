/*
 * Handles the scout button on the mapping screen. On a tap it checks that barrack units are
 * available and that the player can afford the gold scout cost. It then converts the player's
 * coordinates to a map tile and asks the API for an opponent base on that tile, and on success
 * fires the base id and a switch to GameState.BaseView. GoldCost is kept current through a
 * subscription to the great hall provider's scout-cost event. CanClickScoutButton is cleared when
 * an attempt starts and set back when the attempt ends on the paths handled in
 * OnScoutButtonClicked.
 */
using Ixnovio.Mobile.Bridge;
using System.Linq;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Ixnovio.Api.Poco;
using Ixnovio.Api;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Modules.Main;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class MatchmakingViewModel : ViewModel
    {
        private IGreatHallProvider _greatHallProvider;
        private IPlayerInventory _playerInventory;
        private IDialogService _dialogService;
        private IApiClient _apiClient;
        private ILocationService _locationService;
        private IArmyProvider _armyProvider;

        private int _goldCost;

        private MappingStateSignal _mappingStateSignal;
        private BaseInfoSignal _baseInfoSignal;
        private GameStateSignal _gameStateSignal;
        private LoadingScreenViewModel _loadingScreenViewModel;

        /// <summary>
        /// Starts true, so the first tap is allowed.
        /// </summary>
        private bool _canClickScoutButton = true;

        [Inject]
        public MatchmakingViewModel(MappingStateSignal mappingStateSignal, IGreatHallProvider greatHallProvider, IPlayerInventory playerInventory, IDialogService dialogService, IApiClient apiClient,
            BaseInfoSignal baseInfoSignal, GameStateSignal gameStateSignal, ILocationService locationService, IArmyProvider armyProvider, LoadingScreenViewModel loadingScreenViewModel)
        {
            _mappingStateSignal = mappingStateSignal;
            _greatHallProvider = greatHallProvider;
            _playerInventory = playerInventory;
            _dialogService = dialogService;
            _apiClient = apiClient;
            _baseInfoSignal = baseInfoSignal;
            _gameStateSignal = gameStateSignal;
            _locationService = locationService;
            _armyProvider = armyProvider;
            _loadingScreenViewModel = loadingScreenViewModel;
          

            // GoldCost stays 0 until the provider first raises this event.
            _greatHallProvider.OnScoutCostChanged += OnGreatHallScoutCostChanged;
        }

        [Binding]
        public int GoldCost
        {
            get { return _goldCost; }
            set
            {
                _goldCost = value;
                OnPropertyChanged("GoldCost");
            }
        }

        [Binding]
        public bool CanClickScoutButton
        {
            get { return _canClickScoutButton; }
            set
            {
                _canClickScoutButton = value;
                OnPropertyChanged("CanClickScoutButton");
            }
        }

        [Binding]
        public void OnExitButtonClicked()
        {
            _mappingStateSignal.Fire(MappingState.Default);
            // Leaving the screen also re-enables the scout button, in case an attempt left it
            // disabled.
            CanClickScoutButton = true;
        }

        [Binding]
        public void OnScoutButtonClicked()
        {
            // Disabled before any asynchronous work begins, so repeated taps cannot start
            // overlapping scout requests.
            CanClickScoutButton = false;

            _armyProvider.GetAvailableBarrackUnits().Then(units =>
            {
                // With no units, the button is re-enabled right away and no affordability check is
                // made.
                if (units.Count() <= 0)
                {
                    CanClickScoutButton = true;
                    _dialogService.ShowText("You must have troops to scout an enemy!", 3.5f, Color.red, false);
                }
                else
                {
                    // Checks a single gold resource at the current GoldCost.
                    _playerInventory.CanAfford(new[] { new Resource() { ResourceType = Ixnovio.Communication.Protobuf.ItemTypeEnum.Gold, ResourceValue = GoldCost } })
                        .Then(canAfford =>
                        {
                            // This promise is returned from Then, so the trailing Done that
                            // re-enables the button runs only once one of the branches below
                            // resolves it. Each handled branch resolves it, including the request
                            // failure and the not-affordable paths.
                            var promise = new Promise();
                            if (canAfford == true)
                            {
                                // Converts the player's latitude and longitude to meters, then to
                                // a tile at the current zoom; the tile coordinates are truncated
                                // to int and sent as strings.
                                var latLon = CIGM.LatLonToMeters(_locationService.PlayerCoordinates.x, _locationService.PlayerCoordinates.y);
                                var tile = CIGM.MetersToTile(latLon, _locationService.Zoom);
                                _apiClient.Battle.Matchmaking.Tile.Get(((int)tile.x).ToString(), ((int)tile.y).ToString()).Done(opponentBaseId =>
                                {
                                    // The loading art is set, and the opponent base id is fired,
                                    // before the game state switches to BaseView.
                                    _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.BaseView;
                                    _baseInfoSignal.Fire(opponentBaseId);
                                    CanClickScoutButton = true;
                                    _gameStateSignal.Fire(GameState.BaseView);
                                    promise.Resolve();
                                }, ex =>
                                {
                                    // A failed lookup is logged and shown as an alert, but the
                                    // promise is still resolved so the button is re-enabled.
                                    Ixnovio.Common.Log.Exception("Could not find matchmaking opponent! " + ex.Message, "MatchmakingViewModel.OnScoutButtonClicked() Failed");
                                    _dialogService.DisplayAlert("No Opponent Found", "Could not find matchmaking opponent! Sorry, try again later.", "Ok", false);
                                    promise.Resolve();
                                });

                                // Logged as soon as the request is issued, whatever its outcome.
                                Ixnovio.Common.Log.Event("ADJUST_SCOUT_EVENT_TOKEN", "Adjust");
                            }
                            else
                            {
                                // Fetches the gold held to show the shortfall; for example, a cost
                                // of 500 with 320 held shows "You need 180 more gold to scout!".
                                // If the fetch fails, the full cost is shown instead.
                                _playerInventory.GetInventoryItem(Ixnovio.Communication.Protobuf.ItemTypeEnum.Gold).Done(goldResource =>
                                {
                                    _dialogService.ShowText(string.Format("You need {0} more gold to scout!", GoldCost - goldResource.ResourceValue), 3.5f, Color.red, false);
                                    promise.Resolve();
                                }, ex =>
                                {
                                    _dialogService.ShowText(string.Format("You need {0} more gold to scout!", GoldCost), 3.5f, Color.red, false);
                                    promise.Resolve();
                                });
                            }

                            // The cast to IPromise makes the Then callback return a promise, so
                            // the chained Done waits for this promise to resolve.
                            return (IPromise)promise;
                        }).Done(() => CanClickScoutButton = true);
                }
            });

        }

        private void OnGreatHallScoutCostChanged(System.Collections.Generic.IEnumerable<Resource> scoutCosts)
        {
            // Uses the first gold entry in the cost list; if there is none, the cost becomes 0.
            var goldScoutCost = scoutCosts.FirstOrDefault(r => r.ResourceType == Ixnovio.Communication.Protobuf.ItemTypeEnum.Gold);

            if (goldScoutCost != null)
            {
                GoldCost = goldScoutCost.ResourceValue;
            }
            else
            {
                GoldCost = 0;
            }
        }
    }

}
