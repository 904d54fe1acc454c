using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Popup stacked over the Great Hall screen. It tells why no citizen can be claimed yet (the
    /// countdown, or that houses and farms are full) and, right after an ad, how long the tax boost
    /// lasts. TownHallViewModel keeps its fields current.
    /// </summary>
    [Binding]
    public class GreatHallAlertViewModel : ViewModel
    {
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private bool _justWatchedAd;
        private bool _needsHouse;
        private bool _needsFarm;
        private string _timeUntilNextCitizenText;
        private string _taxBoostTimeLeftText;

        [Inject]
        public GreatHallAlertViewModel(BaseViewStateSignal baseViewStateSignal)
        {
            _baseViewStateSignal = baseViewStateSignal;
        }

        [Binding]
        public bool JustWatchedAd
        {
            get => _justWatchedAd;
            set
            {
                _justWatchedAd = value;
                OnPropertyChanged(nameof(JustWatchedAd));
            }
        }

        [Binding]
        public bool NeedsHouse
        {
            get => _needsHouse;
            set
            {
                _needsHouse = value;
                OnPropertyChanged(nameof(NeedsHouse));
            }
        }

        [Binding]
        public bool NeedsFarm
        {
            get => _needsFarm;
            set
            {
                _needsFarm = value;
                OnPropertyChanged(nameof(NeedsFarm));
            }
        }

        [Binding]
        public string TimeUntilNextCitizenText
        {
            get => _timeUntilNextCitizenText;
            set
            {
                _timeUntilNextCitizenText = value;
                OnPropertyChanged(nameof(TimeUntilNextCitizenText));
            }
        }

        [Binding]
        public string TaxBoostTimeLeftText
        {
            get => _taxBoostTimeLeftText;
            set
            {
                _taxBoostTimeLeftText = value;
                OnPropertyChanged(nameof(TaxBoostTimeLeftText));
            }
        }

        /// <summary>
        /// Back to the Great Hall screen, which the popup was opened from.
        /// </summary>
        [Binding]
        public void OnExitButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.TownHall);
        }
    }
}
