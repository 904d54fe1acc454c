namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// The service that we use to rate the app on the store
    /// </summary>
    public interface IRateService
    {
        /// <summary>
        /// Make a call to the store to rate our app
        /// </summary>
        void RateApp();
    }
}
