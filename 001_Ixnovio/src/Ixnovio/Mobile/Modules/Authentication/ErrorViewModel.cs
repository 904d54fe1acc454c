/*
 * Error view model with a bindable message text and one bound button that sends the authentication
 * flow back to the logged-out state.
 */
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

// ReSharper disable UnusedMember.Global -- Called via Reflection

namespace Ixnovio.Mobile.Modules.Authentication
{
	[Binding]
    public class ErrorViewModel : ViewModel
    {
        private AuthenticationStateSignal _authenticationStateSignal;
        /// <summary>
        /// Message shown until LoginErrorText is set.
        /// </summary>
        private string _loginErrorText = "There has been an error! Please try again.";

        #region Constructor

        #endregion

        #region Monobehavior

		#endregion

        #region Properties

        [Binding]
        public string LoginErrorText
        {
            get { return _loginErrorText; }
            // Raises the change notification on every set, even when the value is unchanged.
            set
            {
                _loginErrorText = value;
                OnPropertyChanged("LoginErrorText");
            }
        }

        #endregion 
        #region Button Events

        [Binding]
		public void OnErrorButtonClicked()
        {
            // Fires the authentication signal directly, so the state machine leaves Error and
            // enters LoggedOut.
            _authenticationStateSignal.Fire(AuthenticationState.LoggedOut);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Constructor injection supplies the signal the button fires.
        /// </summary>
        [Inject]
        public ErrorViewModel(AuthenticationStateSignal authenticationStateSignal)
        {
            _authenticationStateSignal = authenticationStateSignal;
        }
        #endregion
    }
}
