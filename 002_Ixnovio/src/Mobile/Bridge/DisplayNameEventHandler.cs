/*
 * Callback that receives the player's new display name.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void DisplayNameEventHandler(string newDisplayName);
}
