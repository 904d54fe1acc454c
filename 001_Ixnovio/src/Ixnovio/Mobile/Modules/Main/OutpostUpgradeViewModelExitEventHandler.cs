/*
 * Parameterless void delegate for leaving the outpost upgrade view.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public delegate void OutpostUpgradeViewModelExitEventHandler();
}
