/*
 * Parameterless Zenject signal that notifies its listeners and carries no data.
 */
using Zenject;

namespace Ixnovio.Mobile.Signals
{
   public class LogoutSignal : Signal<LogoutSignal>
   { }
}
