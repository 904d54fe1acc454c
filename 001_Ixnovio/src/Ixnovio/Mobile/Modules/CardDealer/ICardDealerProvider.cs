/*
 * Fetches card dealer data and buys a card, each through a promise.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    public interface ICardDealerProvider
    {
        IPromise<CardDealerRetrieve> GetCardDealer();
        
        IPromise<CardDealerPurchase> BuyCard();
    }
}
