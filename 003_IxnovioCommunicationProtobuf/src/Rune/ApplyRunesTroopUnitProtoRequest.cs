/*
 * Names the troop unit to apply runes to only by its AvailableAt time.
 */
using System;
using System.Text;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Rune
{
    [ProtoContract]
    public class ApplyRunesTroopUnitProtoRequest
    {
        [ProtoMember(1)]
        public DateTime AvailableAt { get; set; }
    }
}
