/*
 * Builds and maintains the outpost rows shown in the base view and passes the player's outpost
 * actions to the building provider. Setup sends the outpost, vacancy and max-vacancy requests
 * together. A polling timer waits until both success callbacks have run, and only then does
 * FillOutpostList pad the rows, so the list holds real rows, then open vacancies, then locked
 * slots. MapEntities holds the server entities behind the rows, and BuildOnVacancy and
 * UpgradeOutpost keep it in step. SetupOutpostUpgrade must run before UpgradeOutpost, because it
 * stores the entity and row that the upgrade reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.UI.DialogService;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class OutpostListProviderBridge : IOutpostListProvider
    {
        private readonly IDialogService _dialogService;
        private readonly OutpostUpgradeViewModel _outpostUpgradeViewModel;
        private readonly OutpostsViewModel _outpostsViewModel;
        private readonly OutpostsEntryViewModel.Factory _outpostEntryViewModelFactory;
        private readonly UndoUpdateBuildEntrySignal _undoUpdateBuildEntrySignal;
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly IPlayerBuildingsProvider _playerBuildingsProvider;
        private readonly IOutpostUpgradeProvider _outpostUpgradeProvider;
        private readonly ICultureProvider _cultureProvider;

        /// <summary>
        /// Total number of rows the list is padded to, real and vacant together. It is set to 12 in
        /// the GetMaxVacancies callback and is read only by FillOutpostList.
        /// </summary>
        private int _maxEntries;

        /// <summary>
        /// Vacancy limit from the server. Indices 0 to _playerMaxVacancies - 2 hold real rows and
        /// open vacancies, and later indices are locked; both FillOutpostList and DeleteOutpost
        /// rely on this.
        /// </summary>
        private int _playerMaxVacancies;

        /// <summary>
        /// Entity and row chosen by SetupOutpostUpgrade. UpgradeOutpost dereferences both, so they
        /// must be set before an upgrade is triggered.
        /// </summary>
        private MapEntity _outpostToUpgrade;
        /// <summary>
        /// True while an upgrade request is pending, so repeated upgrade callbacks send at most one
        /// request at a time.
        /// </summary>
        private bool _isTryingUpgrade;
        private OutpostsEntryViewModel _outpostViewModelToUpdate;

        [Inject]
        public OutpostListProviderBridge(
            IDialogService dialogService, OutpostUpgradeViewModel outpostUpgradeViewModel,
            OutpostsViewModel outpostsViewModel, OutpostsEntryViewModel.Factory outpostsEntryViewModelFactory,
            UndoUpdateBuildEntrySignal undoUpdateBuildEntrySignal, BaseViewStateSignal baseViewStateSignal,
            IPlayerBuildingsProvider playerBuildingsProvider, IOutpostUpgradeProvider outpostUpgradeProvider,
            ICultureProvider cultureProvider)
        {
            _dialogService = dialogService;
            _outpostUpgradeViewModel = outpostUpgradeViewModel;
            _outpostsViewModel = outpostsViewModel;
            _outpostEntryViewModelFactory = outpostsEntryViewModelFactory;
            _undoUpdateBuildEntrySignal = undoUpdateBuildEntrySignal;
            _baseViewStateSignal = baseViewStateSignal;
            _playerBuildingsProvider = playerBuildingsProvider;
            _outpostUpgradeProvider = outpostUpgradeProvider;
            _cultureProvider = cultureProvider;

            // Starts empty, so lookups by BuildingID made before Setup finishes find nothing
            // instead of dereferencing null.
            MapEntities = new List<MapEntity>();
        }

        public List<MapEntity> MapEntities { get; private set; }

        /// <summary>
        /// Resolves only after the building list and the vacancy limits have both arrived and the
        /// rows have been padded. Only the first request failure rejects it.
        /// </summary>
        public IPromise Setup()
            {
            var mapEntitiesPromise = new Promise();

            // Set only in the success callback. The timer below polls this flag and
            // vacancyRequestFinished instead of chaining the requests.
            var buildingRequestFinished = false;
            Promise<IEnumerable<MapEntity>>.All(
                _playerBuildingsProvider.GetPlayerOutposts(),
                _playerBuildingsProvider.GetPlayerVacancies()).Done(
                playerBuildings =>
                {
                    // All yields one list per request. These are flattened into a single list,
                    // which both builds the rows and becomes MapEntities.
                    var newBuildings = playerBuildings.SelectMany(playerBuildingsList => playerBuildingsList).ToList();
                    SetupOutpostList(newBuildings);
                    MapEntities = newBuildings;
                    buildingRequestFinished = true;
                },
                ex =>
                {
                    Log.Trace(ex.Message, "GetPlayerOutpotsts,GetPlayerVacancies - OutpostListProviderBridge - Baseview");
                    // Only the first failure settles the promise; a second failing request is just
                    // logged.
                    if (mapEntitiesPromise.CurState != PromiseState.Pending)
                        return;

                    mapEntitiesPromise.Reject(
                        new Exception("Failed to recieve player outposts list! List will be empty!"));
                });

            var vacancyRequestFinished = false;
            _playerBuildingsProvider.GetMaxVacancies().Done(
                maxVacancies =>
                {
                    _maxEntries = 12;
                    _playerMaxVacancies = maxVacancies;
                    vacancyRequestFinished = true;
                },
                ex =>
                {
                    Log.Trace(ex.Message, "GetMaxVacancies - OutpostListProviderBridge - Baseview");
                    if (mapEntitiesPromise.CurState != PromiseState.Pending)
                        return;

                    mapEntitiesPromise.Reject(new Exception("Failed to recieve player vacancy information!"));
                });

            // PromiseTimerRunner drives the timer until both flags are true, then the timer is
            // stopped. FillOutpostList runs after that, so it counts the rows SetupOutpostList has
            // already added.
            var promiseTimer = new PromiseTimer();

            PromiseTimerRunner.Run(promiseTimer);
            promiseTimer.WaitUntil(timeData =>
                    {
                        return vacancyRequestFinished && buildingRequestFinished;
                    })
                .Then(() => PromiseTimerRunner.Stop(promiseTimer))
                .Done(() =>
                    {
                        FillOutpostList();

                        mapEntitiesPromise.Resolve();
                    });

            return mapEntitiesPromise;
        }

        /// <summary>
        /// Adds unlocked vacancies until there are _playerMaxVacancies - 1 rows, then adds locked
        /// ones for the rest of _maxEntries. For example, with 3 rows and 5 max vacancies, 4 - 3 =
        /// 1 open and 12 - 4 = 8 locked rows are added, giving 12 in all. If the list already holds
        /// more than _playerMaxVacancies - 1 rows, the first count is negative and that loop adds
        /// nothing.
        /// </summary>
        public void FillOutpostList()
        {
            var numOfRemainingOutposts = (_playerMaxVacancies - 1) - _outpostsViewModel.OutpostEntryList.Count;
            for (int i = 0; i < numOfRemainingOutposts; ++i)
            {
                var outpostsEntryViewModel =
                    _outpostEntryViewModelFactory.Create(BuildingTypeEnum.Vacancy, default(DateTime),
                        default(DateTime), default(DateTime));

                _outpostsViewModel.OutpostEntryList.Add(outpostsEntryViewModel);
            }

            var remainderVacantList = _maxEntries-(_playerMaxVacancies-1);
            for (int i = 0; i < remainderVacantList; ++i)
            {
                var outpostEntry =
                    _outpostEntryViewModelFactory.Create(BuildingTypeEnum.Vacancy, default(DateTime),
                        default(DateTime), default(DateTime));

                outpostEntry.IsLocked = true;
                _outpostsViewModel.OutpostEntryList.Add(outpostEntry);
            }
        }

        /// <summary>
        /// Rebuilds the rows from scratch, one per entity, in list order. Each entity has its own
        /// try block, so an entity that throws is logged and left out while the others are still
        /// added.
        /// </summary>
        private void SetupOutpostList(List<MapEntity> mapEntities)
        {
            _outpostsViewModel.OutpostEntryList.Clear();

            foreach (var mapEntity in mapEntities)
            {
                try
                {
                    var newOutpostEntry = _outpostEntryViewModelFactory.Create(mapEntity.BuildingType,
                        mapEntity.LevelStartAt, mapEntity.LevelAvailableAt, mapEntity.LastInteractionDate);

                    // The founding date is set whenever the culture promise settles, which may be
                    // after the row is added. It uses that culture's short date pattern.
                    _cultureProvider.GetCulture().Done(cultureInfo =>
                    {
                        newOutpostEntry.FoundingDateString = string.Format("Founded {0}",
                            mapEntity.CreatedAt.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo));
                    });

                    newOutpostEntry.CityName = mapEntity.CityName;
                    newOutpostEntry.NextRaidAvailable = mapEntity.NextAvailableRaid;
                    newOutpostEntry.BuildingLevel = mapEntity.BuildingLevel;
                    // Vacancy entries keep the factory's default IsMaxLevel.
                    if (mapEntity.BuildingType != BuildingTypeEnum.Vacancy)
                        newOutpostEntry.IsMaxLevel = mapEntity.IsMaxLevel;

                    newOutpostEntry.ParcelID = (int) mapEntity.ParcelId;
                    newOutpostEntry.Location = (GridPosition) mapEntity.Location;
                    newOutpostEntry.BuildingID = mapEntity.EntityId;

                    // Rate and capacity come from the production entry for the current level. When
                    // no entry exists, a new Resource is used instead.
                    Resource resource;
                    if (!mapEntity.OutpostProduction.TryGetValue((uint) mapEntity.BuildingLevel, out resource))
                        resource = new Resource();

                    newOutpostEntry.ProductionRate = resource.ResourceValue;
                    newOutpostEntry.ResourceMax = resource.ResourceMaxCapacity;

                    // Without a building resource, the row keeps the reserve value the factory
                    // gave it.
                    if (mapEntity.BuildingResource != null)
                        newOutpostEntry.ResourceReserve = mapEntity.BuildingResource.ResourceValue;

                    _outpostsViewModel.OutpostEntryList.Add(newOutpostEntry);
                }
                catch (Exception e)
                {
                    Log.Exception(e.Message, "OutpostListProviderBridge.SetupOutpostList");
                }
            }
        }

        /// <summary>
        /// Resolves with the server response only when it names at least one updated building. Only
        /// the first updated building is written back, using its own location and parcel. A
        /// response with no updated building rejects, and a request error is passed on.
        /// </summary>
        public IPromise<OutpostResourceCollection> CollectFromOutpost(int parcelID, GridPosition location, string buildingId)
        {
            var collectResourcePromise = new Promise<OutpostResourceCollection>();

            _playerBuildingsProvider.CollectOutpost(location.X, location.Y, parcelID, buildingId).Done(resourceCollection =>
            {
                var updatedBuilding = resourceCollection.UpdatedBuildings.FirstOrDefault();
                if (updatedBuilding != null)
                {
                    collectResourcePromise.Resolve(resourceCollection);

                    _playerBuildingsProvider.UpdateBuilding((int) updatedBuilding.Location.x,
                        (int) updatedBuilding.Location.y, (int) updatedBuilding.ParcelId, updatedBuilding);
                }
                else
                {
                    collectResourcePromise.Reject(new Exception("CollectFromOutpost():  Updated Outpost was null!"));
                }
            }, ex => { collectResourcePromise.Reject(ex); });

            return collectResourcePromise;
        }

        /// <summary>
        /// Builds the chosen type on the row's location and parcel. On success, the entity in
        /// MapEntities with the row's BuildingID is swapped for the new one if a match exists; the
        /// row itself is not changed here. On failure, the undo signal fires with the building type
        /// before the rejection.
        /// </summary>
        public IPromise<MapEntity> BuildOnVacancy(OutpostsEntryViewModel outpostsEntryViewModel,
            BuildingTypeEntry buildingTypeEntry)
        {
            var buildOnVacancyPromise = new Promise<MapEntity>();

            _playerBuildingsProvider.CreateBuilding(outpostsEntryViewModel.Location.X, outpostsEntryViewModel.Location.Y,
                outpostsEntryViewModel.ParcelID, buildingTypeEntry.BuildingType).Done(newMapEntity =>
            {
                var mapEntityToUpdate =
                    MapEntities.FirstOrDefault(mapEntity => mapEntity.EntityId == outpostsEntryViewModel.BuildingID);
                if (mapEntityToUpdate != null)
                    MapEntities[MapEntities.IndexOf(mapEntityToUpdate)] = newMapEntity;

                buildOnVacancyPromise.Resolve(newMapEntity);
            }, ex =>
            {
                _undoUpdateBuildEntrySignal.Fire(buildingTypeEntry.BuildingType);
                buildOnVacancyPromise.Reject(ex);
            });

            return buildOnVacancyPromise;
        }

        public void SetupOutpostUpgrade(OutpostsEntryViewModel outpostsEntryViewModel)
        {
            // If no entity matches, nothing is stored and any earlier target stays in place.
            _outpostToUpgrade = MapEntities.FirstOrDefault(outpost => outpost.EntityId == outpostsEntryViewModel.BuildingID);
            if(_outpostToUpgrade == null)
            {
                Log.Exception("Outpost to upgrade not found!", "OutpostListProviderBridge.SetupOutpostUpgrade");
                return;
            }

            _outpostViewModelToUpdate = outpostsEntryViewModel;

            // Hooks UpgradeOutpost to the upgrade view model's callback and then prepares the
            // upgrade provider with the entity.
            _outpostUpgradeViewModel.OnUpgradeCallback += UpgradeOutpost;
            _outpostUpgradeProvider.Setup(_outpostToUpgrade);
        }

        /// <summary>
        /// On a non-null reply, the stored entity is replaced in MapEntities and the new level,
        /// timers, location and resources are copied onto the stored row, then the Outposts
        /// base-view state is fired. The busy flag is cleared after a success, a null reply or a
        /// failure, and a failure's message is shown in an alert.
        /// </summary>
        public void UpgradeOutpost()
        {
            if (_isTryingUpgrade)
                return;

            _isTryingUpgrade = true;
            _playerBuildingsProvider.UpgradeBuilding((int)_outpostToUpgrade.Location.x, (int)_outpostToUpgrade.Location.y, (int)_outpostToUpgrade.ParcelId, _outpostToUpgrade.EntityId).Done(
                upgradeBuilding =>
                {
                    if (upgradeBuilding != null)
                    {
                        MapEntities[MapEntities.IndexOf(_outpostToUpgrade)] = upgradeBuilding;

                        _outpostViewModelToUpdate.UpdateEntry(upgradeBuilding.LevelStartAt,
                            upgradeBuilding.LevelAvailableAt, upgradeBuilding.LastInteractionDate,
                            upgradeBuilding.BuildingType);

                        _outpostViewModelToUpdate.NextRaidAvailable = upgradeBuilding.NextAvailableRaid;
                        _outpostViewModelToUpdate.ParcelID = (int) upgradeBuilding.ParcelId;
                        _outpostViewModelToUpdate.Location = (GridPosition) upgradeBuilding.Location;
                        _outpostViewModelToUpdate.BuildingLevel = upgradeBuilding.BuildingLevel;
                        _outpostViewModelToUpdate.IsMaxLevel = upgradeBuilding.IsMaxLevel;

                        // If the new level has no production entry, the row keeps its previous
                        // rate and capacity.
                        Resource resource = null;
                        upgradeBuilding.OutpostProduction.TryGetValue((uint) upgradeBuilding.BuildingLevel,
                            out resource);

                        if (resource != null)
                        {
                            _outpostViewModelToUpdate.ProductionRate = resource.ResourceValue;
                            _outpostViewModelToUpdate.ResourceMax = resource.ResourceMaxCapacity;
                        }

                        _outpostViewModelToUpdate.ResourceReserve = upgradeBuilding.BuildingResource.ResourceValue;

                        _baseViewStateSignal.Fire(BaseViewState.Outposts);
                    }

                    _isTryingUpgrade = false;
                },
                ex =>
                {
                    _dialogService.DisplayAlert(string.Empty, ex.Message, "Ok", false);
                    _isTryingUpgrade = false;
                });
        }

        /// <summary>
        /// Deleting is optimistic. After confirmation the row is removed at once and a fresh
        /// vacancy is inserted at index _playerMaxVacancies - 2, the last open slot before the
        /// locked ones. If the server call then fails, that vacancy is removed and the original row
        /// goes back at its old index.
        /// </summary>
        public void DeleteOutpost(OutpostsEntryViewModel outpostsEntryViewModel)
        {
            var alert = _dialogService.DisplayAlert("Question?", "<color=orange>Delete</color> this land claim? You will lose this plot of land and not recieve a refund. You will be able to <color=orange>claim</color> another plot of land.", true, false);

            alert.Done(accepted =>
            {
                if (accepted)
                {
                    // The index is taken before removal so a failed delete can restore the row.
                    // For example, with 5 max vacancies and 3 outposts, deleting row 1 shifts
                    // later rows up, the open vacancy moves to index 2, and the new vacancy goes
                    // in at index 3, so the row count is unchanged.
                    var indexToRemove = _outpostsViewModel.OutpostEntryList.IndexOf(outpostsEntryViewModel);

                    // A failure while reshuffling rows is only logged, so the delete request is
                    // still sent.
                    try
                    {
                        _outpostsViewModel.OutpostEntryList.Remove(outpostsEntryViewModel);
                        _outpostsViewModel.OutpostEntryList.Insert(_playerMaxVacancies-2,
                            _outpostEntryViewModelFactory.Create(BuildingTypeEnum.Vacancy, default(DateTime),
                                default(DateTime), default(DateTime)));
                    }
            catch (Exception e)
                    {
                        Log.Exception(e.Message, "OutpostListProviderBridge.DeleteOutpost");
                    }

                    _playerBuildingsProvider.DeleteBuilding(
                        outpostsEntryViewModel.Location.X, outpostsEntryViewModel.Location.Y,
                        outpostsEntryViewModel.ParcelID, outpostsEntryViewModel.BuildingID).Done(() =>
                        {
                        }, ex =>
                        {
                            Log.Exception(ex.Message, "OutpostListProviderBridge.DeleteOutpost");
                            // In the example above, index 3 is removed and the deleted row returns
                            // to index 1.
                            _outpostsViewModel.OutpostEntryList.RemoveAt(_playerMaxVacancies - 2);
                            _outpostsViewModel.OutpostEntryList.Insert(indexToRemove, outpostsEntryViewModel);
                        });
                }
            });
        }
    }
}
