/*
 * Callback that receives the new collection of scholar costs.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void ScholarCostCollectionEventHandler(IEnumerable<Resource> newScholarCosts);
}
