/*
 * Drives the citizen-collection screen. StartCitizenCount raises the shown citizen count by one,
 * flags a collection in progress and fires the count trigger. StartTaxRateCount animates the shown
 * tax rate up to TaxRate and then fires the tax trigger. Tapping the screen signals the town hall
 * view state.
 */
using RSG;
using UnityWeld;
using UnityWeld.Binding;
using UnityEngine;
using UnityEngine.UI;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class CitizenCollectionViewModel : ViewModel
    {
        public delegate void ClaimCitizenEndEventHandler();

        public event ClaimCitizenEndEventHandler ClaimCitizenEndEvent;
        /// <summary>
        /// Set true when counting starts. It is cleared only in OnClaimCitizenEnd, and only when
        /// that event has a subscriber.
        /// </summary>
        public bool CollectingCitizen { get; set; }

        private ICountLerpController _countLerpController;
        private BaseViewStateSignal _baseViewStateSignal;

        private int _citizenCountShown;

        [Binding]
        public int CitizenCountShown
        {
            get
            {
                return _citizenCountShown;
            }
            
            set
            {
                _citizenCountShown = value;
                OnPropertyChanged("CitizenCountShown");
            }
        }

        private AnimatorParameterTrigger _citizenCountTrigger = new AnimatorParameterTrigger(setToDefaultDirectly: false);

        [Binding]
        public AnimatorParameterTrigger CitizenCountTrigger
        {
            get { return _citizenCountTrigger; }
        }

        private int _taxRateShown;

        [Binding]
        public int TaxRateShown
        {
            get
            {
                return _taxRateShown;
            }

            set
            {
                _taxRateShown = value;
                OnPropertyChanged("TaxRateShown");
            }
        }

        private AnimatorParameterTrigger _taxRateTrigger = new AnimatorParameterTrigger(setToDefaultDirectly: false);

        [Binding]
        public AnimatorParameterTrigger TaxRateTrigger
        {
            get { return _taxRateTrigger; }
        }
        /// <summary>
        /// Target for StartTaxRateCount; it is not bound, so it must be set before the count
        /// starts.
        /// </summary>
        public int TaxRate { get; set; }

        private string _taxIncreaseString;

        [Binding]
        public string TaxIncreaseString
        {
            get
            {
                return _taxIncreaseString;
            }
            set
            {
                _taxIncreaseString = value;
                OnPropertyChanged("TaxIncreaseString");
            }
        }

        [Inject]
        public CitizenCollectionViewModel(ICountLerpController countLerpController, BaseViewStateSignal baseViewStateSignal)
        {
            _countLerpController = countLerpController;
            _baseViewStateSignal = baseViewStateSignal;
        }

        [Binding]
        public void StartCitizenCount()
        {
            CollectingCitizen = true;
            CitizenCountShown++;
            CitizenCountTrigger.Set();
        }

        [Binding]
        public void StartTaxRateCount()
        {
            // Each value the controller reports is written through TaxRateShown, so every step
            // raises a change notification. The count runs from the value now shown to TaxRate
            // over 0.75 seconds. The trigger fires only once the count finishes.
            _countLerpController.CountTo(newValue => { TaxRateShown = newValue; }, TaxRateShown, TaxRate,
                timeToTake: 0.75f).Done(() => { TaxRateTrigger.Set(); });
        }

        [Binding]
        public void OnScreenTapped()
        {
            _baseViewStateSignal.Fire(BaseViewState.TownHall);
        }

        [Binding]
        public void OnClaimCitizenEnd()
        {
            // With no subscriber this returns early and CollectingCitizen stays true.
            if (ClaimCitizenEndEvent == null)
            {
                return;
            }

            CollectingCitizen = false;
            ClaimCitizenEndEvent();
        }
    }
}
