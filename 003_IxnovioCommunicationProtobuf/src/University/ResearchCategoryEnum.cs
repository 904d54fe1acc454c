/*
 * Research groups whose numbers 1 to 3 match the hundreds digit of the ResearchTypeEnum values in
 * each group.
 */
namespace Ixnovio.Communication.Protobuf.University
{
    #region

    using global::System;
    using global::System.IO;
    using global::System.Collections.Generic;
    using global::ProtoBuf;

    #endregion

    public enum ResearchCategoryEnum
    {
        None = 0,
        Resource = 1,
        Defense = 2,
        Base = 3
    }
}
