/*
 * Wire contract that pairs a numeric alert type with the list of times it became active.
 * protobuf-net binds each property to its tag number, so renaming a property is harmless but
 * changing a tag breaks existing readers.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    [ProtoContract]
    public class AlertIconProto
    {
        [ProtoMember(1)] public uint AlertType { get; set; }

        [ProtoMember(2)] public List<DateTime> ActiveAt { get; set; }
    }
}
