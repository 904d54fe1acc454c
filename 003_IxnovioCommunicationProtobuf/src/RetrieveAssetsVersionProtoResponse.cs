/*
 * Reply with a version string for each client asset group (UI, models, mapping, sound, text,
 * tutorial) plus an environment name. The payload uses tags 4 to 10 and the request charge,
 * correlation id and push flag use 50 to 52, so tags 11 to 49 stay free for new fields.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class RetrieveAssetsVersionProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public bool Success { get; set; }

        [ProtoMember(2)]
        public string ErrorDetails { get; set; }

        [ProtoMember(3)]
        public uint ErrorType { get; set; }

        [ProtoMember(4)]
        public string UnityUIVersion { get; set; }

        [ProtoMember(5)]
        public string UnityModelsVersion { get; set; }

        [ProtoMember(6)]
        public string UnityMappingVersion { get; set; }

        [ProtoMember(7)]
        public string UnitySoundVersion { get; set; }

        [ProtoMember(8)]
        public string UnityTextVersion { get; set; }

        [ProtoMember(9)]
        public string Environment { get; set; }

        /// <summary>
        /// Tag 10 follows Environment's 9, so the version properties are grouped by name but
        /// numbered by slot; each tag must stay as it is.
        /// </summary>
        [ProtoMember(10)]
        public string UnityTutorialVersion { get; set; }

        [ProtoMember(50)]
        public Double RequestUnitCharge { get; set; }

        [ProtoMember(51)]
        public string CorrelationId { get; set; }

        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
    }
}
