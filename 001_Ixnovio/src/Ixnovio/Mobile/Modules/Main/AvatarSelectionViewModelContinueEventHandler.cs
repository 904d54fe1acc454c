/*
 * Parameterless void delegate for the avatar selection continue action.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public delegate void AvatarSelectionViewModelContinueEventHandler();
}
