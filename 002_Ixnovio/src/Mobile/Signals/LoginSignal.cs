/*
 * Parameterless Zenject signal; listeners get only the notification, with no payload.
 */
using Zenject;

namespace Ixnovio.Mobile.Signals
{
   public class LoginSignal : Signal<LoginSignal>
   { }
}
