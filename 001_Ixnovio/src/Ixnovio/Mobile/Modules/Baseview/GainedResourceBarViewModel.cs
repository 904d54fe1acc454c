using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// The player's storage bar of one resource during a battle: what was held before, plus what
    /// has been plundered so far, against the storage capacity.
    /// </summary>
    [Binding]
    public class GainedResourceBarViewModel : ViewModel
    {
        private ItemTypeEnum _resourceType;
        private int _maxCapacity;
        private int _startingValue;
        private int _gained;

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
        public int Gained => _gained;

        [Binding]
        public string GainedText => $"+{_gained}";

        /// <summary>
        /// Share of the capacity held before the battle, 0 to 1.
        /// </summary>
        [Binding]
        public float StartingFill => _maxCapacity > 0 ? Mathf.Clamp01((float)_startingValue / _maxCapacity) : 0f;

        /// <summary>
        /// Share of the capacity held with the plunder added, 0 to 1: 400 held and 200 gained of
        /// 1000 gives 0.6.
        /// </summary>
        [Binding]
        public float FillAmount => _maxCapacity > 0 ? Mathf.Clamp01((float)(_startingValue + _gained) / _maxCapacity) : 0f;

        public void SetInitialValues(int maxCapacity, int currentValue)
        {
            _maxCapacity = maxCapacity;
            _startingValue = currentValue;
            OnPropertyChanged(nameof(StartingFill));
            OnPropertyChanged(nameof(FillAmount));
        }

        public void SetQuantity(int gained)
        {
            _gained = gained;
            OnPropertyChanged(nameof(Gained));
            OnPropertyChanged(nameof(GainedText));
            OnPropertyChanged(nameof(FillAmount));
        }

        public class Factory : Factory<GainedResourceBarViewModel> { }
    }
}
