using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.University;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// The university screen: three research chains (defense is tab 0, resource tab 1, base tab 2)
    /// laid out in tiers, the scholars that can be bought, and the research running now. A node's
    /// tier is one past its deepest parent in the same chain, so roots sit in tier 0.
    /// </summary>
    [Binding]
    public class UniversityViewModel : ViewModel, IInitializable
    {
        private readonly IUniversityProvider _universityProvider;
        private BaseViewStateSignal _baseViewStateSignal;
        private StartResearchSignal _startResearchSignal;
        private readonly ResearchLevelViewModel.Factory _researchLevelViewModelFactory;
        private readonly ResearchNodeViewModel.Factory _researchNodeViewModelFactory;
        private readonly ScholarEntryViewModel.Factory _scholarEntryViewModelFactory;

        private ObservableList<ResearchLevelViewModel> _defenseResearchLevels = new ObservableList<ResearchLevelViewModel>();
        private ObservableList<ResearchLevelViewModel> _resourceResearchLevels = new ObservableList<ResearchLevelViewModel>();
        private ObservableList<ResearchLevelViewModel> _baseResearchLevels = new ObservableList<ResearchLevelViewModel>();
        private ObservableList<ScholarEntryViewModel> _scholarEntries = new ObservableList<ScholarEntryViewModel>();
        private readonly Dictionary<ResearchTypeEnum, ResearchNodeViewModel> _nodes = new Dictionary<ResearchTypeEnum, ResearchNodeViewModel>();
        private List<Resource> _scholarCosts = new List<Resource>();
        private uint _scholarCount;
        private int _activeTabIndex;
        private float _researchScrollPosition;
        private float _scholarScrollPosition;
        private bool _isResearching;
        private ResearchItem _currentResearchItem;
        private BaseViewState _lastState = BaseViewState.PlayerBaseView;

        [Inject]
        public UniversityViewModel(
            IUniversityProvider universityProvider,
            BaseViewStateSignal baseViewStateSignal,
            StartResearchSignal startResearchSignal,
            ResearchLevelViewModel.Factory researchLevelViewModelFactory,
            ResearchNodeViewModel.Factory researchNodeViewModelFactory,
            ScholarEntryViewModel.Factory scholarEntryViewModelFactory)
        {
            _universityProvider = universityProvider;
            _baseViewStateSignal = baseViewStateSignal;
            _startResearchSignal = startResearchSignal;
            _researchLevelViewModelFactory = researchLevelViewModelFactory;
            _researchNodeViewModelFactory = researchNodeViewModelFactory;
            _scholarEntryViewModelFactory = scholarEntryViewModelFactory;
        }

        [Binding]
        public ObservableList<ResearchLevelViewModel> DefenseResearchLevels
        {
            get => _defenseResearchLevels;
            set
            {
                _defenseResearchLevels = value;
                OnPropertyChanged(nameof(DefenseResearchLevels));
            }
        }

        [Binding]
        public ObservableList<ResearchLevelViewModel> ResourceResearchLevels
        {
            get => _resourceResearchLevels;
            set
            {
                _resourceResearchLevels = value;
                OnPropertyChanged(nameof(ResourceResearchLevels));
            }
        }

        [Binding]
        public ObservableList<ResearchLevelViewModel> BaseResearchLevels
        {
            get => _baseResearchLevels;
            set
            {
                _baseResearchLevels = value;
                OnPropertyChanged(nameof(BaseResearchLevels));
            }
        }

        [Binding]
        public ObservableList<ScholarEntryViewModel> ScholarEntries
        {
            get => _scholarEntries;
            set
            {
                _scholarEntries = value;
                OnPropertyChanged(nameof(ScholarEntries));
            }
        }

        [Binding]
        public int ScholarCount => (int)_scholarCount;

        /// <summary>
        /// Setting the index also switches which chain the scroll view shows.
        /// </summary>
        [Binding]
        public int ActiveTabIndex
        {
            get => _activeTabIndex;
            set
            {
                _activeTabIndex = value;
                OnPropertyChanged(nameof(ActiveTabIndex));
                OnPropertyChanged(nameof(DefenseChainActive));
                OnPropertyChanged(nameof(ResourceChainActive));
                OnPropertyChanged(nameof(BaseChainActive));
            }
        }

        [Binding]
        public bool DefenseChainActive => ActiveTabIndex == 0;

        [Binding]
        public bool ResourceChainActive => ActiveTabIndex == 1;

        [Binding]
        public bool BaseChainActive => ActiveTabIndex == 2;

        /// <summary>
        /// Normalized scroll of the research chain, 0 at its start.
        /// </summary>
        [Binding]
        public float ResearchScrollPosition
        {
            get => _researchScrollPosition;
            set
            {
                _researchScrollPosition = value;
                OnPropertyChanged(nameof(ResearchScrollPosition));
            }
        }

        [Binding]
        public float ScholarScrollPosition
        {
            get => _scholarScrollPosition;
            set
            {
                _scholarScrollPosition = value;
                OnPropertyChanged(nameof(ScholarScrollPosition));
            }
        }

        [Binding]
        public bool IsResearching
        {
            get => _isResearching;
            set
            {
                _isResearching = value;
                OnPropertyChanged(nameof(IsResearching));
            }
        }

        /// <summary>
        /// The research running now, or null; the progress meter reads it.
        /// </summary>
        [Binding]
        public ResearchItem CurrentResearchItem
        {
            get => _currentResearchItem;
            set
            {
                _currentResearchItem = value;
                OnPropertyChanged(nameof(CurrentResearchItem));
                IsResearching = _currentResearchItem != null && !_currentResearchItem.DoneResearching;
            }
        }

        public void Initialize()
        {
            _baseViewStateSignal += OnBaseViewStateChange;
            _startResearchSignal += RefreshResearch;

            _universityProvider.OnResearchItemsChanged += researchItems => UpdateResearchItems(researchItems.ToList());
            _universityProvider.OnCurrentResearchItemChanged += researchItem => RefreshResearch();
            _universityProvider.OnCurrentResearchItemFinishResearching += researchItem => RefreshResearch();
            _universityProvider.OnScholarCostChanged += scholarCosts =>
            {
                _scholarCosts = scholarCosts.ToList();
                UpdateScholarEntries();
            };
            _universityProvider.OnScholarCountChanged += scholarCount =>
            {
                _scholarCount = scholarCount;
                UpdateScholarEntries();
            };

            RefreshResearch();
            _universityProvider.GetScholarCostList().Done(scholarCosts =>
            {
                _scholarCosts = scholarCosts;
                _universityProvider.GetScholarCount().Done(scholarCount =>
                {
                    _scholarCount = scholarCount;
                    UpdateScholarEntries();
                });
            });
        }

        public void ResetActiveTab()
        {
            DefenseTabPressed();
        }

        /// <summary>
        /// Both lists go back to their start; the values are raised even when already 0.
        /// </summary>
        public void ResetScrollPositions()
        {
            ResearchScrollPosition = 0f;
            ScholarScrollPosition = 0f;
        }

        [Binding]
        public void DefenseTabPressed()
        {
            ActiveTabIndex = 0;
        }

        [Binding]
        public void ResourceTabPressed()
        {
            ActiveTabIndex = 1;
        }

        [Binding]
        public void BaseTabPressed()
        {
            ActiveTabIndex = 2;
        }

        /// <summary>
        /// Back to where the university was opened from: editing the base, or the base view.
        /// </summary>
        [Binding]
        public void OnExitButtonPressed()
        {
            _baseViewStateSignal.Fire(_lastState);
        }

        private void OnBaseViewStateChange(BaseViewState baseViewState)
        {
            if (baseViewState == BaseViewState.EditingBase || baseViewState == BaseViewState.PlayerBaseView)
            {
                _lastState = baseViewState;
            }
        }

        /// <summary>
        /// Reloads the items and the running research. A failed current-research lookup means
        /// nothing is being researched.
        /// </summary>
        private void RefreshResearch()
        {
            _universityProvider.GetResearchItems().Done(UpdateResearchItems);
            _universityProvider.GetCurrentResearchItem().Done(
                researchItem => CurrentResearchItem = researchItem,
                ex => CurrentResearchItem = null);
        }

        /// <summary>
        /// Known nodes get their item replaced in place, so the tree's views and connectors stay;
        /// the tree is rebuilt only when the set of research types changes.
        /// </summary>
        private void UpdateResearchItems(List<ResearchItem> researchItems)
        {
            if (_nodes.Count == researchItems.Count && researchItems.All(ri => _nodes.ContainsKey(ri.ItemType)))
            {
                foreach (ResearchItem researchItem in researchItems)
                {
                    _nodes[researchItem.ItemType].ResearchItem = researchItem;
                }
                return;
            }

            _nodes.Clear();
            DefenseResearchLevels = BuildChain(researchItems, ResearchCategoryEnum.Defense);
            ResourceResearchLevels = BuildChain(researchItems, ResearchCategoryEnum.Resource);
            BaseResearchLevels = BuildChain(researchItems, ResearchCategoryEnum.Base);
        }

        /// <summary>
        /// Tiers of one chain. Within a tier, nodes are ordered by the mean position of their
        /// parents in the tier before, so children sit under their parents: a node whose parents
        /// are at positions 0 and 3 (mean 1.5) comes after one whose parent is at 1.
        /// </summary>
        private ObservableList<ResearchLevelViewModel> BuildChain(List<ResearchItem> researchItems, ResearchCategoryEnum category)
        {
            var chainItems = researchItems.Where(ri => ri.Category == category).ToDictionary(ri => ri.ItemType);
            var tiers = new Dictionary<ResearchTypeEnum, int>();
            foreach (ResearchTypeEnum researchType in chainItems.Keys)
            {
                GetTier(researchType, chainItems, tiers, new HashSet<ResearchTypeEnum>());
            }

            var levels = new ObservableList<ResearchLevelViewModel>();
            var positions = new Dictionary<ResearchTypeEnum, int>();
            foreach (IGrouping<int, ResearchTypeEnum> tier in tiers.GroupBy(t => t.Value, t => t.Key).OrderBy(g => g.Key))
            {
                var nodes = tier.Select(researchType =>
                {
                    ResearchNodeViewModel node = _researchNodeViewModelFactory.Create();
                    node.ResearchItem = chainItems[researchType];
                    node.ParentPositionTotal = node.ParentNodeEnums == null ? 0 : node.ParentNodeEnums
                        .Where(positions.ContainsKey)
                        .Sum(parent => positions[parent]);
                    return node;
                })
                .OrderBy(node => node.ParentPositionAvg)
                .ThenBy(node => node.NodeResearchTypeEnum)
                .ToList();

                for (int i = 0; i < nodes.Count; i++)
                {
                    positions[nodes[i].NodeResearchTypeEnum] = i;
                    _nodes[nodes[i].NodeResearchTypeEnum] = nodes[i];
                }

                ResearchLevelViewModel level = _researchLevelViewModelFactory.Create();
                level.ResearchNodes = nodes.ToObservableList();
                levels.Add(level);
            }

            return levels;
        }

        private static int GetTier(ResearchTypeEnum researchType, Dictionary<ResearchTypeEnum, ResearchItem> chainItems,
            Dictionary<ResearchTypeEnum, int> tiers, HashSet<ResearchTypeEnum> visiting)
        {
            if (tiers.TryGetValue(researchType, out int known))
            {
                return known;
            }

            // The visiting set breaks a cycle in bad data instead of recursing forever.
            visiting.Add(researchType);
            int tier = 0;
            List<ResearchTypeEnum> parents = chainItems[researchType].ParentTypes ?? new List<ResearchTypeEnum>();
            foreach (ResearchTypeEnum parent in parents.Where(p => chainItems.ContainsKey(p) && !visiting.Contains(p)))
            {
                tier = System.Math.Max(tier, GetTier(parent, chainItems, tiers, visiting) + 1);
            }
            visiting.Remove(researchType);

            tiers[researchType] = tier;
            return tier;
        }

        /// <summary>
        /// The owned scholars, then one entry per price still to pay (the next first), numbered
        /// from 1.
        /// </summary>
        private void UpdateScholarEntries()
        {
            OnPropertyChanged(nameof(ScholarCount));
            ScholarEntries = Enumerable.Repeat(0, (int)_scholarCount).Concat(_scholarCosts.Select(cost => cost.ResourceValue)).Select((cost, index) =>
            {
                ScholarEntryViewModel entry = _scholarEntryViewModelFactory.Create(index + 1);
                entry.Cost = cost;
                entry.Unlocked = index < _scholarCount;
                return entry;
            }).ToObservableList();
        }
    }
}
