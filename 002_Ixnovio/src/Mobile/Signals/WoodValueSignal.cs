/*
 * Zenject signal carrying a single Resource argument to its listeners on each fire.
 */
using Zenject;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Signals
{
   public class WoodValueSignal : Signal<Resource, WoodValueSignal>
   { }
}
