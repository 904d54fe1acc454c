/*
 * Empty bindable view model with a nested Zenject factory type that creates instances through the
 * container.
 */
using UnityWeld.Binding;
using Ixnovio.Mobile.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class MapTutorialViewModel : ViewModel
    {
        public class Factory : Factory<MapTutorialViewModel>
        {

        }

        [Inject]
        public MapTutorialViewModel()
        {

        }
    }
}
