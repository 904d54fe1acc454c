/*
 * Parameterless void delegate for animator notifications.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public delegate void AnimatorEventHandler();
}
