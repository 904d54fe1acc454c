/*
 * Shows how full a resource building is by enabling at most one of several model transforms.
 * SetupResources must run after injection and waits for the loaded base info. On the player's own
 * base it reads amount and capacity from the inventory and follows the inventory change event.
 * Otherwise it reads them from the battle info's available resources and follows LootAvailable
 * changes on the battle view model. SetActiveTransform maps amount over capacity onto the
 * serialized transforms, and OnDestroy removes both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using RSG;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Common;
using UnityEngine;
using Zenject;
using Resource = Ixnovio.Api.Poco.Resource;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class ModelSwitchResourceBuildingController : MonoBehaviour, IResourceBuildingController
    {
        private IPlayerInventory _playerInventory;
        private IBattleInfoProvider _battleInfoProvider;
        private IBaseProvider _baseProvider;
        private BattleViewModel _battleViewModel;

        /// <summary>
        /// Resource type this building displays; every lookup below filters on it.
        /// </summary>
        [SerializeField]
        private ItemTypeEnum _itemTypeEnum;

        /// <summary>
        /// Fill stages ordered from emptiest to fullest, assigned in the inspector; null slots are
        /// allowed and skipped.
        /// </summary>
        [SerializeField]
        private Transform[] _resourceTransforms;

        /// <summary>
        /// Cached capacity and amount; the change handlers compare against these so unchanged
        /// values cause no redraw.
        /// </summary>
        private int _curCapacity;
        private int _curAmount;

        [Inject]
        public void Inject(IPlayerInventory playerInventory, IBattleInfoProvider battleInfoProvider, IBaseProvider baseProvider, 
            BattleViewModel battleViewModel)
        {
            _playerInventory = playerInventory;
            _battleInfoProvider = battleInfoProvider;
            _baseProvider = baseProvider;
            _battleViewModel = battleViewModel;
        }

        public void SetupResources()
        {
            // Until base info exists, this polls every tick and then calls itself again, so
            // callers may invoke it before the base has loaded.
            if (_baseProvider.LoadedBaseInfo == null)
            {
                IPromiseTimer waitForBaseIdPromiseTimer = new PromiseTimer().Run();
                waitForBaseIdPromiseTimer.WaitUntil(timeData => _baseProvider.LoadedBaseInfo !=null)
                            .Then(() =>
                            {
                                waitForBaseIdPromiseTimer.Stop();
                            }).Done(() =>
                            {
                                SetupResources();
                            });
                return;
            }

            // IsPlayers chooses the own-base path, with live inventory, over the visited-base
            // path, with battle data.
            if (_baseProvider.LoadedBaseInfo.IsPlayers)
            {
                // Initial values come from this inventory promise; later updates arrive through
                // the event subscribed just below.
                _playerInventory.GetInventoryItem(_itemTypeEnum).Done( 
                    resource =>
                    {
                    _curAmount = resource.ResourceValue;
                    _curCapacity = resource.ResourceMaxCapacity;

                    SetActiveTransform();
                });

                _playerInventory.OnInventoryItemsChanged += PlayerInventoryOnInventoryItemsChanged;
            }
            else
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                // Waits until the battle info lists any resources, and stops its timer before
                // reading them.
                promiseTimer.WaitUntil(timeData => _battleInfoProvider.AvailableResources.Count > 0)
                    .Then(
                        () =>
                        {
                            promiseTimer.Stop();
                        }).Done(() =>
                            {
                                Resource targetResource = _battleInfoProvider.AvailableResources.FirstOrDefault(r => r.ResourceType == _itemTypeEnum);
                                // If this building's type is not listed, amount and capacity keep
                                // their earlier values, zero at first, so no model is shown.
                                if (targetResource != null)
                                {
                                    _curAmount = targetResource.ResourceValue;
                                    // Capacity is set to the starting amount, so at battle start
                                    // amount equals capacity and the last, fullest stage shows;
                                    // later loot updates change only the amount.
                                    _curCapacity = targetResource.ResourceValue;
                                }

                                // Subscribed only on the visited-base path, after the initial
                                // values are in place.
                                _battleViewModel.PropertyChanged += BattleViewModelOnPropertyChanged;

                                SetActiveTransform();
                            });
            }
        }

        /// <summary>
        /// Redraws only when this type's capacity or amount actually changed; exceptions are logged
        /// so they do not reach the code that raised the event.
        /// </summary>
        private void PlayerInventoryOnInventoryItemsChanged(System.Collections.Generic.IEnumerable<Resource> newinventoryitems)
        {
            try
            {
                Resource targetResource = newinventoryitems.FirstOrDefault(r => r.ResourceType == _itemTypeEnum);
                if (targetResource != null)
                {
                    bool hasChanged = false;
                    if (_curCapacity != targetResource.ResourceMaxCapacity)
                    {
                        _curCapacity = targetResource.ResourceMaxCapacity;
                        hasChanged = true;
                    }

                    if (_curAmount != targetResource.ResourceValue)
                    {
                        _curAmount = targetResource.ResourceValue;
                        hasChanged = true;
                    }

                    if (hasChanged)
                    {
                        SetActiveTransform();
                    }
                }
            }
            catch (Exception ex)
            {
                Ixnovio.Common.Log.Exception(ex.ToString(), "ModelSwitchResourceBuildingController.PlayerInventoryOnInventoryItemsChanged() Failed!");
            }
        }

        private void BattleViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LootAvailable changes matter; the cell quantity becomes the new amount while
            // capacity keeps its setup value.
            if (e.PropertyName == "LootAvailable")
            {
                ResourceCellViewModel targetCell = _battleViewModel.LootAvailable.FirstOrDefault(rcvm => rcvm.ResourceType == _itemTypeEnum);

                if (targetCell != null)
                {
                    if (targetCell.Quantity != _curAmount)
                    {
                        _curAmount = targetCell.Quantity;
                        SetActiveTransform();
                    }
                }
            }
        }

        private void SetActiveTransform()
        {
            // Every stage is hidden first, so at most one remains active afterwards.
            DisableAllResourceTransforms();

            // A building with a non-positive amount or capacity shows no model at all.
            if (_curAmount <= 0 || _curCapacity <= 0)
            {
                return;
            }
            
            if (_resourceTransforms != null && _resourceTransforms.Length > 0)
            {
                // Each stage spans capacity/Length units. Example: capacity 100 with 4 transforms
                // gives 25. Amount 60 fails at i=1 (25) and i=2 (50) and passes at i=3 (75), so
                // index 2 is enabled. Amount 100 or more reaches the last stage through the i ==
                // Length test.
                var sizeCheckVal = (float)_curCapacity / _resourceTransforms.Length;

                for(int i = 1; i <= _resourceTransforms.Length; i++)
                {
                    if (i * sizeCheckVal > _curAmount || i == _resourceTransforms.Length)
                    {
                        Transform transformToSet = _resourceTransforms[i-1];
                        
                        // A null slot leaves every stage hidden, but the loop still stops here.
                        if (transformToSet != null)
                        {
                            transformToSet.gameObject.SetActive(true);
                        }
                        break;
                    }
                }
            }
        }

        private void DisableAllResourceTransforms()
        {
            if (_resourceTransforms != null && _resourceTransforms.Length > 0)
            {
                foreach (Transform t in _resourceTransforms)
                {
                    if (t == null)
                    {
                        continue;
                    }

                    t.gameObject.SetActive(false);
                }
            }
        }

        private void OnDestroy()
        {
            // Each unsubscribe is wrapped so that destruction never throws, for example when a
            // dependency field is still null.
            try
            {
                _playerInventory.OnInventoryItemsChanged -= PlayerInventoryOnInventoryItemsChanged;
            }
            catch (Exception ex)
            {

            }

            try
            {
                _battleViewModel.PropertyChanged -= BattleViewModelOnPropertyChanged;
            }
            catch (Exception ex)
            {
                
            }
        }
    }
}
