/*
 * Zenject signal that passes a single grid Node to its subscribers.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Ixnovio.Grid;
    using Zenject;

    public class OnHoverOverNodeSignal : Signal<Node, OnHoverOverNodeSignal>
    {
    }
}
