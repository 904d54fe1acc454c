using System.Collections.Generic;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// The map's button to the user profile: the player's portrait, with a badge while a daily
    /// chest or an achievement waits there.
    /// </summary>
    [Binding]
    public class UserProfileButtonViewModel : ViewModel
    {
        private readonly MappingStateSignal _mappingStateSignal;
        private readonly AlertIconViewModel.Factory _alertIconViewModelFactory;

        private AlertIconViewModel _userProfileButtonAlertIcon;
        private Sprite _profilePicture;
        private bool _userProfileButtonActive = true;

        [Inject]
        public UserProfileButtonViewModel(MappingStateSignal mappingStateSignal, AlertIconViewModel.Factory alertIconViewModelFactory, IPlayerProfile playerProfile)
        {
            _mappingStateSignal = mappingStateSignal;
            _alertIconViewModelFactory = alertIconViewModelFactory;

            playerProfile.GetProfilePic().Done(OnProfilePicChanged, ex => Log.Exception(ex.Message, "UserProfileButtonViewModel.GetProfilePic"));
            playerProfile.OnProfilePicChanged += OnProfilePicChanged;
        }

        [Binding]
        public AlertIconViewModel UserProfileButtonAlertIcon
        {
            // Created on first read, so the binding and any later reader share one badge.
            get
            {
                return _userProfileButtonAlertIcon ??
                       (_userProfileButtonAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                       {
                           AlertTypeEnum.DailyLootCrateAvailable,
                           AlertTypeEnum.AchievementUnlocked
                       }));
            }
        }

        [Binding]
        public Sprite ProfilePicture
        {
            get { return _profilePicture; }
            set
            {
                _profilePicture = value;
                OnPropertyChanged("ProfilePicture");
            }
        }

        [Binding]
        public bool UserProfileButtonActive
        {
            get { return _userProfileButtonActive; }
            set
            {
                _userProfileButtonActive = value;
                OnPropertyChanged("UserProfileButtonActive");
            }
        }

        [Binding]
        public void OnUserProfileButtonPressed()
        {
            if (UserProfileButtonActive)
            {
                _mappingStateSignal.Fire(MappingState.UserProfile);
            }
        }

        private void OnProfilePicChanged(KeyValuePair<int, Sprite> newProfilePic)
        {
            ProfilePicture = newProfilePic.Value;
        }
    }
}
