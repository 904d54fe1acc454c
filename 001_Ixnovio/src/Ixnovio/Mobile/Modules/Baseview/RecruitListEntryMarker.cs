/*
 * Backs one troop entry in a recruit list by exposing a bindable name, price, affordability and
 * availability. On a press it checks discovery, barracks state, gold and army space before it
 * recruits the troop and deducts gold. The constructor starts loading the troop's stats for the
 * player's card level, and the press handler waits on that load. The name and price are fetched
 * lazily on the first binding read, showing the enum name and 100 until they resolve.
 * RecruitListEntryMarker only tags a scene object with a troop type.
 */
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Api.Poco;
using RSG;
using System;
using Object = UnityEngine.Object;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class RecruitListEntryMarker : MonoBehaviour
    {
        public TroopTypeEnum TroopType { get; set; }
    }

    [Binding]
    public class RecruitListEntryViewModel : ViewModel
    {
        private BaseViewStateSignal _baseViewStateSignal;
        private SoldierInfoViewModelUpdateSignal _soldierInfoViewModelUpdateSignal;
        private BarracksViewModel _barracksViewModel;
        private IArmyProvider _armyProvider;
        private IPlayerInventory _playerInventory;
        private IDialogService _dialogService;
        private ITextProvider _textProvider;
        private TroopTypeEnum _mercenaryType;
        private string _recruitName;
        private NotifyPromise<int> _recruitPrice;
        private NotifyPromise<bool> _canAffordGoldCost;
        private bool _available;
        /// <summary>
        /// Set by GetTroop; OnRecruitIconPressed chains on it so its checks run only after Troop
        /// has been assigned.
        /// </summary>
        private IPromise<TroopUnit> _troopLoaded;

        [Inject]
        public RecruitListEntryViewModel(TroopTypeEnum mercType, BaseViewStateSignal baseViewStateSignal, SoldierInfoViewModelUpdateSignal soldierInfoViewModelUpdateSignal, IArmyProvider armyProvider, IPlayerInventory playerInventory, IDialogService dialogService, ITextProvider textProvider, BarracksViewModel barracksViewModel)
		{
			this.MercenaryType = mercType;
            this._baseViewStateSignal = baseViewStateSignal;
            this._soldierInfoViewModelUpdateSignal = soldierInfoViewModelUpdateSignal;
            this._barracksViewModel = barracksViewModel;
            this._armyProvider = armyProvider;
            this._playerInventory = playerInventory;
            this._dialogService = dialogService;
            this._textProvider = textProvider;

            // Runs last because it reads MercenaryType, _playerInventory and _armyProvider, which
            // must already be assigned.
            GetTroop();
        }

        /// <summary>
        /// Stays null until the stats load resolves, so any read before then gets null.
        /// </summary>
        public TroopUnit Troop
        {
            get;
            set;
        }

		[Binding]
		public TroopTypeEnum MercenaryType
		{
			get
			{
				return this._mercenaryType;
			}
			private set
			{
				this._mercenaryType = value;
				// RecruitName is derived from the type, so bound views are told to re-read it too.
				this.OnPropertyChanged("RecruitName");
				this.OnPropertyChanged("MercenaryType");
			}
		}

		[Binding]
        public string RecruitName
        {
            get
            {
				if (String.IsNullOrEmpty(this._recruitName))
				{
					// The enum name is cached at once so the binding shows text while the lookup
					// runs. If the lookup resolves to an empty string, the next read starts
					// another lookup.
					this._recruitName = MercenaryType.ToString();
					this._textProvider.GetText(MercenaryType.ToString()).Done((recruitName) =>
                    {
                        this._recruitName = recruitName;
                        this.OnPropertyChanged("RecruitName");
                    });
				}
				return this._recruitName;
            }
        }

		[Binding]
        public NotifyPromise<int> RecruitPrice
        {
			get
			{
				if (this._recruitPrice == null)
				{
					// Shows 100 until resolved. The price is the first BarracksCost entry, or 100
					// if the list is empty; for example, card level 3 gives that level's stats,
					// and a first cost of 250 resolves to 250.
					this._recruitPrice = new NotifyPromise<int>(100, () =>
					 			_playerInventory.GetCard((ItemTypeEnum)this.MercenaryType).Then(card => _armyProvider.GetTroopStat(this.MercenaryType, card.CurrentLevel)).Then(troopStat => Promise<int>.Resolved(troopStat.BarracksCost.Count > 0 ? troopStat.BarracksCost[0].ResourceValue : 100)), null);
				}
				return this._recruitPrice;
            }
        }

		[Binding]
        public NotifyPromise<bool> CanAffordGoldCost
        {
			get
			{
				if (this._canAffordGoldCost == null)
				{
                    // Reads the price's current result when evaluated, which is still the default
                    // 100 if the price has not resolved yet.
                    this._canAffordGoldCost = new NotifyPromise<bool>(false, () => _playerInventory.CanAfford(new Resource[] { new Resource() { ResourceValue = this.RecruitPrice.NotifyPromiseResult, ResourceType = ItemTypeEnum.Gold } }), null);
				}
				return this._canAffordGoldCost;
            }
        }

		[Binding]
        public bool Available
        {
            get
            {
                return this._available;
            }
            set
            {
                this._available = value;
                this.OnPropertyChanged("Available");
            }
        }

        void GetTroop()
        {
            _troopLoaded = this._playerInventory.GetCard((ItemTypeEnum)MercenaryType)
                .Then(card => _armyProvider.GetTroopStat(MercenaryType, card.CurrentLevel))
                .Then(troopStat => Troop = troopStat);
        }

        [Binding]
        public void OnRecruitIconPressed()
        {
            // If the troop is available but the barracks cannot recruit, nothing happens and no
            // message is shown.
            if(Available && _barracksViewModel.CanRecruit)
            {
                // Affordability is checked again at press time instead of trusting the
                // CanAffordGoldCost binding, since the gold may have changed since that value was
                // computed. The check waits for the troop's stats and the resolved price, so it
                // never uses the default price or a troop that has not loaded.
                _troopLoaded.Then(troop => RecruitPrice.GetResult()).Then(recruitPrice => _playerInventory.CanAfford(new[] {
                    new Resource()
                    {
                        ResourceType = ItemTypeEnum.Gold,
                        ResourceValue = recruitPrice
                    }
                })).Done(canAfford =>
                {
                    if(canAfford)
                    {
                        // Example: with ArmySize 18, ArmySpace 3 and ArmyCapacity 20, the total is
                        // 21, which is over 20, so the space message is shown instead.
                        if(_barracksViewModel.ArmySize + Troop.ArmySpace <= _barracksViewModel.ArmyCapacity)
                        {
                            Recruit();
                        }
                        else
                        {
                            _dialogService.ShowText(string.Format("Not enough army space\n{0} requires {1}", RecruitName, Troop.ArmySpace), 1, Color.red);
                        }
                    }
                    else
                    {
                        _dialogService.ShowText("Not enough gold", 1, Color.red);
                    }
                });
            }
            else if(!Available)
            {
                _dialogService.ShowText("This troop has not been discovered.", 1, Color.red);
            }
        }

        /// <summary>
        /// CanRecruit is checked again because this method is public, but gold is not checked here.
        /// The unit is added first, and then the price is subtracted from the stored gold while its
        /// max capacity is kept; for example, 500 gold with a price of 120 becomes 380.
        /// </summary>
        public void Recruit()
        {
            if(_barracksViewModel.CanRecruit)
            {
                _barracksViewModel.RecruitNewUnit(MercenaryType);

                RecruitPrice.GetResult().Done(recruitPrice =>
                {
                    _playerInventory.GetInventoryItem(ItemTypeEnum.Gold).Done(goldItem =>
                    {
                        _playerInventory.SetInventoryItem(new Resource()
                        {
                            ResourceMaxCapacity = goldItem.ResourceMaxCapacity,
                            ResourceType = ItemTypeEnum.Gold,
                            ResourceValue = goldItem.ResourceValue - recruitPrice
                        });
                    });
                });
            }
        }

        [Binding]
        public void OnInfoIconPressed()
        {
            // The troop is sent first, and then the base view switches to the SoldierInfo state.
            _soldierInfoViewModelUpdateSignal.Fire(Troop);
            _baseViewStateSignal.Fire(BaseViewState.SoldierInfo);
        }
        
        /// <summary>
        /// Zenject factory that creates one view model per troop type, with the type as its runtime
        /// argument and the other dependencies injected.
        /// </summary>
        public class Factory : Factory<TroopTypeEnum, RecruitListEntryViewModel>
        {
        }
    }
}
