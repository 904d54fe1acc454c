/*
 * Drives the card dealer's buy screen: it draws a card when the gold price is affordable or the
 * free-card time has passed, and it switches to the map view. Both buttons share the
 * CanClickEitherButton gate. A click clears the gate, and it is restored only after the request or
 * delay ends, so repeated taps in between are ignored. Tick runs every frame through ITickable,
 * re-raising NextFreeCardTime for bound countdowns and dropping CardPrice to zero once that time
 * arrives.
 */
using System;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Log = Ixnovio.Common.Log;

namespace Ixnovio.Mobile.Modules.CardDealer {
	[Binding]
	public class BuyCardViewModel : ViewModel, ITickable {
		/// <summary>
		/// The default DateTime means no free-card time is known, and UpdateNextFreeCardTime then
		/// does nothing.
		/// </summary>
		private DateTime _nextFreeCardTime;
		private int _cardPrice;
		private bool _canClickEitherButton = true;

		private ICardDealerProvider _cardDealerProvider;
		private IDialogService _dialogService;
		private IPlayerInventory _playerInventory;
		private ISoundProvider _soundProvider;
		private ISoundService _soundService;
		private GameStateSignal _gameStateSignal;
		private CardDealerStateSignal _cardDealerStateSignal;
		LoadingScreenViewModel _loadingScreenViewModel;
		
		[Inject]
		public BuyCardViewModel(GameStateSignal gameStateSignal,
								CardDealerStateSignal cardDealerStateSignal,
								ICardDealerProvider cardDealerProvider,
								IDialogService dialogService,
								IPlayerInventory playerInventory,
								ISoundProvider soundProvider,
								ISoundService soundService,
								LoadingScreenViewModel loadingScreenViewModel) {
			_gameStateSignal = gameStateSignal;
			_cardDealerStateSignal = cardDealerStateSignal;
			_cardDealerProvider = cardDealerProvider;
			_dialogService = dialogService;
			_playerInventory = playerInventory;
			_soundProvider = soundProvider;
			_soundService = soundService;
			_loadingScreenViewModel = loadingScreenViewModel;
		}

		[Binding]
		public DateTime NextFreeCardTime {
			get { return _nextFreeCardTime; }
			set {
				_nextFreeCardTime = value;
				OnPropertyChanged("NextFreeCardTime");
			}
		}

		[Binding]
		public int CardPrice {
			get { return _cardPrice; }
			set {
				_cardPrice = value;
				OnPropertyChanged("CardPrice");
			}
		}

		[Binding]
		public bool CanClickEitherButton {
			get { return _canClickEitherButton; }
			set {
				_canClickEitherButton = value;
				OnPropertyChanged("CanClickEitherButton");
			}
		}

		[Binding]
		public void OnDrawCardButtonClicked() {
			if (!CanClickEitherButton) {
				return;
			}

			// Each outcome (success, purchase failure, cannot afford) sets this flag, and the
			// timer below polls it; the buttons re-enable 2 seconds after it turns true.
			bool hasFinishedRequest = false;
			CanClickEitherButton = false;
			
			_playerInventory.CanAfford(new[] {new Resource {
				ResourceType = ItemTypeEnum.Gold, 
				ResourceValue = CardPrice
			}}).Done(canAfford => {
				// Either condition allows a draw; for example, with a price of 50 and no gold, a
				// draw still proceeds if NextFreeCardTime has already passed. The outcome of
				// BuyCard is then handled in Then or Catch.
				if (canAfford || NextFreeCardTime <= IxnovioTime.UtcNow) {
					_cardDealerProvider.BuyCard().Then(purchase => {
						_soundProvider.SoundsEffects.Done(soundEffects => {
							_soundService.PlayEffect(soundEffects.CardShuffleSound);
						}, ex => Log.Exception(ex.Message, "BuyCardViewModel.OnDrawCardButtonClicked"));
						// The assignment marks the request finished and also serves as the Then
						// callback's return value.
						return hasFinishedRequest = true;
					}).Catch(ex => {
						// The flag is set before the message is shown, so the buttons re-enable
						// after a failed draw.
						hasFinishedRequest = true;
						_cardDealerStateSignal.Fire(CardDealerState.BuyCard);
						_dialogService.ShowText("Cannot draw a card at the moment. Try again later", 1f, Color.red);
					});
				} else {
					hasFinishedRequest = true;
					_cardDealerStateSignal.Fire(CardDealerState.BuyCard);
					_dialogService.ShowText("You cannot afford this", 1f, Color.red);
				}
			});

			// Each click gets its own timer, which the chain stops once the 2-second wait is done.
			var promiseTimer = new PromiseTimer().Run();
			promiseTimer.WaitUntil(timeData => hasFinishedRequest)
				.Then(() => promiseTimer.WaitFor(2f))
				.Then(() => promiseTimer.Stop())
				.Done(() => {
					CanClickEitherButton = true;
				});
		} 
		
		[Binding]
		public void OnMappingButtonClicked() {
			if (!CanClickEitherButton) {
				return;
			}

			CanClickEitherButton = false;

			_dialogService.ShowNextCharacterText();
			_cardDealerStateSignal.Fire(CardDealerState.None);
			
			// After a fixed 1-second wait the buttons re-enable, the map background is set, and
			// only then is the MappingView state fired.
			var promiseTimer = new PromiseTimer().Run();
			promiseTimer.WaitFor(1f).Then(() => promiseTimer.Stop()).Done(() => {
				CanClickEitherButton = true;
				_loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.MapView;
				_gameStateSignal.Fire(GameState.MappingView);
			});
		} 

		public void Tick() {
			UpdateNextFreeCardTime();
		}

		private void UpdateNextFreeCardTime() {
			if (NextFreeCardTime != default(DateTime)) {
				// This is raised every tick even though the value is unchanged, so bound countdown
				// text keeps refreshing.
				OnPropertyChanged("NextFreeCardTime");
				// The CardPrice != 0 check stops a price-change notification from firing every
				// frame after the price has already reached zero.
				if (CardPrice != 0 && NextFreeCardTime <= IxnovioTime.UtcNow) {
					CardPrice = 0;
				}
			}
		} 
	}
}
