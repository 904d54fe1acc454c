/*
 * Live ICardDealerProvider that talks to the dealer API for the base most recently announced on
 * BaseInfoSignal. Both public calls first poll a PromiseTimer until that base info has arrived.
 * GetCardDealer fetches the dealer for the base's tile and parcel. BuyCard posts a purchase and
 * fires DrawCardSignal to start the draw animation, then fills the buy and purchased card view
 * models before firing the PurchasedCard state. The _isBuyingCard flag makes GetCardDealer hold
 * back while a purchase is in flight, up to a ten-second limit.
 */
using RSG;
using System;
using System.Linq;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI;
using Zenject;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.CardDealer
{
	public class CardDealerProviderBridge : ICardDealerProvider
	{
		private IApiClient _apiClient;
		private IPlayerInventory _playerInventory;
		private ICountLerpController _countLerpController;

		private BaseInfoSignal _baseInfoSignal;
		private CardDealerStateSignal _cardDealerStateSignal;
		private DrawCardSignal _drawCardSignal;

		private BaseInfo _curBaseInfo;

		private bool _isBuyingCard;

		private PurchasedCardViewModel _purchasedCardViewModel;
		/// <summary>
		/// Resolved only on first access to Value, which happens when a purchase result arrives.
		/// </summary>
		private Zenject.Lazy<BuyCardViewModel> _buyCardViewModel;

		public CardDealerProviderBridge(IApiClient apiClient, BaseInfoSignal baseInfoSignal, CardDealerStateSignal cardDealerStateSignal,
			PurchasedCardViewModel purchasedCardViewModel, IPlayerInventory playerInventory, ICountLerpController countLerpController,
			DrawCardSignal drawCardSignal, Zenject.Lazy<BuyCardViewModel> buyCardViewModel)
		{
			_apiClient = apiClient;
			_baseInfoSignal = baseInfoSignal;
			_cardDealerStateSignal = cardDealerStateSignal;
			_purchasedCardViewModel = purchasedCardViewModel;
			_playerInventory = playerInventory;
			_countLerpController = countLerpController;
			_drawCardSignal = drawCardSignal;
			_buyCardViewModel = buyCardViewModel;

			BindSignals();
		}

		/// <summary>
		/// Resolves with the server's purchase once the inventory lookup succeeds, and rejects if
		/// either the post or the lookup fails; waiting for base info here has no timeout.
		/// </summary>
		public IPromise<CardDealerPurchase> BuyCard()
		{
			var buyCardPromise = new Promise<CardDealerPurchase>();
			var curBaseIdPromiseTimer = new PromiseTimer().Run();

			curBaseIdPromiseTimer.WaitUntil(timeData => _curBaseInfo != null).Then(() =>
			{
				curBaseIdPromiseTimer.Stop();
			}).Done(() =>
			{
				// Set before the request so that a concurrent GetCardDealer waits until the
				// purchase has been handled.
				_isBuyingCard = true;
				_drawCardSignal.Fire();

				var tileBuilding = new TileBuildingProtoRequest { BuildingId = _curBaseInfo.BaseID };
				_apiClient.Dealer.Tile.Parcel.Post(_curBaseInfo.TileX.ToString(), _curBaseInfo.TileY.ToString(), _curBaseInfo.ParcelID.ToString(), tileBuilding)
					.Done(cardDealerPurchase =>
					{
						if (cardDealerPurchase.IsNewCard)
						{
							try
							{
								LogAdjustEventNewCard(cardDealerPurchase.CollectedCard.MercenaryType);
							}
							catch (Exception ex)
							{
								Log.Exception(ex.Message,
									"CardDealerProviderBrdige.BuyCard() - Failed LogAdjustEventNewCard()");
							}
						}

						// The next price shown is the first cost entry's value, or zero when the
						// response lists no cost.
						if (cardDealerPurchase.Cost.Any()) _buyCardViewModel.Value.CardPrice = cardDealerPurchase.Cost.First().ResourceValue;
						else _buyCardViewModel.Value.CardPrice = 0;
						_buyCardViewModel.Value.NextFreeCardTime = cardDealerPurchase.NextReset;

						_purchasedCardViewModel.CardType = cardDealerPurchase.CollectedCard.MercenaryType;
						_purchasedCardViewModel.IsCardNew = cardDealerPurchase.IsNewCard;

						_playerInventory.GetCard(cardDealerPurchase.CollectedCard.MercenaryType).Done(card =>
						{
							// The count is first shown one lower and raised to the real count 2.5
							// seconds later, so a card now held 5 times displays 4 and then 5.
							_purchasedCardViewModel.CurrentCount = (int)card.Count - 1;
							_purchasedCardViewModel.NextLevelCount = (int)card.NextLevelCount;

							_cardDealerStateSignal.Fire(CardDealerState.PurchasedCard);

							var promiseTimer = new PromiseTimer().Run();
							promiseTimer.WaitFor(2.5f).Then(() =>
							{
								promiseTimer.Stop();
							}).Done(() =>
							{
								_purchasedCardViewModel.CurrentCount = (int) card.Count;
							});

							_isBuyingCard = false;
							buyCardPromise.Resolve(cardDealerPurchase);
						}, ex =>
						{
							Log.Exception(ex.Message,
								"CardDealerProviderBridge.BuyCard() - _playerInventory.GetCard");
							buyCardPromise.Reject(ex);
						});
					}, ex =>
					{
						Log.Exception(ex.Message,
							"CardDealerProviderBridge.BuyCard() - _apiClient.Dealer.Tile.Parcel.Post()");
						buyCardPromise.Reject(ex);
					});
			});

			return buyCardPromise;
		}

		public IPromise<CardDealerRetrieve> GetCardDealer()
		{
			var getCardDealerPromise = new Promise<CardDealerRetrieve>();
			var curBaseIdPromiseTimer = new PromiseTimer().Run();

			// Whichever finishes first wins: either the base info is present with no purchase in
			// flight, or ten seconds pass.
			var maxTimeOut = curBaseIdPromiseTimer.WaitFor(10);
			var workingTimeOut = curBaseIdPromiseTimer.WaitUntil(timeData => _curBaseInfo != null && !_isBuyingCard);

			Promise.Race(workingTimeOut, maxTimeOut).Then(() =>
			{
				curBaseIdPromiseTimer.Stop();
			}).Then(() =>
			{
				// After a timeout the base info may still be missing, which rejects here; if only
				// a purchase was still running, the fetch goes ahead anyway.
				if (_curBaseInfo == null) return Promise.Rejected(new Exception("Received no base id!"));
				return Promise.Resolved();
			}).Then(() => getCardDealerPromise.ReportProgress(0.5f)).Done(() =>
			{
				_apiClient.Dealer.Tile.Parcel.Get(_curBaseInfo.TileX.ToString(), _curBaseInfo.TileY.ToString(),
						_curBaseInfo.ParcelID.ToString(), _curBaseInfo.BaseID).Progress(cardDealerRetreiveProgress => getCardDealerPromise.ReportProgress(0.5f + (cardDealerRetreiveProgress / 2)))
					.Done(cardDealerRetrieve =>
					{
						getCardDealerPromise.Resolve(cardDealerRetrieve);
					}, ex => getCardDealerPromise.Reject(ex));
			}, ex => getCardDealerPromise.Reject(ex));

			return getCardDealerPromise;
		}

		private void BindSignals()
		{
			_baseInfoSignal += OnBaseIdSignal;
		}

		private void OnBaseIdSignal(BaseInfo baseInfo)
		{
			Log.Trace($"Tile ID: ({baseInfo.TileX}, {baseInfo.TileY})\n Parcel ID: {baseInfo.ParcelID}\n IsPlayers: {baseInfo.IsPlayers}\n Building ID: {baseInfo.BaseID}", "CardDealer received BaseId");
			// Only the latest base info is kept, and later calls use whichever base arrived last.
			_curBaseInfo = baseInfo;
		}

		private void LogAdjustEventNewCard(ItemTypeEnum cardType)
		{
			// Each of the seven listed card types logs its own analytics event, and any other type
			// logs nothing.
			switch (cardType)
			{
				case ItemTypeEnum.Axeman:
					Log.Event("ADJUST_EVENT_TOKEN_1", "Adjust");
					break;
				case ItemTypeEnum.Healer:
					Log.Event("ADJUST_EVENT_TOKEN_2", "Adjust");
					break;
				case ItemTypeEnum.Archer:
					Log.Event("ADJUST_EVENT_TOKEN_3", "Adjust");
					break;
				case ItemTypeEnum.Catapult:
					Log.Event("ADJUST_EVENT_TOKEN_4", "Adjust");
					break;
				case ItemTypeEnum.WarElephant:
					Log.Event("ADJUST_EVENT_TOKEN_5", "Adjust");
					break;
				case ItemTypeEnum.Sorceress:
					Log.Event("ADJUST_EVENT_TOKEN_6", "Adjust");
					break;
				case ItemTypeEnum.Raider:
					Log.Event("ADJUST_EVENT_TOKEN_7", "Adjust");
					break;
			}
		}
	}
}
