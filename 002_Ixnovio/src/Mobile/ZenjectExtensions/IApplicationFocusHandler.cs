/*
 * Callbacks for the application gaining and losing focus, one method for each.
 */
namespace Ixnovio.Mobile.ZenjectExtensions
{
    public interface IApplicationFocusHandler
    {
        void OnGainedFocus();
        void OnLostFocus();
    }
}
