/*
 * Zenject signal that passes a single GridPosition to its subscribers.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Ixnovio.Grid;
    using Zenject;

    public class RecalculateWallsSignal : Signal<GridPosition, RecalculateWallsSignal>
    {
    }
}
