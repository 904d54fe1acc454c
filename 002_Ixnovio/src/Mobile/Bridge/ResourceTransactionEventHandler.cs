/*
 * Callback that receives a single resource transaction.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void ResourceTransactionEventHandler(ResourceTransaction resourceTransaction);
}
