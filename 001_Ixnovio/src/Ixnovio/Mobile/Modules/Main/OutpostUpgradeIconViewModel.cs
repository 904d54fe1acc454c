using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// One level icon of the outpost upgrade panel's row of four: inactive icons are hidden, an
    /// unknown one shows a question mark, and the arrow marks the step being upgraded.
    /// </summary>
    [Binding]
    public class OutpostUpgradeIconViewModel : ViewModel
    {
        private KeyValuePair<BuildingTypeEnum, int> _buildingTypeLevel;
        private bool _isActive;
        private bool _isArrowActive;
        private bool _isUnknown;

        [Binding]
        public KeyValuePair<BuildingTypeEnum, int> BuildingTypeLevel
        {
            get { return _buildingTypeLevel; }
            set
            {
                _buildingTypeLevel = value;
                OnPropertyChanged("BuildingTypeLevel");
            }
        }

        [Binding]
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        [Binding]
        public bool IsArrowActive
        {
            get { return _isArrowActive; }
            set
            {
                _isArrowActive = value;
                OnPropertyChanged("IsArrowActive");
            }
        }

        [Binding]
        public bool isUnknown
        {
            get { return _isUnknown; }
            set
            {
                _isUnknown = value;
                OnPropertyChanged("isUnknown");
            }
        }

        public class Factory : Factory<OutpostUpgradeIconViewModel> { }
    }
}
