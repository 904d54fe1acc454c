/*
 * Converts three response messages to and from the protobuf wire format using static Read and
 * Write overloads on a TypeModel subclass. Each Read pulls field headers from a ProtoReader until
 * the current message ends, switches on the field number, and creates its result only when it
 * first needs one, so it never returns null. Each Write checks for the exact runtime type, then
 * emits the non-default properties in ascending field number. Repeated properties become one
 * length-delimited sub-message per element, and the element overloads of Read and Write handle
 * those sub-messages. The reader or writer is the only shared state: every StartSubItem token must
 * be handed back to EndSubItem in nesting order.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf.Meta;

    public sealed partial class Serializer : TypeModel
    {
        /// <summary>
        /// Fills value, or a new instance when value is null, from one message in source and
        /// returns it. Each scalar occurrence overwrites the property, so a repeated scalar keeps
        /// its last occurrence. Each collection occurrence appends to the property's existing
        /// sequence.
        /// </summary>
        private static PlayerVacancyProtoResponse Read(PlayerVacancyProtoResponse value, ProtoBuf.ProtoReader source)
        {
            int num;
            // ReadFieldHeader returns the next field number, and zero or less ends the loop at the
            // end of this message or sub-item. Each case must consume exactly its own payload so
            // that the next header is read from the right position.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            // Every case begins with this lazy creation, so an instance exists
                            // once any field, known or unknown, is seen. NoteObject registers the
                            // new object with the reader before any of its fields are stored.
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj4 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj4, source);
                                value = obj4;
                            }
                            // Field 1 is a varint boolean, and a later occurrence replaces an
                            // earlier one.
                            bool flag3 = source.ReadBoolean();
                            value.Success = flag3;
                            continue;
                        }
                    case 2:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj5 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj5, source);
                                value = obj5;
                            }
                            string str = source.ReadString();
                            // Only a non-null result replaces ErrorDetails; otherwise the property
                            // keeps its current value.
                            if (str != null)
                            {
                                value.ErrorDetails = str;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj6 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj6, source);
                                value = obj6;
                            }
                            // ErrorType is read as an unsigned 32-bit varint, the counterpart of
                            // WriteUInt32 in the writers below.
                            uint num2 = source.ReadUInt32();
                            value.ErrorType = num2;
                            continue;
                        }
                    case 4:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj7 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj7, source);
                                value = obj7;
                            }
                            // An existing UpdatedPlayerInventory is extended in place rather than
                            // replaced. list keeps the original reference so the code can tell
                            // afterwards whether a fresh list was made.
                            IEnumerable<ResourceProto> updatedPlayerInventory = value.UpdatedPlayerInventory;
                            IEnumerable<ResourceProto> list = updatedPlayerInventory;
                            // With no existing sequence a fresh List is used, and only that fresh
                            // list is later assigned back to the property.
                            if (updatedPlayerInventory == null)
                            {
                                updatedPlayerInventory = new List<ResourceProto>();
                            }
                            // Remembering field number 4 lets the do-while consume back-to-back
                            // entries of the same field without going through the switch again.
                            int fieldNumber = source.FieldNumber;
                            do
                            {
                                // The existing sequence must also implement
                                // ICollection<ResourceProto>; otherwise this cast throws
                                // InvalidCastException before any element is added.
                                ICollection<ResourceProto> obj8 = (ICollection<ResourceProto>)updatedPlayerInventory;
                                // StartSubItem limits the reader to this element's
                                // length-delimited block, and the ResourceProto overload of Read
                                // parses it. EndSubItem, given the same token, returns the reader
                                // to the enclosing message, so these three calls must stay
                                // together and in this order.
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
                                ResourceProto item = Read((ResourceProto)null, source);
                                ProtoBuf.ProtoReader.EndSubItem(token, source);
                                obj8.Add(item);
                            } while (source.TryReadFieldHeader(fieldNumber));
                            // If the property already held a list, the reference is unchanged,
                            // list becomes null and the setter is skipped. Example: an existing
                            // list of 2 plus 3 incoming entries ends as 5 items in that same list,
                            // while a null property ends with a new list of 3. If field 4 appears
                            // again later in the message, this case runs again and appends to the
                            // list assigned the first time.
                            list = ReferenceEquals(list, updatedPlayerInventory) ? null : updatedPlayerInventory;
                            if (list != null)
                            {
                                value.UpdatedPlayerInventory = list;
                            }
                            continue;
                        }
                    case 5:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj9 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj9, source);
                                value = obj9;
                            }
                            // Field 5 follows the same pattern for cards: it reuses the existing
                            // sequence, which must implement ICollection<CardProto>, and assigns a
                            // new list only when the property was null.
                            IEnumerable<CardProto> updatedCardInventory = value.UpdatedCardInventory;
                            IEnumerable<CardProto> list2 = updatedCardInventory;
                            if (updatedCardInventory == null)
                            {
                                updatedCardInventory = new List<CardProto>();
                            }
                            int fieldNumber = source.FieldNumber;
                            do
                            {
                                ICollection<CardProto> obj10 = (ICollection<CardProto>)updatedCardInventory;
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
                                CardProto item = Read((CardProto)null, source);
                                ProtoBuf.ProtoReader.EndSubItem(token, source);
                                obj10.Add(item);
                            } while (source.TryReadFieldHeader(fieldNumber));
                            // Same test as for field 4: the setter runs only when
                            // updatedCardInventory is a list created above.
                            list2 = ReferenceEquals(list2, updatedCardInventory) ? null : updatedCardInventory;
                            if (list2 != null)
                            {
                                value.UpdatedCardInventory = list2;
                            }
                            continue;
                        }
                    case 6:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj11 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj11, source);
                                value = obj11;
                            }
                            // Field 6 applies the same merge-and-assign-back rules to the
                            // TransactionProto entries of InventoryQueue.
                            IEnumerable<TransactionProto> inventoryQueue = value.InventoryQueue;
                            IEnumerable<TransactionProto> list3 = inventoryQueue;
                            if (inventoryQueue == null)
                            {
                                inventoryQueue = new List<TransactionProto>();
                            }
                            int fieldNumber = source.FieldNumber;
                            do
                            {
                                ICollection<TransactionProto> obj12 = (ICollection<TransactionProto>)inventoryQueue;
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
                                TransactionProto item = Read((TransactionProto)null, source);
                                ProtoBuf.ProtoReader.EndSubItem(token, source);
                                obj12.Add(item);
                            } while (source.TryReadFieldHeader(fieldNumber));
                            list3 = ReferenceEquals(list3, inventoryQueue) ? null : inventoryQueue;
                            if (list3 != null)
                            {
                                value.InventoryQueue = list3;
                            }
                            continue;
                        }
                    case 7:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj13 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj13, source);
                                value = obj13;
                            }
                            // VacantCost is typed as List<ResourceProto>, so elements are added
                            // with no cast. The merge and assign-back rules are otherwise those of
                            // field 4.
                            List<ResourceProto> vacantCost = value.VacantCost;
                            List<ResourceProto> list4 = vacantCost;
                            if (vacantCost == null)
                            {
                                vacantCost = new List<ResourceProto>();
                            }
                            int fieldNumber = source.FieldNumber;
                            do
                            {
                                // obj14 refers to the same list object, so when VacantCost already
                                // existed the elements go straight into it.
                                List<ResourceProto> obj14 = vacantCost;
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
                                ResourceProto item = Read((ResourceProto)null, source);
                                ProtoBuf.ProtoReader.EndSubItem(token, source);
                                obj14.Add(item);
                            } while (source.TryReadFieldHeader(fieldNumber));
                            list4 = ReferenceEquals(list4, vacantCost) ? null : vacantCost;
                            if (list4 != null)
                            {
                                value.VacantCost = list4;
                            }
                            continue;
                        }
                    case 8:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj15 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj15, source);
                                value = obj15;
                            }
                            // Field 8 carries UpdatedAchievements, also a List. The crate writer
                            // below sends the same property as field 13, so field numbers belong
                            // to each message type rather than to the property name.
                            List<UpdatedAchievementProto> updatedAchievements = value.UpdatedAchievements;
                            List<UpdatedAchievementProto> list5 = updatedAchievements;
                            if (updatedAchievements == null)
                            {
                                updatedAchievements = new List<UpdatedAchievementProto>();
                            }
                            int fieldNumber = source.FieldNumber;
                            do
                            {
                                List<UpdatedAchievementProto> obj16 = updatedAchievements;
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
                                UpdatedAchievementProto item = Read((UpdatedAchievementProto)null, source);
                                ProtoBuf.ProtoReader.EndSubItem(token, source);
                                obj16.Add(item);
                            } while (source.TryReadFieldHeader(fieldNumber));
                            list5 = ReferenceEquals(list5, updatedAchievements) ? null : updatedAchievements;
                            if (list5 != null)
                            {
                                value.UpdatedAchievements = list5;
                            }
                            continue;
                        }
                    case 9:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj17 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj17, source);
                                value = obj17;
                            }
                            // Field 9 merges AlertIcons entries under the same ICollection cast
                            // requirement as fields 4 to 6.
                            IEnumerable<AlertIconProto> alertIcons = value.AlertIcons;
                            IEnumerable<AlertIconProto> list6 = alertIcons;
                            if (alertIcons == null)
                            {
                                alertIcons = new List<AlertIconProto>();
                            }
                            int fieldNumber = source.FieldNumber;
                            do
                            {
                                ICollection<AlertIconProto> obj18 = (ICollection<AlertIconProto>)alertIcons;
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(source);
                                AlertIconProto item = Read((AlertIconProto)null, source);
                                ProtoBuf.ProtoReader.EndSubItem(token, source);
                                obj18.Add(item);
                            } while (source.TryReadFieldHeader(fieldNumber));
                            list6 = ReferenceEquals(list6, alertIcons) ? null : alertIcons;
                            if (list6 != null)
                            {
                                value.AlertIcons = list6;
                            }
                            continue;
                        }
                    // Fields 50 to 52 hold RequestUnitCharge, CorrelationId and
                    // PendingPushNotifications, the same numbers the profile and crate writers use
                    // for these properties.
                    case 50:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj19 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj19, source);
                                value = obj19;
                            }
                            // ReadDouble decodes according to the header's wire type. The writers
                            // send field 50 as Fixed64, which is eight bytes.
                            double num3 = source.ReadDouble();
                            value.RequestUnitCharge = num3;
                            continue;
                        }
                    case 51:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj20 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj20, source);
                                value = obj20;
                            }
                            // As with field 2, a null result leaves CorrelationId unchanged.
                            string str2 = source.ReadString();
                            if (str2 != null)
                            {
                                value.CorrelationId = str2;
                            }
                            continue;
                        }
                    case 52:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj21 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj21, source);
                                value = obj21;
                            }
                            bool flag5 = source.ReadBoolean();
                            value.PendingPushNotifications = flag5;
                            continue;
                        }
                    // Any other number, including 10 to 49, is skipped by SkipField according to
                    // its wire type, so a message with extra fields still parses. The instance is
                    // created first even in this branch.
                    default:
                        {
                            if (value == null)
                            {
                                PlayerVacancyProtoResponse obj22 = new PlayerVacancyProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj22, source);
                                value = obj22;
                            }
                            source.SkipField();
                            continue;
                        }
                }
            }
            // Reached with value still null only when the message had no fields and no instance
            // was passed in, which guarantees a non-null return.
            if (value == null)
            {
                PlayerVacancyProtoResponse obj23 = new PlayerVacancyProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(obj23, source);
                value = obj23;
            }
            return value;
        }

        /// <summary>
        /// Writes a PlayerProfileProtoResponse with the field numbers and wire types that the Read
        /// overload below expects. A property at its default (false, null or zero) produces no
        /// bytes, so Read leaves that property at the instance's initial value.
        /// </summary>
        private static void Write(PlayerProfileProtoResponse value, ProtoBuf.ProtoWriter writer)
        {
            // Only the exact type passes; for a subclass, ThrowUnexpectedSubtype throws before
            // anything is written. A null value throws NullReferenceException at GetType.
            if (value.GetType() != typeof(PlayerProfileProtoResponse))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerProfileProtoResponse), value.GetType());
            }
            bool success = value.Success;
            if (success)
            {
                // Booleans go out as varints under wire type Variant, and false is never written.
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails = value.ErrorDetails;
            if (errorDetails != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType = value.ErrorType;
            // A zero ErrorType is omitted, so a reader that sees no field 3 leaves ErrorType as
            // the instance started.
            if (errorType != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }
            string nickName = value.NickName;
            if (nickName != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(nickName, writer);
            }
            int avatar = value.Avatar;
            // Avatar is a signed int32 varint, so a negative value such as -1 takes the full ten
            // varint bytes, while zero is not written at all.
            if (avatar != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteInt32(avatar, writer);
            }
            double requestUnitCharge = value.RequestUnitCharge;
            // The comparison treats -0.0 as equal to 0 and omits it, while NaN compares unequal
            // and is written. Fixed64 means the double occupies eight bytes after the header.
            if (requestUnitCharge != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
                ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            string correlationId = value.CorrelationId;
            if (correlationId != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }
            bool pendingPushNotifications = value.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }

        /// <summary>
        /// Counterpart of the writer above. Field numbers 1 to 5 and 50 to 52 set the matching
        /// properties, every other number is skipped, and the lazy creation gives a non-null result
        /// for a null value or an empty message.
        /// </summary>
        private static PlayerProfileProtoResponse Read(PlayerProfileProtoResponse value, ProtoBuf.ProtoReader source)
        {
            int num;
            // The loop stops when ReadFieldHeader returns zero or less, at the end of the current
            // message or sub-item.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            // As in every case, a new instance is created and noted with the
                            // reader only when value is still null at the first field.
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj, source);
                                value = obj;
                            }
                            bool flag = source.ReadBoolean();
                            // A repeated field 1 overwrites Success, so the last occurrence wins.
                            value.Success = flag;
                            continue;
                        }
                    case 2:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj2 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj2, source);
                                value = obj2;
                            }
                            string str = source.ReadString();
                            if (str != null)
                            {
                                value.ErrorDetails = str;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj3 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj3, source);
                                value = obj3;
                            }
                            uint num2 = source.ReadUInt32();
                            value.ErrorType = num2;
                            continue;
                        }
                    case 4:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj4 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj4, source);
                                value = obj4;
                            }
                            string str2 = source.ReadString();
                            // A null read result leaves NickName unchanged; any non-null string
                            // replaces it.
                            if (str2 != null)
                            {
                                value.NickName = str2;
                            }
                            continue;
                        }
                    case 5:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj5 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj5, source);
                                value = obj5;
                            }
                            // Read as int32, matching WriteInt32 for field 5, so the ten-byte
                            // encoding of a negative Avatar decodes back to the same negative
                            // value.
                            int num3 = source.ReadInt32();
                            value.Avatar = num3;
                            continue;
                        }
                    case 50:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj6 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj6, source);
                                value = obj6;
                            }
                            double num4 = source.ReadDouble();
                            value.RequestUnitCharge = num4;
                            continue;
                        }
                    case 51:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj7 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj7, source);
                                value = obj7;
                            }
                            string str3 = source.ReadString();
                            if (str3 != null)
                            {
                                value.CorrelationId = str3;
                            }
                            continue;
                        }
                    case 52:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj8 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj8, source);
                                value = obj8;
                            }
                            bool flag2 = source.ReadBoolean();
                            value.PendingPushNotifications = flag2;
                            continue;
                        }
                    default:
                        {
                            if (value == null)
                            {
                                PlayerProfileProtoResponse obj9 = new PlayerProfileProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject(obj9, source);
                                value = obj9;
                            }
                            source.SkipField();
                            continue;
                        }
                }
            }
            // A message with no fields still yields a fresh, noted instance instead of null.
            if (value == null)
            {
                PlayerProfileProtoResponse obj10 = new PlayerProfileProtoResponse();
                ProtoBuf.ProtoReader.NoteObject(obj10, source);
                value = obj10;
            }
            return value;
        }

        /// <summary>
        /// Emits a CollectedDailyCrateProtoResponse in ascending field number: fields 1 to 3 are
        /// scalars, 4 to 6 are repeated sub-messages, 7 is the timestamp, 8 to 13 mix scalars and
        /// collections, and 50 to 52 close the message. Default scalars and null collections
        /// produce nothing, and so does an empty collection. Each collection element becomes its
        /// own field occurrence holding a length-delimited sub-message.
        /// </summary>
        private static void Write(CollectedDailyCrateProtoResponse value, ProtoBuf.ProtoWriter writer)
        {
            // The exact-type check works as in the profile writer: a subclass makes
            // ThrowUnexpectedSubtype throw before any bytes are written.
            if (value.GetType() != typeof(CollectedDailyCrateProtoResponse))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(CollectedDailyCrateProtoResponse), value.GetType());
            }
            bool success = value.Success;
            if (success)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
            }
            string errorDetails = value.ErrorDetails;
            if (errorDetails != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
            }
            uint errorType = value.ErrorType;
            if (errorType != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
            }
            // A null sequence writes nothing. Otherwise each element is a separate field-4
            // occurrence, which a reader gathers back by appending one element per occurrence.
            IEnumerable<ResourceProto> updatedPlayerInventory = value.UpdatedPlayerInventory;
            if (updatedPlayerInventory != null)
            {
                // The enumerator is disposed in finally, so an exception from a nested Write still
                // releases it.
                IEnumerator<ResourceProto> enumerator = updatedPlayerInventory.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ResourceProto dummy4 = enumerator.Current;
                        // Wire type String marks a length-delimited payload. StartSubItem opens
                        // that block for the element, the element's Write fills it, and EndSubItem
                        // with the matching token closes it, so these pairs must never interleave.
                        ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(dummy4, writer);
                        Write(dummy4, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
            // Field 5 repeats the pattern for the CardProto elements of UpdatedCardInventory.
            IEnumerable<CardProto> updatedCardInventory = value.UpdatedCardInventory;
            if (updatedCardInventory != null)
            {
                IEnumerator<CardProto> enumerator3 = updatedCardInventory.GetEnumerator();
                try
                {
                    while (enumerator3.MoveNext())
                    {
                        CardProto dummy5 = enumerator3.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoWriter.StartSubItem(dummy5, writer);
                        Write(dummy5, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token2, writer);
                    }
                }
                finally
                {
                    if (enumerator3 != null)
                    {
                        enumerator3.Dispose();
                    }
                }
            }
            // Field 6 writes each TransactionProto of InventoryQueue the same way.
            IEnumerable<TransactionProto> inventoryQueue = value.InventoryQueue;
            if (inventoryQueue != null)
            {
                IEnumerator<TransactionProto> enumerator5 = inventoryQueue.GetEnumerator();
                try
                {
                    while (enumerator5.MoveNext())
                    {
                        TransactionProto dummy6 = enumerator5.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoWriter.StartSubItem(dummy6, writer);
                        Write(dummy6, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token3, writer);
                    }
                }
                finally
                {
                    if (enumerator5 != null)
                    {
                        enumerator5.Dispose();
                    }
                }
            }
            // The timestamp has no default check, so field 7 is written on every call, even when
            // the value is DateTime's default. BclHelpers encodes the DateTime inside the
            // length-delimited field announced by the header.
            System.DateTime nextAvailableDailyCrateAt = value.NextAvailableDailyCrateAt;
            ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, writer);
            ProtoBuf.BclHelpers.WriteDateTime(nextAvailableDailyCrateAt, writer);
            // A zero bonus stack is omitted like the other unsigned scalars.
            uint updatedBonusStack = value.UpdatedBonusStack;
            if (updatedBonusStack != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteUInt32(updatedBonusStack, writer);
            }
            // ResourcesCollected is a List, so its struct enumerator is used. A struct cannot be
            // null, which is why the finally below disposes it without a null check.
            List<ResourceProto> resourcesCollected = value.ResourcesCollected;
            if (resourcesCollected != null)
            {
                List<ResourceProto>.Enumerator enumerator7 = resourcesCollected.GetEnumerator();
                try
                {
                    while (enumerator7.MoveNext())
                    {
                        ResourceProto dummy7 = enumerator7.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoWriter.StartSubItem(dummy7, writer);
                        Write(dummy7, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token4, writer);
                    }
                }
                finally
                {
                    enumerator7.Dispose();
                }
            }
            // Field 10 emits each CardProto of CardsCollected as its own sub-message.
            List<CardProto> cardsCollected = value.CardsCollected;
            if (cardsCollected != null)
            {
                List<CardProto>.Enumerator enumerator9 = cardsCollected.GetEnumerator();
                try
                {
                    while (enumerator9.MoveNext())
                    {
                        CardProto dummy8 = enumerator9.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoWriter.StartSubItem(dummy8, writer);
                        Write(dummy8, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token5, writer);
                    }
                }
                finally
                {
                    enumerator9.Dispose();
                }
            }
            // Here AlertIcons is field 11, while the vacancy reader takes it from field 9, because
            // numbers are fixed per message type.
            IEnumerable<AlertIconProto> alertIcons = value.AlertIcons;
            if (alertIcons != null)
            {
                IEnumerator<AlertIconProto> enumerator11 = alertIcons.GetEnumerator();
                try
                {
                    while (enumerator11.MoveNext())
                    {
                        AlertIconProto dummy9 = enumerator11.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(11, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token6 = ProtoBuf.ProtoWriter.StartSubItem(dummy9, writer);
                        Write(dummy9, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token6, writer);
                    }
                }
                finally
                {
                    if (enumerator11 != null)
                    {
                        enumerator11.Dispose();
                    }
                }
            }
            // Field 12 is written only when NewTroopCard is true.
            bool newTroopCard = value.NewTroopCard;
            if (newTroopCard)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(12, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(newTroopCard, writer);
            }
            // UpdatedAchievements goes out as field 13, one sub-message per element, and a null
            // list writes nothing.
            List<UpdatedAchievementProto> updatedAchievements = value.UpdatedAchievements;
            if (updatedAchievements != null)
            {
                List<UpdatedAchievementProto>.Enumerator enumerator13 = updatedAchievements.GetEnumerator();
                try
                {
                    while (enumerator13.MoveNext())
                    {
                        UpdatedAchievementProto dummy10 = enumerator13.Current;
                        ProtoBuf.ProtoWriter.WriteFieldHeader(13, ProtoBuf.WireType.String, writer);
                        ProtoBuf.SubItemToken token7 = ProtoBuf.ProtoWriter.StartSubItem(dummy10, writer);
                        Write(dummy10, writer);
                        ProtoBuf.ProtoWriter.EndSubItem(token7, writer);
                    }
                }
                finally
                {
                    enumerator13.Dispose();
                }
            }
            // The trailing fields 50 to 52 use the same encoding as in the profile writer, so -0.0
            // is omitted and NaN is written here too.
            double requestUnitCharge = value.RequestUnitCharge;
            if (requestUnitCharge != 0)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
                ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
            }
            string correlationId = value.CorrelationId;
            if (correlationId != null)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
                ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
            }
            // Only true is written, so a reader that sees no field 52 leaves
            // PendingPushNotifications at its initial value.
            bool pendingPushNotifications = value.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
                ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
            }
        }
    }
}
