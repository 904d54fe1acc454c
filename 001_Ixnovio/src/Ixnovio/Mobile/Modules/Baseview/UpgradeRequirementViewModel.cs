/*
 * Keeps one upgrade requirement's current amount in step with the player inventory. After each
 * change to that resource, it asks the inventory whether every requirement in the parent
 * UpgradeViewModel's list can be afforded, and sets the parent's upgrade button from the answer.
 * Setting ResourceType subscribes or unsubscribes the inventory handler, and Dispose removes it.
 * Each bindable property stores its value and then raises OnPropertyChanged with its own name so
 * bound views refresh.
 */
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RSG;
using System.Linq;
using System;
using Ixnovio.Communication.Protobuf;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Tracks one resource requirement of an upgrade and recomputes the parent's upgrade button
    /// from every requirement whenever the inventory reports changes, until it is disposed.
    /// </summary>
    [Binding]
    public class UpgradeRequirementViewModel : ViewModel, IDisposable
    {

        private IPlayerInventory _playerInventory;
        private UpgradeViewModel _upgradeViewModel;
        /// <summary>
        /// True while the handler is attached to OnInventoryItemsChanged; it stops repeated
        /// ResourceType assignments from adding the handler twice, which would make it run twice
        /// per change.
        /// </summary>
        private bool _boundToInventoryChangedEvent;

        [Inject]
        public UpgradeRequirementViewModel(UpgradeViewModel upgradeViewModel, IPlayerInventory playerInventory)
        {
            _upgradeViewModel = upgradeViewModel;
            _playerInventory = playerInventory;
        }

        private void PlayerInventoryOnInventoryItemsChanged(IEnumerable<Resource> newInventoryItems)
        {
            try
            {
                // Only the entry whose type matches ResourceType matters; if the batch lacks it or
                // its value equals CurrentAmount, nothing happens, so the affordability check runs
                // only on real changes.
                var newResource = newInventoryItems.FirstOrDefault(r => r.ResourceType == ResourceType);
                if (newResource != null && newResource.ResourceValue != CurrentAmount)
                {
                    CurrentAmount = (uint)newResource.ResourceValue;

                    // Example: with RequiredAmount 50, a new value of 50 sets MeetsRequirement
                    // true and 49 sets it false; the inner checks assign only when the flag
                    // actually flips, so no redundant change notification is raised.
                    if (CurrentAmount >= RequiredAmount)
                    {
                        if (!MeetsRequirement)
                        {
                            MeetsRequirement = true;
                        }
                    }
                    else if (MeetsRequirement)
                    {
                        MeetsRequirement = false;
                    }

                    // While the parent's GHUpgradeRequired is set, this handler leaves
                    // EnableUpgradeButton untouched.
                    if (!_upgradeViewModel.GHUpgradeRequired)
                    {
                        CanAffordUpgradeRequirements()
                            .Done(
                                ableToAfford =>
                                {
                                    // The button is enabled only if every requirement's CanAfford
                                    // result is true; Enumerable.All over no results gives true.
                                    _upgradeViewModel.EnableUpgradeButton = ableToAfford.All(b => b);
                                });
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failure here does not propagate back
                // into whatever raised the inventory event.
                Log.Exception(ex.ToString(), "UpgradeRequirementViewModel.PlayerInventoryOnInventoryItemsChanged() Failed!");
            }
        }

        private IPromise<IEnumerable<bool>> CanAffordUpgradeRequirements()
        {
            // Builds one CanAfford query per requirement in the parent's list, each asking about
            // that requirement's RequiredAmount alone rather than the combined cost; Promise.All
            // resolves with the results once every query has resolved.
            return Promise<bool>.All(_upgradeViewModel.UpgradeRequirementsList.Select(urvm => _playerInventory.CanAfford(new[] { new Resource { ResourceType = urvm.ResourceType, ResourceValue = (int)urvm.RequiredAmount } })));
        }

        private uint _requiredAmount;

        [Binding]
        public uint RequiredAmount
        {
            get { return _requiredAmount; }
            set
            {
                _requiredAmount = value;
                OnPropertyChanged("RequiredAmount");
            }
        }

        private uint _currentAmount;

        [Binding]
        public uint CurrentAmount
        {
            get { return _currentAmount; }
            set
            {
                _currentAmount = value;
                OnPropertyChanged("CurrentAmount");
            }
        }

        private bool _meetsRequirement;

        [Binding]
        public bool MeetsRequirement
        {
            get { return _meetsRequirement; }
            set
            {
                _meetsRequirement = value;
                OnPropertyChanged("MeetsRequirement");
            }
        }

        private ItemTypeEnum _resourceType;

        [Binding]
        public ItemTypeEnum ResourceType
        {
            get { return _resourceType; }
            set
            {  
                _resourceType = value;
                // Requirements of no item type (None) do not follow inventory changes; all other types
                // subscribe.
                if (ResourceType != ItemTypeEnum.None)
                {
                    if (!_boundToInventoryChangedEvent)
                    {
                        _playerInventory.OnInventoryItemsChanged += PlayerInventoryOnInventoryItemsChanged;
                        _boundToInventoryChangedEvent = true;
                    }
                }
                else
                { 
                    if (_boundToInventoryChangedEvent)
                    {
                        _playerInventory.OnInventoryItemsChanged -= PlayerInventoryOnInventoryItemsChanged;
                        _boundToInventoryChangedEvent = false;
                    }
                }
                // ResourceTypeName is reassigned on every set, so it always matches the enum's
                // ToString name, including for None.
                ResourceTypeName = _resourceType.ToString();
                OnPropertyChanged("ResourceType");
            }
        }

        private string _resourceTypeName;

        [Binding]
        public string ResourceTypeName
        {
            get { return _resourceTypeName; }
            set
            {
                _resourceTypeName = value;
                OnPropertyChanged("ResourceTypeName");
            }
        }

        public void Dispose()
        {
            // Removing a delegate that was never added does nothing in C#, so this needs no check
            // of the bound flag.
            _playerInventory.OnInventoryItemsChanged -= PlayerInventoryOnInventoryItemsChanged;
        }

        /// <summary>
        /// Zenject factory that creates instances with the constructor's dependencies injected.
        /// </summary>
        public class Factory : Factory<UpgradeRequirementViewModel> { }
    }
}
