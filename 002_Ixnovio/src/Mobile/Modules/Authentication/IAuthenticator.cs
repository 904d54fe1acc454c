/*
 * Exposes a module's state machine, its main view model and a login flag.
 */
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Authentication {
    public interface IAuthenticator {
        IStateMachineBase ModuleStateMachine { get; }
        MainViewModel ModuleMainViewModel { get; }
        bool IsLoggedIn { get; }
    }
}
