/*
 * Zenject signal with the same shape as the other resource signals, carrying one Resource.
 */
using Zenject;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Signals
{
   public class RuneValueSignal : Signal<Resource, RuneValueSignal>
   { }
}
