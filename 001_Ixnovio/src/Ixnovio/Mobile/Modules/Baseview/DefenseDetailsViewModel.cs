using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Upgrade screen row for a defensive building: its damage type and range at the next level.
    /// </summary>
    [Binding]
    public class DefenseDetailsViewModel : ViewModel
    {
        private string _damageType;
        private int _range;

        [Binding]
        public string DamageType
        {
            get => _damageType;
            set
            {
                _damageType = value;
                OnPropertyChanged(nameof(DamageType));
            }
        }

        [Binding]
        public int Range
        {
            get => _range;
            set
            {
                _range = value;
                OnPropertyChanged(nameof(Range));
            }
        }

        public class Factory : Factory<DefenseDetailsViewModel> { }
    }
}
