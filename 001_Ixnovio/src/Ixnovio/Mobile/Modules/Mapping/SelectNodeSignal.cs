/*
 * Zenject signal that passes a ParcelPriceViewModel to its listeners.
 */
using Zenject;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.Mapping{

    public class SelectNodeSignal : Signal<ParcelPriceViewModel, SelectNodeSignal>{
        
    }

}
