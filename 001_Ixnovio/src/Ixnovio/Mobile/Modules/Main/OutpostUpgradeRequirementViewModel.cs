using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// One resource cost of an outpost upgrade, with the amount the player holds; the upgrade
    /// provider fills it once per opening of the panel.
    /// </summary>
    [Binding]
    public class OutpostUpgradeRequirementViewModel : ViewModel
    {
        private int _requiredAmount;
        private int _currentAmount;
        private bool _meetsRequirement;
        private ItemTypeEnum _resourceType;

        [Binding]
        public int RequiredAmount
        {
            get { return _requiredAmount; }
            set
            {
                _requiredAmount = value;
                OnPropertyChanged("RequiredAmount");
            }
        }

        [Binding]
        public int CurrentAmount
        {
            get { return _currentAmount; }
            set
            {
                _currentAmount = value;
                OnPropertyChanged("CurrentAmount");
            }
        }

        [Binding]
        public bool MeetsRequirement
        {
            get { return _meetsRequirement; }
            set
            {
                _meetsRequirement = value;
                OnPropertyChanged("MeetsRequirement");
            }
        }

        [Binding]
        public ItemTypeEnum ResourceType
        {
            get { return _resourceType; }
            set
            {
                _resourceType = value;
                OnPropertyChanged("ResourceType");
            }
        }

        public class Factory : Factory<OutpostUpgradeRequirementViewModel> { }
    }
}
