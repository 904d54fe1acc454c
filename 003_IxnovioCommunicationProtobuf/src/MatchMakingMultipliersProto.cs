/*
 * Three contracts for matchmaking score multipliers. The response wraps a single ScoreMultipliers
 * object, which holds a citizen multiplier and two lists of ScoreMultiplierProtoItem for buildings
 * and troops. Each item gives a type, a multiplier and a root score. Each nested class numbers its
 * tags from 1 independently, because protobuf tags are scoped per message.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class MatchMakingMultipliersProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        /// <summary>
        /// The charge is at tag 50, which frees tag 4 for the multipliers payload.
        /// </summary>
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        /// <summary>
        /// A nested message; if it is null, nothing is written and the reader gets null.
        /// </summary>
        [ProtoMember(4)]
        public ScoreMultipliers ScoreMultipliers { get; set; }
    }

    [ProtoContract]
    public class ScoreMultipliers
    {
        [ProtoMember(1)]
        public uint CitizenMultiplier { get; set; }

        /// <summary>
        /// Buildings and troops share one item type, and only the list's tag (2 or 3) separates
        /// them.
        /// </summary>
        [ProtoMember(2)]
        public List<ScoreMultiplierProtoItem> BuildingMultipliers { get; set; }

        [ProtoMember(3)]
        public List<ScoreMultiplierProtoItem> TroopMultipliers { get; set; }
    }

    [ProtoContract]
    public class ScoreMultiplierProtoItem
    {
        [ProtoMember(1)]
        public uint Type { get; set; }

        [ProtoMember(2)]
        public uint Multiplier { get; set; }

        [ProtoMember(3)]
        public uint RootScore { get; set; }
    }
}
