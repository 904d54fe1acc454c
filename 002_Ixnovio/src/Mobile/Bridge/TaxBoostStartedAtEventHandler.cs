/*
 * Callback that receives the time the tax boost started.
 */
using System;

namespace Ixnovio.Mobile.Bridge {
    public delegate void TaxBoostStartedAtEventHandler(DateTime newTaxBoostStartedAt);
}
