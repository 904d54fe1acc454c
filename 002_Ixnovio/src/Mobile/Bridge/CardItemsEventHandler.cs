/*
 * Callback that receives the new collection of card items.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void CardItemsEventHandler(IEnumerable<Card> newCardItems);
}
