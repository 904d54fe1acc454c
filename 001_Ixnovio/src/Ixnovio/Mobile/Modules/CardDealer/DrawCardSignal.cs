/*
 * Parameterless Zenject signal that BuyCard fires when a draw starts.
 */
using Zenject;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    public class DrawCardSignal : Signal<DrawCardSignal>
    {
    }
}
