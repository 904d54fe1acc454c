/*
 * Notification kinds have no None member: zero is PlayerBaseAttacked, so a default or unset value
 * reads as a base attack.
 */
namespace Ixnovio.Communication.Protobuf.NotificationData
{
    #region

    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::ProtoBuf;
    using global::System.Numerics;

    #endregion

    public enum NotificationTypeEnum
    {
        PlayerBaseAttacked = 0,
        PlayerOutpostRaided = 1
    }
}
