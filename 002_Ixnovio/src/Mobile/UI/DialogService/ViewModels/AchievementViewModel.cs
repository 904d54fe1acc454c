namespace Ixnovio.Mobile.UI.DialogService.ViewModels
{
    /// <summary>
    /// The banner for an unlocked achievement. The dialog service shows one at a time and hides it
    /// when its time on screen is over.
    /// </summary>
    [UnityWeld.Binding.Binding]
    public class AchievementViewModel : ViewModel
    {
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

        /// <summary>
        /// Picks the tier badge the banner displays.
        /// </summary>
        private uint _tier;
        [UnityWeld.Binding.Binding]
        public uint Tier
        {
            set
            {
                _tier = value;
                OnPropertyChanged("Tier");
            }
            get { return _tier; }
        }

        private bool _isActive;
        [UnityWeld.Binding.Binding]
        public bool IsActive
        {
            set
            {
                _isActive = value;
                OnPropertyChanged("IsActive");
            }
            get { return _isActive; }
        }

        public void Show(string message, uint tier)
        {
            Message = message;
            Tier = tier;
            IsActive = true;
        }

        /// <summary>
        /// The text is kept, so the banner can animate out with it.
        /// </summary>
        public void Hide()
        {
            IsActive = false;
        }
    }
}
