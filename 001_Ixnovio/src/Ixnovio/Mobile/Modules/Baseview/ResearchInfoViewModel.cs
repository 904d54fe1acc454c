/*
 * Fills the research detail panel. When a research node view model arrives through the update
 * signal, it sets the bound name, description, state flags, cost, time text and eligibility flags
 * for the UI. Clicks on the player's own base record the university level, which later decides
 * whether the player must level up first. Name and description come asynchronously from the text
 * provider, keyed by the research type. Eligibility chains promises over the research item list,
 * the inventory and the current research. The research button marks the node as researching, asks
 * the university provider to start it and rolls the state back on failure.
 */
using System;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [UnityWeld.Binding.Binding]
    public class ResearchInfoViewModel : ViewModel
    {
        // Signals
        private readonly BaseViewStateSignal _baseViewStateSignal;
        /// <summary>
        /// Subscribed in the constructor; each fire replaces CurrentResearchNode, which recomputes
        /// every bound property.
        /// </summary>
        private readonly UpdateResearchInfoSignal _updateResearchInfoSignal;
        private readonly StartResearchSignal _startResearchSignal;
        /// <summary>
        /// Subscribed in the constructor so clicked grid positions can update UniversityLevel.
        /// </summary>
        private readonly OnBaseNodeClicked _onBaseNodeClickedSignal;

        // Controllers
        private readonly IUniversityProvider _universityProvider;
        private readonly IPlayerInventory _playerInventory;
        private readonly IBaseProvider _baseProvider;
        private readonly ITextProvider _textProvider;
        private readonly IBaseViewer _baseView;

        // Bound properties
        private ResearchNodeViewModel _currentResearchNode;

        /// <summary>
        /// Three state flags kept mutually exclusive: setting any one to true clears the other two.
        /// </summary>
        private bool _notResearched;
        private bool _beingResearched;
        private bool _doneResearching;

        private int _researchCost;
        private string _researchTime;
        private bool _canAfford;
        private bool _currentlyResearching;
        private bool _hasPrereqs;
        private bool _needsToLevelUp;

        /// <summary>
        /// Shown until the first text lookup for a node completes; the ResearchName setter
        /// upper-cases later values but not this initial one.
        /// </summary>
        private string _researchName = "String Cheese Theory";
        private string _researchDescription = "Alas, poor Yorick! I knew him, Horatio, a fellow of infinite jest, of most excellent fancy. He hath borne me on his back a thousand times, and now, how abhorred in my imagination it is!";

        private string _upgradeUniversityText;

        private bool _canResearch;

        // Progress Screen bindings
        private float _researchProgress;

        private string _researchTimeLeftText;


        /// <summary>
        /// Zenject supplies every dependency, and the two += lines subscribe this instance's
        /// handlers to the click and research-update signals.
        /// </summary>
        [Inject]
        public ResearchInfoViewModel(
            BaseViewStateSignal baseViewStateSignal,
            UpdateResearchInfoSignal updateResearchInfoSignal,
            StartResearchSignal startResearchSignal,
            OnBaseNodeClicked onBaseNodeClickedSignal,
            IUniversityProvider universityProvider,
            IBaseViewer baseView,
            IPlayerInventory playerInventory,
            IBaseProvider baseProvider,
            ITextProvider textProvider)
        {
            _baseViewStateSignal = baseViewStateSignal;
            _updateResearchInfoSignal = updateResearchInfoSignal;
            _startResearchSignal = startResearchSignal;
            _onBaseNodeClickedSignal = onBaseNodeClickedSignal;
            _universityProvider = universityProvider;
            _playerInventory = playerInventory;
            _textProvider = textProvider;
            _baseView = baseView;
            _baseProvider = baseProvider;

            _onBaseNodeClickedSignal += UpdateUniversityLevel;
            _updateResearchInfoSignal += UpdateResearchNode;
        }

        /// <summary>
        /// Setting a node raises the ResearchType change and rebuilds all bound properties from its
        /// ResearchItem; a null value throws at the dereference, so callers must pass a node.
        /// </summary>
        public ResearchNodeViewModel CurrentResearchNode 
        {
            get { return _currentResearchNode; }
            set
            {
                _currentResearchNode = value;
                OnPropertyChanged("ResearchType");

                UpdateProperties(_currentResearchNode.ResearchItem);
            }
        }

        [Binding]
        public ResearchTypeEnum ResearchType
        {
            get
            {
                // Falls back to the enum's default value until a node has been set.
                if (CurrentResearchNode != null) return CurrentResearchNode.NodeResearchTypeEnum;
                return default(ResearchTypeEnum);
            }
        }

        [Binding]
        public string ResearchName
        {
            get { return _researchName; }
            set
            {
                // Stored upper-cased, so a looked-up text such as "Iron Walls" displays as "IRON
                // WALLS"; a null value throws.
                _researchName = value.ToUpper();
                OnPropertyChanged("ResearchName");
            }
        }
        [Binding]
        public string ResearchDescription
        {
            get { return _researchDescription; }
            set
            {
                _researchDescription = value;
                OnPropertyChanged("ResearchDescription");
            }
        }

        [Binding]
        public bool NotResearched
        {
            get { return _notResearched; }
            set
            {
                _notResearched = value;
                OnPropertyChanged("NotResearched");

                // The chained assignment sets DoneResearching to false, then BeingResearched to
                // false; those setters only cascade on true, so this does not recurse.
                if(NotResearched) BeingResearched = DoneResearching = false;
            }
        }
        [Binding]
        public bool BeingResearched
        {
            get { return _beingResearched; }
            set
            {
                _beingResearched = value;
                OnPropertyChanged("BeingResearched");

                // Same pattern: true here clears the other two flags without further cascading.
                if(BeingResearched) NotResearched = DoneResearching = false;
            }
        }
        [Binding]
        public bool DoneResearching
        {
            get { return _doneResearching; }
            set
            {
                _doneResearching = value;
                OnPropertyChanged("DoneResearching");

                // Same pattern: reaching the done state clears the other two flags.
                if(DoneResearching) NotResearched = BeingResearched = false;
            }
        }


        [Binding]
        public int ResearchCost
        {
            get { return _researchCost; }
            set
            {
                _researchCost = value;
                OnPropertyChanged("ResearchCost");
            }
        }
        [Binding]
        public string ResearchTime
        {
            get { return _researchTime; }
            set
            {
                _researchTime = value;
                OnPropertyChanged("ResearchTime");
            }
        }


        [Binding]
        public bool CanAfford
        {
            get { return _canAfford; }
            set
            {
                _canAfford = value;
                OnPropertyChanged("CanAfford");
            }
        }
        [Binding]
        public bool CurrentlyResearching
        {
            get { return _currentlyResearching; }
            set
            {
                _currentlyResearching = value;
                OnPropertyChanged("CurrentlyResearching");
            }
        }
        [Binding]
        public bool HasPrereqs
        {
            get { return _hasPrereqs; }
            set
            {
                _hasPrereqs = value;
                OnPropertyChanged("HasPrereqs");
            }
        }

        /// <summary>
        /// Not bound. UpdateUniversityLevel writes it, and DetermineCanResearch compares it with
        /// the item's UniversityLevelRequirement; it stays 0 until a university on the player's
        /// base is clicked.
        /// </summary>
        public UInt32 UniversityLevel { get; set; }
        [Binding]
        public bool NeedsToLevelUp
        {
            get { return _needsToLevelUp; }
            set
            {
                _needsToLevelUp = value;
                OnPropertyChanged("NeedsToLevelUp");
            }
        }
        [Binding]
        public string UpgradeUniversityText
        {
            get { return _upgradeUniversityText; }
            set
            {
                _upgradeUniversityText = value;
                OnPropertyChanged("UpgradeUniversityText");
            }
        }


        [Binding]
        public bool CanResearch
        {
            get { return _canResearch; }
            set
            {
                _canResearch = value;
                OnPropertyChanged("CanResearch");
            }
        }


        [Binding]
        public float ResearchProgress
        {
            get { return _researchProgress; }
            set
            {
                _researchProgress = value;
                OnPropertyChanged("ResearchProgress");

                // A value of 100 or more switches the state to DoneResearching, clearing the other
                // two flags; lower values leave the state alone.
                if (_researchProgress >= 100f)
                {
                    DoneResearching = true;
                }
            }
        }
        [Binding]
        public string ResearchTimeLeftText
        {
            get { return _researchTimeLeftText; }
            set
            {
                _researchTimeLeftText = value;
                OnPropertyChanged("ResearchTimeLeftText");
            }
        }

        /// <summary>
        /// Ignores clicks when the loaded base is not the player's. Only a University building
        /// whose BuildingAvailableAt is not DateTime.MaxValue updates the level; other buildings or
        /// empty cells leave it unchanged.
        /// </summary>
        private void UpdateUniversityLevel(Vector2 gridPosition)
        {
            if (!_baseProvider.LoadedBaseInfo.IsPlayers)
                return;

            IBaseBuildingController building;
            // The returned bool is not checked; only the null test on building below decides
            // whether to read it.
            _baseView.TryGetBaseBuildingController((GridPosition)gridPosition, out building);
            if (building != null && building.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.University && building.ParcelBuilding.BuildingAvailableAt != DateTime.MaxValue)
                UniversityLevel = building.ParcelBuilding.BuildingLevel;
        }

        private void UpdateResearchNode(ResearchNodeViewModel newResearchNode)
        {
            CurrentResearchNode = newResearchNode;
        }

        /// <summary>
        /// Order matters: the state switch runs before the eligibility step because that step
        /// branches on NotResearched. Nodes that are researching or done get every blocking flag
        /// cleared, and CanResearch is only written in the unresearched branch.
        /// </summary>
        public void UpdateProperties(ResearchItem researchItem)
        {
            #region Update Reseach Name 
            // Name and description resolve asynchronously, so they can arrive after the state
            // flags and cost below are already set.
            UpdateResearchName(researchItem);
            #endregion
            #region Update Research Description 
            UpdateResearchDescription();
            #endregion

            #region Update States
            switch (CurrentResearchNode.ResearchState)
            {
                case ResearchNodeViewModel.ResearchStateEnum.Unresearched:
                    NotResearched = true;
                    break;
                case ResearchNodeViewModel.ResearchStateEnum.Researching:
                    BeingResearched = true;
                    break;
                // Any state other than Unresearched and Researching is treated as done.
                default: //Done
                    DoneResearching = true;
                    break;
            }
            #endregion
            #region Update Research Time
            // The displayed cost comes from the ResearchItem, while the affordability check in
            // DetermineCanResearch uses CurrentResearchNode.Cost.
            ResearchCost = researchItem.ResearchCost.ResourceValue;
            UpdateResearchTime(researchItem);
            #endregion
            #region Determine If Can Research
            if (NotResearched)
            {
                // Cleared first so the research button stays disabled until the asynchronous
                // checks finish.
                CanResearch = false;
                DetermineCanResearch(researchItem);
            }
            else
            {
                CanAfford = true;
                HasPrereqs = true;
                CurrentlyResearching = false;
                NeedsToLevelUp = false;
            }
            #endregion
        }
        /// <summary>
        /// Keys the lookup on the enum name of ResearchType; on failure the previous name stays and
        /// the error is logged.
        /// </summary>
        public void UpdateResearchName(ResearchItem researchItem)
        {
            _textProvider.GetText(ResearchType.ToString()).Done(
                text => { ResearchName = text; },
                ex => { Log.Exception(ex.Message, "ResearchInfoViewModel.UpdateResearchName"); }
            );
        }
        public void UpdateResearchDescription()
        {
            // The key is the type name plus ".Description", so a type named X looks up
            // "X.Description"; on failure the previous description stays.
            _textProvider.GetText(string.Format("{0}.Description", ResearchType)).Done(
                text =>
                {
                    ResearchDescription = text;
                },
                ex =>
                {
                    Log.Exception(ex.Message, "ResearchInfoViewModel.UpdateResearchDescription");
                }
            );
        }
        /// <summary>
        /// Builds a short duration label from WaitTime: days and hours when nonzero, minutes only
        /// without days, seconds only without days or hours. For example, 1 d 3 h 20 m gives "1 D 3
        /// H", 2 h 5 m 30 s gives "2 H 5 M", 45 s gives "45 S", and a zero wait leaves an empty
        /// string.
        /// </summary>
        public void UpdateResearchTime(ResearchItem researchItem)
        {
            // Every += below goes through the bound setter, so the UI gets a change notification
            // for each fragment.
            ResearchTime = string.Empty;

            if (researchItem.WaitTime.Days > 0)
            {
                ResearchTime += string.Format("{0} D", researchItem.WaitTime.Days);
            }
            if (researchItem.WaitTime.Hours > 0)
            {
                if (ResearchTime != string.Empty)
                    ResearchTime += " ";
                ResearchTime += string.Format("{0} H", researchItem.WaitTime.Hours);
            }
            // Tests the text built so far rather than the TimeSpan, so it depends on the "D" and
            // "H" markers written above.
            if (!ResearchTime.Contains("D"))  // if research is days long we dont need minutes and seconds
            {
                if (researchItem.WaitTime.Minutes > 0)
                {
                    if (ResearchTime != string.Empty)
                        ResearchTime += " ";
                    ResearchTime += string.Format("{0} M", researchItem.WaitTime.Minutes);
                }
                if (researchItem.WaitTime.Seconds > 0 && !ResearchTime.Contains("H")) //if the reseach is this long we dont need the seconds to
                {
                    if (ResearchTime != string.Empty)
                        ResearchTime += " ";
                    ResearchTime += string.Format("{0} S", researchItem.WaitTime.Seconds);
                }
            }
        }
        /// <summary>
        /// Promise chain: fetch all research items and set HasPrereqs from the parents, ask the
        /// inventory whether the node's gold cost is affordable, compare the university level, and
        /// finally decide CanResearch depending on whether a research is already running.
        /// </summary>
        private void DetermineCanResearch(ResearchItem researchItem)
        {
            _universityProvider.GetResearchItems().Then(researchItems =>
            {
                // Prerequisites are the items whose ItemType appears in this item's ParentTypes.
                var prereqsResearchItems = researchItems.Where(ri => researchItem.ParentTypes.Contains(ri.ItemType)).ToList();

                // Starts true so an item with no parents counts as ready; each parent keeps it
                // true only if its AvailableAt is set (not MinValue) and already before
                // IxnovioTime.UtcNow.
                HasPrereqs = true;
                foreach (var prereq in prereqsResearchItems) HasPrereqs &= prereq.AvailableAt != DateTime.MinValue && prereq.AvailableAt < IxnovioTime.UtcNow;

                return _playerInventory.CanAfford(new Resource[]
                {
                    new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = CurrentResearchNode.Cost }
                });
            }).Then(canAfford =>
            {
                CanAfford = canAfford;
                // Turns the chain into a valueless promise so the next step takes no argument.
                return RSG.Promise.Resolved();

            }).Then(() =>
            {
                // For example, level 2 against a requirement of 3 sets NeedsToLevelUp and shows
                // "level 3" in the upgrade text; the text is not cleared when the requirement is
                // met.
                NeedsToLevelUp = UniversityLevel < researchItem.UniversityLevelRequirement;
                if (NeedsToLevelUp)
                    UpgradeUniversityText = string.Format("Upgrade your University to level {0}!", researchItem.UniversityLevelRequirement);
            }).Done(() =>
            {
                // A resolved current-research lookup means a research is running, which blocks
                // this one. A rejected lookup is taken as none running, and only then is
                // CanResearch computed from all the flags.
                _universityProvider.GetCurrentResearchItem().Done(
                    currentResearchItem =>
                    {
                        CurrentlyResearching = true;
                        CanResearch = false;
                    },
                    ex =>
                    {
                        CurrentlyResearching = false;

                        // CurrentlyResearching was set to false just above, so that term is always
                        // true here.
                        CanResearch = CanAfford && !CurrentlyResearching && HasPrereqs && !NeedsToLevelUp && CurrentResearchNode.ResearchState == ResearchNodeViewModel.ResearchStateEnum.Unresearched;
                    });
            });
        }


        #region Signal Triggers
        [Binding]
        public void OnExitButtonPressed()
        {
            // Returns the base view to the university state.
            _baseViewStateSignal.Fire(BaseViewState.University);
        }

        [Binding]
        public void OnResearchButtonPressed()
        {
            // Kept in a local so the callbacks act on the node that was started, even if
            // CurrentResearchNode changes before the request finishes.
            var curResearchNodeTemp = CurrentResearchNode;
            // Set before the request is sent; the failure callback reverts it to Unresearched.
            CurrentResearchNode.ResearchState = ResearchNodeViewModel.ResearchStateEnum.Researching;
            _universityProvider.StartResearch(CurrentResearchNode.NodeResearchTypeEnum).Done(() =>
            {
                _startResearchSignal.Fire();
                Log.Trace(string.Format("Research starting for: {0}", curResearchNodeTemp.NodeResearchTypeEnum),
                    "ResearchInfoViewModel.OnResearchButtonPressed() - _universityProvider.StartResearch()");
            }, ex =>
            {
                Log.Exception(string.Format("Research failed: {0}", ex.Message),
                    "ResearchInfoViewModel.OnResearchButtonPressed() - _universityProvider.StartResearch()");
                curResearchNodeTemp.ResearchState = ResearchNodeViewModel.ResearchStateEnum.Unresearched;
            });
            // Fires at once, without waiting for the start request to finish.
            _baseViewStateSignal.Fire(BaseViewState.University);
        }
        #endregion
    }
}
