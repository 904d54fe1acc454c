/*
 * Hands the injected LogoutSignal to a static property so code outside dependency injection can
 * reach it once constructed.
 */
using Ixnovio.Mobile.Signals;
using Zenject;

namespace Ixnovio.Mobile.Bridge
{
    public class LogoutProvider : IInitializable
    {
        public static LogoutSignal LogoutSignal { get; private set; }

        [Inject]
        public LogoutProvider(LogoutSignal logoutSignal)
        {
            LogoutSignal = logoutSignal;
        }

        public void Initialize()
        {
        }
    }
}
