/*
 * Parameterless Zenject signal; firing it notifies listeners without passing any data.
 */
using Zenject;

namespace Ixnovio.Mobile.Signals
{
   public class DisplayNextAlertSignal : Signal<DisplayNextAlertSignal>
   {
   }
}
