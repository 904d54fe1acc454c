using System;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Tutorial.UI
{
    /// <summary>
    /// The tutorial's own screen, under the dialogs: the stage's background image and centred
    /// text, set by the tutorial service. A press on it raises ContinueEvent.
    /// </summary>
    [Binding]
    public class TutorialViewModel : ViewModel
    {
        public event Action ContinueEvent;

        private bool _isActive;

        /// <summary>
        /// True while there is an image or a text to show.
        /// </summary>
        [Binding]
        public bool IsActive
        {
            get { return _isActive; }
            private set
            {
                _isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        private Sprite _backgroundImage;

        [Binding]
        public Sprite BackgroundImage
        {
            get { return _backgroundImage; }
            private set
            {
                _backgroundImage = value;
                OnPropertyChanged("BackgroundImage");
            }
        }

        private bool _backgroundImageActive;

        [Binding]
        public bool BackgroundImageActive
        {
            get { return _backgroundImageActive; }
            private set
            {
                _backgroundImageActive = value;
                OnPropertyChanged("BackgroundImageActive");
            }
        }

        private string _centerText;

        [Binding]
        public string CenterText
        {
            get { return _centerText; }
            private set
            {
                _centerText = value;
                OnPropertyChanged("CenterText");
            }
        }

        private bool _centerTextActive;

        [Binding]
        public bool CenterTextActive
        {
            get { return _centerTextActive; }
            private set
            {
                _centerTextActive = value;
                OnPropertyChanged("CenterTextActive");
            }
        }

        /// <summary>
        /// Null hides the image.
        /// </summary>
        public void SetBackgroundImage(Sprite backgroundImage)
        {
            BackgroundImage = backgroundImage;
            BackgroundImageActive = backgroundImage != null;
            UpdateIsActive();
        }

        /// <summary>
        /// Null or empty hides the text.
        /// </summary>
        public void SetCenterText(string centerText)
        {
            CenterText = centerText;
            CenterTextActive = !string.IsNullOrEmpty(centerText);
            UpdateIsActive();
        }

        public void Hide()
        {
            SetBackgroundImage(null);
            SetCenterText(null);
        }

        [Binding]
        public void OnContinuePressed()
        {
            ContinueEvent?.Invoke();
        }

        private void UpdateIsActive()
        {
            var isActive = BackgroundImageActive || CenterTextActive;
            if (isActive != IsActive)
            {
                IsActive = isActive;
            }
        }
    }
}
