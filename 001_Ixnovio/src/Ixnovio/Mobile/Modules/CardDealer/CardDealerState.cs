/*
 * Card dealer screen states, valued 0 to 7 in order, tutorial states last.
 */
namespace Ixnovio.Mobile.Modules.CardDealer
{
    public enum CardDealerState
    {
        Init,

        BuyCard,

        PurchasedCard,

        InAppPurchaseShop,

        None,

        TutorialDynamic,

        TutorialDrawFreeCard,

        TutorialReceivedFirstAxeman
    }
}
