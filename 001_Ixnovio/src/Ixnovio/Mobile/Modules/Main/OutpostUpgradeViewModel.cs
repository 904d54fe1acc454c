using System;
using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// The outpost upgrade and info panel, filled by IOutpostUpgradeProvider. IsUpgrading tells an
    /// upgrade of a built outpost (the next level is shown) from the info of one not built yet
    /// (the current level is shown). The upgrade button runs OnUpgradeCallback, which the outpost
    /// list sets for the outpost it opened the panel for.
    /// </summary>
    [Binding]
    public class OutpostUpgradeViewModel : ViewModel
    {
        private readonly ITextProvider _textProvider;

        private bool _isUpgrading;
        private ObservableList<OutpostUpgradeStatsViewModel> _upgradeStatsList = new ObservableList<OutpostUpgradeStatsViewModel>();
        private ObservableList<OutpostUpgradeStarViewModel> _upgradeStarsList = new ObservableList<OutpostUpgradeStarViewModel>();
        private ObservableList<OutpostUpgradeRequirementViewModel> _upgradeRequirementsList = new ObservableList<OutpostUpgradeRequirementViewModel>();
        private ObservableList<OutpostUpgradeIconViewModel> _upgradeIconsList = new ObservableList<OutpostUpgradeIconViewModel>();
        private int _currentLevel;
        private int _nextLevel;
        private int _levelToShow;
        private BuildingTypeEnum _buildingType;
        private string _buildingTypeName;
        private KeyValuePair<BuildingTypeEnum, int> _buildingTypeLevelPair;
        private ItemTypeEnum _outpostType;
        private TimeSpan _timeToBuild;
        private bool _enableUpgradeButton;
        private bool _ghUpgradeRequired;
        private int _ghLevelRequired;

        public event OutpostUpgradeViewModelExitEventHandler ExitEvent;

        /// <summary>
        /// A plain delegate rather than an event, so the state machine can clear it on leaving the
        /// panel.
        /// </summary>
        public Action OnUpgradeCallback { get; set; }

        [Inject]
        public OutpostUpgradeViewModel(ITextProvider textProvider)
        {
            _textProvider = textProvider;
        }

        [Binding]
        public bool IsUpgrading
        {
            get { return _isUpgrading; }
            set
            {
                _isUpgrading = value;
                OnPropertyChanged("IsUpgrading");
                UpdateLevelToShow();
            }
        }

        [Binding]
        public ObservableList<OutpostUpgradeStatsViewModel> UpgradeStatsList
        {
            get { return _upgradeStatsList; }
            set
            {
                _upgradeStatsList = value;
                OnPropertyChanged("UpgradeStatsList");
            }
        }

        [Binding]
        public ObservableList<OutpostUpgradeStarViewModel> UpgradeStarsList
        {
            get { return _upgradeStarsList; }
            set
            {
                _upgradeStarsList = value;
                OnPropertyChanged("UpgradeStarsList");
            }
        }

        [Binding]
        public ObservableList<OutpostUpgradeRequirementViewModel> UpgradeRequirementsList
        {
            get { return _upgradeRequirementsList; }
            set
            {
                _upgradeRequirementsList = value;
                OnPropertyChanged("UpgradeRequirementsList");
            }
        }

        [Binding]
        public ObservableList<OutpostUpgradeIconViewModel> UpgradeIconsList
        {
            get { return _upgradeIconsList; }
            set
            {
                _upgradeIconsList = value;
                OnPropertyChanged("UpgradeIconsList");
            }
        }

        [Binding]
        public int CurrentLevel
        {
            get { return _currentLevel; }
            set
            {
                _currentLevel = value;
                NextLevel = _currentLevel + 1;
                OnPropertyChanged("CurrentLevel");
                UpdateLevelToShow();
            }
        }

        [Binding]
        public int NextLevel
        {
            get { return _nextLevel; }
            set
            {
                _nextLevel = value;
                OnPropertyChanged("NextLevel");
            }
        }

        [Binding]
        public int LevelToShow
        {
            get { return _levelToShow; }
            set
            {
                _levelToShow = value;
                OnPropertyChanged("LevelToShow");
                BuildingTypeLevelPair = new KeyValuePair<BuildingTypeEnum, int>(BuildingType, LevelToShow);
            }
        }

        [Binding]
        public BuildingTypeEnum BuildingType
        {
            get { return _buildingType; }
            set
            {
                _buildingType = value;
                // The name arrives asynchronously, keyed by the enum name.
                _textProvider.GetText(_buildingType.ToString()).Done(name => BuildingTypeName = name, ex => BuildingTypeName = _buildingType.ToString());
                OnPropertyChanged("BuildingType");
                BuildingTypeLevelPair = new KeyValuePair<BuildingTypeEnum, int>(BuildingType, LevelToShow);
            }
        }

        [Binding]
        public string BuildingTypeName
        {
            get { return _buildingTypeName; }
            set
            {
                _buildingTypeName = value;
                OnPropertyChanged("BuildingTypeName");
            }
        }

        [Binding]
        public KeyValuePair<BuildingTypeEnum, int> BuildingTypeLevelPair
        {
            get { return _buildingTypeLevelPair; }
            set
            {
                _buildingTypeLevelPair = value;
                OnPropertyChanged("BuildingTypeLevelPair");
            }
        }

        /// <summary>
        /// The resource the outpost produces.
        /// </summary>
        [Binding]
        public ItemTypeEnum OutpostType
        {
            get { return _outpostType; }
            set
            {
                _outpostType = value;
                OnPropertyChanged("OutpostType");
            }
        }

        [Binding]
        public TimeSpan TimeToBuild
        {
            get { return _timeToBuild; }
            set
            {
                _timeToBuild = value;
                OnPropertyChanged("TimeToBuild");
            }
        }

        [Binding]
        public bool EnableUpgradeButton
        {
            get { return _enableUpgradeButton; }
            set
            {
                _enableUpgradeButton = value;
                OnPropertyChanged("EnableUpgradeButton");
            }
        }

        [Binding]
        public bool GHUpgradeRequired
        {
            get { return _ghUpgradeRequired; }
            set
            {
                _ghUpgradeRequired = value;
                OnPropertyChanged("GHUpgradeRequired");
            }
        }

        [Binding]
        public int GHLevelRequired
        {
            get { return _ghLevelRequired; }
            set
            {
                _ghLevelRequired = value;
                OnPropertyChanged("GHLevelRequired");
            }
        }

        [Binding]
        public void OnUpgradePressed()
        {
            if (EnableUpgradeButton && OnUpgradeCallback != null)
            {
                OnUpgradeCallback();
            }
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            if (ExitEvent != null)
            {
                ExitEvent();
            }
        }

        private void UpdateLevelToShow()
        {
            // Level 0 (not built yet) shows as 1.
            LevelToShow = IsUpgrading ? NextLevel : CurrentLevel > 0 ? CurrentLevel : 1;
        }
    }
}
