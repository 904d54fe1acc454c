/*
 * Zenject signal that hands a BaseInfo value to its listeners when fired.
 */
using Zenject;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Signals
{
   public class BaseInfoSignal : Signal<BaseInfo, BaseInfoSignal>
   {
   }
}
