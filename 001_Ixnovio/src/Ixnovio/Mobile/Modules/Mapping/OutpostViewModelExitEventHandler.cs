/*
 * Parameterless void delegate for leaving the outpost view.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void OutpostViewModelExitEventHandler();
}
