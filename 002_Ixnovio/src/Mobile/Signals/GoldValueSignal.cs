/*
 * Zenject signal that passes a Resource value to its listeners when fired.
 */
using Zenject;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Signals
{
   public class GoldValueSignal : Signal<Resource, GoldValueSignal>
   { }
}
