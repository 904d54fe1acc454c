/*
 * Store platform codes; zero is Android rather than None, so an unset value reads as Android.
 */
namespace Ixnovio.Communication.Protobuf.InAppPurchase
{
    #region

    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::ProtoBuf;

    #endregion

    public enum PlatformStoreTypeEnum
    {
        Android = 0,
        Ios = 1
    }
}
