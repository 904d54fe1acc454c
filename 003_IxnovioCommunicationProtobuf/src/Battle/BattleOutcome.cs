/*
 * Battle results: zero is Unknown, 1 is a defeat, and 2 to 4 are victories earning one to three
 * stars.
 */
namespace Ixnovio.Communication.Protobuf.Battle
{
    #region

    using global::System;
    using global::System.IO;
    using global::System.Collections.Generic;
    using global::ProtoBuf;

    #endregion

    public enum BattleOutcome
    {
        Unknown = 0,
        Defeat = 1,
        OneStarVictory = 2,
        TwoStarVictory = 3,
        ThreeStarVictory = 4
    }
}
