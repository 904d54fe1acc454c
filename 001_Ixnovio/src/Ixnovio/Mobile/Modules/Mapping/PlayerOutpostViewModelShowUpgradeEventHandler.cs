/*
 * Parameterless void delegate for showing the player outpost upgrade.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void PlayerOutpostViewModelShowUpgradeEventHandler();
}
