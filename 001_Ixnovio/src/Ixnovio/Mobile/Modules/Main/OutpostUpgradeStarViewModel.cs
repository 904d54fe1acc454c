using Ixnovio.Mobile.Modules.Baseview;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// One star of the outpost upgrade panel: the base building's star with its own factory, as
    /// the main module binds it.
    /// </summary>
    public class OutpostUpgradeStarViewModel : UpgradeStarViewModel
    {
        public new class Factory : Factory<OutpostUpgradeStarViewModel> { }
    }
}
