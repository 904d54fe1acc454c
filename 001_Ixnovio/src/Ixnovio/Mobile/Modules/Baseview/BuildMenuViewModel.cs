/*
 * Backs the build menu for a base. SetupPossibleEntries builds one entry per building type for the
 * player's own base. The three tab handlers filter those entries by category into the bound
 * ListEntries. Each tab owns a lazily created alert icon, and opening a tab hands its alert types
 * to the alert service. ActiveTabIndex records the open tab (0 defense, 1 resource, 2 base, -1
 * none), and the handlers compare against it to skip rebuilding a tab that is already open.
 * PossibleEntries must be set up before the tabs or ListEntries are read, because they filter it.
 */
using System;
using System.Collections.Generic;
using RSG;
using System.Linq;
using UnityEngine;
using UnityWeld;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class BuildMenuViewModel : ViewModel
    {
        private IBuildingTypeProvider _buildingTypeProvider;
        private IGreatHallProvider _greatHallProvider;
        private IBaseProvider _baseProvider;
        private IAlertIconService _alertIconService;

        private BuildListEntryViewModel.Factory _buildListEntryViewModelFactory;
        private AlertIconViewModel.Factory _alertIconViewModelFactory;
        private BaseViewStateSignal _baseViewStateSignal;

        /// <summary>
        /// Each icon is created on first access and then reused, so every call to the alert service
        /// for a tab passes the same AlertTypes list.
        /// </summary>
        private AlertIconViewModel _defenseTabAlertIcon;
        private AlertIconViewModel _resourceTabAlertIcon;
        private AlertIconViewModel _baseTabAlertIcon;

        [Inject]
        public BuildMenuViewModel(BaseViewStateSignal baseViewStateSignal,
            IBuildingTypeProvider buildingTypeProvider, IGreatHallProvider greatHallProvider,
            IAlertIconService alertIconService,
            BuildListEntryViewModel.Factory buildListEntryViewModelFactory, IBaseProvider baseProvider,
            AlertIconViewModel.Factory alertIconViewModelFactory)
        {
            _baseViewStateSignal = baseViewStateSignal;

            _buildingTypeProvider = buildingTypeProvider;
            _greatHallProvider = greatHallProvider;

            _buildListEntryViewModelFactory = buildListEntryViewModelFactory;
            _baseProvider = baseProvider;
            _alertIconViewModelFactory = alertIconViewModelFactory;
            _alertIconService = alertIconService;
        }

        [Binding]
        public AlertIconViewModel DefenseTabAlertIcon
        {
            get
            {
                if (_defenseTabAlertIcon == null)
                {
                    _defenseTabAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.TurretUnlocked,
                        AlertTypeEnum.MortarUnlocked,
                        AlertTypeEnum.BarrelRocketUnlocked,
                        AlertTypeEnum.SentryPostUnlocked,
                        AlertTypeEnum.WallUnlocked
                    });
                }

                return _defenseTabAlertIcon;
            }
        }

        [Binding]
        public AlertIconViewModel ResourceTabAlertIcon
        {
            get
            {
                if (_resourceTabAlertIcon == null)
                {
                    _resourceTabAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.TreasuryUnlocked,
                        AlertTypeEnum.LumberYardUnlocked,
                        AlertTypeEnum.StoneStorageUnlocked
                    });
                }

                return _resourceTabAlertIcon;
            }
        }

        [Binding]
        public AlertIconViewModel BaseTabAlertIcon
        {
            get
            {
                if (_baseTabAlertIcon == null)
                {
                    _baseTabAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.HouseUnlocked,
                        AlertTypeEnum.BarracksUnlocked,
                        AlertTypeEnum.UniversityUnlocked,
                        AlertTypeEnum.TrainingGroundUnlocked
                    });
                }

                return _baseTabAlertIcon;
            }
        }

        private List<BuildListEntryViewModel> _possibleEntries = new List<BuildListEntryViewModel>();

        public List<BuildListEntryViewModel> PossibleEntries
        {
            get
            {
                return _possibleEntries;
            }

            set
            {
                // Entries of no building type (None) are never offered in the menu. Only the first
                // match is removed, so a second such entry would stay in the list.
                var noneType =
                    value.FirstOrDefault(bt => bt.BuildingType.ParcelBuildingType == ParcelBuildingTypeEnum.None);

                if (noneType != null)
                {
                    value.Remove(noneType);
                }

                _possibleEntries = value;
            }
        }

        private ObservableList<BuildListEntryViewModel> _listEntries;

        [Binding]
        public ObservableList<BuildListEntryViewModel> ListEntries
        {
            get
            {
                if (_listEntries == null)
                {
                    // The first read, before any tab is pressed, shows defense entries and caches
                    // them. Entries are sorted unlocked first, then purchasable, then by summed
                    // cost, since false sorts before true. Example: A locked costing 10, B
                    // unlocked but not purchasable costing 5, and C unlocked and purchasable
                    // costing 50 come out as C, B, A.
                    _listEntries = PossibleEntries
                        .Where(possibleEntry => possibleEntry.EntryType == ParcelBuildingListEntryEnum.Defense
                                                && possibleEntry.BuildingType.ParcelBuildingType !=
                                                ParcelBuildingTypeEnum.None)
                        .OrderBy(blevm => !blevm.Unlocked)
                        .ThenBy(blevm => !blevm.Purchasable.NotifyPromiseResult)
                        .ThenBy(blevm => blevm.GoldCost + blevm.StoneCost + blevm.WoodCost)
                        .ToObservableList();
                }

                return _listEntries;
            }

            set
            {
                // Whatever is assigned is re-sorted with the same three keys. Because OrderBy is
                // stable, an incoming order, such as the handlers' order by building type,
                // survives only among entries tied on all three keys.
                _listEntries = value
                    .OrderBy(blevm => !blevm.Unlocked)
                    .ThenBy(blevm => !blevm.Purchasable.NotifyPromiseResult)
                    .ThenBy(blevm => blevm.GoldCost + blevm.StoneCost + blevm.WoodCost)
                    .ToObservableList();

                OnPropertyChanged("ListEntries");
            }
        }

        private int _activeTabIndex;

        [Binding]
        public int ActiveTabIndex
        {
            get
            {
                return _activeTabIndex;
            }

            set
            {
                // Assigning the current value raises no change notification.
                if (_activeTabIndex == value)
                {
                    return;
                }

                _activeTabIndex = value;
                OnPropertyChanged("ActiveTabIndex");
            }
        }

        /// <summary>
        /// Rebuilds the list for the tab already open. Setting -1 first defeats the handler's early
        /// return for that tab, so ListEntries is refiltered from the current PossibleEntries. Any
        /// index other than 0 or 1, including -1, reopens the base tab.
        /// </summary>
        public void UpdateTab()
        {
            if (ActiveTabIndex == 0)
            {
                ActiveTabIndex = -1;
                DefenseTabPressed();
            }
            else if (ActiveTabIndex == 1)
            {
                ActiveTabIndex = -1;
                ResourceTabPressed();
            }
            else
            {
                ActiveTabIndex = -1;
                BaseTabPressed();
            }
        }

        [Binding]
        public void DefenseTabPressed()
        {
            // Only this tab's alert types are left registered for dismissal on activation; the
            // other two tabs' types are removed. This alert handling runs on every press, even
            // when the tab is already open.
            _alertIconService.AddToDismissOnActivation(DefenseTabAlertIcon.AlertTypes);
            _alertIconService.RemoveFromDismissOnActivation(ResourceTabAlertIcon.AlertTypes);
            _alertIconService.RemoveFromDismissOnActivation(BaseTabAlertIcon.AlertTypes);

            if (DefenseTabAlertIcon.IsActive)
            {
                _alertIconService.DismissAlertIcons(DefenseTabAlertIcon.AlertTypes);
            }

            // A repeated press of the open tab stops here, after the alert handling, without
            // rebuilding the list.
            if (ActiveTabIndex == 0)
            {
                return;
            }

            ActiveTabIndex = 0;
            // The setter of ListEntries re-sorts this list, so the order by building type only
            // settles ties.
            ListEntries = PossibleEntries
                .Where(possibleEntry => possibleEntry.EntryType == ParcelBuildingListEntryEnum.Defense)
                .OrderBy(possibleEntry => possibleEntry.BuildingType.ParcelBuildingType)
                .ToObservableList();
        }

        [Binding]
        public void ResourceTabPressed()
        {
            _alertIconService.RemoveFromDismissOnActivation(DefenseTabAlertIcon.AlertTypes);
            _alertIconService.AddToDismissOnActivation(ResourceTabAlertIcon.AlertTypes);
            _alertIconService.RemoveFromDismissOnActivation(BaseTabAlertIcon.AlertTypes);

            if (ResourceTabAlertIcon.IsActive)
            {
                _alertIconService.DismissAlertIcons(ResourceTabAlertIcon.AlertTypes);
            }

            if (ActiveTabIndex == 1)
            {
                return;
            }

            ActiveTabIndex = 1;
            ListEntries = PossibleEntries
                .Where(possibleEntry => possibleEntry.EntryType == ParcelBuildingListEntryEnum.Resource)
                .OrderBy(possibleEntry => possibleEntry.BuildingType.ParcelBuildingType)
                .ToObservableList();
        }

        [Binding]
        public void BaseTabPressed()
        {
            _alertIconService.RemoveFromDismissOnActivation(DefenseTabAlertIcon.AlertTypes);
            _alertIconService.RemoveFromDismissOnActivation(ResourceTabAlertIcon.AlertTypes);
            _alertIconService.AddToDismissOnActivation(BaseTabAlertIcon.AlertTypes);

            if (BaseTabAlertIcon.IsActive)
            {
                _alertIconService.DismissAlertIcons(BaseTabAlertIcon.AlertTypes);
            }

            if (ActiveTabIndex == 2)
            {
                return;
            }

            ActiveTabIndex = 2;
            ListEntries = PossibleEntries
                .Where(possibleEntry => possibleEntry.EntryType == ParcelBuildingListEntryEnum.Base)
                .OrderBy(possibleEntry => possibleEntry.BuildingType.ParcelBuildingType)
                .ToObservableList();
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            // Leaving the menu is done by signalling the player base view state.
            _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
        }

        public IPromise SetupPossibleEntries()
        {
            var setupPossibleEntriesPromise = new Promise();

            // For a base that is not the player's, the promise resolves at once with full
            // progress. PossibleEntries is left as it was.
            if (!_baseProvider.LoadedBase.IsPlayers)
            {
                setupPossibleEntriesPromise.ReportProgress(1);
                setupPossibleEntriesPromise.Resolve();
                return setupPossibleEntriesPromise;
            }

            // The lookup's progress is forwarded to the returned promise, and Finally reports 1
            // whether the lookup succeeds or fails. A rejected lookup rejects the returned promise
            // through the handler passed to Done.
            _greatHallProvider.GetGreatHallLevel()
                .Progress(getGreatHallLevelProgress => { setupPossibleEntriesPromise.ReportProgress(getGreatHallLevelProgress); })
                .Finally(() => { setupPossibleEntriesPromise.ReportProgress(1); })
                .Done(greatHallLevel =>
                {
                    var buildList =
                        _buildingTypeProvider.BuildingTypes
                            .Select(bt =>
                            {
                                var maxBuildingCount = 0u;

                                // A type with no entry for the current great hall level keeps a
                                // maximum of 0.
                                bt.MaxBuildingCount.TryGetValue(greatHallLevel, out maxBuildingCount);

                                try
                                {
                                    // The entry gets the number of buildings of this type already
                                    // on the loaded base, for example 2 houses, together with the
                                    // level's maximum, for example 3.
                                    var buildEntry = _buildListEntryViewModelFactory.Create(bt,_baseProvider.LoadedBase.ParcelBuildings.Count(pbkvp=>pbkvp.Value.ParcelBuildingType == bt.ParcelBuildingType), (int)maxBuildingCount);
                                    return buildEntry;
                                }
                                catch (Exception e)
                                {
                                    // A failure while building one type's entry is logged, and
                                    // that type is dropped by the null filter; the other types are
                                    // still built.
                                    Debug.Log(e.ToString());
                                }
                                return null;
                            })
                            .Where(bt => (bt != null));

                    try
                    {
                        // Select is lazy, so the factory calls above actually run during ToList
                        // here. Any other failure is logged, PossibleEntries keeps its previous
                        // value, and the promise still resolves.
                        PossibleEntries = buildList.ToList();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    setupPossibleEntriesPromise.Resolve();
                }, ex => { setupPossibleEntriesPromise.Reject(ex); });

            return setupPossibleEntriesPromise;
        }
    }
}
