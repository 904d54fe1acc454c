/*
 * Callback that receives the alert type whose icon was activated.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public delegate void AlertIconActivationHandler(AlertTypeEnum alertIconType);
}
