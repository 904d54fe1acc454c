/*
 * Battle screen view model that exposes the timer, building counts, destruction percentage, star
 * banner text, and troop and loot lists to UnityWeld bindings. It adds sounds and animator
 * triggers on top of the star state kept in BattleStarsViewModel. Setting CurrentBuildings derives
 * a destruction fraction, which the injected lerp controller then counts toward, rewriting the
 * percentage string at each step. Bound methods called from the view drive banner and star
 * sequencing and the surrender action. CanShowNextBanner and StarsToFinishMoving are plain
 * properties with no change notification.
 */
using Ixnovio.Battle;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class BattleViewModel : BattleStarsViewModel
    {
        private AnimatorParameterTrigger _nextBannerTrigger = new AnimatorParameterTrigger();
        private AnimatorParameterTrigger _resetStartsTrigger = new AnimatorParameterTrigger();
        private ISoundProvider _soundProvider;
        private ISoundService _soundService;

        private string _starBannerText;
        private int _timeLeft = 123;
        private int _totalBuildings = 1;
        private int _currentBuildings = 1;
        private readonly ICountLerpController _countLerpController;
        private float _destructionPercentage;
        private string _destructionPercentageString;
        private UnityWeld.Binding.ObservableList<PreparedTroopViewModel> _preparedTroops =
            new UnityWeld.Binding.ObservableList<PreparedTroopViewModel>();
        private UnityWeld.Binding.ObservableList<ResourceCellViewModel> _lootAvailable =
            new UnityWeld.Binding.ObservableList<ResourceCellViewModel>();
        private UnityWeld.Binding.ObservableList<GainedResourceBarViewModel> _lootGained =
            new UnityWeld.Binding.ObservableList<GainedResourceBarViewModel>();

        [Inject]
        public BattleViewModel(ICountLerpController countLerpController, ISoundProvider soundProvider, ISoundService soundService)
        {
            _countLerpController = countLerpController;
            _soundProvider = soundProvider;
            _soundService = soundService;
            CanShowNextBanner = true;
            StarsToFinishMoving = 0;
        }

        public IBattle Battle { get; set; }
        public bool CanShowNextBanner { get; set; }
        public int StarsToFinishMoving { get; set; }

        [Binding]
        public string StarBannerText
        {
            get => _starBannerText;
            set
            {
                _starBannerText = value;
                OnPropertyChanged(nameof(StarBannerText));
                NextBannerTrigger.Set();
                // The whoosh plays from a callback handed to SoundsEffects.Done rather than
                // directly.
                _soundProvider.SoundsEffects.Done(soundEffects => _soundService.PlayEffect(soundEffects.StarBannerWhooshSound));
            }
        }

        [Binding]
        public AnimatorParameterTrigger NextBannerTrigger => _nextBannerTrigger;

        [Binding]
        public AnimatorParameterTrigger ResetStarsTrigger => _resetStartsTrigger;

        [Binding]
        public int Timeleft
        {
            get => _timeLeft;
            set
            {
                _timeLeft = value;
                OnPropertyChanged(nameof(Timeleft));
            }
        }

        [Binding]
        public float DestructionPercentage
        {
            get => _destructionPercentage;
            set
            {
                // The field is not assigned here. The lerp controller counts from the current
                // value to the new one over 0.5, and each callback step stores the intermediate
                // value, notifies, and refreshes the string. Until the count finishes, the getter
                // returns the old value or an in-between one.
                _countLerpController.CountTo(val =>
                {
                    _destructionPercentage = (float)val;
                    OnPropertyChanged(nameof(DestructionPercentage));
                    // Truncates toward zero, so 0.256 becomes "25%".
                    DestructionPercentageString = $"{(int)(_destructionPercentage * 100)}%";
                }, (decimal)_destructionPercentage, (decimal)value, 0.5f);
            }
        }

        [Binding]
        public string DestructionPercentageString
        {
            get => _destructionPercentageString;
            set
            {
                _destructionPercentageString = value;
                OnPropertyChanged(nameof(DestructionPercentageString));
            }
        }

        [Binding]
        public int TotalBuildings
        {
            get => _totalBuildings;
            set
            {
                _totalBuildings = value;
                OnPropertyChanged(nameof(TotalBuildings));
            }
        }

        public override void ResetView()
        {
            base.ResetView();
            CanShowNextBanner = true;
            ResetStarsTrigger.Set();
            // Goes through the setter, so the shown percentage counts back down from its current
            // value to zero.
            DestructionPercentage = 0;
        }


        [Binding]
        public int CurrentBuildings
        {
            get => _currentBuildings;
            set
            {
                _currentBuildings = value;
                // A TotalBuildings of 0 gives 0 instead of dividing by zero. Otherwise, 15 of 20
                // buildings left gives 1 - 15/20 = 0.25, shown as 25% destroyed. TotalBuildings
                // must be set before this for the right total to be used.
                DestructionPercentage = TotalBuildings == 0 ? 0f : 1f - (float)CurrentBuildings / (float)TotalBuildings;
                OnPropertyChanged(nameof(DestructionPercentage));
                OnPropertyChanged(nameof(CurrentBuildings));
            }
        }

        [Binding]
        public UnityWeld.Binding.ObservableList<PreparedTroopViewModel> PreparedTroops
        {
            get => _preparedTroops;
            set
            {
                _preparedTroops = value;
                OnPropertyChanged(nameof(PreparedTroops));
            }
        }

        [Binding]
        public UnityWeld.Binding.ObservableList<ResourceCellViewModel> LootAvailable
        {
            get => _lootAvailable;
            set
            {
                _lootAvailable = value;
                OnPropertyChanged(nameof(LootAvailable));
            }
        }

        [Binding]
        public UnityWeld.Binding.ObservableList<GainedResourceBarViewModel> LootGained
        {
            get => _lootGained;
            set
            {
                _lootGained = value;
                OnPropertyChanged(nameof(LootGained));
            }
        }

        [Binding]
        public void SurrenderFromBattle()
        {
            Battle.Surrender();
        }

        [Binding]
        public void SetCanShowNextBanner()
        {
            _soundProvider.SoundsEffects.Done(soundEffects => _soundService.PlayEffect(soundEffects.StarFlyingSound));
            CanShowNextBanner = true;
        }

        [Binding]
        public void SetStarFinishedMoving()
        {
            // Counts down the stars still moving, one call for each star animation the view
            // reports as finished.
            StarsToFinishMoving--;
        }

        [Binding]
        public void LightNextStar()
        {
            // Lights the first unlit star in the order first, second, third. If all three are lit,
            // nothing changes but the settle sound still plays.
            if (!FirstStarIsLit)
                FirstStarIsLit = true;
            else if (!SecondStarIsLit)
                SecondStarIsLit = true;
            else if (!ThirdStarIsLit)
                ThirdStarIsLit = true;
            _soundProvider.SoundsEffects.Done(soundEffects => _soundService.PlayEffect(soundEffects.StarSettleSound));
        }
    }
}
