using System.Collections.Generic;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// One icon of the level strip on the upgrade screen: a building type at a level, lit when it
    /// is the current one, with an arrow towards the next, or a blank for a level not known yet.
    /// </summary>
    [Binding]
    public class UpgradeIconViewModel : ViewModel
    {
        private KeyValuePair<ParcelBuildingTypeEntry, int> _buildingTypeLevel;
        private bool _isActive;
        private bool _isArrowActive;
        private bool _isUnknown;

        [Binding]
        public KeyValuePair<ParcelBuildingTypeEntry, int> BuildingTypeLevel
        {
            get => _buildingTypeLevel;
            set
            {
                _buildingTypeLevel = value;
                OnPropertyChanged(nameof(BuildingTypeLevel));
            }
        }

        [Binding]
        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        [Binding]
        public bool IsArrowActive
        {
            get => _isArrowActive;
            set
            {
                _isArrowActive = value;
                OnPropertyChanged(nameof(IsArrowActive));
            }
        }

        [Binding]
        public bool isUnknown
        {
            get => _isUnknown;
            set
            {
                _isUnknown = value;
                OnPropertyChanged(nameof(isUnknown));
            }
        }

        public class Factory : Factory<UpgradeIconViewModel> { }
    }
}
