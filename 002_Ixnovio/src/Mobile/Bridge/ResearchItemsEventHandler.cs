/*
 * Callback that receives the new collection of research items.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void ResearchItemsEventHandler(IEnumerable<ResearchItem> newResearchItems);
}
