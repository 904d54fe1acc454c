/*
 * Dialog and on-screen message contract. Every call returns a promise, typed by what the user
 * gives back: a bool for a decision, a string for input, a DialogActionType for an action sheet.
 * Most calls take aboveLoadingScreen, which chooses whether the dialog sits above the loading
 * screen. CharacterPortraitEnum lists the portraits for character text.
 */
using RSG;
using System;
using UnityEngine;

namespace Ixnovio.Mobile.UI.DialogService
{
    public interface IDialogService
    {
        /// <summary>
        /// Of the three DialogActionType overloads, the one with accept and cancel labels and the
        /// isDecision form resolve to a bool, while the single-label form resolves with no value.
        /// </summary>
        IPromise<bool> DisplayAlert(string title, string message, string acceptButton, string cancelButton, bool aboveLoadingScreen = false);
        IPromise<string> ShowInputFieldAlert(string title, string message, string placeHolder, bool canCancel = false, bool aboveLoadingScreen = false);
        IPromise DisplayAlert(string title, string message, string acceptButton, bool aboveLoadingScreen = false);
        IPromise<bool> DisplayAlert(string title, string message, bool isDecision, bool aboveLoadingScreen = false);
        IPromise DisplayException(Exception exception, bool aboveLoadingScreen = false);
        IPromise ShowText(string message, float timeOnScreen, bool aboveLoadingScreen = false);
        IPromise ShowText(string message, float timeOnScreen, Color textColor, bool aboveLoadingScreen = false);

        IPromise ShowText(string message, float timeOnScreen, Color textColor, Color outlineColor,
            bool aboveLoadingScreen = false);

        IPromise ShowAchievement(string message, uint tier, float timeOnScreen);

        IPromise<DialogActionType> DisplayActionSheet(string title, string message, params IActionSheetButton[] actionSheetButtons);

        /// <summary>
        /// Pages are passed through params, so a whole sequence can be given in one call.
        /// </summary>
        IPromise ShowCharacterText(params CharacterTextPage[] characterTextPages);
        IPromise ShowNextCharacterText();
    }

    /// <summary>
    /// Writing ": int" makes the underlying type explicit; the values are 0, 1 and 2 in declaration
    /// order.
    /// </summary>
    public enum CharacterPortraitEnum : int
    {
        ElderTreeDefault,
        CardDealerDefault,
        BarbarianKing
    }
}
