/*
 * Zenject signal that passes a Vector2 to its listeners.
 */
using Zenject;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping{
    public class DragPlayerSignal : Signal<Vector2, DragPlayerSignal>
    {

    }
}
