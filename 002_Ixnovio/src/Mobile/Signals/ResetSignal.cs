/*
 * Parameterless Zenject signal declared on one line; firing it passes no data.
 */
using Zenject;

namespace Ixnovio.Mobile.Signals
{
   public class ResetSignal : Signal<ResetSignal> { }
}
