/*
 * Zenject signal that passes a MapBuilding to its listeners.
 */
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping {

    public class BuildingWasRenderedSignal: Signal<MapBuilding, BuildingWasRenderedSignal> {
    }

}
