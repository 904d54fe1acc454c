/*
 * Parameterless void delegate for rotating in the player outpost view.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void PlayerOutpostViewModelRotateEventHandler();
}
