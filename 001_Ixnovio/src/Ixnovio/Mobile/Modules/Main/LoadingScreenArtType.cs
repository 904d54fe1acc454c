/*
 * Loading screen art choices: a default plus three view-specific ones.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public enum LoadingScreenArtType
    {
        Default,
        BaseView,
        CardDealer,
        MapView
    }
}
