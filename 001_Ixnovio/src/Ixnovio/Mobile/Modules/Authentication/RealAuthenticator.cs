using System;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using RSG;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Authentication
{
    /// <summary>
    /// The authentication module's behaviour on the Authentication object. A LoginSignal signs in
    /// through Facebook, exchanges the Facebook token for the game's JWT and keeps it in the JWT
    /// provider, then moves the state machine to LoggingIn. A LogoutSignal drops the JWT and brings
    /// the game back to the authentication screens.
    /// </summary>
    public class RealAuthenticator : MonoBehaviour, IAuthenticator
    {
        [SerializeField]
        private AuthenticationStateMachine _authenticationStateMachine;

        [SerializeField]
        private AuthenticationUIViewModel _authenticationUIViewModel;

        private IJwtProvider _jwtProvider;
        private FacebookAuthenticationBridge.Factory _facebookAuthenticationBridgeFactory;
        private AuthenticationStateSignal _authenticationStateSignal;
        private GameStateSignal _gameStateSignal;
        private LoginSignal _loginSignal;
        private LogoutSignal _logoutSignal;
        private bool _isLoggingIn;
        private bool _isLoggingOut;

        public IStateMachineBase ModuleStateMachine
        {
            get { return _authenticationStateMachine; }
        }

        public MainViewModel ModuleMainViewModel
        {
            get { return _authenticationUIViewModel; }
        }

        public bool IsLoggedIn
        {
            get { return _jwtProvider.HasJwt; }
        }

        [Inject]
        public void Inject(IJwtProvider jwtProvider,
            FacebookAuthenticationBridge.Factory facebookAuthenticationBridgeFactory,
            AuthenticationStateSignal authenticationStateSignal,
            GameStateSignal gameStateSignal,
            LoginSignal loginSignal,
            LogoutSignal logoutSignal)
        {
            _jwtProvider = jwtProvider;
            _facebookAuthenticationBridgeFactory = facebookAuthenticationBridgeFactory;
            _authenticationStateSignal = authenticationStateSignal;
            _gameStateSignal = gameStateSignal;
            _loginSignal = loginSignal;
            _logoutSignal = logoutSignal;

            _loginSignal += OnLogin;
            _logoutSignal += OnLogout;
        }

        private void OnDestroy()
        {
            if (_loginSignal != null)
            {
                _loginSignal -= OnLogin;
                _logoutSignal -= OnLogout;
            }
        }

        private void OnLogin()
        {
            // One sign-in at a time; a player who holds a JWT is already signed in.
            if (_isLoggingIn || IsLoggedIn)
            {
                return;
            }

            _isLoggingIn = true;
            FacebookHandler.Login()
                .Then(facebookToken => _facebookAuthenticationBridgeFactory.Create().LoginWithFacebook(facebookToken))
                .Done(jwt =>
                {
                    _isLoggingIn = false;
                    _jwtProvider.PlayerJwt = jwt;
                    _authenticationStateSignal.Fire(AuthenticationState.LoggingIn);
                }, ex =>
                {
                    _isLoggingIn = false;
                    FacebookHandler.Logout();
                    if (ex is OperationCanceledException)
                    {
                        // A refused sign-in leaves the player on the login choices.
                        Log.Trace(ex.Message, "RealAuthenticator.Login()");
                        _authenticationStateSignal.Fire(AuthenticationState.LoggedOut);
                    }
                    else
                    {
                        Log.Exception(ex.Message, "RealAuthenticator.Login() Failed");
                        _authenticationStateSignal.Fire(AuthenticationState.Error);
                    }
                });
        }

        /// <summary>
        /// Requests sent without a JWT fire the signal too; without a JWT there is nobody to log
        /// out, and nothing moves. The JWT is dropped a frame later, so that the signal's other
        /// listeners can still use it to sign the device off.
        /// </summary>
        private void OnLogout()
        {
            FacebookHandler.Logout();
            if (_isLoggingOut || !IsLoggedIn)
            {
                return;
            }

            _isLoggingOut = true;
            var promiseTimer = new PromiseTimer().Run();
            promiseTimer.WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() => promiseTimer.Stop())
                .Done(LeaveGame);
        }

        private void LeaveGame()
        {
            _isLoggingOut = false;
            _jwtProvider.PlayerJwt = string.Empty;

            // Away from the authentication screens the main state machine brings the module back
            // and starts it at Init; on them, the module starts over at Init itself.
            var isOnAuthenticationScreens = _authenticationStateMachine.StateMachine.State != AuthenticationState.None;
            _gameStateSignal.Fire(GameState.AuthenticationView);
            if (isOnAuthenticationScreens)
            {
                _authenticationStateSignal.Fire(AuthenticationState.Init);
            }
        }
    }
}
