/*
 * Converts the battle-validate request and response messages to and from the protobuf wire format,
 * as one part of a partial TypeModel whose other parts supply the Write and Read overloads for the
 * nested message types. Each Write emits fields in ascending field-number order, skips nulls and
 * default scalars, and brackets every nested message with StartSubItem and EndSubItem so its
 * length prefix is filled in. Each Read loops over field headers until the reader reports the end
 * of the current message. It creates the target on the first field, appends repeated values to
 * existing collections and skips unknown numbers. Because the Read methods fill a passed-in
 * object, fields absent from the input keep their prior values.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Serializes a request in two parts. Field 1 repeats once per deployed unit, each as a
        /// length-delimited nested message. Field 2 carries the optional surrender value as a
        /// four-byte float. A null unit list together with a null surrender value writes nothing at
        /// all, so such a request encodes to zero bytes.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.BattleValidateProtoRequest obj, ProtoWriter writer)
        {
            // Only the exact request type is accepted. Any derived runtime type is handed to
            // ThrowUnexpectedSubtype before a byte is written, because this method writes only the
            // fields declared on the request itself.
            if (obj.GetType()!= typeof(Ixnovio.Communication.Protobuf.BattleValidateProtoRequest)) Serializer.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.BattleValidateProtoRequest), obj.GetType());
            List<DeployedBattleUnit> units = obj.DeployedBattleUnits;
            // A null list and an empty list both emit no field 1 entries, so the receiver cannot
            // tell them apart. On read, the property then keeps whatever value the target already
            // had.
            if (units == null) {
            } else {
                List<DeployedBattleUnit> list = units;
                foreach (DeployedBattleUnit item in list)
                {
                    // Field 1 with wire type 2 (length-delimited) gives the single tag byte (1 <<
                    // 3) | 2 = 0x0A ahead of each unit.
                    ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                    // StartSubItem and EndSubItem must pair around the nested Write so the unit's
                    // length prefix covers exactly the bytes that Write emits. The token returned
                    // here is what ties the two calls together.
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            Single? surrenderAt = obj.SurrenderAt;
            // Only a present value is written. An explicit 0 still goes out and reads back as 0,
            // while null stays absent and leaves SurrenderAt untouched when read.
            if (surrenderAt != null)
            {
                Single value = surrenderAt.GetValueOrDefault();
                // Fixed32 is wire type 5, so the tag is (2 << 3) | 5 = 0x15, followed by exactly
                // four little-endian bytes of the float.
                ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
                ProtoWriter.WriteSingle(value, writer);
            }
        }
        
        /// <summary>
        /// Fills the passed request, or a new one when obj is null, from the fields that follow. It
        /// returns the instance it filled, so a caller merging into an existing object gets that
        /// same object back.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.BattleValidateProtoRequest Read(Ixnovio.Communication.Protobuf.BattleValidateProtoRequest obj, ProtoReader reader)
        {
            int fieldNumber;
            // ReadFieldHeader yields 0 when the current message or sub-message ends. Any positive
            // number is dispatched below, including numbers this type does not define.
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        {
                            // The target is built on the first field seen and passed to
                            // ProtoReader.NoteObject before any property is assigned. The same
                            // step repeats in every case so that whichever field arrives first
                            // triggers it.
                            if (obj == null)
                            {
                                BattleValidateProtoRequest created = new Ixnovio.Communication.Protobuf.BattleValidateProtoRequest();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // New units are appended to whatever list the object already holds, so
                            // reading into a populated request extends that list rather than
                            // replacing it.
                            List<DeployedBattleUnit> list = obj.DeployedBattleUnits;
                            List<DeployedBattleUnit> original = list;
                            // A fresh list is made only when the property is null. It is assigned
                            // back once, at the end of this case.
                            if (list == null)
                            {
                                list = new List<DeployedBattleUnit>();
                            }
                            // Remembers field 1 so the loop below can consume a run of consecutive
                            // unit entries without going back through the switch.
                            int field = reader.FieldNumber;
                            do
                            {
                                List<DeployedBattleUnit> target = list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                // The typed null selects the unit overload and gives it no
                                // existing instance to fill, so each entry is read into its own
                                // object.
                                DeployedBattleUnit item = Read((DeployedBattleUnit) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            // The setter runs only when this case created a new list. For example,
                            // a null property plus three entries assigns a three-item list, while
                            // an existing list just grows in place.
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.DeployedBattleUnits = original;
                            break;
                        }
                    case 2:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoRequest created = new Ixnovio.Communication.Protobuf.BattleValidateProtoRequest();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Reading field 2 always leaves SurrenderAt non-null, even when the
                            // float read is 0.
                            Single? value = new Single?(reader.ReadSingle());
                            obj.SurrenderAt = value;
                            break;
                        }
                    // Unknown field numbers are skipped by SkipField, which consumes the payload
                    // according to its wire type. The object is still created, so a message made
                    // only of unknown fields yields a non-null result.
                    default:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoRequest created = new Ixnovio.Communication.Protobuf.BattleValidateProtoRequest();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            reader.SkipField();
                            break;
                        }
                }
            }
            // Covers input with no fields at all: an empty message still returns a new request
            // passed to NoteObject, never null.
            if (obj == null)
            {
                BattleValidateProtoRequest created = new Ixnovio.Communication.Protobuf.BattleValidateProtoRequest();
                ProtoReader.NoteObject(created, reader);
                obj = created;
            }
            return obj;
        }
        
        /// <summary>
        /// Serializes a response in field order 1 to 20, then 51 and 52. It leaves out false
        /// booleans, zero numbers, null strings, and null or empty sequences. The two DateTime
        /// fields are the exception and are written unconditionally, so every encoded response
        /// carries at least fields 16 and 17.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.BattleValidateProtoResponse obj, ProtoWriter writer)
        {
            // As with the request, a derived runtime type goes to ThrowUnexpectedSubtype instead
            // of being written with only the fields declared here.
            if (obj.GetType()!= typeof(Ixnovio.Communication.Protobuf.BattleValidateProtoResponse)) Serializer.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.BattleValidateProtoResponse), obj.GetType());
            Boolean success = obj.Success;
            // A false Success is omitted. On read, a missing field 1 leaves Success as it was, so
            // merging into an object whose Success is already true keeps it true.
            if (success)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(success, writer);
            }
            String errorDetails = obj.ErrorDetails;
            // Only null is skipped. An empty string is still written as a zero-length field and
            // reads back as an empty string.
            if (errorDetails == null) {
            } else {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(errorDetails, writer);
            }
            UInt32 errorType = obj.ErrorType;
            // Zero is the omitted default for ErrorType. Any other value is written as a varint,
            // for example 300, which takes two bytes.
            if (errorType == 0)
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(errorType, writer);
            }
            Double requestUnitCharge = obj.RequestUnitCharge;
            // The comparison is numeric, so both 0.0 and -0.0 are omitted. NaN compares unequal to
            // 0, so it is written as eight bytes.
            if (requestUnitCharge == 0)
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            // Each repeated collection below writes one header per element, so an enumerable
            // yielding three resources produces three field-5 entries. Each sequence is enumerated
            // once by this method.
            IEnumerable<ResourceProto> playerInventory = obj.UpdatedPlayerInventory;
            if (playerInventory == null)
            {
            }
            else
            {
                IEnumerable<ResourceProto> list = playerInventory;
                foreach (ResourceProto item in list)
                {
                    // The tag for field 5 as length-delimited is (5 << 3) | 2 = 0x2A. Field
                    // numbers up to 15 keep the tag to one byte.
                    ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            IEnumerable<CardProto> cardInventory = obj.UpdatedCardInventory;
            if (cardInventory == null)
            {
            }
            else
            {
                IEnumerable<CardProto> list = cardInventory;
                foreach (CardProto item in list)
                {
                    ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            // Fields 7 and 8 share the BarrackUnitProto element type. The field number alone keeps
            // them apart, and it is how the reader routes entries to the two properties.
            IEnumerable<BarrackUnitProto> availableUnits = obj.AvailableTroopUnits;
            if (availableUnits == null)
            {
            }
            else
            {
                IEnumerable<BarrackUnitProto> list = availableUnits;
                foreach (BarrackUnitProto item in list)
                {
                    ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            IEnumerable<BarrackUnitProto> trainingUnits = obj.TrainingTroopUnits;
            if (trainingUnits == null)
            {
            }
            else
            {
                IEnumerable<BarrackUnitProto> list = trainingUnits;
                foreach (BarrackUnitProto item in list)
                {
                    ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            List<ResourceProto> resourcesGained = obj.ResourcesGained;
            if (resourcesGained == null)
            {
            }
            else
            {
                List<ResourceProto> list = resourcesGained;
                // This explicit enumerator loop behaves like the foreach loops around it. Adding
                // or removing items in ResourcesGained while it runs makes MoveNext throw
                // InvalidOperationException.
                using (List<ResourceProto>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ResourceProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
            }
            IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;
            if (inventoryQueue == null)
            {
            }
            else
            {
                IEnumerable<TransactionProto> list = inventoryQueue;
                foreach (TransactionProto item in list)
                {
                    ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            // BattleOutcome follows the same zero-omitted rule as ErrorType. An outcome of 0 never
            // reaches the wire and reads back as whatever the target already held.
            UInt32 battleOutcome = obj.BattleOutcome;
            if (battleOutcome == 0)
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(battleOutcome, writer);
            }
            List<UpdatedAchievementProto> achievements = obj.UpdatedAchievements;
            if (achievements == null)
            {
            }
            else
            {
                List<UpdatedAchievementProto> list = achievements;
                // Same explicit-enumerator form as field 9, here for achievements under field 12.
                using (List<UpdatedAchievementProto>.Enumerator enumerator = list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        UpdatedAchievementProto item = enumerator.Current;
                        ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
                        SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                        Write(item, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                }
            }
            IEnumerable<AlertIconProto> alertIcons = obj.AlertIcons;
            if (alertIcons == null)
            {
            }
            else
            {
                IEnumerable<AlertIconProto> list = alertIcons;
                foreach (AlertIconProto item in list)
                {
                    ProtoWriter.WriteFieldHeader(13, WireType.String, writer);
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
            // The two username strings and the two tile-location strings below each follow the
            // null-skipped rule, under fields 14, 15, 18 and 19.
            String attackerUsername = obj.AttackerUsername;
            if (attackerUsername == null) {
            } else {
                ProtoWriter.WriteFieldHeader(14, WireType.String, writer);
                ProtoWriter.WriteString(attackerUsername, writer);
            }
            String defenderUsername = obj.DefenderUsername;
            if (defenderUsername == null) {
            } else {
                ProtoWriter.WriteFieldHeader(15, WireType.String, writer);
                ProtoWriter.WriteString(defenderUsername, writer);
            }
            DateTime battleStartAt = obj.BattleStartAt;
            // No default check here: both timestamps are always emitted, even DateTime.MinValue,
            // as a length-delimited value through BclHelpers. The tag for field 16 is (16 << 3) |
            // 2 = 130, which needs two varint bytes.
            ProtoWriter.WriteFieldHeader(16, WireType.String, writer);
            BclHelpers.WriteDateTime(battleStartAt, writer);
            DateTime battleEndAt = obj.BattleEndAt;
            // Field 17 uses the same always-written form, so a default BattleEndAt still costs a
            // header and a nested value.
            ProtoWriter.WriteFieldHeader(17, WireType.String, writer);
            BclHelpers.WriteDateTime(battleEndAt, writer);
            String attackerTileLocation = obj.AttackerTileLocation;
            if (attackerTileLocation == null) {
            } else {
                ProtoWriter.WriteFieldHeader(18, WireType.String, writer);
                ProtoWriter.WriteString(attackerTileLocation, writer);
            }
            String defenderTileLocation = obj.DefenderTileLocation;
            if (defenderTileLocation == null) {
            } else {
                ProtoWriter.WriteFieldHeader(19, WireType.String, writer);
                ProtoWriter.WriteString(defenderTileLocation, writer);
            }
            Boolean publishEvent = obj.PublishEvent;
            // Like Success, PublishEvent is written only when true.
            if (publishEvent)
            {
                ProtoWriter.WriteFieldHeader(20, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(publishEvent, writer);
            }
            String correlationId = obj.CorrelationId;
            if (correlationId == null) {
            } else {
                // Field numbers jump from 20 to 51. The tag for 51 as a string is 51 * 8 + 2 =
                // 410, which is also a two-byte varint.
                ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
                ProtoWriter.WriteString(correlationId, writer);
            }
            Boolean pendingPushNotifications = obj.PendingPushNotifications;
            // PendingPushNotifications is written only when true, as field 52 with wire type
            // Variant.
            if (pendingPushNotifications)
            {
                ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }
        
        /// <summary>
        /// Reads response fields until the end of the current message, dispatching each field
        /// number to its property and skipping numbers it does not know. Scalars overwrite, strings
        /// are assigned only when non-null, and repeated fields append to the existing collection.
        /// Passing an existing object therefore merges the input into it.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.BattleValidateProtoResponse Read(Ixnovio.Communication.Protobuf.BattleValidateProtoResponse obj, ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                        {
                            // Whichever field comes first creates the response and passes it to
                            // NoteObject. Every later case sees obj as non-null.
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // An explicit false on the wire sets Success to false, unlike an
                            // absent field 1, which leaves Success alone.
                            Boolean value = reader.ReadBoolean();
                            obj.Success = value;
                            break;
                        }
                    case 2:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            String value = reader.ReadString();
                            // The guard keeps the current ErrorDetails whenever ReadString yields
                            // null, so only a non-null result replaces it.
                            if (value != null)
                                obj.ErrorDetails = value;
                            break;
                        }
                    case 3:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            UInt32 value = reader.ReadUInt32();
                            obj.ErrorType = value;
                            break;
                        }
                    case 4:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Reads eight bytes back into a double. A charge that was 0 or -0.0 on
                            // the sending side is absent, so RequestUnitCharge stays untouched
                            // here.
                            Double value = reader.ReadDouble();
                            obj.RequestUnitCharge = value;
                            break;
                        }
                    case 5:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // The property is typed as IEnumerable, so elements are added through
                            // the ICollection cast below. A held value that is not an
                            // ICollection<ResourceProto> makes the cast throw
                            // InvalidCastException. An array passes the cast, but its Add throws
                            // NotSupportedException.
                            IEnumerable<ResourceProto> list = obj.UpdatedPlayerInventory;
                            IEnumerable<ResourceProto> original = list;
                            if (list == null)
                            {
                                list = new List<ResourceProto>();
                            }
                            // Captures 5 so consecutive resource entries are read in one pass.
                            // Entries separated by other fields come back through this case.
                            int field = reader.FieldNumber;
                            do
                            {
                                ICollection<ResourceProto> target = (ICollection<ResourceProto>)list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                ResourceProto item = Read((ResourceProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            // Assignment happens only for a list created here. An existing
                            // collection is grown in place, and its setter is not called.
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.UpdatedPlayerInventory = original;
                            break;
                        }
                    case 6:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Cards follow the same append-and-assign pattern as field 5. An
                            // existing value must likewise accept Add through
                            // ICollection<CardProto>.
                            IEnumerable<CardProto> list = obj.UpdatedCardInventory;
                            IEnumerable<CardProto> original = list;
                            if (list == null)
                            {
                                list = new List<CardProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                ICollection<CardProto> target = (ICollection<CardProto>)list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                CardProto item = Read((CardProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.UpdatedCardInventory = original;
                            break;
                        }
                    case 7:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Fields 7 and 8 read the same element type into two different
                            // properties, and only the field number decides which one receives an
                            // entry.
                            IEnumerable<BarrackUnitProto> list = obj.AvailableTroopUnits;
                            IEnumerable<BarrackUnitProto> original = list;
                            if (list == null)
                            {
                                list = new List<BarrackUnitProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                ICollection<BarrackUnitProto> target = (ICollection<BarrackUnitProto>)list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                BarrackUnitProto item = Read((BarrackUnitProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.AvailableTroopUnits = original;
                            break;
                        }
                    case 8:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Field 8 repeats the field 7 logic against TrainingTroopUnits, with
                            // the same ICollection requirement on any existing value.
                            IEnumerable<BarrackUnitProto> list = obj.TrainingTroopUnits;
                            IEnumerable<BarrackUnitProto> original = list;
                            if (list == null)
                            {
                                list = new List<BarrackUnitProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                ICollection<BarrackUnitProto> target = (ICollection<BarrackUnitProto>)list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                BarrackUnitProto item = Read((BarrackUnitProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.TrainingTroopUnits = original;
                            break;
                        }
                    case 9:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // ResourcesGained is a concrete List, so no cast is needed. It uses
                            // field 9, apart from the inventory resources in field 5, so entries
                            // of the two never mix.
                            List<ResourceProto> list = obj.ResourcesGained;
                            List<ResourceProto> original = list;
                            if (list == null)
                            {
                                list = new List<ResourceProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                List<ResourceProto> target = list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                ResourceProto item = Read((ResourceProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.ResourcesGained = original;
                            break;
                        }
                    case 10:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Transactions follow the IEnumerable pattern with an ICollection
                            // cast, so an existing InventoryQueue must support Add.
                            IEnumerable<TransactionProto> list = obj.InventoryQueue;
                            IEnumerable<TransactionProto> original = list;
                            if (list == null)
                            {
                                list = new List<TransactionProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                ICollection<TransactionProto> target = (ICollection<TransactionProto>)list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                TransactionProto item = Read((TransactionProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.InventoryQueue = original;
                            break;
                        }
                    case 11:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            UInt32 value = reader.ReadUInt32();
                            obj.BattleOutcome = value;
                            break;
                        }
                    case 12:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Achievements use a concrete List, like field 9, so elements are
                            // added without a cast.
                            List<UpdatedAchievementProto> list = obj.UpdatedAchievements;
                            List<UpdatedAchievementProto> original = list;
                            if (list == null)
                            {
                                list = new List<UpdatedAchievementProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                List<UpdatedAchievementProto> target = list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                UpdatedAchievementProto item = Read((UpdatedAchievementProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.UpdatedAchievements = original;
                            break;
                        }
                    case 13:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Alert icons follow the IEnumerable pattern with an ICollection cast,
                            // the same as fields 5 to 8 and 10.
                            IEnumerable<AlertIconProto> list = obj.AlertIcons;
                            IEnumerable<AlertIconProto> original = list;
                            if (list == null)
                            {
                                list = new List<AlertIconProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                ICollection<AlertIconProto> target = (ICollection<AlertIconProto>)list;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                AlertIconProto item = Read((AlertIconProto) null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                target.Add(item);
                            }
                            while (reader.TryReadFieldHeader(field));
                            original = (original == list ? null : list);
                            if (original != null)
                                obj.AlertIcons = original;
                            break;
                        }
                    case 14:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // Fields 14, 15, 18, 19 and 51 all replace the stored string only on a
                            // non-null read, the same rule as field 2.
                            String value = reader.ReadString();
                            if (value != null)
                                obj.AttackerUsername = value;
                            break;
                        }
                    case 15:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            String value = reader.ReadString();
                            if (value != null)
                                obj.DefenderUsername = value;
                            break;
                        }
                    case 16:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // ReadDateTime decodes the nested value that WriteDateTime produced.
                            // Because the Write method always emits fields 16 and 17, a response
                            // produced by it sets both timestamps on read.
                            DateTime value = BclHelpers.ReadDateTime(reader);
                            obj.BattleStartAt = value;
                            break;
                        }
                    case 17:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            DateTime value = BclHelpers.ReadDateTime(reader);
                            obj.BattleEndAt = value;
                            break;
                        }
                    case 18:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            String value = reader.ReadString();
                            if (value != null)
                                obj.AttackerTileLocation = value;
                            break;
                        }
                    case 19:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            String value = reader.ReadString();
                            if (value != null)
                                obj.DefenderTileLocation = value;
                            break;
                        }
                    case 20:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            Boolean value = reader.ReadBoolean();
                            obj.PublishEvent = value;
                            break;
                        }
                    // Field 51 follows field 20 directly in the switch, so any of the numbers 21
                    // to 50 fall through to default and are skipped.
                    case 51:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            String value = reader.ReadString();
                            if (value != null)
                                obj.CorrelationId = value;
                            break;
                        }
                    case 52:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            // A present field 52 overwrites the flag with whatever boolean was
                            // sent, including false.
                            Boolean value = reader.ReadBoolean();
                            obj.PendingPushNotifications = value;
                            break;
                        }
                    // Unknown fields, such as 21 to 50 or anything above 52, are skipped by wire
                    // type, so input carrying extra fields still reads.
                    default:
                        {
                            if (obj == null)
                            {
                                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                                ProtoReader.NoteObject(created, reader);
                                obj = created;
                            }
                            reader.SkipField();
                            break;
                        }
                }
            }
            // Empty input, such as a zero-length sub-message, still yields a new response passed
            // to NoteObject, never null.
            if (obj == null)
            {
                BattleValidateProtoResponse created = new Ixnovio.Communication.Protobuf.BattleValidateProtoResponse();
                ProtoReader.NoteObject(created, reader);
                obj = created;
            }
            return obj;
        }
    }
}
