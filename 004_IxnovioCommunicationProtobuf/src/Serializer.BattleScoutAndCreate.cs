/*
 * Converts three message types, BattleScoutProtoResponse, BattleCreateProtoResponse and
 * BattleBuffProto, to and from the protobuf wire format through protobuf-net's ProtoWriter and
 * ProtoReader. Each Write emits fields in ascending field-number order and leaves out scalars that
 * hold their default value, so the matching Read leaves those properties as they are. Each Read
 * loops over field headers until the current message ends and merges what it finds into the
 * instance it was given, creating one on demand. Nested messages are passed to the matching
 * Write/Read overloads of this partial class inside StartSubItem/EndSubItem pairs that must nest
 * in order. Dictionaries are encoded as repeated entry messages, with the key in field 1 and the
 * value in field 2, and are decoded back through the same entry layout.
 */
namespace Ixnovio.Communication.Protobuf
{
    using ProtoBuf;
    using ProtoBuf.Meta;
    using System;
    using System.Collections.Generic;

    public sealed partial class Serializer : TypeModel
    {
        /// <summary>
        /// Writes only the body of a BattleScoutProtoResponse. Callers that nest such a body wrap
        /// the call in StartSubItem/EndSubItem to supply the length-delimited frame, as the
        /// ResourceProto loops below do for their elements. The fields go out in the order 1 to 8,
        /// then 51 and 52.
        /// </summary>
        private static void Write(BattleScoutProtoResponse obj, ProtoWriter writer)
        {
            // Exact-type check. A subclass instance makes ThrowUnexpectedSubtype throw before any
            // byte is written, so a derived type is never emitted with only its base fields.
            if ((object) obj.GetType() != typeof(BattleScoutProtoResponse))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(BattleScoutProtoResponse), obj.GetType());
            }
            bool success = obj.Success;
            // false is the protobuf default, so only true is written. On read, an absent field 1
            // leaves Success untouched rather than forcing it to false.
            if (success)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails = obj.ErrorDetails;
            // A null string writes nothing at all. An empty string is still written, as the tag
            // followed by a zero length.
            if (errorDetails != null)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType = obj.ErrorType;
            // ErrorType 0 is omitted. Any other value is written as a varint; for example, 300
            // becomes the two bytes 0xAC 0x02.
            if (errorType != 0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(errorType, writer);
            }
            double requestUnitCharge = obj.RequestUnitCharge;
            // Doubles use Fixed64 and always take eight bytes. In C#, -0.0 == 0.0, so negative
            // zero is omitted as well. NaN compares unequal to 0.0 and is therefore written.
            if (requestUnitCharge != 0.0)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            // Each element of this repeated message field becomes its own field-5 record: the tag,
            // then a length-delimited body produced by the ResourceProto Write overload. A list of
            // three resources yields three consecutive field-5 records. An empty list writes
            // nothing, exactly like null.
            List<ResourceProto> availableResources = obj.AvailableResources;
            if (availableResources != null)
            {
                // This is the expanded form of a foreach loop. If the list is changed while it is
                // being written, the List enumerator's MoveNext throws InvalidOperationException,
                // and the finally block still disposes the enumerator.
                List<ResourceProto>.Enumerator enumerator = availableResources.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ResourceProto current = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                        // The token returned here must be handed back to EndSubItem after the body
                        // is written. If calls are skipped or reordered, the writer's nesting gets
                        // out of step with the bytes already emitted.
                        SubItemToken token = ProtoWriter.StartSubItem(current, writer);
                        Write(current, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            string defendersNickName = obj.DefendersNickName;
            if (defendersNickName != null)
            {
                ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                ProtoWriter.WriteString(defendersNickName, writer);
            }
            // BattleCost uses the same per-element layout as AvailableResources. On the wire, the
            // two lists are told apart only by field numbers 5 and 7.
            List<ResourceProto> battleCost = obj.BattleCost;
            if (battleCost != null)
            {
                List<ResourceProto>.Enumerator enumerator2 = battleCost.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        ResourceProto costItem = enumerator2.Current;
                        ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                        SubItemToken token2 = ProtoWriter.StartSubItem(costItem, writer);
                        Write(costItem, writer);
                        ProtoWriter.EndSubItem(token2, writer);
                    }
                }
                finally
                {
                    enumerator2.Dispose();
                }
            }
            // Every other member in this method has a default check, but this one has none: field
            // 8 is written on every call, even for DateTime.MinValue, as a length-delimited
            // message produced by BclHelpers.
            DateTime cooldownElapsedAt = obj.CooldownElapsedAt;
            ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
            BclHelpers.WriteDateTime(cooldownElapsedAt, writer);
            string correlationId = obj.CorrelationId;
            if (correlationId != null)
            {
                // 0x33 and 0x34 are field numbers 51 and 52. With wire type String, the tag is (51
                // << 3) | 2 = 410, which needs two varint bytes instead of one.
                ProtoWriter.WriteFieldHeader(0x33, WireType.String, writer);
                ProtoWriter.WriteString(correlationId, writer);
            }
            bool pendingPushNotifications = obj.PendingPushNotifications;
            // Like Success, this flag is written only when it is true.
            if (pendingPushNotifications)
            {
                ProtoWriter.WriteFieldHeader(0x34, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }

        /// <summary>
        /// Merges fields into obj until ReadFieldHeader returns 0, which marks the end of the
        /// current message or sub-item. Scalar fields overwrite the current value, and list fields
        /// append to an existing list. Fields may arrive in any order and may repeat; for a
        /// repeated scalar, the last value wins.
        /// </summary>
        private static BattleScoutProtoResponse Read(BattleScoutProtoResponse obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1:
                    {
                        // This lazy-creation block appears in every case so that an instance
                        // exists before the first property assignment. The new instance is
                        // registered with the reader through NoteObject immediately after it is
                        // constructed.
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        bool success = reader.ReadBoolean();
                        obj.Success = success;
                        break;
                    }
                    case 2:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Only a non-null result is assigned. Otherwise, an existing ErrorDetails
                        // on a passed-in instance would stay as it was.
                        string errorDetails = reader.ReadString();
                        if (errorDetails != null)
                        {
                            obj.ErrorDetails = errorDetails;
                        }
                        break;
                    }
                    case 3:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        uint errorType = reader.ReadUInt32();
                        obj.ErrorType = errorType;
                        break;
                    }
                    case 4:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        double requestUnitCharge = reader.ReadDouble();
                        obj.RequestUnitCharge = requestUnitCharge;
                        break;
                    }
                    case 5:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Merge rule for repeated field 5: an existing list is appended to in
                        // place. A new list is created only when the property was null, and it is
                        // assigned after reading.
                        List<ResourceProto> availableResources = obj.AvailableResources;
                        List<ResourceProto> original = availableResources;
                        if (availableResources == null)
                        {
                            availableResources = new List<ResourceProto>();
                        }
                        // The field number is remembered so that TryReadFieldHeader can consume a
                        // run of records. For the field sequence 5, 5, 5, 6, the do loop reads
                        // three items, TryReadFieldHeader(5) fails at the 6 without consuming it,
                        // and the outer loop then handles field 6. A later, separate field 5
                        // re-enters this case and appends to the list that is now on obj.
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            // Each element is read into a fresh ResourceProto (null target) by the
                            // ResourceProto Read overload. The sub-item bounds stop that read at
                            // the element's length.
                            ResourceProto item = Read((ResourceProto)null, reader);
                            ProtoReader.EndSubItem(token, reader);
                            availableResources.Add(item);
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                        // The reference comparison decides whether the setter runs. If a list
                        // already existed, it was filled in place, so original becomes null and no
                        // assignment happens. If the property was null, original becomes the new
                        // list and is assigned.
                        original = ((object) original == (object) availableResources) ? null : availableResources;
                        if (original != null)
                        {
                            obj.AvailableResources = original;
                        }
                        break;
                    }
                    case 6:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        string defendersNickName = reader.ReadString();
                        if (defendersNickName != null)
                        {
                            obj.DefendersNickName = defendersNickName;
                        }
                        break;
                    }
                    case 7:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        List<ResourceProto> battleCost = obj.BattleCost;
                        List<ResourceProto> original = battleCost;
                        if (battleCost == null)
                        {
                            battleCost = new List<ResourceProto>();
                        }
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            SubItemToken token2 = ProtoReader.StartSubItem(reader);
                            ResourceProto costItem = Read((ResourceProto)null, reader);
                            ProtoReader.EndSubItem(token2, reader);
                            battleCost.Add(costItem);
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                        // This uses the same reference rule as field 5: the BattleCost setter is
                        // called only when a new list had to be created.
                        original = ((object) original == (object) battleCost) ? null : battleCost;
                        if (original != null)
                        {
                            obj.BattleCost = original;
                        }
                        break;
                    }
                    case 8:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Decodes the nested message that BclHelpers.WriteDateTime produces and
                        // assigns it unconditionally, matching the writer, which always emits
                        // field 8.
                        DateTime cooldownElapsedAt = BclHelpers.ReadDateTime(reader);
                        obj.CooldownElapsedAt = cooldownElapsedAt;
                        break;
                    }
                    case 0x33:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Field 51. As with the other strings, a null result leaves the current
                        // value unchanged.
                        string correlationId = reader.ReadString();
                        if (correlationId != null)
                        {
                            obj.CorrelationId = correlationId;
                        }
                        break;
                    }
                    case 0x34:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        bool pendingPushNotifications = reader.ReadBoolean();
                        obj.PendingPushNotifications = pendingPushNotifications;
                        break;
                    }
                    // Unknown field numbers are skipped according to the wire type in their
                    // header, and reading continues. The skipped data is not kept. An unknown
                    // field still causes the instance to be created.
                    default:
                    {
                        if (obj == null)
                        {
                            BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        reader.SkipField();
                        break;
                    }
                }
            }
            // A message with no fields at all still yields a new registered instance. Together
            // with the lazy creation in each case, this means the method never returns null.
            if (obj == null)
            {
                BattleScoutProtoResponse created = new BattleScoutProtoResponse();
                ProtoReader.NoteObject(created, reader);
                obj = created;
            }
            return obj;
        }

        /// <summary>
        /// Uses the same default-skipping scheme as the scout response. Fields 6 to 8 are
        /// IEnumerable properties, so any sequence can be written. Fields 9 and 10 are dictionaries
        /// written as repeated key/value entry messages.
        /// </summary>
        private static void Write(BattleCreateProtoResponse obj, ProtoWriter writer)
        {
            if ((object) obj.GetType() != typeof(BattleCreateProtoResponse))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(BattleCreateProtoResponse), obj.GetType());
            }
            bool success = obj.Success;
            if (success)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails = obj.ErrorDetails;
            if (errorDetails != null)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType = obj.ErrorType;
            if (errorType != 0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(errorType, writer);
            }
            double requestUnitCharge = obj.RequestUnitCharge;
            if (requestUnitCharge != 0.0)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            string battleId = obj.BattleId;
            if (battleId != null)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(battleId, writer);
            }
            IEnumerable<ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
            if (updatedPlayerInventory != null)
            {
                // The using statement disposes the enumerator even if a nested Write throws. Each
                // element becomes a separate field-6 record.
                using (IEnumerator<ResourceProto> enumerator = updatedPlayerInventory.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ResourceProto current = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(current, writer);
                        Write(current, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
            }
            IEnumerable<CardProto> updatedCardInventory = obj.UpdatedCardInventory;
            if (updatedCardInventory != null)
            {
                using (IEnumerator<CardProto> enumerator2 = updatedCardInventory.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        CardProto card = enumerator2.Current;
                        // Cards are written by the CardProto Write overload, each as its own
                        // field-7 record.
                        ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                        SubItemToken token2 = ProtoWriter.StartSubItem(card, writer);
                        Write(card, writer);
                        ProtoWriter.EndSubItem(token2, writer);
                    }
                }
            }
            IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;
            if (inventoryQueue != null)
            {
                using (IEnumerator<TransactionProto> enumerator3 = inventoryQueue.GetEnumerator())
                {
                    while (enumerator3.MoveNext())
                    {
                        TransactionProto transaction = enumerator3.Current;
                        // Transactions are written by the TransactionProto Write overload, each as
                        // its own field-8 record.
                        ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                        SubItemToken token3 = ProtoWriter.StartSubItem(transaction, writer);
                        Write(transaction, writer);
                        ProtoWriter.EndSubItem(token3, writer);
                    }
                }
            }
            Dictionary<uint, BattleBuffProto> troopBuffs = obj.TroopBuffs;
            if (troopBuffs != null)
            {
                // Dictionary enumeration order is not part of the Dictionary contract, so the
                // order of entries on the wire may differ from insertion order. The reader
                // rebuilds a dictionary keyed by value, so order does not matter.
                using (Dictionary<uint, BattleBuffProto>.Enumerator enumerator4 = troopBuffs.GetEnumerator())
                {
                    while (enumerator4.MoveNext())
                    {
                        KeyValuePair<uint, BattleBuffProto> current = enumerator4.Current;
                        ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                        // The entry message has no object behind it, so null is passed. Inside the
                        // entry, field 1 holds the key and field 2 holds the BattleBuffProto.
                        SubItemToken token4 = ProtoWriter.StartSubItem(null, writer);
                        uint key = current.Key;
                        // Key 0 is omitted. The reader starts each entry with key = 0, so for
                        // example the entry {0: buff} is written with only field 2 and still reads
                        // back under key 0.
                        if (key != 0)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(key, writer);
                        }
                        BattleBuffProto value = current.Value;
                        // A null value produces an entry that holds only the key. The reader then
                        // stores null under that key.
                        if (value != null)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                            SubItemToken token5 = ProtoWriter.StartSubItem(value, writer);
                            Write(value, writer);
                            ProtoWriter.EndSubItem(token5, writer);
                        }
                        // The outer entry token is closed only after the inner value token,
                        // keeping the nesting order that StartSubItem requires.
                        ProtoWriter.EndSubItem(token4, writer);
                    }
                }
            }
            Dictionary<uint, BattleBuffProto> buildingBuffs = obj.BuildingBuffs;
            if (buildingBuffs != null)
            {
                using (Dictionary<uint, BattleBuffProto>.Enumerator enumerator5 = buildingBuffs.GetEnumerator())
                {
                    while (enumerator5.MoveNext())
                    {
                        KeyValuePair<uint, BattleBuffProto> pair = enumerator5.Current;
                        // Building buffs use the same entry layout as troop buffs, under field 10.
                        ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                        SubItemToken token6 = ProtoWriter.StartSubItem(null, writer);
                        uint buildingKey = pair.Key;
                        if (buildingKey != 0)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(buildingKey, writer);
                        }
                        BattleBuffProto buildingBuff = pair.Value;
                        if (buildingBuff != null)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                            SubItemToken token7 = ProtoWriter.StartSubItem(buildingBuff, writer);
                            Write(buildingBuff, writer);
                            ProtoWriter.EndSubItem(token7, writer);
                        }
                        ProtoWriter.EndSubItem(token6, writer);
                    }
                }
            }
            string correlationId = obj.CorrelationId;
            if (correlationId != null)
            {
                ProtoWriter.WriteFieldHeader(0x33, WireType.String, writer);
                ProtoWriter.WriteString(correlationId, writer);
            }
            bool pendingPushNotifications = obj.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                ProtoWriter.WriteFieldHeader(0x34, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }

        /// <summary>
        /// Written as an endless loop. Each recognized field ends with continue, and an
        /// unrecognized field falls out of the switch to the skip code at the bottom. The method
        /// returns only when ReadFieldHeader reports the end of the message, and it always returns
        /// a non-null instance.
        /// </summary>
        private static BattleCreateProtoResponse Read(BattleCreateProtoResponse obj, ProtoReader reader)
        {
            while (true)
            {
                int field;
                if ((field = reader.ReadFieldHeader()) <= 0)
                {
                    if (obj == null)
                    {
                        BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                        ProtoReader.NoteObject(created, reader);
                        obj = created;
                    }
                    return obj;
                }
                switch (field)
                {
                    case 1:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        bool success = reader.ReadBoolean();
                        obj.Success = success;
                        continue;
                    }
                    case 2:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        string errorDetails = reader.ReadString();
                        if (errorDetails != null)
                        {
                            obj.ErrorDetails = errorDetails;
                        }
                        continue;
                    }
                    case 3:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        uint errorType = reader.ReadUInt32();
                        obj.ErrorType = errorType;
                        continue;
                    }
                    case 4:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        double requestUnitCharge = reader.ReadDouble();
                        obj.RequestUnitCharge = requestUnitCharge;
                        continue;
                    }
                    case 5:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        string battleId = reader.ReadString();
                        if (battleId != null)
                        {
                            obj.BattleId = battleId;
                        }
                        continue;
                    }
                    case 6:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // An existing value is reused and cast to ICollection for Add, so it must
                        // accept Add. A sequence type that does not implement
                        // ICollection<ResourceProto> fails the cast with InvalidCastException. An
                        // array passes the cast but throws NotSupportedException on Add.
                        IEnumerable<ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
                        IEnumerable<ResourceProto> original = updatedPlayerInventory;
                        if (updatedPlayerInventory == null)
                        {
                            updatedPlayerInventory = new List<ResourceProto>();
                        }
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            ICollection<ResourceProto> collection = (ICollection<ResourceProto>) updatedPlayerInventory;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            ResourceProto item = Read((ResourceProto)null, reader);
                            ProtoReader.EndSubItem(token, reader);
                            collection.Add(item);
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                        // This uses the same reference rule as the scout lists: the setter runs
                        // only if a new List was created because the property was null.
                        original = ((object) original == (object) updatedPlayerInventory) ? null : updatedPlayerInventory;
                        if (original != null)
                        {
                            obj.UpdatedPlayerInventory = original;
                        }
                        continue;
                    }
                    case 7:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Cards follow the same merge rule and use the same ICollection
                        // requirement on an existing value.
                        IEnumerable<CardProto> updatedCardInventory = obj.UpdatedCardInventory;
                        IEnumerable<CardProto> original = updatedCardInventory;
                        if (updatedCardInventory == null)
                        {
                            updatedCardInventory = new List<CardProto>();
                        }
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            ICollection<CardProto> collection = (ICollection<CardProto>) updatedCardInventory;
                            SubItemToken token2 = ProtoReader.StartSubItem(reader);
                            CardProto card = Read((CardProto)null, reader);
                            ProtoReader.EndSubItem(token2, reader);
                            collection.Add(card);
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                        original = ((object) original == (object) updatedCardInventory) ? null : updatedCardInventory;
                        if (original != null)
                        {
                            obj.UpdatedCardInventory = original;
                        }
                        continue;
                    }
                    case 8:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Transactions follow the same merge rule and use the same ICollection
                        // requirement on an existing value.
                        IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;
                        IEnumerable<TransactionProto> original = inventoryQueue;
                        if (inventoryQueue == null)
                        {
                            inventoryQueue = new List<TransactionProto>();
                        }
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            ICollection<TransactionProto> collection = (ICollection<TransactionProto>) inventoryQueue;
                            SubItemToken token3 = ProtoReader.StartSubItem(reader);
                            TransactionProto transaction = Read((TransactionProto)null, reader);
                            ProtoReader.EndSubItem(token3, reader);
                            collection.Add(transaction);
                        }
                        while (reader.TryReadFieldHeader(fieldNumber));
                        original = ((object) original == (object) inventoryQueue) ? null : inventoryQueue;
                        if (original != null)
                        {
                            obj.InventoryQueue = original;
                        }
                        continue;
                    }
                    case 9:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // An existing dictionary receives the new entries. Unlike the list cases,
                        // the property is reassigned afterwards even when the same dictionary
                        // object was reused.
                        Dictionary<uint, BattleBuffProto> troopBuffs = obj.TroopBuffs;
                        if (troopBuffs == null)
                        {
                            troopBuffs = new Dictionary<uint, BattleBuffProto>();
                        }
                        do
                        {
                            // These are the defaults for each entry before its fields are read.
                            // They match what Write omits: key 0 and a null value.
                            uint key = 0;
                            BattleBuffProto value = null;
                            SubItemToken token4 = ProtoReader.StartSubItem(reader);
                            // This inner loop reuses the variable field and leaves it at 0 when
                            // the entry ends. The outer loop reads a fresh header before its next
                            // switch, so that leftover 0 is never tested.
                            while ((field = reader.ReadFieldHeader()) > 0)
                            {
                                switch (field)
                                {
                                    case 1:
                                        key = reader.ReadUInt32();
                                        break;

                                    case 2:
                                    {
                                        // On the first field 2, value is null, so Read creates a
                                        // new BattleBuffProto. If one entry carries field 2 twice,
                                        // the second occurrence merges into the instance read the
                                        // first time.
                                        BattleBuffProto existing = value;
                                        SubItemToken token5 = ProtoReader.StartSubItem(reader);
                                        value = Read(existing, reader);
                                        ProtoReader.EndSubItem(token5, reader);
                                        break;
                                    }
                                    default:
                                        // Fields inside an entry other than 1 and 2 are skipped
                                        // and ignored.
                                        reader.SkipField();
                                        break;
                                }
                            }
                            ProtoReader.EndSubItem(token4, reader);
                            // The indexer is used rather than Add, so a duplicate key overwrites
                            // instead of throwing. For example, the entries {3: A} then {3: B}
                            // leave key 3 mapped to B.
                            troopBuffs[key] = value;
                        }
                        while (reader.TryReadFieldHeader(9));
                        if (troopBuffs != null)
                        {
                            obj.TroopBuffs = troopBuffs;
                        }
                        continue;
                    }
                    case 10:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Building buffs follow the troop-buff rules exactly: entries are merged
                        // into an existing dictionary, the last value wins for a duplicate key,
                        // and the property is reassigned afterwards.
                        Dictionary<uint, BattleBuffProto> buildingBuffs = obj.BuildingBuffs;
                        if (buildingBuffs == null)
                        {
                            buildingBuffs = new Dictionary<uint, BattleBuffProto>();
                        }
                        do
                        {
                            uint key = 0;
                            BattleBuffProto value = null;
                            SubItemToken token6 = ProtoReader.StartSubItem(reader);
                            while ((field = reader.ReadFieldHeader()) > 0)
                            {
                                switch (field)
                                {
                                    case 1:
                                        key = reader.ReadUInt32();
                                        break;

                                    case 2:
                                    {
                                        BattleBuffProto existing = value;
                                        SubItemToken token7 = ProtoReader.StartSubItem(reader);
                                        value = Read(existing, reader);
                                        ProtoReader.EndSubItem(token7, reader);
                                        break;
                                    }
                                    default:
                                        reader.SkipField();
                                        break;
                                }
                            }
                            ProtoReader.EndSubItem(token6, reader);
                            // An entry with neither field stores a null value under key 0.
                            buildingBuffs[key] = value;
                        }
                        while (reader.TryReadFieldHeader(10));
                        if (buildingBuffs != null)
                        {
                            obj.BuildingBuffs = buildingBuffs;
                        }
                        continue;
                    }
                    case 0x33:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        string correlationId = reader.ReadString();
                        if (correlationId != null)
                        {
                            obj.CorrelationId = correlationId;
                        }
                        continue;
                    }
                    case 0x34:
                    {
                        if (obj == null)
                        {
                            BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        bool pendingPushNotifications = reader.ReadBoolean();
                        obj.PendingPushNotifications = pendingPushNotifications;
                        continue;
                    }
                }
                // Reached only for field numbers the switch does not handle. The instance is still
                // created, then the field is skipped using its wire type.
                if (obj == null)
                {
                    BattleCreateProtoResponse created = new BattleCreateProtoResponse();
                    ProtoReader.NoteObject(created, reader);
                    obj = created;
                }
                reader.SkipField();
            }
        }

        /// <summary>
        /// Writes the four buff doubles as Fixed64 fields 1 to 4, each omitted at 0.0. It then
        /// writes BuffType as repeated field-5 entries, with key and value each omitted when zero.
        /// </summary>
        private static void Write(BattleBuffProto obj, ProtoWriter writer)
        {
            if ((object) obj.GetType() != typeof(BattleBuffProto))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(BattleBuffProto), obj.GetType());
            }
            double healthBuff = obj.HealthBuff;
            if (healthBuff != 0.0)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(healthBuff, writer);
            }
            double attackBuff = obj.AttackBuff;
            if (attackBuff != 0.0)
            {
                ProtoWriter.WriteFieldHeader(2, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(attackBuff, writer);
            }
            double hitSpeedBuff = obj.HitSpeedBuff;
            if (hitSpeedBuff != 0.0)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(hitSpeedBuff, writer);
            }
            double speedBuff = obj.SpeedBuff;
            if (speedBuff != 0.0)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(speedBuff, writer);
            }
            // Example: the map {2: 0} writes one field-5 entry containing only key 2, and the
            // reader restores the value 0 as its default. The map {0: 0} writes an empty entry
            // (tag 5, length 0), which still reads back as key 0 mapped to 0.
            Dictionary<uint, uint> buffType = obj.BuffType;
            if (buffType != null)
            {
                using (Dictionary<uint, uint>.Enumerator enumerator = buffType.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<uint, uint> current = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                        // Entries are anonymous sub-messages, so StartSubItem gets null. Their
                        // token is closed once both halves are written.
                        SubItemToken token = ProtoWriter.StartSubItem(null, writer);
                        uint key = current.Key;
                        if (key != 0)
                        {
                            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(key, writer);
                        }
                        uint value = current.Value;
                        if (value != 0)
                        {
                            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                            ProtoWriter.WriteUInt32(value, writer);
                        }
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same merge semantics as the response readers. The dictionary readers above call
        /// it with null for a new entry value, or with the earlier instance when an entry repeats
        /// field 2.
        /// </summary>
        private static BattleBuffProto Read(BattleBuffProto obj, ProtoReader reader)
        {
            int field;
            while ((field = reader.ReadFieldHeader()) > 0)
            {
                switch (field)
                {
                    case 1:
                    {
                        if (obj == null)
                        {
                            BattleBuffProto created = new BattleBuffProto();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        double healthBuff = reader.ReadDouble();
                        obj.HealthBuff = healthBuff;
                        break;
                    }
                    case 2:
                    {
                        if (obj == null)
                        {
                            BattleBuffProto created = new BattleBuffProto();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        double attackBuff = reader.ReadDouble();
                        obj.AttackBuff = attackBuff;
                        break;
                    }
                    case 3:
                    {
                        if (obj == null)
                        {
                            BattleBuffProto created = new BattleBuffProto();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        double hitSpeedBuff = reader.ReadDouble();
                        obj.HitSpeedBuff = hitSpeedBuff;
                        break;
                    }
                    case 4:
                    {
                        if (obj == null)
                        {
                            BattleBuffProto created = new BattleBuffProto();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        double speedBuff = reader.ReadDouble();
                        obj.SpeedBuff = speedBuff;
                        break;
                    }
                    case 5:
                    {
                        if (obj == null)
                        {
                            BattleBuffProto created = new BattleBuffProto();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // An existing BuffType dictionary is extended in place. Entries read here
                        // are added to it, and the property is then reassigned.
                        Dictionary<uint, uint> buffType = obj.BuffType;
                        if (buffType == null)
                        {
                            buffType = new Dictionary<uint, uint>();
                        }
                        do
                        {
                            // Defaults before each entry. An omitted key or value reads back as 0,
                            // matching the zero-skipping in Write.
                            uint key = 0;
                            uint value = 0;
                            SubItemToken token = ProtoReader.StartSubItem(reader);
                            // This loop also reuses the variable field. The outer while reads a
                            // new header before the next switch, so the 0 left here does not end
                            // the message early.
                            while ((field = reader.ReadFieldHeader()) > 0)
                            {
                                switch (field)
                                {
                                    case 1:
                                        key = reader.ReadUInt32();
                                        break;

                                    case 2:
                                        value = reader.ReadUInt32();
                                        break;

                                    default:
                                        reader.SkipField();
                                        break;
                                }
                            }
                            ProtoReader.EndSubItem(token, reader);
                            // A duplicate key overwrites the earlier value instead of throwing.
                            // The last entry for a key wins.
                            buffType[key] = value;
                        }
                        while (reader.TryReadFieldHeader(5));
                        if (buffType != null)
                        {
                            obj.BuffType = buffType;
                        }
                        break;
                    }
                    default:
                    {
                        if (obj == null)
                        {
                            BattleBuffProto created = new BattleBuffProto();
                            ProtoReader.NoteObject(created, reader);
                            obj = created;
                        }
                        // Unknown buff fields are skipped, so readers tolerate extra fields they
                        // do not handle.
                        reader.SkipField();
                        break;
                    }
                }
            }
            // A zero-length buff message still produces an instance. An entry whose field 2 is
            // empty therefore maps its key to a non-null BattleBuffProto with default values, not
            // to null.
            if (obj == null)
            {
                BattleBuffProto created = new BattleBuffProto();
                ProtoReader.NoteObject(created, reader);
                obj = created;
            }
            return obj;
        }
    }
}
