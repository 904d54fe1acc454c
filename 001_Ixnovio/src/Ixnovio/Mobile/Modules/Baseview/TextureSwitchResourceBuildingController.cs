/*
 * Shows how full a resource building is by swapping the main texture on its first renderer, found
 * on this object or a child. Setup follows the same steps as the model-switching controller: wait
 * for base info, then read amount and capacity from the inventory on the player's own base or from
 * battle resources otherwise. The values stay current through the inventory event or LootAvailable
 * notifications. SetActiveTexture picks the texture for the current fill level and uses a separate
 * texture for an empty building.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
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
    public class TextureSwitchResourceBuildingController : MonoBehaviour, IResourceBuildingController
    {
        private IPlayerInventory _playerInventory;
        private IBattleInfoProvider _battleInfoProvider;
        private IBaseProvider _baseProvider;
        private BattleViewModel _battleViewModel;

        /// <summary>
        /// Resource type this building displays; inventory, battle and loot lookups all filter on
        /// it.
        /// </summary>
        [SerializeField]
        private ItemTypeEnum _itemTypeEnum;
        
        /// <summary>
        /// First Renderer found on this object or its children in Awake; texture changes are
        /// skipped while it is null.
        /// </summary>
        private Renderer _renderer;

        /// <summary>
        /// Shown when amount or capacity is zero or below.
        /// </summary>
        [SerializeField]
        private Texture _emptyTexture;

        /// <summary>
        /// Textures ordered from emptiest to fullest; the last one is used at or above capacity.
        /// </summary>
        [SerializeField] 
        private Texture[] _resourceTextures;

        /// <summary>
        /// Cached capacity and amount, compared by the handlers to skip redraws when nothing
        /// changed.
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
            // Polls until base info is loaded, then runs again from the top to take one of the two
            // branches below.
            if (_baseProvider.LoadedBaseInfo == null)
            {
                IPromiseTimer waitForBaseIdPromiseTimer = new PromiseTimer().Run();
                waitForBaseIdPromiseTimer.WaitUntil(timeData => _baseProvider.LoadedBaseInfo != null)
                    .Then(() =>
                    {
                        waitForBaseIdPromiseTimer.Stop();
                    }).Done(() =>
                    {
                        SetupResources();
                    });
                return;
            }

            // The own base reads the player's live inventory; any other base reads battle data.
            if (_baseProvider.LoadedBaseInfo.IsPlayers)
            {
                _playerInventory.GetInventoryItem(_itemTypeEnum).Done(resource =>
                {
                    _curAmount = resource.ResourceValue;
                    _curCapacity = resource.ResourceMaxCapacity;

                    SetActiveTexture();
                });

                // Later inventory changes arrive through this event; the promise above supplies
                // only the first values.
                _playerInventory.OnInventoryItemsChanged += PlayerInventoryOnInventoryItemsChanged;
            }
            else
            {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                // Waits for the battle info to list any resources, stopping its timer before the
                // read.
                promiseTimer.WaitUntil(timeData => _battleInfoProvider.AvailableResources.Count > 0)
                    .Then(
                        () =>
                        {
                            promiseTimer.Stop();
                        }).Done(() =>
                    {
                        Resource targetResource = _battleInfoProvider.AvailableResources.FirstOrDefault(r => r.ResourceType == _itemTypeEnum);
                        if (targetResource != null)
                        {
                            _curAmount = targetResource.ResourceValue;
                            // Capacity takes the starting amount, so the fullest texture shows at
                            // battle start and looted amounts then step down through the list.
                            _curCapacity = targetResource.ResourceValue;
                        }

                        // Loot updates are followed only on the visited-base path, once the
                        // initial values are set.
                        _battleViewModel.PropertyChanged += BattleViewModelOnPropertyChanged;
                        
                        SetActiveTexture();
                    });
            }
        }

        private void Awake()
        {
            _renderer = GetComponentInChildren<Renderer>();
        }

        private void PlayerInventoryOnInventoryItemsChanged(IEnumerable<Resource> newinventoryitems)
        {
            try
            {
                // A missing entry for this type is ignored; an exception is logged rather than
                // thrown back to the event raiser.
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
                        SetActiveTexture();
                    }
                }
            }
            catch (Exception ex)
            {
                Ixnovio.Common.Log.Exception(ex.ToString(), "TextureSwitchResourceBuildingController.PlayerInventoryOnInventoryItemsChanged() Failed!");
            }
        }

        private void BattleViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LootAvailable notifications are handled; a changed quantity replaces the amount
            // and capacity stays fixed.
            if (e.PropertyName == "LootAvailable")
            {
                ResourceCellViewModel targetCell = _battleViewModel.LootAvailable.FirstOrDefault(rcvm => rcvm.ResourceType == _itemTypeEnum);

                if (targetCell != null)
                {
                    if (targetCell.Quantity != _curAmount)
                    {
                        _curAmount = targetCell.Quantity;
                        SetActiveTexture();
                    }
                }
            }
        }

        private void SetActiveTexture()
        {
            // A non-positive amount or capacity shows the empty texture, but only when the fill
            // list is non-empty and a renderer exists.
            if (_curAmount <= 0 || _curCapacity <= 0)
            {
                if (_resourceTextures.Length > 0 && _renderer != null)
                {
                    // Renderer.material gives this renderer its own material instance, so other
                    // buildings using the same material are unaffected.
                    _renderer.material.mainTexture = _emptyTexture;
                }
                return;
            }

            if (_resourceTextures != null && _resourceTextures.Length > 0)
            {
                // Example: capacity 90 with 3 textures gives 30 per stage. Amount 30 fails at i=1,
                // because the test is strictly greater, and passes at i=2 (60), so index 1 is
                // used.
                var sizeCheckVal = (float) _curCapacity / _resourceTextures.Length;

                for (var i = 1; i <= _resourceTextures.Length; i++)
                {
                    if (i * sizeCheckVal > _curAmount || i == _resourceTextures.Length)
                    {
                        Texture texture = _resourceTextures[i - 1];

                        // A null slot keeps whatever texture the renderer already had.
                        if (texture != null && _renderer != null)
                        {
                            _renderer.material.mainTexture = texture;
                        }

                        break;
                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Both unsubscribes are guarded so destruction cannot throw, for instance when a
            // dependency was never injected.
            try
            {
                _playerInventory.OnInventoryItemsChanged -= PlayerInventoryOnInventoryItemsChanged;
            }
            catch (Exception)
            {
            }

            try
            {
                _battleViewModel.PropertyChanged -= BattleViewModelOnPropertyChanged;
            }
            catch (Exception)
            {
            }
        }
    }
}
