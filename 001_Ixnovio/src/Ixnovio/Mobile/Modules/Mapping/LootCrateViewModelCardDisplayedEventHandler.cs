/*
 * Parameterless void delegate for a loot crate card being displayed.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void LootCrateViewModelCardDisplayedEventHandler();
}
