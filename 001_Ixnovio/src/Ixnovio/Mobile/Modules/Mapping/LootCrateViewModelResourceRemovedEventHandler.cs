/*
 * Parameterless void delegate for a loot crate resource being removed.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void LootCrateViewModelResourceRemovedEventHandler();
}
