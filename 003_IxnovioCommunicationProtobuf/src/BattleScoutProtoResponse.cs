/*
 * Response to a scout request. On top of the shared status header (tags 1 to 4, 51, 52), it
 * returns the resources on offer, the defender's nickname, the cost of attacking and when the
 * cooldown ends. The class does not declare the resource or alert interfaces that other battle
 * responses implement.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class BattleScoutProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }

        /// <summary>
        /// Typed as a concrete List, unlike the IEnumerable inventories in other responses. When
        /// protobuf-net reads this field, it fills a List.
        /// </summary>
        [ProtoMember(5)]
        public List<ResourceProto> AvailableResources { get; set; }

        [ProtoMember(6)]
        public string DefendersNickName { get; set; }

        [ProtoMember(7)]
        public List<ResourceProto> BattleCost { get; set; }

        [ProtoMember(8)]
        public System.DateTime CooldownElapsedAt { get; set; }

    }
}
