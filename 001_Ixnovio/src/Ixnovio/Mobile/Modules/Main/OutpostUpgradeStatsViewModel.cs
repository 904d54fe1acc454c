using Ixnovio.Api.Poco;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// Stat row of the outpost upgrade panel: the base building's stat row (current, next and max
    /// value) labelled by a description and the resource the outpost produces.
    /// </summary>
    [Binding]
    public class OutpostUpgradeStatsViewModel : UpgradeStatsViewModel
    {
        private string _description;

        [Inject]
        public OutpostUpgradeStatsViewModel(ITextProvider textProvider) : base(textProvider)
        {
        }

        [Binding]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Only its ResourceType is set, to pick the icon.
        /// </summary>
        [Binding]
        public Resource StatResourceType { get; } = new Resource();

        public new class Factory : Factory<OutpostUpgradeStatsViewModel> { }
    }
}
