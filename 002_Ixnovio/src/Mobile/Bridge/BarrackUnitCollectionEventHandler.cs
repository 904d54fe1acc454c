/*
 * Callback that receives the new collection of barrack units.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void BarrackUnitCollectionEventHandler(IEnumerable<BarrackUnit> newBarrackUnitCollection);
}
