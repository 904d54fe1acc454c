/*
 * Parameterless void delegate for leaving the player outpost view.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void PlayerOutpostViewModelExitEventHandler();
}
