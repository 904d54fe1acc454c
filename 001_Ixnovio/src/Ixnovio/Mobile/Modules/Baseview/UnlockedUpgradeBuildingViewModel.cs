using System.Collections.Generic;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Great Hall upgrade screen row: a building type the next level introduces, or of which it
    /// allows more.
    /// </summary>
    [Binding]
    public class UnlockedUpgradeBuildingViewModel : ViewModel
    {
        private KeyValuePair<ParcelBuildingTypeEntry, int> _buildingType;
        private bool _isNewBuilding;
        private uint _additionalBuildings;

        /// <summary>
        /// The type and the level whose model is shown.
        /// </summary>
        [Binding]
        public KeyValuePair<ParcelBuildingTypeEntry, int> BuildingType
        {
            get => _buildingType;
            set
            {
                _buildingType = value;
                OnPropertyChanged(nameof(BuildingType));
            }
        }

        [Binding]
        public bool IsNewBuilding
        {
            get => _isNewBuilding;
            set
            {
                _isNewBuilding = value;
                OnPropertyChanged(nameof(IsNewBuilding));
            }
        }

        [Binding]
        public uint AdditionalBuildings
        {
            get => _additionalBuildings;
            set
            {
                _additionalBuildings = value;
                OnPropertyChanged(nameof(AdditionalBuildings));
            }
        }

        public class Factory : Factory<UnlockedUpgradeBuildingViewModel> { }
    }
}
