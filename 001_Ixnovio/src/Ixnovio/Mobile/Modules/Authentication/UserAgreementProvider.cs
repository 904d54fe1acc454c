using UnityEngine;

namespace Ixnovio.Mobile.Modules.Authentication
{
    /// <summary>
    /// Keeps the player's acceptance of the terms in PlayerPrefs, so it is asked for once per
    /// device. The two pages open in the browser.
    /// </summary>
    public class UserAgreementProvider : IUserAgreementProvider
    {
        private const string HasAgreedKey = "UserAgreement.HasAgreed";

        private readonly string _termsOfServiceUrl;
        private readonly string _privacyPolicyUrl;

        public UserAgreementProvider(string termsOfServiceUrl, string privacyPolicyUrl)
        {
            _termsOfServiceUrl = termsOfServiceUrl;
            _privacyPolicyUrl = privacyPolicyUrl;
        }

        public bool HasAgreed
        {
            get { return PlayerPrefs.GetInt(HasAgreedKey, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(HasAgreedKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public void OpenTermsOfService()
        {
            OpenUrl(_termsOfServiceUrl);
        }

        public void OpenPrivacyPolicy()
        {
            OpenUrl(_privacyPolicyUrl);
        }

        private static void OpenUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }
}
