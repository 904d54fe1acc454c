/*
 * Holds bindable state for the card-reveal panel: the card type and its fetched text, plus
 * progress toward the next level as "current/next" and as an animated fraction. Setting
 * CurrentCount or NextLevelCount re-raises the text and starts a 0.5-second animation of the
 * fraction from its present value. A counter lets only the newest animation write its values.
 * Continue fires the BuyCard dealer state, and card entry plays the acquired sound.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Log = Ixnovio.Common.Log;

namespace Ixnovio.Mobile.Modules.CardDealer {
	[Binding]
	public class PurchasedCardViewModel : ViewModel {
		private bool _isCardNew = true;
		private ItemTypeEnum _cardType = ItemTypeEnum.Troop;
		private string _cardTypeText;
		/// <summary>
		/// This starts at 1 so the count ratio can be computed before a real value is set.
		/// </summary>
		private int _nextLevelCount = 1;
		/// <summary>
		/// This counter is incremented on each percent set; older animations compare the value they
		/// captured against it and stop writing once it has moved on.
		/// </summary>
		private uint _currentOutOfMaxPercentLerpController;
		private float _currentOutOfMaxPercent;
		private int _currentCount;

		private ITextProvider _textProvider;
		private ISoundProvider _soundProvider;
		private ISoundService _soundService;
		private ICountLerpController _countLerpController;
		CardDealerStateSignal _cardDealerStateSignal;

		[Zenject.Inject]
		public PurchasedCardViewModel(ITextProvider textProvider,
		                              CardDealerStateSignal cardDealerStateSignal,
		                              ICountLerpController countLerpController,
		                              ISoundProvider soundProvider,
		                              ISoundService soundService) {
			_textProvider = textProvider;
			_cardDealerStateSignal = cardDealerStateSignal;
			_countLerpController = countLerpController;
			_soundProvider = soundProvider;
			_soundService = soundService;
		}

		[Binding]
		public bool IsCardNew {
			get { return _isCardNew; }
			set {
				_isCardNew = value;
				OnPropertyChanged("IsCardNew");
			}
		}

		[Binding]
		public ItemTypeEnum CardType {
			get { return _cardType; }
			set {
				_cardType = value;
				OnPropertyChanged("CardType");
					// The text arrives asynchronously; on failure an exception is logged and the
					// previous CardTypeText stays.
					_textProvider.GetText(value.ToString()).Done(text => {
						CardTypeText = text;
					}, ex => {
						Log.Exception(string.Format("Cannot find text for card type: {0}", value.ToString()), "Issue getting card text PurchasedCardViewModel.CardType setter");
					});
			}
		}

		[Binding]
		public string CardTypeText {
			get { return _cardTypeText; }
			set {
				_cardTypeText = value;
				OnPropertyChanged("CardTypeText");
			}
		}

		[Binding]
		public string CurrentOutOfMaxCount => string.Format("{0}/{1}", CurrentCount, NextLevelCount);

		[Binding]
		public float CurrentOutOfMaxPercent {
			get {
				// Zero is treated as "not computed", so the value falls back to the direct ratio;
				// for example, 3 of 4 gives 0.75.
				if (_currentOutOfMaxPercent == 0f) {
					_currentOutOfMaxPercent = ((float) CurrentCount) / ((float) NextLevelCount);
				}

				// The raw value may exceed 1; for example, 5 of 4 gives 1.25, which is shown as 1.
				return Mathf.Clamp01(_currentOutOfMaxPercent);
			}
			set {
				++_currentOutOfMaxPercentLerpController;
				uint curLerpControllerValue = _currentOutOfMaxPercentLerpController;
				// The animation starts from the stored raw value, not the clamped getter.
				float oldPercent = _currentOutOfMaxPercent;
				_countLerpController.CountTo(newValue => {
						if (curLerpControllerValue != _currentOutOfMaxPercentLerpController) {
							return;
						}

						_currentOutOfMaxPercent = (float) newValue;
						OnPropertyChanged("CurrentOutOfMaxPercent");
					}, (decimal) oldPercent, (decimal) value, 0.5f);
			}
		}

		[Binding]
		public int CurrentCount {
			get { return _currentCount; }
			set {
				_currentCount = value;
				OnPropertyChanged("CurrentCount");
				OnPropertyChanged("CurrentOutOfMaxCount");
				// Assigning the percent starts an animation rather than storing the value
				// directly.
				CurrentOutOfMaxPercent = ((float) CurrentCount) / ((float) NextLevelCount);
			}
		}


		[Binding]
		public int NextLevelCount {
			get { return _nextLevelCount; }
			set {
				_nextLevelCount = value;
				OnPropertyChanged("NextLevelCount");
				OnPropertyChanged("CurrentOutOfMaxCount");
				CurrentOutOfMaxPercent = ((float) CurrentCount) / ((float) NextLevelCount);
			}
		}
		
		[Binding]
		public void OnContinueClicked() {
			_cardDealerStateSignal.Fire(CardDealerState.BuyCard);
		} 
		
		[Binding]
		public void OnCardEnter() {
			_soundProvider.SoundsEffects.Done(soundEffects => {
				_soundService.PlayEffect(soundEffects.CardAcquiredSound);
			}, ex => Log.Exception(ex.Message, "PurchasedCardViewModel.OnCardEnter"));
		} 
	}
}
