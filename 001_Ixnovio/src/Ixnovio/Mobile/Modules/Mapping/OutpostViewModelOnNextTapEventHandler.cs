/*
 * Parameterless void delegate for the outpost view's next tap.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void OutpostViewModelOnNextTapEventHandler();
}
