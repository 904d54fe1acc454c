namespace Ixnovio.Mobile.Modules.Authentication
{
    /// <summary>
    /// Interface for the Terms and Support Provider
    /// </summary>
    public interface IUserAgreementProvider
    {
        /// <summary>
        /// Bool representing if the user has accepted the EULA, or TOS and PP
        /// </summary>
        bool HasAgreed { get; set; }
        
        /// <summary>
        /// Opens the Terms of Service webpage.
        /// </summary>
        void OpenTermsOfService();

        /// <summary>
        /// Privacy policy webpage.
        /// </summary>
        void OpenPrivacyPolicy();
    }
}
