/*
 * Delta for a single achievement, carrying its type, new value, current tier and the collect and
 * banner flags. Several responses send lists of these.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class UpdatedAchievementProto
    {
        [ProtoMember(1)]
        public uint AchievementType { get; set; }

        [ProtoMember(2)]
        public uint UpdatedValue { get; set; }

        [ProtoMember(3)]
        public uint CurrentTier { get; set; }

        [ProtoMember(4)]
        public bool CanCollect { get; set; }

        [ProtoMember(5)]
        public bool BannerShown { get; set; }
    }
}
