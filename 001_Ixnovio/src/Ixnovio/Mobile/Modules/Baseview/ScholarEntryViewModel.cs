/*
 * Buys a scholar slot when its icon is pressed, using one promise chain. The player must afford
 * Cost in gold, the current scholar count must equal this slot's number minus one, and no research
 * may be running before PurchaseScholar is called. A rejection at any step sets Unlocked back to
 * false and shows its message in red for 3 seconds. The slot number comes through the nested
 * factory.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
	using System;
	using Ixnovio.Api.Poco;
	using Ixnovio.Communication.Protobuf;
	using Ixnovio.Mobile.Bridge;
	using Ixnovio.Mobile.UI;
	using Ixnovio.Mobile.UI.DialogService;
	using UnityEngine;
	using UnityWeld.Binding;
	using Zenject;

	[Binding]
	public class ScholarEntryViewModel : ViewModel
	{
		private IPlayerInventory _playerInventory;
		private IUniversityProvider _universityProvider;

		private IDialogService _dialogService;

		private int _scholarNumber;

		private bool _unlocked;
		private int _cost;

		[Inject]
		public ScholarEntryViewModel(int scholarNumber, IUniversityProvider univertsityProvider, IPlayerInventory playerInventory, IDialogService dialogService)
		{
			this._universityProvider = univertsityProvider;
			this._scholarNumber = scholarNumber;
			this._playerInventory = playerInventory;
			this._dialogService = dialogService;
		}

		[Binding]
		public bool Unlocked
		{
			get
			{
				return this._unlocked;
			}
			set
			{
				this._unlocked = value;
				this.OnPropertyChanged(nameof(this.Unlocked));
			}
		}

		[Binding]
		public int Cost
		{
			get
			{
				return this._cost;
			}
			set
			{
				this._cost = value;
				this.OnPropertyChanged(nameof(this.Cost));
			}
		}

		[Binding]
		public void OnScholarIconPressed()
		{
			// Pressing a slot that is already unlocked does nothing.
			if (!this.Unlocked)
			{
				this._playerInventory.CanAfford(new Resource[] { new Resource { ResourceType = ItemTypeEnum.Gold, ResourceValue = this.Cost } })
				.Then(canAfford =>
				{
					if (canAfford)
					{
						return this._universityProvider.GetScholarCount();
					}
					else
					{
						return RSG.Promise<uint>.Rejected(new Exception("Cannot afford!"));
					}
				})
				.Then(scholarCount =>
				{
					// Slot 3, for example, needs exactly 2 scholars owned. Unlocked turns true
					// here, before the purchase; Catch turns it back if a later step rejects.
					if (scholarCount == this._scholarNumber - 1)
					{
						this.Unlocked = true;
						return RSG.Promise.Resolved();
					}
					else
					{
						return RSG.Promise.Rejected(new Exception("You must purchase previous scholar first"));
					}
				})
				.Then(() =>
				{
					// The result of GetCurrentResearchItem is inverted: a returned item means
					// research is running and the chain stops, while a rejection means none is
					// running and the chain goes on.
					var promise = new RSG.Promise();
					this._universityProvider
					.GetCurrentResearchItem()
					.Done(
						researchItem =>
					{
						promise.Reject(new Exception("Cannot purchase scholar while researching"));
					},
						ex =>
					{
						promise.Resolve();
					});
					return promise;
				})
				.Then(() =>
				{
					return this._universityProvider.PurchaseScholar();
				})
				.Catch(ex =>
				{
					// Rejections from every earlier step end up here, including a failed
					// PurchaseScholar.
					this.Unlocked = false;
					this._dialogService.ShowText(ex.Message, 3.0f, Color.red, false);
				});
			}
		}

		public class Factory : Factory<int, ScholarEntryViewModel> { }
	}
}
