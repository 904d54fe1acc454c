/*
 * Callback that receives the new collection of inventory resources.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {
    public delegate void InventoryItemsEventHandler(IEnumerable<Resource> newInventoryItems);
}
