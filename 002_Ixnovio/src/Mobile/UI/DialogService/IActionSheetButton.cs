/*
 * An action sheet button has a label, the DialogActionType it stands for, and a PressButton
 * action.
 */
namespace Ixnovio.Mobile.UI.DialogService
{
    public enum DialogActionType
    {
        Accept, Cancel, Custom
    }

    public interface IActionSheetButton
    {
        DialogActionType ActionType { get; }
        string Text { get; }
        void PressButton();
    }
}
