/*
 * Scripted card dealer provider used during the tutorial in place of the standard one.
 * GetCardDealer resolves at once with an empty cost list and a reset time of DateTime.MinValue, so
 * the buy view gets a price of 0 and a reset time already passed. BuyCard always yields one new
 * level-1 Axeman. It fills the purchased card view from the player's inventory and fires
 * TutorialReceivedFirstAxeman to move the state machine on.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.CardDealer;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    public class TutorialCardDealerProvider : ICardDealerProvider
    {
        private IPlayerInventory _playerInventory;
        private PurchasedCardViewModel _purchasedCardViewModel;
        private CardDealerStateSignal _cardDealerStateSignal;

        public TutorialCardDealerProvider(CardDealerStateSignal cardDealerStateSignal, PurchasedCardViewModel purchasedCardViewModel,
            IPlayerInventory playerInventory)
        {
            _cardDealerStateSignal = cardDealerStateSignal;
            _purchasedCardViewModel = purchasedCardViewModel;
            _playerInventory = playerInventory;
        }

        public IPromise<CardDealerPurchase> BuyCard()
        {
            Promise<CardDealerPurchase> buyCardPromise = new Promise<CardDealerPurchase>();

            // The purchase is built locally rather than requested: one level-1 Axeman flagged as a
            // new card.
            var fakeCardDealerPurchase = new CardDealerPurchase
            {
                CollectedCard = new Card
                {
                    Count = 1,
                    CurrentLevel = 1,
                    MercenaryType = Communication.Protobuf.ItemTypeEnum.Axeman
                },
                IsNewCard = true
            };

            _purchasedCardViewModel.CardType = fakeCardDealerPurchase.CollectedCard.MercenaryType;
            _purchasedCardViewModel.IsCardNew = fakeCardDealerPurchase.IsNewCard;

            // The count starts at 0 and is set to the inventory count 2.5 s later, after the state
            // change, so the view first shows an empty count and then the owned amount.
            _playerInventory.GetCard(fakeCardDealerPurchase.CollectedCard.MercenaryType)
                .Done(card =>
                {
                    _purchasedCardViewModel.CurrentCount = 0;
                    _purchasedCardViewModel.NextLevelCount = (int)card.NextLevelCount;

                    _cardDealerStateSignal.Fire(CardDealerState.TutorialReceivedFirstAxeman);

                    IPromiseTimer countAmountTinyDelayPromiseTimer = new PromiseTimer().Run();
                    countAmountTinyDelayPromiseTimer.WaitFor(2.5f)
                        .Then(() => countAmountTinyDelayPromiseTimer.Stop())
                        .Done(() =>
                        {
                            _purchasedCardViewModel.CurrentCount = (int)card.Count;
                        });

                    // Resolves right after scheduling the delay, not after it, so callers continue
                    // before the count is updated; an inventory failure rejects the promise
                    // instead.
                    buyCardPromise.Resolve(fakeCardDealerPurchase);
                },
                ex =>
                {
                    buyCardPromise.Reject(ex);
                });

            return buyCardPromise;
        }

        public IPromise<CardDealerRetrieve> GetCardDealer()
        {
            return Promise<CardDealerRetrieve>.Resolved(new CardDealerRetrieve
            {
                Cost = new System.Collections.Generic.List<Resource>(),
                NextReset = System.DateTime.MinValue
            });
        }
    }
}
