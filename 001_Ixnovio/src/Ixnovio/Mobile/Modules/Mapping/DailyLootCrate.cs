/*
 * Runs a loot crate that the player claims once per day. A click records the current gold, wood
 * and stone totals, blocks reuse, and claims the crate from the provider. The claimed resources
 * and cards are then played through the inherited open animation and the view model's item-by-item
 * sequence. OpenChestMethod runs twice per claim: first with null, which only switches camera,
 * layer and mapping state, then with the provider's contents. CanUseDailyLootCrate is cleared on
 * click and set again when the sequence ends or the claim is cancelled. The bonus stack and next
 * available time from the claim are broadcast once the open animation finishes.
 */
using System;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class DailyLootCrate : LootCrate
    {
        private IDailyLootCrateProvider _dailyLootCrateProvider;

        /// <summary>
        /// Together with _newAvailableTime, this holds the values sent by the update signal after
        /// the opening animation.
        /// </summary>
        private uint _newBonusStack;
        private DateTime _newAvailableTime;
        private UpdateDailyLootCratesSignal _updateDailyLootCratesSignal;

        /// <summary>
        /// Raised by OnCancelClaim after the crate has been made usable again.
        /// </summary>
        public event DailyLootCrateCancelClaimEventHandler OnCancelClaimEvent;
        public bool CanUseDailyLootCrate { get; private set; }

        [Inject]
        private void DailyLootCrateInject(IDailyLootCrateProvider dailyLootCrateProvider, UpdateDailyLootCratesSignal updateDailyLootCratesSignal)
        {
            _dailyLootCrateProvider = dailyLootCrateProvider;
            _updateDailyLootCratesSignal = updateDailyLootCratesSignal;
            CanUseDailyLootCrate = true;
        }

        /// <summary>
        /// Restores usability and notifies listeners. It runs when a claim request fails or when
        /// opening throws.
        /// </summary>
        public void OnCancelClaim()
        {
            CanUseDailyLootCrate = true;
            if (OnCancelClaimEvent != null)
            {
                OnCancelClaimEvent();
            }
        }

        public override void OnClicked()
        {
            // Snapshots the previous gold, wood and stone amounts into the inherited fields. A
            // resource type absent from the inventory counts as 0.
            _playerInventory.GetInventoryItems().Done(inventory => 
            {
                Resource goldObj = inventory.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Gold);
                _prevGoldAmount = (goldObj == null) ? 0 : goldObj.ResourceValue;
                
                Resource woodObj = inventory.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Wood);
                _prevWoodAmount = (woodObj == null) ? 0 : woodObj.ResourceValue;
                
                Resource stoneObj = inventory.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Stone);
                _prevStoneAmount = (stoneObj == null) ? 0 : stoneObj.ResourceValue;
            });
            
            // Cleared here. Only the end of the item sequence or OnCancelClaim sets it back to
            // true.
            CanUseDailyLootCrate = false;
            
            RealOpenChest();
            // The glow is parented to the crate. DisplayLootItem plays its particle system for
            // each item and stops and clears it at the end.
            _vfxProvider.ChestOpeningGlow(Entity.BuildingType).Done(glow =>
            {
                GameObject glowObj = (GameObject) UnityEngine.Object.Instantiate(glow, transform);
                _openingGlow = glowObj.GetComponentInChildren<ParticleSystem>();
            });
        }

        /// <summary>
        /// Called with null resources, it only shows the crate camera, moves to the Default layer
        /// and enters the LootCrate state. Called with contents, it also subscribes to the view
        /// model events, which DisplayLootItem removes at the end, and plays the open animation.
        /// Any exception is logged and cancels the claim.
        /// </summary>
        void OpenChestMethod(System.Collections.Generic.IEnumerable<Resource> resources, System.Collections.Generic.IEnumerable<Card> cards = null, bool newCardInChest = false)
        {
            try
            {
                MoveToLayer(gameObject.transform, (int)GameLayer.Default);
                SetCameraActive(true);
                _mappingStateSignal.Fire(MappingState.LootCrate);

                if (resources == null)
                {
                    return;
                }

                Initialize(resources, cards, newCardInChest);

                _lootCrateViewModel.OnNextTapEvent += ProceedInLootCrateSequence;
                _lootCrateViewModel.ResourceRemovedEvent += AddLootToInventory;
                _lootCrateViewModel.BarHiddenEvent += DisplayLootItem;
                _lootCrateViewModel.SetLootCrate(Entity);

                _inFocus = true;

                // A failed animation is shown as an exception dialog but does not cancel the
                // claim.
                PlayOpenAnimation().Done(() =>
                {
                    _hasOpened = true;
                    _lootCrateViewModel.LootCount = _allItemsCount;
                    _lootCrateViewModel.ShowBubble = true;
                    _lootCrateViewModel.StartBubble();
                    DisplayLootItem();
                    _updateDailyLootCratesSignal.Fire(_newBonusStack, _newAvailableTime);
                }, ex =>
                {
                    _dialogService.DisplayException(ex);
                });
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                OnCancelClaim();
            }
        }

        /// <summary>
        /// The null call shows the crate view immediately while the claim request is pending. On
        /// failure the view is undone: back to the UI layer, camera off, UserProfile state.
        /// </summary>
        public void RealOpenChest()
        {
            OpenChestMethod(null, null, false);
            
            _dailyLootCrateProvider.CollectDailyLootCrate()
                .Done(dlcc => 
                {
                    OpenChestMethod(dlcc.ResourcesCollected, dlcc.CardsCollected, dlcc.ResourcesFoundContainsNewCard);
                    _newBonusStack = dlcc.UpdatedBonusStack;
                    _newAvailableTime = dlcc.NextAvailableDailyCrateAt;
                }, 
                ex => 
                {
                    Debug.LogException(ex);
                    OnCancelClaim();
                    MoveToLayer(gameObject.transform, (int)GameLayer.UI);
                    SetCameraActive(false);
                    _mappingStateSignal.Fire(MappingState.UserProfile);
                });
        }
        
        
        /// <summary>
        /// Follows the same two-stage opening, but waits 3 seconds and then opens a fixed list of
        /// 888 gold and 888 wood. The bonus stack is taken from the provider plus one, and the
        /// available time from the provider plus one day.
        /// </summary>
        public void FakeOpenChest()
        {
            OpenChestMethod(null, null, false);
            
            RSG.IPromiseTimer timer = new RSG.PromiseTimer().Run();
            // The timer is stopped once the wait completes, so it stops running after this single
            // use.
            timer.WaitFor(3f).Then(() => timer.Stop())
                .Done(() =>
            {
                System.Collections.Generic.List<Resource> resources = new System.Collections.Generic.List<Resource>
                {
                    new Resource
                    {
                        ResourceType = ItemTypeEnum.Gold,
                        ResourceValue = 888
                    },
                    new Resource
                    {
                        ResourceType = ItemTypeEnum.Wood,
                        ResourceValue = 888
                    }
                };
                OpenChestMethod(resources);
                _dailyLootCrateProvider.GetBonusStack().Done(bonusStack => 
                {
                    _newBonusStack = bonusStack + 1;
                });

                _dailyLootCrateProvider.GetDailyLootCrateAvailableAt().Done(availableAt => 
                {
                    _newAvailableTime = availableAt.AddDays(1);
                });
            });
        }

        /// <summary>
        /// Each call either shows the next item or, once the count reaches zero or below, tears
        /// down the crate view. If an item fails to set up, the front entry of _allLoot (or else
        /// _allCards) is dropped, the count is decremented and the method recurses. For example,
        /// with a count of 2 and a failing first item, the count becomes 1 and the next item is
        /// shown.
        /// </summary>
        protected override void DisplayLootItem()
        {
            if (_allItemsCount <= 0)
            {
                _mappingStateSignal.Fire(MappingState.UserProfile);
                _inFocus = false;
                _hasOpened = false;

                MoveToLayer(gameObject.transform, (int)GameLayer.UI);
                SetCameraActive(false);

                try
                {
                    // Each unsubscribe sits in its own empty catch so that teardown always reaches
                    // the remaining steps.
                    _lootCrateViewModel.OnNextTapEvent -= ProceedInLootCrateSequence;
                }
                catch
                {
                }

                try
                {
                    _lootCrateViewModel.ResourceRemovedEvent -= AddLootToInventory;
                }
                catch
                {
                }

                try
                {
                    _lootCrateViewModel.BarHiddenEvent -= DisplayLootItem;
                }
                catch
                {
                }

                CanUseDailyLootCrate = true;

                if (_openingGlow != null)
                {
                    _openingGlow.Stop();
                    _openingGlow.Clear();
                }
            }
            else
            {
                if (_openingGlow != null)
                    _openingGlow.Play();

                SetupNextItem()
                    .Done(resourceItem =>
                    {
                        DisplayNextItem();
                        _isAnimating = false;
                    },
                    ex =>
                    {
                        Debug.Log(ex.Message);
                        if (_allLoot.Count > 0)
                            _allLoot.RemoveAt(0);
                        else if (_allCards.Count > 0)
                            _allCards.RemoveAt(0);
                        _allItemsCount--;
                        DisplayLootItem();
                    });
            }
        }

        /// <summary>
        /// Destroys direct children whose names contain "LootCrate" before the base class loads the
        /// model, so a repeated SetModel does not keep the earlier model alongside.
        /// </summary>
        public override RSG.IPromise SetModel()
        {
            foreach (Transform child in transform)
            {
                if (child.name.Contains("LootCrate"))
                    Destroy(child.gameObject);
            }

            return base.SetModel();
        }

        /// <summary>
        /// Left empty, so this crate is never hidden based on the player's coordinates.
        /// </summary>
        protected override void CheckIfShouldHide(Vector2 playerCoords)
        {
        }

        /// <summary>
        /// Only direct children are checked, and every one whose name contains "Camera" is toggled.
        /// </summary>
        public void SetCameraActive(bool active)
        {
            foreach (Transform child in transform)
            {
                if (child.name.Contains("Camera"))
                    child.gameObject.SetActive(active);
            }
        }
    }
}
