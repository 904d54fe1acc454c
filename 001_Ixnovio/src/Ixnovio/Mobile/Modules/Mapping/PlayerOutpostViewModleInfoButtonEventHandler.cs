/*
 * Parameterless void delegate for the player outpost info button.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void PlayerOutpostViewModleInfoButtonEventHandler();
}
