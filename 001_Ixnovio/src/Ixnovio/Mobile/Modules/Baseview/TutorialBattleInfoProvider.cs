/*
 * Supplies the tutorial battle screen with fixed scout data and the player's real barrack troops.
 * GetReadyTroops fetches units from the army provider, counts them per troop type into
 * CurrentTroops, selects the first type and then builds prepared-troop view models shared by the
 * enemy base and battle view models. SetupScoutInfo swaps in a fixed gold and wood loot list and
 * an enemy name, then builds resource cell and gained-resource view models from it. SelectedTroop
 * and TroopPlaced keep the IsSelected flags and counts of those prepared-troop view models in step
 * with CurrentTroops, so they only show on screen once SetupTroops has built that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Baseview 
{
    public class TutorialBattleInfoProvider : IBattleInfoProvider
    {
        private IArmyProvider _armyProvider;
        private IPlayerInventory _playerInventory;
        private EnemyBaseViewModel _enemyBaseViewModel;
        private BattleViewModel _battleViewModel;
        private PreparedTroopViewModel.Factory _preparedTroopViewModelFactory;
        private ResourceCellViewModel.Factory _resourceCellViewModelFactory;
        private GainedResourceBarViewModel.Factory _gainedResourceBarViewModelFactory;

		#region Private Fields
		private bool _isCounting;
		private TroopTypeEnum _selectedTroop;
		/// <summary>
		/// Troop type to remaining count; GetReadyTroops replaces it as a whole and TroopPlaced
		/// decrements single entries.
		/// </summary>
		private Dictionary<TroopTypeEnum, int> _currentTroops = new Dictionary<TroopTypeEnum, int>();
		private List<Resource> _availableResources = new List<Resource>();
		private bool _canPlaceTroop = true;
		#endregion
		
		#region IBattleInfoProvider Implementation
        public Dictionary<TroopTypeEnum, int> CurrentTroops
        {
			get { return _currentTroops; }
			set { _currentTroops = value; }
        }

        public List<Resource> AvailableResources
        {
			get { return _availableResources; }
			private set { _availableResources = value; }
        }

        public TroopTypeEnum SelectedTroop
        {
			get { return _selectedTroop; }
            set
            {
                _selectedTroop = value;

                // Clears the flag on whichever view model was selected before, then sets it on the
                // first one matching the new type; with no match, for example before SetupTroops
                // has built the list, nothing ends up selected.
                var oldTroopViewModel = _enemyBaseViewModel.PreparedTroops.FirstOrDefault(pt => pt.IsSelected == true);
                if (oldTroopViewModel != null)
                    oldTroopViewModel.IsSelected = false;

                var newTroopViewModel = _enemyBaseViewModel.PreparedTroops.FirstOrDefault(pt => pt.TroopType == _selectedTroop);
                if (newTroopViewModel != null)
                    newTroopViewModel.IsSelected = true;
            }
        }

        public bool CanPlaceTroop
        {
			// Returns false if the selected troop type has no entry in CurrentTroops, for example before
			// GetReadyTroops has filled it.
			get { return _canPlaceTroop && CurrentTroops.ContainsKey(SelectedTroop) && CurrentTroops[SelectedTroop] > 0; }
			set { _canPlaceTroop = value; }
        }
        public DateTime CooldownElapsedAt => DateTime.MinValue;

        public RSG.IPromise<Dictionary<TroopTypeEnum, int>> GetReadyTroops()
        {
            var readyTroopsPromise = new RSG.Promise<Dictionary<TroopTypeEnum, int>>();
			
            // Cleared at once so CanPlaceTroop reports false while the army request is still
            // pending.
            CurrentTroops.Clear();
            _armyProvider.GetAvailableBarrackUnits().Done((availableTroops) =>
            {
                // Groups the units by UnitType and counts each group: two Axeman units and one
                // unit of another type give a two-entry dictionary with counts 2 and 1.
                CurrentTroops = availableTroops.GroupBy(at => at.UnitType).ToDictionary(at => at.Key, at => at.Count());
                // The first key becomes the selection; with no units the dictionary is empty and
                // the enum's default value is selected.
                SelectedTroop = CurrentTroops.Keys.FirstOrDefault();
                readyTroopsPromise.Resolve(CurrentTroops);

                // Runs after the promise is resolved and builds new view models whose IsSelected
                // comes from SelectedTroop, because the setter above only touched the list that
                // existed before.
                SetupTroops();
            }, (ex) =>
            {
                readyTroopsPromise.Reject(ex);
            });

			return readyTroopsPromise;
        }

        public RSG.IPromise SetupScoutInfo()
        {
            RSG.Promise promise = new RSG.Promise();
            
            _enemyBaseViewModel.WonResources.Clear();
            // Empties the current list instance; the assignment below then replaces it with a new
            // list.
            AvailableResources.Clear();
            
            // Resources
            var availableResources = new List<Resource>
            {
                new Resource() { ResourceType = ItemTypeEnum.Gold, ResourceValue = 500, ResourceMaxCapacity = 500 },
                new Resource() { ResourceType = ItemTypeEnum.Wood, ResourceValue = 750, ResourceMaxCapacity = 750 }
            };
            AvailableResources = availableResources;
            
            _enemyBaseViewModel.EnemyUsername = "Grim-Raider";
            
            // Resolved before UpdateResources runs, so the returned promise does not wait for the
            // view models or the inventory lookups.
            promise.Resolve();
            
            UpdateResources();
            
            return promise;
        }

        public void TroopPlaced()
        {
            // Update remaining troops in the prepared troops list
            if (CurrentTroops.ContainsKey(SelectedTroop))
                CurrentTroops[SelectedTroop]--;

            // Copies the new count onto the first prepared-troop view model of the selected type
            // so the shown count follows CurrentTroops.
            _enemyBaseViewModel.PreparedTroops.FirstOrDefault(pt => pt.TroopType == SelectedTroop).Count = CurrentTroops[SelectedTroop];
        }
		
		private void SetupTroops()
		{
			// One view model per troop type, with only the entry for SelectedTroop marked as
			// selected; the same list object is then handed to both view models.
			var preparedTroops
				= CurrentTroops
					.Select(rt =>
					{
						var vm = _preparedTroopViewModelFactory.Create();
						
						vm.Count = rt.Value;
						vm.TroopType = rt.Key;
						if(rt.Key == SelectedTroop)
						{
							vm.IsSelected = true;
						}
						else
						{
							vm.IsSelected = false;
						}
						
						return vm;
					})
					.ToObservableList();

			_enemyBaseViewModel.PreparedTroops = preparedTroops;

			_battleViewModel.PreparedTroops = preparedTroops;
		}

		private void UpdateResources()
		{
			// One resource cell per loot entry, showing its ResourceValue; the result goes through
			// ToObservableList again for each of the two targets.
			var treasureViewModels = AvailableResources.Select(ar =>
			{
				var vm = _resourceCellViewModelFactory.Create();
				vm.ResourceType = ar.ResourceType;
				vm.SetQuantity(ar.ResourceValue);
				return vm;
			}).ToObservableList();

			_enemyBaseViewModel.AvailableResources = treasureViewModels.ToObservableList();
			_battleViewModel.LootAvailable = treasureViewModels.ToObservableList();

			var lootGainedViewModels = AvailableResources.Select(ar =>
			{
				var gainedResourceVM = _gainedResourceBarViewModelFactory.Create();
				gainedResourceVM.ResourceType = ar.ResourceType;
				// The inventory lookup is asynchronous, so the view model is returned and assigned
				// to LootGained before its capacity and value may be set; the callback uses the
				// player's own inventory entry, not the loot amount.
				_playerInventory.GetInventoryItem(ar.ResourceType).Done(resource =>
				{
					gainedResourceVM.SetInitialValues(resource.ResourceMaxCapacity, resource.ResourceValue);
				});
				return gainedResourceVM;
			}).ToObservableList();

			_battleViewModel.LootGained = lootGainedViewModels;
		}
		#endregion

        [Inject]
        public TutorialBattleInfoProvider(
                                            PreparedTroopViewModel.Factory preparedTroopViewModelFactory
                                            , IArmyProvider armyProvider
                                            , IPlayerInventory playerInventory
                                            , ResourceCellViewModel.Factory resourceCellViewModelFactory
                                            , GainedResourceBarViewModel.Factory gainedResourceBarViewModelFactory
                                            , BattleViewModel battleViewModel
                                            , EnemyBaseViewModel enemyBaseViewModel
            )
        {
            // Assigned first because the SelectedTroop setter below reads its PreparedTroops; with
            // the fresh empty dictionary the initial selection is the enum's default value.
            _enemyBaseViewModel = enemyBaseViewModel;
            CurrentTroops = new Dictionary<TroopTypeEnum, int>();
            _preparedTroopViewModelFactory = preparedTroopViewModelFactory;
            SelectedTroop = CurrentTroops.FirstOrDefault().Key;
            _armyProvider = armyProvider;
            _playerInventory = playerInventory;
            _resourceCellViewModelFactory = resourceCellViewModelFactory;
            _gainedResourceBarViewModelFactory = gainedResourceBarViewModelFactory;
            _battleViewModel = battleViewModel;
        }
    }
}
