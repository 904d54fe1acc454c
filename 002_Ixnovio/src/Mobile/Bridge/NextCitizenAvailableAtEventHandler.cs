/*
 * Callback that receives when the next citizen becomes available.
 */
using System;

namespace Ixnovio.Mobile.Bridge {

    public delegate void NextCitizenAvailableAtEventHandler(DateTime newNextCitizenAvailableAt);
}
