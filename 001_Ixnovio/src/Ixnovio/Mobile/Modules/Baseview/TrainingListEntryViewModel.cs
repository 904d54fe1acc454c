/*
 * Holds one row of the training list: a troop, its card count, the count needed for the next
 * level, a level label, a gold upgrade cost and a selection flag, each raised to bound views
 * through change notifications. CardCountRatioString, CardCountRatio, CanUpgrade and NotMaxedOut
 * are computed from the two counts, so the count setters raise notifications for them too.
 * Pressing the card toggles selection and fires the shared selection signal, and the upgrade
 * button switches the base view state.
 */
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class TrainingListEntryViewModel : ViewModel
    {
        /// <summary>
        /// Both counts start at 1, so before they are set the ratio reads 1/1 and CanUpgrade is
        /// true.
        /// </summary>
        private int _cardCount = 1;
        private int _nextLevelCardCount = 1;

        private BaseViewStateSignal _baseViewStateSignal;
        private TrainingCardSelectedSignal _trainingCardSelectedSignal;
        private IDialogService _dialogService;

        private TroopUnit _troop;
        private TroopTypeEnum _troopType;
        private bool _available;
        private string _levelText;
        private int _upgradeCost;
        private bool _selected;

        /// <summary>
        /// The constructor is private, so entries come from Zenject through the nested Factory,
        /// which supplies the signals and the dialog service.
        /// </summary>
        [Inject]
        private TrainingListEntryViewModel(BaseViewStateSignal baseViewStateSignal, TrainingCardSelectedSignal trainingCardSelectedSignal, IDialogService dialogService)
        {
            _baseViewStateSignal = baseViewStateSignal;
            _trainingCardSelectedSignal = trainingCardSelectedSignal;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Assigning a troop also sets TroopType from it, and the training ground matches and
        /// filters entries on that value.
        /// </summary>
        public TroopUnit Troop
        {
            get { return _troop; }
            set
            {
                _troop = value; 
                TroopType = _troop.TroopType;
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
        
        [Binding]
        public bool Available
        {
            get { return _available; }
            set
            {
                _available = value;
                OnPropertyChanged("Available");
            }
        }

        [Binding]
        public int CardCount
        {
            get {return _cardCount;}
            set
            {
                // The computed properties read this count, so their notifications are raised here
                // as well.
                _cardCount = value;
                OnPropertyChanged("CardCount");
                OnPropertyChanged("CanUpgrade");
                OnPropertyChanged("CardCountRatioString");
                OnPropertyChanged("CardCountRatio");
            }
        }

        [Binding]
        public int NextLevelCardCount
        {
            get {return _nextLevelCardCount;}
            set
            {
                // NotMaxedOut depends only on this count, so only this setter raises it.
                _nextLevelCardCount = value;
                OnPropertyChanged("NextLevelCardCount");
                OnPropertyChanged("CanUpgrade");
                OnPropertyChanged("CardCountRatioString");
                OnPropertyChanged("CardCountRatio");
                OnPropertyChanged("NotMaxedOut");
            }
        }

        [Binding]
        public string CardCountRatioString
        {
            // E.g. 3 of 5 cards reads 3/5.
            get { return CardCount + "/" + NextLevelCardCount; }
        }

        [Binding]
        public float CardCountRatio
        {
            // Float division, so 3 of 5 gives 0.6; with NextLevelCardCount 0 the result is
            // infinity, or NaN when CardCount is also 0.
            get { return (float) CardCount / (float) NextLevelCardCount; }
        }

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

        [Binding]
        public int UpgradeCost
        {
            get { return _upgradeCost; }
            set
            {
                _upgradeCost = value; 
                OnPropertyChanged("UpgradeCost");
            }
        }

        [Binding]
        public bool CanUpgrade
        {
            // With NextLevelCardCount 0 this is true for any count of 0 or more.
            get { return CardCount >= NextLevelCardCount; }
        }

        [Binding]
        public bool NotMaxedOut
        {
            get { return NextLevelCardCount > 0; }
        }

        [Binding]
        public bool Selected
        {
            get {return _selected;}
            set {
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }

        [Binding]
        public void OnCardPressed()
        {
            // The signal fires before Selected is set because its listener clears every shown
            // entry, this one included.
            if (!Selected)
            {
                _trainingCardSelectedSignal.Fire(Troop);
                Selected = true;
            }
            else
            {
                Selected = false;
            }
        }

        [Binding]
        public void OnUpgradeButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.TroopUpgrade);
        }

        /// <summary>
        /// Zenject placeholder factory; Create builds an entry with its constructor dependencies
        /// injected.
        /// </summary>
        public class Factory : Factory<TrainingListEntryViewModel>
        {
        }
    }
}
