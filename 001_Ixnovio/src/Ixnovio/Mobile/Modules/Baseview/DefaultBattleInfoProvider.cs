/*
 * Holds the attacker's state for a battle against a loaded enemy base: the troops ready to deploy,
 * which troop type is selected, and the loot the base offers. GetReadyTroops counts barrack units
 * per type into CurrentTroops and rebuilds the prepared-troop view models. SetupScoutInfo fetches
 * the parcel's scout data and rebuilds the loot view models; each resolves its promise before
 * rebuilding. The enemy base and battle view models receive the same prepared-troop list, so
 * changes made through SelectedTroop and TroopPlaced show in both.
 */
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class DefaultBattleInfoProvider : IBattleInfoProvider
    {
        /// <summary>
        /// Troop counts keyed by type; replaced wholesale by GetReadyTroops and decremented by
        /// TroopPlaced.
        /// </summary>
        public Dictionary<TroopTypeEnum, int> CurrentTroops { get; set; } = new Dictionary<TroopTypeEnum, int>();

        public List<Resource> AvailableResources {    get;     private set; } = new List<Resource>();

        /// <summary>
        /// Setting this moves the selection flag: the first prepared troop marked selected is
        /// cleared, then the first one of the new type is marked. A type with no prepared troop
        /// view model leaves none marked.
        /// </summary>
        public TroopTypeEnum SelectedTroop {
            get { return _selectedTroop; }
            set {
                _selectedTroop = value;

                PreparedTroopViewModel current = _enemyBaseViewModel.PreparedTroops.FirstOrDefault(pt => pt.IsSelected == true);
                if (current != null)
                {
                    current.IsSelected = false;
                }

                PreparedTroopViewModel selected = _enemyBaseViewModel.PreparedTroops.FirstOrDefault(pt => pt.TroopType == _selectedTroop);
                if (selected != null)
                {
                    selected.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Reading this returns false when the selected troop is not a key in CurrentTroops.
        /// </summary>
        public bool CanPlaceTroop {
            get
            {
                int count;
                // Example: with the flag on and CurrentTroops {A: 2}, selecting A gives true;
                // after two TroopPlaced calls with A selected the count is 0 and this gives false.
                return _canPlaceTroop && CurrentTroops.TryGetValue(SelectedTroop, out count) && count > 0;
            }
            set
            {
                _canPlaceTroop = value;
            }
        }

        public DateTime CooldownElapsedAt { get; private set; }

        private bool _isCounting = false;
        /// <summary>
        /// External switch read by CanPlaceTroop; true until a caller sets it otherwise.
        /// </summary>
        private bool _canPlaceTroop = true;

        private IArmyProvider _armyProvider;
        private IApiClient _apiClient;
        private IBaseProvider _baseProvider;
        private IPlayerInventory _playerInventory;

        private TroopTypeEnum _selectedTroop;
        private EnemyBaseViewModel _enemyBaseViewModel;
        private BattleViewModel _battleViewModel;

        private PreparedTroopViewModel.Factory _preparedTroopViewModelFactory;
        private ResourceCellViewModel.Factory _resourceCellViewModelFactory;
        private GainedResourceBarViewModel.Factory _gainedResourceBarViewModelFactory;

        [Inject]
        public DefaultBattleInfoProvider(PreparedTroopViewModel.Factory preparedTroopViewModelFactory, IArmyProvider armyProvider, IApiClient apiClient, IBaseProvider baseProvider, IPlayerInventory playerInventory, ResourceCellViewModel.Factory resourceCellViewModelFactory, GainedResourceBarViewModel.Factory gainedResourceBarViewModelFactory, BattleViewModel battleViewModel, EnemyBaseViewModel enemyBaseViewModel)
        {
            // Must be assigned before SelectedTroop is set below, because the setter reads
            // PreparedTroops from it.
            _enemyBaseViewModel = enemyBaseViewModel;

            CurrentTroops = new Dictionary<TroopTypeEnum, int>();
            _preparedTroopViewModelFactory = preparedTroopViewModelFactory;
            // CurrentTroops is empty here, so this selects the enum's default value.
            SelectedTroop = CurrentTroops.FirstOrDefault().Key;
            _armyProvider = armyProvider;
            _apiClient = apiClient;
            _baseProvider = baseProvider;
            _playerInventory = playerInventory;
            _resourceCellViewModelFactory = resourceCellViewModelFactory;
            _gainedResourceBarViewModelFactory = gainedResourceBarViewModelFactory;
            _battleViewModel = battleViewModel;
        }

        public IPromise<Dictionary<TroopTypeEnum, int>> GetReadyTroops()
        {
            var readyTroopsPromise = new Promise<Dictionary<TroopTypeEnum, int>>();
            // Cleared right away, so until the units arrive, or if the request fails,
            // CurrentTroops is empty and CanPlaceTroop reads false.
            CurrentTroops.Clear();

            _armyProvider.GetAvailableBarrackUnits()
                .Done(availableTroops =>
                {
                    // Groups units by type and counts them; e.g. units of types A, A, B become {A:
                    // 2, B: 1}.
                    CurrentTroops = availableTroops.GroupBy(at => at.UnitType).ToDictionary(at => at.Key, at => at.Count());
                    // Selects the first key in enumeration order, or the enum default when no
                    // units came back.
                    SelectedTroop = CurrentTroops.Keys.FirstOrDefault();
                    // Resolution happens before SetupTroops rebuilds the view models from the new
                    // counts.
                    readyTroopsPromise.Resolve(CurrentTroops);
                    SetupTroops();
                },
                    ex => readyTroopsPromise.Reject(ex));

            return readyTroopsPromise;
        }

        public IPromise SetupScoutInfo()
        {
            var scoutInfoPromise = new Promise();

            // Old loot is cleared first, so both lists stay empty if the request fails.
            _enemyBaseViewModel.WonResources.Clear();
            AvailableResources.Clear();

            // Tile coordinates and parcel id are sent as strings, along with the base id of the
            // loaded base.
            _apiClient.Battle.Tile.Parcel.Get(
                _baseProvider.LoadedBaseInfo.TileX.ToString(),
                _baseProvider.LoadedBaseInfo.TileY.ToString(),
                _baseProvider.LoadedBaseInfo.ParcelID.ToString(),
                _baseProvider.LoadedBaseInfo.BaseID)
                .Progress(newProgress => scoutInfoPromise.ReportProgress(newProgress))
                .Finally(() => scoutInfoPromise.ReportProgress(1f))
                .Done(scoutInfo =>
                      {
                          CooldownElapsedAt = scoutInfo.CooldownElapsedAt;
                          AvailableResources = scoutInfo.AvailableResources;
                          _enemyBaseViewModel.EnemyUsername = scoutInfo.DefendersNickName;

                          // Resolved before UpdateResources rebuilds the loot view models from the
                          // new list.
                          scoutInfoPromise.Resolve();

                          UpdateResources();
                      },
                    ex => scoutInfoPromise.Reject(ex));

            return scoutInfoPromise;
        }

        /// <summary>
        /// Uses up one troop of the selected type: its count drops by one, with no floor at zero,
        /// and the new count is copied into the first prepared-troop view model of that type. The
        /// lookup after the decrement expects both a CurrentTroops entry and a matching view model
        /// for SelectedTroop.
        /// </summary>
        public void TroopPlaced()
        {
            if (CurrentTroops.ContainsKey(SelectedTroop))
            {
                CurrentTroops[SelectedTroop]--;
            }

            _enemyBaseViewModel.PreparedTroops.FirstOrDefault(pt => pt.TroopType == SelectedTroop).Count = CurrentTroops[SelectedTroop];
        }

        /// <summary>
        /// Builds one prepared-troop view model per CurrentTroops entry with its count and type,
        /// marking only the one matching SelectedTroop, and hands the same list to both view
        /// models.
        /// </summary>
        private void SetupTroops()
        {
            var preparedTroops = CurrentTroops.Select(rt =>
                                                      {
                                                          PreparedTroopViewModel preparedTroopVM = _preparedTroopViewModelFactory.Create();
                                                          preparedTroopVM.Count = rt.Value;
                                                          preparedTroopVM.TroopType = rt.Key;

                                                          if (rt.Key == SelectedTroop)
                                                          {
                                                              preparedTroopVM.IsSelected = true;
                                                          }
                                                          else
                                                          {
                                                              preparedTroopVM.IsSelected = false;
                                                          }

                                                          return preparedTroopVM;
                                                      }).ToObservableList();

            _enemyBaseViewModel.PreparedTroops = preparedTroops;
            _battleViewModel.PreparedTroops = preparedTroops;
        }

        /// <summary>
        /// Turns AvailableResources into resource cells for the enemy base and battle loot lists,
        /// and builds one gained-resource bar per resource.
        /// </summary>
        private void UpdateResources()
        {
            var availableResourcesVM = AvailableResources.Select(ar =>
                                                                 {
                                                                     ResourceCellViewModel resourceCellVM = _resourceCellViewModelFactory.Create();

                                                                     resourceCellVM.ResourceType = ar.ResourceType;
                                                                     resourceCellVM.SetQuantity(ar.ResourceValue);

                                                                     return resourceCellVM;
                                                                 }).ToObservableList();
            _enemyBaseViewModel.AvailableResources = availableResourcesVM.ToObservableList();
            _battleViewModel.LootAvailable = availableResourcesVM.ToObservableList();

            _battleViewModel.LootGained = AvailableResources.Select(ar =>
                                                                    {
                                                                        GainedResourceBarViewModel gainedResourceVM = _gainedResourceBarViewModelFactory.Create();

                                                                        gainedResourceVM.ResourceType = ar.ResourceType;

                                                                        // The bar is returned at once; its capacity and
                                                                        // starting value are filled in when the player's
                                                                        // inventory item for that resource type arrives.
                                                                        _playerInventory.GetInventoryItem(ar.ResourceType)
                                                                                        .Done(resource =>
                                                                                              gainedResourceVM.SetInitialValues(resource.ResourceMaxCapacity,
                                                                                                                                resource.ResourceValue));

                                                                        return gainedResourceVM;
                                                                    }).ToObservableList();
        }
    }
}
