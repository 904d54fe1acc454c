using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Upgrade screen row for the university: how many research items the next level opens.
    /// </summary>
    [Binding]
    public class UniversityDetailsViewModel : ViewModel
    {
        private int _researchAdditions;

        [Binding]
        public int ResearchAdditions
        {
            get => _researchAdditions;
            set
            {
                _researchAdditions = value;
                OnPropertyChanged(nameof(ResearchAdditions));
            }
        }

        public class Factory : Factory<UniversityDetailsViewModel> { }
    }
}
