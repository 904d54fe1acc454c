/*
 * Shows the base-attacked popup; CanShowPopup is a settable flag alongside it.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public interface IPlayerBaseAttackedPopupNotificationHandler
    {

        bool CanShowPopup { get; set; }

        void ShowPopup();
    }
}
