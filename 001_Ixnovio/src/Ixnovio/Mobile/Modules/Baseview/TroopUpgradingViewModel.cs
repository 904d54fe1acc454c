/*
 * Drives the troop upgrade screen's animated count-ups. The UI calls StartBarLerp,
 * StartHitpointLerp and StartDamageLerp, which use the count lerp controller to move each bound
 * Shown value from its current number to its plain target (Cards, CardsNeeded, Hitpoints,
 * DamagePerHit) and then fire an animator trigger. Targets must be set before those calls, because
 * each lerp reads them when it starts. The card counts feed a ratio text that switches to a
 * localized maxed label when no cards are needed. OnWhiteOut shows the next level number, and a
 * screen tap returns to the training ground state.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [UnityWeld.Binding.Binding]
    public class TroopUpgradingViewModel : ViewModel
    {
        private ICountLerpController _countLerpController;
        private ITextProvider _textProvider;
        private BaseViewStateSignal _baseViewStateSignal;
        private string _soldierName;
        private TroopTypeEnum _troopType;
        private string _levelText;

        private int _cardsShown;
        private int _cardsNeededShown;
        private string _cardRatioText;
        private string _maxedText;
        private float _cardRatio;
        private bool _canUpgrade;
        private int _hitpointsShown;
        private string _hitpointIncreaseString;
        private int _damagePerHitShown;
        private string _damagePerHitInceaseText;

        /// <summary>
        /// Exposed read-only to bindings; Set() is called on each one when its matching count-up
        /// ends.
        /// </summary>
        private AnimatorParameterTrigger _cardBarTrigger = new AnimatorParameterTrigger(false);
        private AnimatorParameterTrigger _hitpointTrigger = new AnimatorParameterTrigger(false);
        private AnimatorParameterTrigger _damageTrigger = new AnimatorParameterTrigger(false);

        [Inject]
        public TroopUpgradingViewModel(
            ICountLerpController countLerpController, 
            BaseViewStateSignal baseViewStateSignal, 
            ITextProvider textProvider)
        {
            _countLerpController = countLerpController;
            _baseViewStateSignal = baseViewStateSignal;
            _textProvider = textProvider;
        }

        #region General Properties

        [Binding]
        public string SoldierName
        {
            get { return _soldierName; }
            set
            {
                _soldierName = value;
                OnPropertyChanged("SoldierName");
            }
        }

        [Binding]
        public TroopTypeEnum TroopType
        {
            get { return _troopType; }
            set
            {
                _troopType = value;
                OnPropertyChanged("TroopType");
            }
        }

        /// <summary>
        /// Current level; LevelText shows Level + 1, so a Level of 4 displays as 5.
        /// </summary>
        public int Level { get; set; }

        [Binding]
        public string LevelText
        {
            get { return _levelText; }
            set
            {
                _levelText = value;
                OnPropertyChanged("LevelText");
            }
        }

        #endregion

        #region Cards

        /// <summary>
        /// Target for CardsShown; StartBarLerp counts toward this value.
        /// </summary>
        public int Cards { get; set; }

        [Binding]
        public int CardsShown
        {
            get { return _cardsShown; }
            set
            {
                _cardsShown = value;
                OnPropertyChanged("CardsShown");

                // Keeps the ratio text in step with both counts, so 7 cards against 10 needed
                // gives "7/10".
                CardRatioText = string.Format("{0}/{1}", value, CardsNeededShown);
            }
        }

        /// <summary>
        /// Target for CardsNeededShown; 0 means no more cards are needed and the ratio text shows
        /// the maxed label.
        /// </summary>
        public int CardsNeeded { get; set; }

        [Binding]
        public int CardsNeededShown
        {
            get { return _cardsNeededShown; }
            set
            {
                _cardsNeededShown = value;
                OnPropertyChanged("CardsNeededShown");

                CardRatioText = string.Format("{0}/{1}", CardsShown, value);
            }
        }

        [Binding]
        public string CardRatioText
        {
            get
            {
                // Returns the stored ratio while cards are still needed; at 0 or below it returns
                // the maxed label instead.
                if (CardsNeededShown > 0)
                {
                    return _cardRatioText;
                }

                // The first read starts a single text lookup and shows "MAXED!" meanwhile, then
                // raises the change again when the word arrives, so a lookup result of "Max"
                // becomes "MAX!".
                if (string.IsNullOrEmpty(_maxedText))
                {
                    _maxedText = "MAXED!";

                    _textProvider.GetText("maxed").Done(maxedText =>
                    {
                        _maxedText = string.Format("{0}!", maxedText.ToUpper());
                        OnPropertyChanged("CardRatioText");
                    });
                }

                return _maxedText;
            }
            set
            {
                _cardRatioText = value;
                OnPropertyChanged("CardRatioText");
            }
        }

        [Binding]
        public float CardRatio
        {
            get { return _cardRatio; }
            set
            {
                _cardRatio = value;
                OnPropertyChanged("CardRatio");
            }
        }

        [Binding]
        public bool CanUpgrade
        {
            get { return _canUpgrade; }
            set
            {
                _canUpgrade = value;
                OnPropertyChanged("CanUpgrade");
            }
        }

        [Binding]
        public AnimatorParameterTrigger CardBarTrigger
        {
            get { return _cardBarTrigger; }
        }

        #endregion

        #region Hitpoints

        public int Hitpoints { get; set; }

        [Binding]
        public int HitpointsShown
        {
            get { return _hitpointsShown; }
            set
            {
                _hitpointsShown = value;
                OnPropertyChanged("HitpointsShown");
            }
        }

        [Binding]
        public AnimatorParameterTrigger HitpointTrigger
        {
            get { return _hitpointTrigger; }
        }

        [Binding]
        public string HitpointIncreaseString
        {
            get { return _hitpointIncreaseString; }
            set
            {
                _hitpointIncreaseString = value;
                OnPropertyChanged("HitpointIncreaseString");
            }
        }

        #endregion

        #region Damage Per Hit

        public int DamagePerHit { get; set; }

        [Binding]
        public int DamagePerHitShown
        {
            get { return _damagePerHitShown; }
            set
            {
                _damagePerHitShown = value;
                OnPropertyChanged("DamagePerHitShown");
            }
        }

        [Binding]
        public AnimatorParameterTrigger DamageTrigger
        {
            get { return _damageTrigger; }
        }

        [Binding]
        public string DamagePerHitIncreaseText
        {
            get { return _damagePerHitInceaseText; }
            set
            {
                _damagePerHitInceaseText = value;
                OnPropertyChanged("DamagePerHitIncreaseText");
            }
        }

        #endregion

        #region Triggered by UI

        [Binding]
        public void OnWhiteOut()
        {
            _textProvider.GetText("level").Done(levelText =>
            {
                // Shows the next level inside a rich-text color tag, so a Level of 4 with the
                // looked-up word renders as that word followed by a colored 5.
                LevelText = String.Format("{0} <color=#FBED42FF>{1}</color>", levelText, Level + 1);
            },
            ex =>
            {
                // Falls back to the English word "Level" when the lookup fails.
                LevelText = String.Format("Level <color=#FBED42FF>{0}</color>", Level + 1);
                Log.Exception(
                    string.Format("Could not get text key: {0}", "level"),
                    "SoldierInfoViewModel.OnUpgradeButtonPressed()");
            });
        }

        /// <summary>
        /// Runs two chains at once. One counts CardsShown to Cards, then CardsNeededShown to
        /// CardsNeeded, and enables the upgrade if Cards reaches CardsNeeded. The other drains
        /// CardRatio to 0 and refills it to Cards/CardsNeeded capped at 1. First phases use
        /// barFillTime and second phases fillTime.
        /// </summary>
        [Binding]
        public void StartBarLerp()
        {
            var barFillTime = 2f;
            var fillTime = 1.25f;

            // Lerp the cards shown to the cards
            _countLerpController.CountTo(newValue =>
            {
                CardsShown = newValue;
            },
                CardsShown,
                Cards,
                barFillTime).Done(() =>
            {
                // The upgrade stays disabled while the needed count animates.
                CanUpgrade = false;

                // With CardsNeeded at 0, CardsNeededShown jumps to 0 so the ratio text shows the
                // maxed label, and the upgrade stays off.
                if (CardsNeeded > 0)
                {
                    _countLerpController.CountTo(newValue =>
                    {
                        CardsNeededShown = newValue;
                    },
                        CardsNeededShown,
                        CardsNeeded,
                        fillTime).Done(() =>
                    {
                        // For example, 12 cards against 10 needed enables the upgrade; 9 does not.
                        if (Cards >= CardsNeeded)
                        {
                            CanUpgrade = true;
                        }

                        // Play the animation for the cards UI element
                        CardBarTrigger.Set();
                    });
                }
                else
                {
                    CardsNeededShown = 0;
                    CardBarTrigger.Set();
                }
            });

            _countLerpController.CountTo(newValue =>
            {
                // The ratio count-up runs on decimals, so values are cast to and from float.
                CardRatio = (float)newValue;

            }, (decimal)CardRatio, 0m, barFillTime)
                .Done(() =>
                {
                    // Skips the refill when there are no cards. For example, 6 of 8 cards refills
                    // to 0.75 and 12 of 8 caps at 1; with CardsNeeded at 0, float division gives
                    // infinity, which the cap turns into 1.
                    if (Cards != 0)
                    {
                        _countLerpController.CountTo(newValue =>
                        {
                            CardRatio = (float)newValue;
                        }, (decimal)CardRatio, (decimal)Mathf.Min((float)Cards / (float)CardsNeeded, 1f), fillTime);
                    }
                });
        }

        [Binding]
        public void StartHitpointLerp()
        {
            // A much shorter count-up than the card bar, after which HitpointTrigger fires.
            _countLerpController.CountTo(newValue =>
            {
                HitpointsShown = newValue;
            },
                HitpointsShown,
                Hitpoints,
                0.15f).Done(() => HitpointTrigger.Set());
        }

        [Binding]
        public void StartDamageLerp()
        {
            // Same short count-up for damage, after which DamageTrigger fires.
            _countLerpController.CountTo(newValue =>
            {
                DamagePerHitShown = newValue;
            },
                DamagePerHitShown,
                DamagePerHit,
                0.15f).Done(() => DamageTrigger.Set());
        }

        [Binding]
        public void OnScreenTapped()
        {
            // Leaves this screen for the training ground state.
            _baseViewStateSignal.Fire(BaseViewState.TrainingGround);
        }

        #endregion
    }
}
