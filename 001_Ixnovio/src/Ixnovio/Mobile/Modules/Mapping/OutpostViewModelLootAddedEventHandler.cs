/*
 * Parameterless void delegate for loot being added in the outpost view.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void OutpostViewModelLootAddedEventHandler();
}
