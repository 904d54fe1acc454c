using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// One resource and its amount, as the loot a scouted or attacked base still holds.
    /// </summary>
    [Binding]
    public class ResourceCellViewModel : ViewModel
    {
        private ItemTypeEnum _resourceType;
        private int _quantity;

        [Binding]
        public ItemTypeEnum ResourceType
        {
            get => _resourceType;
            set
            {
                _resourceType = value;
                OnPropertyChanged(nameof(ResourceType));
            }
        }

        [Binding]
        public int Quantity => _quantity;

        public void SetQuantity(int quantity)
        {
            _quantity = quantity;
            OnPropertyChanged(nameof(Quantity));
        }

        public class Factory : Factory<ResourceCellViewModel> { }
    }
}
