/*
 * Drives the land-claim confirm panel. The confirm button turns on when the land claimer reports a
 * selected tile and off when it removes all node selectors. The displayed price is fetched once at
 * construction and afterwards follows the provider's cost-change event. Confirm forwards to the
 * land claimer's purchase only in the LandClaim or TutorialLandClaim mapping states, while exit
 * returns the mapping state to Default.
 */
using System;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using Zenject;


namespace Ixnovio.Mobile.Modules.Mapping
{
    [UnityWeld.Binding.Binding]
    public class LandClaimViewModel : ViewModel
    {
        private MappingStateSignal _mappingStateSignal;
        private ILandClaimer _landClaimer;
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        
        private bool _confirmButtonActive = false;
        private int _price = 0;

        [Inject]
        public LandClaimViewModel(MappingStateSignal mappingStateSignal, ILandClaimer landClaimer, ITileEntityProvider towerProviderBridge, IPlayerBuildingsProvider playerBuildingsProvider)
        {
            _mappingStateSignal = mappingStateSignal;
            _landClaimer = landClaimer;
            _playerBuildingsProvider = playerBuildingsProvider;
            
            _landClaimer.OnTileSelected += OnTileSelected;
            _landClaimer.OnRemoveAllNodeSelectors += OnRemoveAllNodeSelectors;
            
            _playerBuildingsProvider.OnVacancyCostChange += OnParcelPriceChanged;            
            // A failed fetch is only logged, which leaves Price at 0 until a cost-change event
            // arrives.
            _playerBuildingsProvider.GetVacancyCost().Done(cost =>
            {
                Price = cost.ResourceValue;
            }, ex => { Log.Exception(ex.Message, "LandClaimViewModel.Inject");});
        }

        [UnityWeld.Binding.Binding]
        public bool ConfirmButtonActive
        {
            get { return _confirmButtonActive; }
            set
            {
                _confirmButtonActive = value;
                OnPropertyChanged("ConfirmButtonActive");
            }
        }
        
        [UnityWeld.Binding.Binding]
        public int Price
        {
            get { return _price; }
            set
            {
                _price = value;
                OnPropertyChanged("Price");
            }
        }

        void OnTileSelected()
        {
            ConfirmButtonActive = true;
        }
        
        void OnRemoveAllNodeSelectors()
        {
            ConfirmButtonActive = false;
        }

        void OnParcelPriceChanged(Resource newParcelPrice)
        {
            Price = newParcelPrice.ResourceValue;
        }

        [UnityWeld.Binding.Binding]
        public void OnExitButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.Default);
        }
        
        [UnityWeld.Binding.Binding]
        public void OnConfirmButtonPressed()
        {
            // Presses in any other mapping state are ignored, so a late tap after leaving the
            // claim state does nothing.
            if (_mappingStateSignal.CurrentState == MappingState.LandClaim ||
                _mappingStateSignal.CurrentState == MappingState.TutorialLandClaim)
            {
                _landClaimer.ConfirmPurchase();
            }
        }
    }
}
