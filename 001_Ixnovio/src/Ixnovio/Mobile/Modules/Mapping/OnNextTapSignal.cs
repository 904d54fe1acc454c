/*
 * Zenject signal with no payload.
 */
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping {

    public class OnNextTapSignal : Signal<OnNextTapSignal> {

    }
}
