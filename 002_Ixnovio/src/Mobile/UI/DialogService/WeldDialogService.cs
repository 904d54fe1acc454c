using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.UI.DialogService
{
    /// <summary>
    /// The dialog service over its UnityWeld view models. Alerts are queued and shown one at a time
    /// in DialogServiceUIViewModel.ActiveViews; floating texts, the achievement banner and the
    /// character dialogue are its child view models. Promises resolve when the player answers or
    /// when the time on screen is over; times run on unscaled time, so battle speed-ups do not
    /// shorten them.
    /// </summary>
    public class WeldDialogService : IDialogService, ITickable
    {
        private const string OkText = "Ok";
        private const string YesText = "Yes";
        private const string NoText = "No";
        private const string CancelText = "Cancel";
        private const string ErrorTitle = "Error";

        /// <summary>
        /// Floating texts fade out over this last part of their time on screen (half of a shorter
        /// time).
        /// </summary>
        private const float PopupTextFadeTime = 0.5f;

        /// <summary>
        /// The alert view fires DisplayNextAlertSignal when its exit animation ends. A view without
        /// an animator never does, so the next alert follows after this time at the latest.
        /// </summary>
        private const float AlertExitTimeout = 1.5f;

        private class PopupText
        {
            public PopupTextEntryViewModel Entry;
            public Promise Promise;
            public float TimeOnScreen;
            public float TimeLeft;
            public bool AboveLoadingScreen;
        }

        private class QueuedAchievement
        {
            public string Message;
            public uint Tier;
            public float TimeLeft;
            public Promise Promise;
        }

        private class CharacterText
        {
            public CharacterTextPage LastPage;
            public Promise Promise;
        }

        private readonly DialogServiceUIViewModel _dialogServiceUIViewModel;
        private readonly ITime _time;
        private DisplayNextAlertSignal _displayNextAlertSignal;

        private readonly Queue<AlertViewModel> _queuedAlerts = new Queue<AlertViewModel>();
        private AlertViewModel _currentAlert;
        private float _alertExitTimeLeft;

        private readonly List<PopupText> _popupTexts = new List<PopupText>();

        private readonly Queue<QueuedAchievement> _queuedAchievements = new Queue<QueuedAchievement>();
        private QueuedAchievement _currentAchievement;

        private readonly List<CharacterText> _characterTexts = new List<CharacterText>();
        private bool _isShowingCharacterText;

        [Inject]
        public WeldDialogService(DialogServiceUIViewModel dialogServiceUIViewModel, DisplayNextAlertSignal displayNextAlertSignal, ITime time)
        {
            _dialogServiceUIViewModel = dialogServiceUIViewModel;
            _time = time;
            _displayNextAlertSignal = displayNextAlertSignal;
            _displayNextAlertSignal += OnDisplayNextAlert;
        }

        #region Alerts

        public IPromise<bool> DisplayAlert(string title, string message, string acceptButton, string cancelButton, bool aboveLoadingScreen = false)
        {
            var alert = new AlertViewModel
            {
                Title = title,
                Message = message,
                AcceptButtonText = acceptButton ?? OkText,
                CancelButtonText = cancelButton,
                AboveLoadingScreen = aboveLoadingScreen
            };

            var promise = new Promise<bool>();
            QueueAlert(alert, answeredAlert => promise.Resolve(answeredAlert.Answer == DialogActionType.Accept));
            return promise;
        }

        public IPromise DisplayAlert(string title, string message, string acceptButton, bool aboveLoadingScreen = false)
        {
            var promise = new Promise();
            DisplayAlert(title, message, acceptButton, null, aboveLoadingScreen).Done(accepted => promise.Resolve());
            return promise;
        }

        /// <summary>
        /// A decision asks yes or no; otherwise the alert has a single Ok that resolves true.
        /// </summary>
        public IPromise<bool> DisplayAlert(string title, string message, bool isDecision, bool aboveLoadingScreen = false)
        {
            return isDecision
                ? DisplayAlert(title, message, YesText, NoText, aboveLoadingScreen)
                : DisplayAlert(title, message, OkText, null, aboveLoadingScreen);
        }

        public IPromise DisplayException(Exception exception, bool aboveLoadingScreen = false)
        {
            Log.Exception(exception?.ToString(), "WeldDialogService.DisplayException");
            return DisplayAlert(ErrorTitle, exception?.Message, OkText, aboveLoadingScreen);
        }

        /// <summary>
        /// Resolves with the text entered, or with null when the player cancels.
        /// </summary>
        public IPromise<string> ShowInputFieldAlert(string title, string message, string placeHolder, bool canCancel = false, bool aboveLoadingScreen = false)
        {
            var alert = new AlertViewModel
            {
                Title = title,
                Message = message,
                AcceptButtonText = OkText,
                CancelButtonText = canCancel ? CancelText : null,
                HasInputField = true,
                InputPlaceHolder = placeHolder,
                AboveLoadingScreen = aboveLoadingScreen
            };

            var promise = new Promise<string>();
            QueueAlert(alert, answeredAlert => promise.Resolve(answeredAlert.Answer == DialogActionType.Accept ? answeredAlert.InputText : null));
            return promise;
        }

        /// <summary>
        /// The pressed button's own action runs before the promise resolves.
        /// </summary>
        public IPromise<DialogActionType> DisplayActionSheet(string title, string message, params IActionSheetButton[] actionSheetButtons)
        {
            var alert = new AlertViewModel
            {
                Title = title,
                Message = message
            };
            alert.SetActionSheetButtons(actionSheetButtons);

            var promise = new Promise<DialogActionType>();
            if (alert.ActionSheetButtons.Length == 0)
            {
                promise.Reject(new ArgumentException("An action sheet needs at least one button.", nameof(actionSheetButtons)));
                return promise;
            }

            QueueAlert(alert, answeredAlert => promise.Resolve(answeredAlert.Answer));
            return promise;
        }

        /// <summary>
        /// The service hears the answer before the caller, so an alert queued from the caller's
        /// handler waits for this one to leave.
        /// </summary>
        private void QueueAlert(AlertViewModel alert, Action<AlertViewModel> onAnswered)
        {
            alert.Answered += OnAlertAnswered;
            alert.Answered += onAnswered;
            _queuedAlerts.Enqueue(alert);

            if (_currentAlert == null)
            {
                ShowNextAlert();
            }
        }

        private void ShowNextAlert()
        {
            if (_queuedAlerts.Count == 0) return;

            _currentAlert = _queuedAlerts.Dequeue();
            _dialogServiceUIViewModel.AddView(_currentAlert);
        }

        /// <summary>
        /// The answered alert stays in the views while it animates out; AlertViewExiting tells the
        /// view to play that animation.
        /// </summary>
        private void OnAlertAnswered(AlertViewModel alert)
        {
            if (alert != _currentAlert) return;

            _alertExitTimeLeft = AlertExitTimeout;
            _dialogServiceUIViewModel.AlertViewExiting = true;
        }

        private void OnDisplayNextAlert()
        {
            if (_currentAlert == null || !_currentAlert.IsAnswered) return;

            _dialogServiceUIViewModel.RemoveView(_currentAlert);
            _currentAlert = null;
            _dialogServiceUIViewModel.AlertViewExiting = false;

            ShowNextAlert();
        }

        #endregion

        #region Floating texts

        public IPromise ShowText(string message, float timeOnScreen, bool aboveLoadingScreen = false)
        {
            return ShowText(message, timeOnScreen, new Color(1f, 1f, 1f, 1f), aboveLoadingScreen);
        }

        public IPromise ShowText(string message, float timeOnScreen, Color textColor, bool aboveLoadingScreen = false)
        {
            return ShowText(message, timeOnScreen, textColor, new Color(0f, 0f, 0f, 1f), aboveLoadingScreen);
        }

        public IPromise ShowText(string message, float timeOnScreen, Color textColor, Color outlineColor, bool aboveLoadingScreen = false)
        {
            var popupText = new PopupText
            {
                Entry = new PopupTextEntryViewModel
                {
                    Text = message,
                    TextColor = textColor,
                    OutlineColor = outlineColor
                },
                Promise = new Promise(),
                TimeOnScreen = Math.Max(0f, timeOnScreen),
                TimeLeft = Math.Max(0f, timeOnScreen),
                AboveLoadingScreen = aboveLoadingScreen
            };

            _popupTexts.Add(popupText);
            _dialogServiceUIViewModel.PopupTextViewModel.AddEntry(popupText.Entry);
            UpdatePopupTextsAboveLoadingScreen();

            return popupText.Promise;
        }

        private void TickPopupTexts(float deltaTime)
        {
            foreach (var popupText in _popupTexts.ToArray())
            {
                popupText.TimeLeft -= deltaTime;

                if (popupText.TimeLeft <= 0f)
                {
                    _popupTexts.Remove(popupText);
                    _dialogServiceUIViewModel.PopupTextViewModel.RemoveEntry(popupText.Entry);
                    UpdatePopupTextsAboveLoadingScreen();
                    popupText.Promise.Resolve();
                    continue;
                }

                var fadeTime = Math.Min(PopupTextFadeTime, popupText.TimeOnScreen / 2f);
                if (popupText.TimeLeft < fadeTime)
                {
                    popupText.Entry.Transparency = popupText.TimeLeft / fadeTime;
                }
            }
        }

        private void UpdatePopupTextsAboveLoadingScreen()
        {
            var aboveLoadingScreen = _popupTexts.Any(popupText => popupText.AboveLoadingScreen);
            if (_dialogServiceUIViewModel.PopupTextViewModel.AboveLoadingScreen != aboveLoadingScreen)
            {
                _dialogServiceUIViewModel.PopupTextViewModel.AboveLoadingScreen = aboveLoadingScreen;
            }
        }

        #endregion

        #region Achievements

        public IPromise ShowAchievement(string message, uint tier, float timeOnScreen)
        {
            var achievement = new QueuedAchievement
            {
                Message = message,
                Tier = tier,
                TimeLeft = Math.Max(0f, timeOnScreen),
                Promise = new Promise()
            };

            _queuedAchievements.Enqueue(achievement);

            if (_currentAchievement == null)
            {
                ShowNextAchievement();
            }

            return achievement.Promise;
        }

        private void ShowNextAchievement()
        {
            if (_queuedAchievements.Count == 0) return;

            _currentAchievement = _queuedAchievements.Dequeue();
            _dialogServiceUIViewModel.AchievementViewModel.Show(_currentAchievement.Message, _currentAchievement.Tier);
        }

        private void TickAchievements(float deltaTime)
        {
            if (_currentAchievement == null) return;

            _currentAchievement.TimeLeft -= deltaTime;
            if (_currentAchievement.TimeLeft > 0f) return;

            var finishedAchievement = _currentAchievement;
            _currentAchievement = null;
            _dialogServiceUIViewModel.AchievementViewModel.Hide();
            finishedAchievement.Promise.Resolve();

            if (_currentAchievement == null)
            {
                ShowNextAchievement();
            }
        }

        #endregion

        #region Character text

        /// <summary>
        /// Pages given while a dialogue is on screen are added after its pages. The promise resolves
        /// once the last of these pages has been moved past.
        /// </summary>
        public IPromise ShowCharacterText(params CharacterTextPage[] characterTextPages)
        {
            var promise = new Promise();
            var pages = (characterTextPages ?? new CharacterTextPage[0]).Where(page => page != null).ToArray();
            if (pages.Length == 0)
            {
                promise.Resolve();
                return promise;
            }

            var characterTextViewModel = _dialogServiceUIViewModel.CharacterTextViewModel;
            var wasShowing = characterTextViewModel.Pages.Count > 0;

            characterTextViewModel.Pages.AddRange(pages);
            _characterTexts.Add(new CharacterText { LastPage = pages[pages.Length - 1], Promise = promise });
            _isShowingCharacterText = true;

            if (!wasShowing)
            {
                MoveCharacterText(characterTextViewModel.ShowFirstPage);
            }

            return promise;
        }

        /// <summary>
        /// Resolves when the dialogue that was on screen is finished: at once if this was its last
        /// page.
        /// </summary>
        public IPromise ShowNextCharacterText()
        {
            var characterTextViewModel = _dialogServiceUIViewModel.CharacterTextViewModel;
            if (characterTextViewModel.Pages.Count == 0)
            {
                return Promise.Resolved();
            }

            var currentCharacterText = _characterTexts.FirstOrDefault();
            MoveCharacterText(characterTextViewModel.ShowNextPage);
            UpdateCharacterTexts();

            return currentCharacterText != null ? currentCharacterText.Promise : Promise.Resolved();
        }

        /// <summary>
        /// A page the view model cannot display (a portrait missing from the UI bundle) is logged
        /// rather than thrown at the caller, so the dialogue can still be moved past.
        /// </summary>
        private static void MoveCharacterText(Action move)
        {
            try
            {
                move();
            }
            catch (Exception ex)
            {
                Log.Exception(ex.ToString(), "WeldDialogService - character text page could not be shown");
            }
        }

        /// <summary>
        /// The view model also moves on by itself when its button is pressed, so the finished
        /// dialogues are found by their last page having left the page list.
        /// </summary>
        private void UpdateCharacterTexts()
        {
            var pages = _dialogServiceUIViewModel.CharacterTextViewModel.Pages;

            foreach (var characterText in _characterTexts.ToArray())
            {
                if (pages.Contains(characterText.LastPage)) continue;

                _characterTexts.Remove(characterText);
                characterText.Promise.Resolve();
            }

            if (_isShowingCharacterText && pages.Count == 0)
            {
                _isShowingCharacterText = false;
                _dialogServiceUIViewModel.CharacterTextViewModel.ResetPage();
            }
        }

        #endregion

        public void Tick()
        {
            var deltaTime = _time.UnscaledDeltaTime;

            if (_currentAlert != null && _currentAlert.IsAnswered)
            {
                _alertExitTimeLeft -= deltaTime;
                if (_alertExitTimeLeft <= 0f)
                {
                    OnDisplayNextAlert();
                }
            }

            TickPopupTexts(deltaTime);
            TickAchievements(deltaTime);

            if (_isShowingCharacterText)
            {
                UpdateCharacterTexts();
            }
        }
    }
}
