/*
 * Parameterless void delegate for a new-card-finished notification.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    public delegate void NewCardFinishedEventHandler();
}
