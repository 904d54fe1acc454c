using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// The user profile: the player's name and portrait, the week of daily chests (the streak of
    /// days claimed in a row is the bonus stack) and the task list of achievements. Its buttons
    /// lead to the settings, the avatar choice, the loot league and the credits.
    /// </summary>
    [Binding]
    public class UserProfileViewModel : ViewModel
    {
        /// <summary>
        /// Chests of a streak when the server names no chest types.
        /// </summary>
        private const int DefaultDailyChestCount = 7;

        private readonly IPlayerProfile _playerProfile;
        private readonly IDailyLootCrateProvider _dailyLootCrateProvider;
        private readonly IAchievementsProvider _achievementsProvider;
        private readonly DailyChestViewModel.Factory _dailyChestViewModelFactory;
        private readonly TaskListEntryViewModel.Factory _taskListEntryViewModelFactory;
        private readonly MappingStateSignal _mappingStateSignal;

        private IDictionary<uint, BuildingTypeEnum> _bonusStackTypes = new Dictionary<uint, BuildingTypeEnum>();
        private string _displayName;
        private Sprite _profilePicture;
        private uint _bonusStack;
        private float _dailyChestScrollPosition;
        private ObservableList<DailyChestViewModel> _dailyChestList = new ObservableList<DailyChestViewModel>();
        private ObservableList<TaskListEntryViewModel> _taskList = new ObservableList<TaskListEntryViewModel>();

        [Inject]
        public UserProfileViewModel(IPlayerProfile playerProfile,
            IDailyLootCrateProvider dailyLootCrateProvider,
            IAchievementsProvider achievementsProvider,
            DailyChestViewModel.Factory dailyChestViewModelFactory,
            TaskListEntryViewModel.Factory taskListEntryViewModelFactory,
            UpdateDailyLootCratesSignal updateDailyLootCratesSignal,
            MappingStateSignal mappingStateSignal)
        {
            _playerProfile = playerProfile;
            _dailyLootCrateProvider = dailyLootCrateProvider;
            _achievementsProvider = achievementsProvider;
            _dailyChestViewModelFactory = dailyChestViewModelFactory;
            _taskListEntryViewModelFactory = taskListEntryViewModelFactory;
            _mappingStateSignal = mappingStateSignal;

            _playerProfile.GetDisplayName().Done(name => DisplayName = name, ex => Log.Exception(ex.Message, "UserProfileViewModel.GetDisplayName"));
            _playerProfile.GetProfilePic().Done(OnProfilePicChanged, ex => Log.Exception(ex.Message, "UserProfileViewModel.GetProfilePic"));
            _playerProfile.OnDisplayNameChanged += OnDisplayNameChanged;
            _playerProfile.OnProfilePicChanged += OnProfilePicChanged;

            // A claimed chest brings the new streak and the time of the next chest.
            updateDailyLootCratesSignal += OnDailyLootCratesUpdated;
            _achievementsProvider.OnAchievementUpdated += OnAchievementChanged;
            _achievementsProvider.OnAchievementUnlocked += OnAchievementChanged;

            // Each chest view model is handed this one, so the lists are built once the
            // constructor is done, on the next frame at the earliest.
            var timer = new PromiseTimer().Run();
            timer.WaitUntil(timeData => timeData.elapsedUpdates >= 1)
                .Then(() => timer.Stop())
                .Then(() => Promise.All(SetupDailyChests(), SetupTaskList()))
                .Done(() => { }, ex => Log.Exception(ex.Message, "UserProfileViewModel"));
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
        public Sprite ProfilePicture
        {
            get { return _profilePicture; }
            set
            {
                _profilePicture = value;
                OnPropertyChanged("ProfilePicture");
            }
        }

        /// <summary>
        /// Days claimed in a row; the chests before this index show as claimed.
        /// </summary>
        [Binding]
        public uint BonusStack
        {
            get { return _bonusStack; }
            set
            {
                _bonusStack = value;
                OnPropertyChanged("BonusStack");
            }
        }

        [Binding]
        public ObservableList<DailyChestViewModel> DailyChestList
        {
            get { return _dailyChestList; }
            set
            {
                _dailyChestList = value;
                OnPropertyChanged("DailyChestList");
            }
        }

        /// <summary>
        /// 0 to 1 across the daily chest list; SetScrollPosition brings the next chest into view.
        /// </summary>
        [Binding]
        public float DailyChestScrollPosition
        {
            get { return _dailyChestScrollPosition; }
            set
            {
                _dailyChestScrollPosition = Mathf.Clamp01(value);
                OnPropertyChanged("DailyChestScrollPosition");
            }
        }

        [Binding]
        public ObservableList<TaskListEntryViewModel> TaskList
        {
            get { return _taskList; }
            set
            {
                _taskList = value;
                OnPropertyChanged("TaskList");
            }
        }

        /// <summary>
        /// Rebuilds the week of chests around the time the next one can be opened: the chests of
        /// the streak are claimed, one day apart before it, and the rest follow one a day.
        /// </summary>
        public void SetupDailyChestListFromAvailableTime(DateTime availableAt)
        {
            foreach (var oldChest in DailyChestList)
            {
                oldChest.Dispose();
            }

            var chestTypes = _bonusStackTypes.OrderBy(pair => pair.Key).Select(pair => pair.Value).ToList();
            var chestCount = chestTypes.Count > 0 ? chestTypes.Count : DefaultDailyChestCount;
            var claimedCount = (int)(BonusStack % chestCount);

            var chests = new ObservableList<DailyChestViewModel>();
            for (var day = 0; day < chestCount; day++)
            {
                var chest = _dailyChestViewModelFactory.Create();
                chest.ChestType = day < chestTypes.Count ? chestTypes[day] : BuildingTypeEnum.CommonLootCrate;
                // The time first: a chest whose claim state is not known yet is not expired. Its
                // first tick then tells whether it can be opened.
                chest.AvailableAtTime = availableAt.AddDays(day - claimedCount);
                chest.Claimed = day < claimedCount;
                chests.Add(chest);
            }
            DailyChestList = chests;
        }

        /// <summary>
        /// Scrolls to the first chest not claimed yet.
        /// </summary>
        public void SetScrollPosition()
        {
            var next = DailyChestList.TakeWhile(chest => chest.Claimed).Count();
            DailyChestScrollPosition = DailyChestList.Count > 1 ? next / (float)(DailyChestList.Count - 1) : 0f;
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.Default);
        }

        [Binding]
        public void OnSettingsButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.UserSettings);
        }

        [Binding]
        public void OnAvatarButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.UserAvatarSelection);
        }

        [Binding]
        public void OnLootLeagueButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.LootLeague);
        }

        [Binding]
        public void OnCreditsButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.Credits);
        }

        private IPromise SetupDailyChests()
        {
            return _dailyLootCrateProvider.GetBonusStackTypes()
                .Then(bonusStackTypes =>
                {
                    _bonusStackTypes = bonusStackTypes ?? new Dictionary<uint, BuildingTypeEnum>();
                    return _dailyLootCrateProvider.GetBonusStack();
                })
                .Then(bonusStack =>
                {
                    BonusStack = bonusStack;
                    return _dailyLootCrateProvider.GetDailyLootCrateAvailableAt();
                })
                .Then(availableAt =>
                {
                    SetupDailyChestListFromAvailableTime(availableAt);
                    SetScrollPosition();
                });
        }

        private IPromise SetupTaskList()
        {
            return _achievementsProvider.GetAllAchievments()
                .Then(achievements =>
                {
                    var tasks = new ObservableList<TaskListEntryViewModel>();
                    foreach (var achievement in achievements.OrderBy(pair => pair.Key))
                    {
                        var task = _taskListEntryViewModelFactory.Create();
                        task.Setup(achievement.Key, achievement.Value);
                        tasks.Add(task);
                    }
                    TaskList = tasks;
                });
        }

        private void OnDailyLootCratesUpdated(uint bonusStack, DateTime nextAvailableAt)
        {
            BonusStack = bonusStack;
            SetupDailyChestListFromAvailableTime(nextAvailableAt);
            SetScrollPosition();
        }

        private void OnAchievementChanged(AchievementTypeEnum achievementType, Achievement achievement)
        {
            var task = TaskList.FirstOrDefault(entry => entry.AchievementType == achievementType);
            if (task != null)
            {
                task.Setup(achievementType, achievement);
            }
        }

        private void OnDisplayNameChanged(string newDisplayName)
        {
            DisplayName = newDisplayName;
        }

        private void OnProfilePicChanged(KeyValuePair<int, Sprite> newProfilePic)
        {
            ProfilePicture = newProfilePic.Value;
        }
    }
}
