/*
 * Event carries the raided outpost's id and new reserve; CanShowPopup is settable.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public interface IPlayerOutpostRaidedPopupNotificationHandler
    {
        event OnPlayerOutpostRaidedHandler OnPlayerOutpostRaided;

        bool CanShowPopup { get; set; }

    }
}
