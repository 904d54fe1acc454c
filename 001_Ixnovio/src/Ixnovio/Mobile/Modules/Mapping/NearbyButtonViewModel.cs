/*
 * Bindable state for the nearby button: an active flag that starts true, and a press handler that
 * fires MappingState.Nearby on the mapping state signal.
 */
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class NearbyButtonViewModel : ViewModel
    {
        private MappingStateSignal _mappingStateSignal;

        private bool _nearbyButtonActive = true;

        public NearbyButtonViewModel(MappingStateSignal mappingStateSignal)
        {
            _mappingStateSignal = mappingStateSignal;
        }


        [Binding]
        public bool NearbyButtonActive
        {
            get { return _nearbyButtonActive; }
            set
            {
                // Stores the flag and raises NearbyButtonActive so the bound button updates.
                _nearbyButtonActive = value;
                OnPropertyChanged("NearbyButtonActive");
            }
        }

        [Binding]
        public void OnNearbyButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.Nearby);
        }
    }

}
