using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// The prompt asking the player to rate the game. The stars come from the star widget
    /// (RateGameViewStarController) through StarCount; a rating of MinimumStarsForStore or more
    /// goes on to the store. Either button ends the prompt.
    /// </summary>
    [Binding]
    public class RateGameViewModel : ViewModel
    {
        private const int MinimumStarsForStore = 4;

        private readonly IRateService _rateService;
        private int _starCount;

        public event OnRateGameViewFinishedHandler OnRateGameViewFinished;

        [Inject]
        public RateGameViewModel(IRateService rateService)
        {
            _rateService = rateService;
        }

        [Binding]
        public int StarCount
        {
            get { return _starCount; }
            set
            {
                _starCount = value;
                OnPropertyChanged("StarCount");
                OnPropertyChanged("CanSubmit");
            }
        }

        [Binding]
        public bool CanSubmit
        {
            get { return _starCount > 0; }
        }

        [Binding]
        public void OnSubmitButtonPressed()
        {
            if (!CanSubmit)
            {
                return;
            }

            if (_starCount >= MinimumStarsForStore)
            {
                _rateService.RateApp();
            }

            Finish();
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            Finish();
        }

        private void Finish()
        {
            StarCount = 0;
            if (OnRateGameViewFinished != null)
            {
                OnRateGameViewFinished();
            }
        }
    }
}
