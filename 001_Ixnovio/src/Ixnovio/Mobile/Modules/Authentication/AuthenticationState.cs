/*
 * Names the authentication module's states; values are implicit, counting from Init at 0 up to
 * UserAgreement at 11, so reordering renumbers them.
 */
namespace Ixnovio.Mobile.Modules.Authentication
{
	/// <summary>
	/// State of the Authentication module
	/// </summary>
	public enum AuthenticationState
	{
        Init,

        DownloadAssetBundles,

		LoggedOut,

        LoggingIn,

        Error,

		None,

        TutorialDynamic,

        TutorialUserAvatarSelection,

        EnterIntoGame,

        ClientVersionCheck,

        ClientRequiresUpdate,

        UserAgreement
	}

}
