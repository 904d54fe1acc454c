/*
 * Zenject signal with no payload, so firing it only notifies subscribers.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Zenject;

    public class StartResearchSignal : Signal<StartResearchSignal>
    {
    }
}
