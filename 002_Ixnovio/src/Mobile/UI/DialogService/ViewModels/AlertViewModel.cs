using System;
using System.Linq;

namespace Ixnovio.Mobile.UI.DialogService.ViewModels
{
    /// <summary>
    /// One alert of the dialog service: a message with accept and cancel buttons, an optional input
    /// field, or a list of action sheet buttons. It is answered once; later presses are ignored.
    /// </summary>
    [UnityWeld.Binding.Binding]
    public class AlertViewModel : ViewModel
    {
        /// <summary>
        /// Raised once, when the player answers.
        /// </summary>
        public event Action<AlertViewModel> Answered;

        public bool IsAnswered { get; private set; }

        public DialogActionType Answer { get; private set; }

        /// <summary>
        /// With an input field and no cancel button, accept is refused while the input is blank.
        /// </summary>
        public bool CanCancel
        {
            get { return HasCancelButton || ActionSheetButtons.Any(button => button.ActionType == DialogActionType.Cancel); }
        }

        private string _title = "";
        [UnityWeld.Binding.Binding]
        public string Title
        {
            set
            {
                _title = value ?? "";
                OnPropertyChanged("Title");
                OnPropertyChanged("HasTitle");
            }
            get { return _title; }
        }

        [UnityWeld.Binding.Binding]
        public bool HasTitle
        {
            get { return !string.IsNullOrEmpty(_title); }
        }

        private string _message = "";
        [UnityWeld.Binding.Binding]
        public string Message
        {
            set
            {
                _message = value ?? "";
                OnPropertyChanged("Message");
            }
            get { return _message; }
        }

        private string _acceptButtonText;
        [UnityWeld.Binding.Binding]
        public string AcceptButtonText
        {
            set
            {
                _acceptButtonText = value;
                OnPropertyChanged("AcceptButtonText");
                OnPropertyChanged("HasAcceptButton");
            }
            get { return _acceptButtonText; }
        }

        [UnityWeld.Binding.Binding]
        public bool HasAcceptButton
        {
            get { return _acceptButtonText != null; }
        }

        private string _cancelButtonText;
        [UnityWeld.Binding.Binding]
        public string CancelButtonText
        {
            set
            {
                _cancelButtonText = value;
                OnPropertyChanged("CancelButtonText");
                OnPropertyChanged("HasCancelButton");
            }
            get { return _cancelButtonText; }
        }

        [UnityWeld.Binding.Binding]
        public bool HasCancelButton
        {
            get { return _cancelButtonText != null; }
        }

        private bool _hasInputField;
        [UnityWeld.Binding.Binding]
        public bool HasInputField
        {
            set
            {
                _hasInputField = value;
                OnPropertyChanged("HasInputField");
            }
            get { return _hasInputField; }
        }

        private string _inputPlaceHolder = "";
        [UnityWeld.Binding.Binding]
        public string InputPlaceHolder
        {
            set
            {
                _inputPlaceHolder = value ?? "";
                OnPropertyChanged("InputPlaceHolder");
            }
            get { return _inputPlaceHolder; }
        }

        /// <summary>
        /// Two-way: the input field writes what the player types.
        /// </summary>
        private string _inputText = "";
        [UnityWeld.Binding.Binding]
        public string InputText
        {
            set
            {
                _inputText = value ?? "";
                OnPropertyChanged("InputText");
            }
            get { return _inputText; }
        }

        private ActionSheetButtonViewModel[] _actionSheetButtons = new ActionSheetButtonViewModel[0];
        [UnityWeld.Binding.Binding]
        public ActionSheetButtonViewModel[] ActionSheetButtons
        {
            get { return _actionSheetButtons; }
        }

        private bool _aboveLoadingScreen;
        [UnityWeld.Binding.Binding]
        public bool AboveLoadingScreen
        {
            set
            {
                _aboveLoadingScreen = value;
                OnPropertyChanged("AboveLoadingScreen");
            }
            get { return _aboveLoadingScreen; }
        }

        public void SetActionSheetButtons(params IActionSheetButton[] actionSheetButtons)
        {
            _actionSheetButtons = (actionSheetButtons ?? new IActionSheetButton[0])
                .Where(button => button != null)
                .Select(button => new ActionSheetButtonViewModel(this, button))
                .ToArray();
            OnPropertyChanged("ActionSheetButtons");
        }

        [UnityWeld.Binding.Binding]
        public void OnAcceptButtonPressed()
        {
            if (!HasAcceptButton) return;
            if (HasInputField && !CanCancel && string.IsNullOrWhiteSpace(InputText)) return;

            SetAnswer(DialogActionType.Accept);
        }

        [UnityWeld.Binding.Binding]
        public void OnCancelButtonPressed()
        {
            if (!HasCancelButton) return;

            SetAnswer(DialogActionType.Cancel);
        }

        private void OnActionSheetButtonPressed(IActionSheetButton actionSheetButton)
        {
            if (IsAnswered) return;

            actionSheetButton.PressButton();
            SetAnswer(actionSheetButton.ActionType);
        }

        private void SetAnswer(DialogActionType answer)
        {
            if (IsAnswered) return;

            IsAnswered = true;
            Answer = answer;
            Answered?.Invoke(this);
        }

        /// <summary>
        /// One button of an action sheet, as the view lists them.
        /// </summary>
        [UnityWeld.Binding.Binding]
        public class ActionSheetButtonViewModel : ViewModel
        {
            private readonly AlertViewModel _alert;
            private readonly IActionSheetButton _actionSheetButton;

            public ActionSheetButtonViewModel(AlertViewModel alert, IActionSheetButton actionSheetButton)
            {
                _alert = alert;
                _actionSheetButton = actionSheetButton;
            }

            [UnityWeld.Binding.Binding]
            public string Text
            {
                get { return _actionSheetButton.Text; }
            }

            [UnityWeld.Binding.Binding]
            public DialogActionType ActionType
            {
                get { return _actionSheetButton.ActionType; }
            }

            [UnityWeld.Binding.Binding]
            public void OnButtonPressed()
            {
                _alert.OnActionSheetButtonPressed(_actionSheetButton);
            }
        }
    }
}
