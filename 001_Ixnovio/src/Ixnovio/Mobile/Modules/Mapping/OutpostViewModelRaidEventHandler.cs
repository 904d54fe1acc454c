/*
 * Parameterless void delegate for a raid from the outpost view.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void OutpostViewModelRaidEventHandler();
}
