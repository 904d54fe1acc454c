/*
 * Callback that receives the time of the last tax collection.
 */
using System;

namespace Ixnovio.Mobile.Bridge {
    
    public delegate void LastTaxCollectionEventhandler(DateTime lastTaxCollection);
}
