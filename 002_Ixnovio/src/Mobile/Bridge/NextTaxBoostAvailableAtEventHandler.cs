/*
 * Callback that receives when the next tax boost becomes available.
 */
using System;

namespace Ixnovio.Mobile.Bridge {
    public delegate void NextTaxBoostAvailableAtEventHandler(DateTime newNextTaxBoostAvailableAt);
}
