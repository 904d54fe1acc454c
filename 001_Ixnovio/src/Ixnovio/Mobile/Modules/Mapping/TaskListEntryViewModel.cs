using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// One task of the user profile's task list: an achievement's current tier, how far the player
    /// is towards it, and its reward, collected with the entry's button once reached.
    /// </summary>
    [Binding]
    public class TaskListEntryViewModel : ViewModel
    {
        public class Factory : Factory<TaskListEntryViewModel>
        {
        }

        private readonly IAchievementsProvider _achievementsProvider;
        private readonly ITextProvider _textProvider;

        private AchievementTypeEnum _achievementType;
        private string _taskName;
        private uint _tier;
        private uint _progress;
        private uint _goal;
        private bool _canCollect;
        private bool _isMaxTier;
        private ItemTypeEnum _rewardType;
        private int _rewardAmount;

        [Inject]
        public TaskListEntryViewModel(IAchievementsProvider achievementsProvider, ITextProvider textProvider)
        {
            _achievementsProvider = achievementsProvider;
            _textProvider = textProvider;
        }

        public AchievementTypeEnum AchievementType => _achievementType;

        [Binding]
        public string TaskName
        {
            get { return _taskName; }
            set
            {
                _taskName = value;
                OnPropertyChanged("TaskName");
            }
        }

        [Binding]
        public uint Tier
        {
            get { return _tier; }
            set
            {
                _tier = value;
                OnPropertyChanged("Tier");
            }
        }

        [Binding]
        public uint Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
                OnPropertyChanged("ProgressPercent");
            }
        }

        [Binding]
        public uint Goal
        {
            get { return _goal; }
            set
            {
                _goal = value;
                OnPropertyChanged("Goal");
                OnPropertyChanged("ProgressPercent");
            }
        }

        /// <summary>
        /// 0 to 1; a tier without a goal counts as reached.
        /// </summary>
        [Binding]
        public float ProgressPercent => Goal == 0 ? 1f : System.Math.Min(1f, Progress / (float)Goal);

        [Binding]
        public bool CanCollect
        {
            get { return _canCollect; }
            set
            {
                _canCollect = value;
                OnPropertyChanged("CanCollect");
            }
        }

        [Binding]
        public bool IsMaxTier
        {
            get { return _isMaxTier; }
            set
            {
                _isMaxTier = value;
                OnPropertyChanged("IsMaxTier");
            }
        }

        /// <summary>
        /// The tier's reward (its first one when it gives several).
        /// </summary>
        [Binding]
        public ItemTypeEnum RewardType
        {
            get { return _rewardType; }
            set
            {
                _rewardType = value;
                OnPropertyChanged("RewardType");
            }
        }

        [Binding]
        public int RewardAmount
        {
            get { return _rewardAmount; }
            set
            {
                _rewardAmount = value;
                OnPropertyChanged("RewardAmount");
            }
        }

        public void Setup(AchievementTypeEnum achievementType, Achievement achievement)
        {
            _achievementType = achievementType;
            Tier = achievement.CurrentTier;
            Progress = achievement.TierValue;
            Goal = achievement.TieredTasks != null && achievement.TieredTasks.TryGetValue(achievement.CurrentTier, out var goal) ? goal : 0;
            CanCollect = achievement.CanCollect;
            IsMaxTier = achievement.IsMaxTier;

            List<Resource> rewards = null;
            achievement.TieredRewards?.TryGetValue(achievement.CurrentTier, out rewards);
            var reward = rewards?.FirstOrDefault();
            RewardType = reward?.ResourceType ?? ItemTypeEnum.None;
            RewardAmount = reward?.ResourceValue ?? 0;

            _textProvider.GetText(achievementType.ToString()).Done(
                text => TaskName = text,
                ex => TaskName = achievementType.ToString());
        }

        [Binding]
        public void OnCollectButtonPressed()
        {
            if (!CanCollect)
            {
                return;
            }

            // Pressed once: the next tier comes back from the server.
            CanCollect = false;
            _achievementsProvider.CollectAchievement(_achievementType).Done(
                achievement => Setup(_achievementType, achievement),
                ex =>
                {
                    CanCollect = true;
                    Log.Exception(ex.Message, "TaskListEntryViewModel.OnCollectButtonPressed");
                });
        }
    }
}
