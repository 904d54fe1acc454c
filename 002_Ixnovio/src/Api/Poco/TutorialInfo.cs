/*
 * Reads the tutorial id and checkpoint from a player retrieve response through an explicit
 * conversion, and a null id becomes ProtoConstants.UnassignedTutorial.
 */
using System;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class TutorialInfo
    {
        public String TutorialId { get; set; }

        public uint TutorialCheckpoint { get; set; }

        public static explicit operator TutorialInfo(PlayerRetrieveProtoResponse dto)
        {
            return new TutorialInfo
            {
                TutorialId = dto.TutorialId ?? ProtoConstants.UnassignedTutorial,
                TutorialCheckpoint = dto.TutorialCheckpoint
            };
        }
    }
}
