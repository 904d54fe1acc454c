/*
 * Parameterless void delegate for the loot crate's next tap.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void LootCrateViewModelOnNextTapEventHandler();
}
