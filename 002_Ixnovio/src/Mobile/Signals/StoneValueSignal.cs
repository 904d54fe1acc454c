/*
 * Zenject signal that delivers a Resource value to every subscribed listener when fired.
 */
using Zenject;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Signals
{
   public class StoneValueSignal : Signal<Resource, StoneValueSignal>
   { }
}
