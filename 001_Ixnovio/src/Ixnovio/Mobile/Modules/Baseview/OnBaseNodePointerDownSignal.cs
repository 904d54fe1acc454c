/*
 * Zenject signal type carrying a GridPosition payload, with no members of its own.
 */
using Ixnovio.Grid;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
    public class OnBaseNodePointerDownSignal : Signal<GridPosition, OnBaseNodePointerDownSignal> {
    }
}
