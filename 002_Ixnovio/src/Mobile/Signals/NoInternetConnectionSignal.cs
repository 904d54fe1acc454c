/*
 * Parameterless Zenject signal; its listeners receive the notification and nothing else.
 */
using Zenject;

namespace Ixnovio.Mobile.Signals
{
   public class NoInternetConnectionSignal : Signal<NoInternetConnectionSignal>
   {
   }
}
