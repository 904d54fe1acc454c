using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// The bubble over the Great Hall (the scene object CitizenBubbleGO, which GreatHallController
    /// parents and shows). It lights up when a citizen can be claimed; a tap claims it, or opens
    /// the Great Hall screen while none is due.
    /// </summary>
    [Binding]
    public class CitizenCollectionBubbleViewModel : ViewModel, ITickable
    {
        private readonly TownHallViewModel _townHallViewModel;
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly ITime _time;
        private bool _citizenReady;
        private float _checkTime = 1f;

        [Inject]
        public CitizenCollectionBubbleViewModel(GameObject citizenBubbleGO, TownHallViewModel townHallViewModel, BaseViewStateSignal baseViewStateSignal, ITime time)
        {
            CitizenBubbleGO = citizenBubbleGO;
            _townHallViewModel = townHallViewModel;
            _baseViewStateSignal = baseViewStateSignal;
            _time = time;
        }

        public GameObject CitizenBubbleGO { get; }

        [Binding]
        public bool CitizenReady
        {
            get => _citizenReady;
            set
            {
                _citizenReady = value;
                OnPropertyChanged(nameof(CitizenReady));
            }
        }

        [Binding]
        public string TimeUntilNextCitizenText => _townHallViewModel.TimeUntilNextCitizenText;

        /// <summary>
        /// Rechecked about once a second, as the Great Hall screen refreshes its countdown.
        /// </summary>
        public void Tick()
        {
            if (_checkTime >= 1f)
            {
                bool citizenReady = _townHallViewModel.CanPressClaimCitizen && _townHallViewModel.NextCitizenDateTime < IxnovioTime.UtcNow;
                if (citizenReady != CitizenReady)
                {
                    CitizenReady = citizenReady;
                }
                OnPropertyChanged(nameof(TimeUntilNextCitizenText));
                _checkTime = 0f;
            }
            _checkTime += _time.DeltaTime;
        }

        [Binding]
        public void OnBubblePressed()
        {
            if (CitizenReady)
            {
                CitizenReady = false;
                _townHallViewModel.OnClaimCitizenButtonPressed();
            }
            else
            {
                _baseViewStateSignal.Fire(BaseViewState.TownHall);
            }
        }
    }
}
