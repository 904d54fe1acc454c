/*
 * Card rarity grades rise from Common at 1 to Legendary at 4, so a higher number means a rarer
 * card.
 */
namespace Ixnovio.Communication.Protobuf.Dealer
{
    #region

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Net;
    using global::System.Reflection;
    using global::System.Text;
    using global::ProtoBuf;
    using global::System.Numerics;

    #endregion

    public enum CardTypeEnum
    {
        /// <summary>
        /// Zero is None, the value a default-initialized CardTypeEnum holds.
        /// </summary>
        None = 0,
        Common = 1,
        Rare = 2,
        Epic = 3,
        Legendary = 4
    }
}
