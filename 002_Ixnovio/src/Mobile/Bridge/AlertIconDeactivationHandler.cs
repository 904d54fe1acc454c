/*
 * Callback that receives the alert type whose icon was deactivated.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public delegate void AlertIconDeactivationHandler(AlertTypeEnum alertIconType);
}
