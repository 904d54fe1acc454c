/*
 * Zenject signal without arguments, so subscribers are notified but receive no data.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Zenject;

    public class UpgradeSignal : Signal<UpgradeSignal>
    {
    }
}
