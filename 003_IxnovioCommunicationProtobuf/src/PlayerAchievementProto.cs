/*
 * Achievement state for one player. It holds the current tier and value, two maps keyed by uint
 * (task per tier, reward list per tier), and the collect and banner flags.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class PlayerAchievementProto
    {
        [ProtoMember(1)]
        public uint CurrentTier { get; set; }

        [ProtoMember(2)]
        public uint TierValue { get; set; }

        [ProtoMember(3)]
        public Dictionary<uint, uint> TieredTasks { get; set; }

        /// <summary>
        /// Each map value is a list of resources, so a single key can stand for several rewards.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<uint, List<ResourceProto>> TieredRewards { get; set; }

        [ProtoMember(5)]
        public bool CanCollect { get; set; }

        [ProtoMember(6)]
        public bool BannerShown { get; set; }
    }
}
