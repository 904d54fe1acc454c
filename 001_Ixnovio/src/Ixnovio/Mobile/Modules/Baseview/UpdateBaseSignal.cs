/*
 * Zenject signal without payload, so subscribers receive only the notification.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Zenject;

    public class UpdateBaseSignal : Signal<UpdateBaseSignal>
    {
    }
}
