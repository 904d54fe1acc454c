using Ixnovio.Mobile.StateMachine;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Authentication
{
	/// <summary>
	/// Binds the authentication module on its object: its state signal, the authenticator and
	/// state machine set in the inspector, the screens' view models and the terms provider.
	/// </summary>
	public class AuthenticationInstaller : MonoInstaller
	{
		[SerializeField]
		private RealAuthenticator _authenticator;

		[SerializeField]
		private AuthenticationStateMachine _authenticationStateMachine;

		[Header("User Agreement")]
		[SerializeField]
		private string _termsOfServiceUrl;

		[SerializeField]
		private string _privacyPolicyUrl;

		public override void InstallBindings()
		{
			Container.DeclareSignal<AuthenticationStateSignal>();

			// The state machine is bound only for injection into FakeMainStateMachine.
			Container.Bind<IStateMachineBase>().FromInstance(_authenticationStateMachine).WhenInjectedInto<FakeMainStateMachine>();
			Container.Bind<IAuthenticator>().FromInstance(_authenticator);

			Container.Bind<IUserAgreementProvider>().FromInstance(new UserAgreementProvider(_termsOfServiceUrl, _privacyPolicyUrl));

			Container.Bind<LoggingInViewModel>().AsSingle();
			Container.Bind<LoggedOutViewModel>().AsSingle();
			Container.Bind<ErrorViewModel>().AsSingle();
			Container.Bind<UpgradeRequiredViewModel>().AsSingle();
			Container.Bind<UserAgreementViewModel>().AsSingle();
		}
	}
}
