/*
 * Parameterless void delegate for the loot crate bar being hidden.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void LootCrateViewModelBarHiddenEventHandler();
}
