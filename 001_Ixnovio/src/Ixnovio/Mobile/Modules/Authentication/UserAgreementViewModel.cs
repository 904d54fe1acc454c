/*
 * View model for the user agreement view: it opens the terms of service and privacy policy through
 * the agreement provider and records acceptance.
 */
using Ixnovio.Mobile.Signals;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Authentication
{
    [Binding]
    public class UserAgreementViewModel : ViewModel
	{
        private IUserAgreementProvider _userAgreementProvider;
        private AuthenticationStateSignal _authenticationStateSignal;

		#region Constructor

        /// <summary>
        /// Both dependencies come from constructor injection.
        /// </summary>
        [Inject]
        public UserAgreementViewModel(IUserAgreementProvider userAgreementProvider, AuthenticationStateSignal authenticationStateSignal)
		{
            _userAgreementProvider = userAgreementProvider;
            _authenticationStateSignal = authenticationStateSignal;
		}

		#endregion

		#region Properties
		#endregion

        #region Button Events

        [Binding]
        public void OnTermsOfServicePressed()
        {
            // Opening a document does not record agreement; only the agree button does.
            _userAgreementProvider.OpenTermsOfService();
        }

        [Binding]
        public void OnPrivacyPolicyPressed()
        {
            _userAgreementProvider.OpenPrivacyPolicy();
        }

        [Binding]
        public void OnAgreeButtonPressed()
        {
            // The flag is set before the signal fires, so Init_Enter and ClientVersionCheck_Enter
            // skip the agreement view from then on, and the user lands on LoggedOut.
            _userAgreementProvider.HasAgreed = true;
            _authenticationStateSignal.Fire(AuthenticationState.LoggedOut);
        }
        #endregion
    }
}
