using Zenject;

namespace Ixnovio.Mobile.Modules.Authentication
{
	/// <summary>
	/// Carries the new AuthenticationState to the authentication state machine.
	/// </summary>
	public class AuthenticationStateSignal : Signal<AuthenticationState, AuthenticationStateSignal>
	{

	}
}
