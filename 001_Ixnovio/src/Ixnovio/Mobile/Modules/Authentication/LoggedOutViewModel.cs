/*
 * View model for the logged-out view: its single bound button fires the login signal, which
 * carries no arguments.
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
    public class LoggedOutViewModel : ViewModel
    {
        private LoginSignal _loginSignal;

        #region Constructor

        #endregion

        #region Monobehavior

		#endregion

        #region Properties

        #endregion 
        #region Button Events

        [Binding]
        public void OnFacebookLoginButtonClicked()
        {
            // Fires LoginSignal, not AuthenticationStateSignal, so this view never changes the
            // authentication state by itself.
            _loginSignal.Fire();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Constructor injection supplies the login signal.
        /// </summary>
        [Inject]
        public LoggedOutViewModel(LoginSignal loginSignal)
        {
            _loginSignal = loginSignal;
        }

        #endregion
    }
}
