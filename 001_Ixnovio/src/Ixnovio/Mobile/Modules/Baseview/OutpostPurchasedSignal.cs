/*
 * Zenject signal that passes a single BuildingTypeEntry to its subscribers.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Api.Poco;
    using Zenject;

    public class OutpostPurchasedSignal : Signal<BuildingTypeEntry, OutpostPurchasedSignal>
    {

    }
}
