/*
 * Asks to remove a training troop, named by its AvailableAt time and its id.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class TrainingTroopRemoveProtoRequest
    {
        [ProtoMember(1)]
        public DateTime AvailableAt { get; set; }
        [ProtoMember(2)]
        public string Id { get; set; }
    }
}
