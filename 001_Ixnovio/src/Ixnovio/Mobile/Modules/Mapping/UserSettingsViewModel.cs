using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// The settings opened from the user profile: music and sound effects on or off (kept in the
    /// player's settings by the sound service), the player's name and logging out.
    /// </summary>
    [Binding]
    public class UserSettingsViewModel : ViewModel
    {
        private readonly MappingStateSignal _mappingStateSignal;
        private readonly ISoundService _soundService;
        private readonly IPlayerProfile _playerProfile;
        private readonly IDialogService _dialogService;
        private readonly LogoutSignal _logoutSignal;

        private string _displayName;

        [Inject]
        public UserSettingsViewModel(MappingStateSignal mappingStateSignal, ISoundService soundService, IPlayerProfile playerProfile,
            IDialogService dialogService, LogoutSignal logoutSignal)
        {
            _mappingStateSignal = mappingStateSignal;
            _soundService = soundService;
            _playerProfile = playerProfile;
            _dialogService = dialogService;
            _logoutSignal = logoutSignal;

            _playerProfile.GetDisplayName().Done(name => DisplayName = name, ex => Log.Exception(ex.Message, "UserSettingsViewModel.GetDisplayName"));
            _playerProfile.OnDisplayNameChanged += newDisplayName => DisplayName = newDisplayName;
        }

        [Binding]
        public bool MusicEnabled
        {
            get { return _soundService.MusicEnabled; }
            set
            {
                _soundService.MusicEnabled = value;
                OnPropertyChanged("MusicEnabled");
            }
        }

        [Binding]
        public bool EffectsEnabled
        {
            get { return _soundService.EffectsEnabled; }
            set
            {
                _soundService.EffectsEnabled = value;
                OnPropertyChanged("EffectsEnabled");
            }
        }

        [Binding]
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        [Binding]
        public void OnMusicButtonPressed()
        {
            MusicEnabled = !MusicEnabled;
        }

        [Binding]
        public void OnEffectsButtonPressed()
        {
            EffectsEnabled = !EffectsEnabled;
        }

        /// <summary>
        /// Asks for a new name; an empty answer or a cancel keeps the old one.
        /// </summary>
        [Binding]
        public void OnChangeNameButtonPressed()
        {
            _dialogService.ShowInputFieldAlert("Change Name", "Enter your new name.", DisplayName, true)
                .Done(newName =>
                {
                    if (string.IsNullOrWhiteSpace(newName))
                    {
                        return;
                    }
                    _playerProfile.SetNickname(newName.Trim()).Done(() => { }, ex =>
                    {
                        Log.Exception(ex.Message, "UserSettingsViewModel.OnChangeNameButtonPressed");
                        _dialogService.ShowText("Your name could not be changed!", 1.3f, Color.red);
                    });
                }, ex => { });
        }

        [Binding]
        public void OnLogoutButtonPressed()
        {
            _dialogService.DisplayAlert("Log Out", "Do you want to log out?", true).Done(accepted =>
            {
                if (accepted)
                {
                    _logoutSignal.Fire();
                }
            });
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.UserProfile);
        }
    }
}
