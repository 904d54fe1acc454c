/*
 * Converts two ad-watch response messages to and from the protobuf wire format through
 * protobuf-net's ProtoReader and ProtoWriter, as static members of the Serializer type model. Each
 * Read method loops over field headers and dispatches on the field number to set one property. It
 * creates the target message the first time anything is needed and skips unknown fields, so it
 * either fills a fresh instance or merges into the one passed in. The outpost response's repeated
 * nested entries are handed to the Serializer's own Read overloads for each item type, one
 * length-delimited sub-item at a time. The tax boost Write emits fields in ascending number order
 * and omits values at their default, except the three DateTime fields. Its field numbers match the
 * Read cases for the same type, so a written message reads back into the same properties.
 */
namespace Ixnovio.Communication.Protobuf{
    public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Reads one InitiateOutpostCollectionAdWatchProtoResponse from the reader's current scope.
        /// When message is null, the result is a new instance. When it is not null, fields found in
        /// the stream overwrite or extend that instance and the same reference is returned. The
        /// method never returns null, even for an input with no fields.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse Read(Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse message, ProtoBuf.ProtoReader reader)
        {
            // Holds the field number of the header just read. It is reused across loop iterations
            // and decides which case handles the following payload.
            int num;
            // ReadFieldHeader returns zero once the current message or sub-item has no more data,
            // which ends the loop. Any positive value is a field number to dispatch on, in
            // whatever order the sender wrote them.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                // Shared by the two boolean cases, 1 and 6. Its value is always assigned by
                // ReadBoolean before it is read, so nothing carries over between iterations.
                bool flag;
                // Each case reads exactly the payload of its own field, which leaves the reader
                // positioned on the next header. A case that consumed more or less than its field
                // would desynchronise every later read.
                switch (num)
                {
                    case 1:
                        {
                            // Lazy creation: the instance is built only when the first field
                            // arrives, so a caller-supplied message is reused untouched. Every
                            // case repeats this guard because any field number may arrive first.
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                // Registers the new instance with the reader for protobuf-net's
                                // object-reference tracking. This happens right after construction
                                // and before any property is set, so a later reference to it can
                                // resolve to this same object.
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // The varint is read as a boolean and assigned unconditionally. If
                            // field 1 appears twice, the last occurrence wins.
                            flag = reader.ReadBoolean();
                            message.Success = flag;
                        }
                        break;
                    case 2:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // ReadString consumes the length-prefixed UTF-8 payload. Field 2 goes
                            // to ErrorDetails, and a later occurrence overwrites an earlier one.
                            string text = reader.ReadString();
                            // The null check keeps any value already on the message when the read
                            // yields null, instead of clearing it.
                            if (text != null)
                            {
                                message.ErrorDetails = text;
                            }
                        }
                        break;
                    case 3:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 3 is a plain varint read as an unsigned 32-bit value. The
                            // number is stored as received, with no range or enum check.
                            uint Unsigned = reader.ReadUInt32();
                            message.ErrorType = Unsigned;
                        }
                        break;
                    case 4:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 4 is read as an 8-byte little-endian IEEE double, matching the
                            // Fixed64 wire type. Unlike the varint fields, its width does not
                            // depend on the value.
                            double FixedFloat = reader.ReadDouble();
                            message.RequestUnitCharge = FixedFloat;
                        }
                        break;
                    case 5:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 5 fills CorrelationId with the same last-non-null-wins rule as
                            // ErrorDetails.
                            string text = reader.ReadString();
                            if (text != null)
                            {
                                message.CorrelationId = text;
                            }
                        }
                        break;
                    case 6:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 6 reuses the shared flag variable. A false value on the wire
                            // still overwrites a true value already on the message.
                            flag = reader.ReadBoolean();
                            message.PendingPushNotifications = flag;
                        }
                        break;
                    case 7:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Starts from the list already on the message, so entries decoded into
                            // an existing instance are appended rather than replacing what was
                            // there.
                            System.Collections.Generic.IEnumerable<ResourceProto> list = message.UpdatedPlayerInventory;
                            // Keeps the starting reference so the code can later tell whether a
                            // new list was created and must be assigned back to the property.
                            System.Collections.Generic.IEnumerable<ResourceProto> originalList = list;
                            // With no list on the message, a new List is created to collect the
                            // items. It is only attached to the message after the run of items is
                            // read.
                            if (list == null)
                            {
                                list = new System.Collections.Generic.List<ResourceProto>();
                            }
                            // Captures the field number of this run so the do-while can keep
                            // reading entries as long as the next header has the same number.
                            int fieldNumber = reader.FieldNumber;
                            // The loop body runs once for the header already consumed by the outer
                            // loop, then once more for each consecutive header with the same
                            // number. For example, three adjacent field 7 entries followed by
                            // field 13 give three iterations, and TryReadFieldHeader leaves the
                            // field 13 header for the outer ReadFieldHeader.
                            do
                            {
                                // The property is typed as IEnumerable, so it is cast to
                                // ICollection to gain Add. An existing value that is not an
                                // ICollection fails the cast, and a read-only collection such as
                                // an array throws from Add.
                                System.Collections.Generic.ICollection<ResourceProto> list_ = (System.Collections.Generic.ICollection<ResourceProto>)(object)list;
                                // Opens the length-delimited sub-item, which limits the reader to
                                // the nested message's bytes. Inside, the item's ReadFieldHeader
                                // returns zero at that boundary rather than at the end of the
                                // outer message.
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                // Passes null so the ResourceProto Read overload supplies the
                                // instance that is stored. Each entry is therefore a separate
                                // object.
                                ResourceProto value = Ixnovio.Communication.Protobuf.Serializer.Read((ResourceProto)null, reader);
                                // Closes the sub-item with the token from StartSubItem, restoring
                                // the outer message's limits. Start and end calls must pair in
                                // this order for the reader to stay aligned.
                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                list_.Add(value);
                            } while (reader.TryReadFieldHeader(fieldNumber));
                            // A reference comparison decides whether assignment is needed. If the
                            // message already held list L, items went into L, originalList equals
                            // list, and the result is null, so nothing is reassigned. If the
                            // property was null, originalList is null and list is the new List, so
                            // the new List is kept for assignment.
                            originalList = (object)originalList == (object)list ? null : list;
                            // Only a newly created list is written back to the property. Because
                            // of this, a second non-adjacent run of field 7 finds that list on the
                            // message and appends to it.
                            if (originalList != null)
                            {
                                message.UpdatedPlayerInventory = originalList;
                            }
                        }
                        break;
                    case 8:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 8 collects CardProto entries into UpdatedCardInventory using
                            // the same append-or-create and assign-back pattern as field 7.
                            System.Collections.Generic.IEnumerable<CardProto> list0 = message.UpdatedCardInventory;
                            System.Collections.Generic.IEnumerable<CardProto> originalList0 = list0;
                            if (list0 == null)
                            {
                                list0 = new System.Collections.Generic.List<CardProto>();
                            }
                            int fieldNumber0 = reader.FieldNumber;
                            do
                            {
                                // The same ICollection cast applies here, with the same
                                // requirement that an existing value accept Add.
                                System.Collections.Generic.ICollection<CardProto> list0_ = (System.Collections.Generic.ICollection<CardProto>)(object)list0;
                                ProtoBuf.SubItemToken token0 = ProtoBuf.ProtoReader.StartSubItem(reader);
                                CardProto value0 = Ixnovio.Communication.Protobuf.Serializer.Read((CardProto)null, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token0, reader);
                                list0_.Add(value0);
                            } while (reader.TryReadFieldHeader(fieldNumber0));
                            originalList0 = (object)originalList0 == (object)list0 ? null : list0;
                            if (originalList0 != null)
                            {
                                message.UpdatedCardInventory = originalList0;
                            }
                        }
                        break;
                    case 9:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 9 collects TransactionProto entries into InventoryQueue. Each
                            // entry is decoded as its own length-delimited sub-item, the same way
                            // as the lists above.
                            System.Collections.Generic.IEnumerable<TransactionProto> list1 = message.InventoryQueue;
                            System.Collections.Generic.IEnumerable<TransactionProto> originalList1 = list1;
                            if (list1 == null)
                            {
                                list1 = new System.Collections.Generic.List<TransactionProto>();
                            }
                            int fieldNumber1 = reader.FieldNumber;
                            do
                            {
                                System.Collections.Generic.ICollection<TransactionProto> list1_ = (System.Collections.Generic.ICollection<TransactionProto>)(object)list1;
                                ProtoBuf.SubItemToken token1 = ProtoBuf.ProtoReader.StartSubItem(reader);
                                TransactionProto value1 = Ixnovio.Communication.Protobuf.Serializer.Read((TransactionProto)null, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token1, reader);
                                list1_.Add(value1);
                            } while (reader.TryReadFieldHeader(fieldNumber1));
                            originalList1 = (object)originalList1 == (object)list1 ? null : list1;
                            if (originalList1 != null)
                            {
                                message.InventoryQueue = originalList1;
                            }
                        }
                        break;
                    case 10:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // UpdatedAchievements is typed as List rather than IEnumerable, so no
                            // cast is needed and Add is called directly on the List.
                            System.Collections.Generic.List<UpdatedAchievementProto> list2 = message.UpdatedAchievements;
                            System.Collections.Generic.List<UpdatedAchievementProto> originalList2 = list2;
                            if (list2 == null)
                            {
                                list2 = new System.Collections.Generic.List<UpdatedAchievementProto>();
                            }
                            int fieldNumber2 = reader.FieldNumber;
                            do
                            {
                                System.Collections.Generic.List<UpdatedAchievementProto> list2_ = list2;
                                ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(reader);
                                // Each achievement entry is decoded by the UpdatedAchievementProto
                                // Read overload, starting from a null instance.
                                UpdatedAchievementProto value2 = Ixnovio.Communication.Protobuf.Serializer.Read((UpdatedAchievementProto)null, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token2, reader);
                                list2_.Add(value2);
                            } while (reader.TryReadFieldHeader(fieldNumber2));
                            // The same reference test as the other lists: only a newly created
                            // List is assigned back to UpdatedAchievements.
                            originalList2 = (object)originalList2 == (object)list2 ? null : list2;
                            if (originalList2 != null)
                            {
                                message.UpdatedAchievements = originalList2;
                            }
                        }
                        break;
                    case 11:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 11 collects AlertIconProto entries into AlertIcons with the
                            // cast-to-ICollection pattern.
                            System.Collections.Generic.IEnumerable<AlertIconProto> list3 = message.AlertIcons;
                            System.Collections.Generic.IEnumerable<AlertIconProto> originalList3 = list3;
                            if (list3 == null)
                            {
                                list3 = new System.Collections.Generic.List<AlertIconProto>();
                            }
                            int fieldNumber3 = reader.FieldNumber;
                            do
                            {
                                System.Collections.Generic.ICollection<AlertIconProto> list3_ = (System.Collections.Generic.ICollection<AlertIconProto>)(object)list3;
                                ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(reader);
                                AlertIconProto value3 = Ixnovio.Communication.Protobuf.Serializer.Read((AlertIconProto)null, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token3, reader);
                                list3_.Add(value3);
                            } while (reader.TryReadFieldHeader(fieldNumber3));
                            originalList3 = (object)originalList3 == (object)list3 ? null : list3;
                            if (originalList3 != null)
                            {
                                message.AlertIcons = originalList3;
                            }
                        }
                        break;
                    case 12:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 12 is the second List-typed property. UpdatedOutposts receives
                            // BuildingProto entries without a cast.
                            System.Collections.Generic.List<BuildingProto> list4 = message.UpdatedOutposts;
                            System.Collections.Generic.List<BuildingProto> originalList4 = list4;
                            if (list4 == null)
                            {
                                list4 = new System.Collections.Generic.List<BuildingProto>();
                            }
                            int fieldNumber4 = reader.FieldNumber;
                            do
                            {
                                System.Collections.Generic.List<BuildingProto> list4_ = list4;
                                ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(reader);
                                BuildingProto value4 = Ixnovio.Communication.Protobuf.Serializer.Read((BuildingProto)null, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token4, reader);
                                list4_.Add(value4);
                            } while (reader.TryReadFieldHeader(fieldNumber4));
                            originalList4 = (object)originalList4 == (object)list4 ? null : list4;
                            if (originalList4 != null)
                            {
                                message.UpdatedOutposts = originalList4;
                            }
                        }
                        break;
                    case 13:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 13 reuses the ResourceProto decoder but fills
                            // CollectedResources, which is a separate list from the field 7
                            // inventory.
                            System.Collections.Generic.IEnumerable<ResourceProto> list5 = message.CollectedResources;
                            System.Collections.Generic.IEnumerable<ResourceProto> originalList5 = list5;
                            if (list5 == null)
                            {
                                list5 = new System.Collections.Generic.List<ResourceProto>();
                            }
                            int fieldNumber5 = reader.FieldNumber;
                            do
                            {
                                System.Collections.Generic.ICollection<ResourceProto> list5_ = (System.Collections.Generic.ICollection<ResourceProto>)(object)list5;
                                ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(reader);
                                ResourceProto value5 = Ixnovio.Communication.Protobuf.Serializer.Read((ResourceProto)null, reader);
                                ProtoBuf.ProtoReader.EndSubItem(token5, reader);
                                list5_.Add(value5);
                            } while (reader.TryReadFieldHeader(fieldNumber5));
                            originalList5 = (object)originalList5 == (object)list5 ? null : list5;
                            if (originalList5 != null)
                            {
                                message.CollectedResources = originalList5;
                            }
                        }
                        break;
                    case 14:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // In this message AdInstanceId is field 14, one lower than in the tax
                            // boost response, so the two readers' field numbers must not be mixed
                            // up.
                            string text = reader.ReadString();
                            if (text != null)
                            {
                                message.AdInstanceId = text;
                            }
                        }
                        break;
                    // An unknown field number still creates the message, so the method's result is
                    // non-null even when every field is unknown.
                    default:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // SkipField discards the payload according to its wire type. This lets
                            // newer senders add fields without breaking this reader.
                            reader.SkipField();
                        }
                        break;
                }
            }
            // Covers a stream with no fields at all, where the loop body never ran. A null input
            // then still produces a registered new instance.
            if ((object)message == null)
            {
                Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse();
                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                message = created;
            }
            // Returns either the caller's instance, updated in place, or the one created above.
            return message;
        }
        /// <summary>
        /// Writes the tax boost response field by field in ascending field-number order. The field
        /// numbers and wire types must stay in step with the Read overload for the same type, or
        /// round-trips will misplace values.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse message, ProtoBuf.ProtoWriter writer)
        {
            // Rejects subclasses: if the runtime type is anything other than the exact declared
            // type, ThrowUnexpectedSubtype throws before any byte is written. Extra members of a
            // derived type are never silently dropped.
            if ((object)((object)message).GetType() != (object)typeof(Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse), ((object)message).GetType());
            }
            {
                // Only true is written, since false is the default that is left out. As a result,
                // decoding into an existing message whose Success is already true leaves it true
                // when the sender's value was false.
                bool Boolean = message.Success;
                if (Boolean)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)1, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteBoolean(Boolean, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // A null ErrorDetails produces no field 2 at all. The reader then leaves that
                // property as it finds it.
                string @string = message.ErrorDetails;
                if (@string != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)2, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(@string, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // ErrorType zero is omitted. A value of 300, for example, is written as a varint
                // taking two bytes after the header.
                uint Unsigned = message.ErrorType;
                if (Unsigned != 0u)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)3, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(Unsigned, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // Zero is skipped. Because negative zero compares equal to 0d, it is skipped too,
                // while NaN compares unequal and is written. Non-default values always take eight
                // bytes under Fixed64.
                double FixedFloat = message.RequestUnitCharge;
                if (FixedFloat != 0d)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)4, ProtoBuf.WireType.Fixed64, writer);
                    ProtoBuf.ProtoWriter.WriteDouble(FixedFloat, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // Field 5 follows the same null-means-absent rule as field 2.
                string string0 = message.CorrelationId;
                if (string0 != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)5, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(string0, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // PendingPushNotifications is written only when true, with the same merge
                // consequence as Success.
                bool Boolean0 = message.PendingPushNotifications;
                if (Boolean0)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)6, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteBoolean(Boolean0, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // DateTime fields have no default check, so field 7 is written for every message,
                // including one holding default(DateTime). The String wire type marks the value as
                // length-delimited, which is the nested form BclHelpers writes and ReadDateTime
                // expects.
                System.DateTime dateTime = message.TaxLastCollectedAt;
                ProtoBuf.ProtoWriter.WriteFieldHeader((int)7, ProtoBuf.WireType.String, writer);
                // BclHelpers encodes the DateTime. Writing the header first is required, because
                // the writer encodes the value according to the pending header's wire type.
                ProtoBuf.BclHelpers.WriteDateTime((System.DateTime)dateTime, (ProtoBuf.ProtoWriter)writer);
            }
            {
                // TaxReserve is signed. Under standard protobuf int32 varint encoding, a negative
                // value such as -5 takes ten bytes, while small positive values take one or two.
                int int32 = message.TaxReserve;
                if (int32 != 0)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)8, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteInt32(int32, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // CitizenCount is omitted when zero. Otherwise it is encoded as an unsigned
                // varint.
                uint Unsigned0 = message.CitizenCount;
                if (Unsigned0 != 0u)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)9, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(Unsigned0, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // Field 10 is always written, like field 7, regardless of the timestamp's value.
                System.DateTime dateTime0 = message.TaxBoostStartAt;
                ProtoBuf.ProtoWriter.WriteFieldHeader((int)10, ProtoBuf.WireType.String, writer);
                ProtoBuf.BclHelpers.WriteDateTime((System.DateTime)dateTime0, (ProtoBuf.ProtoWriter)writer);
            }
            {
                // Field 11 is likewise unconditional, so every serialized tax boost response
                // carries fields 7, 10 and 11.
                System.DateTime dateTime1 = message.TaxBoostEndAt;
                ProtoBuf.ProtoWriter.WriteFieldHeader((int)11, ProtoBuf.WireType.String, writer);
                ProtoBuf.BclHelpers.WriteDateTime((System.DateTime)dateTime1, (ProtoBuf.ProtoWriter)writer);
            }
            {
                // TaxBoostMultiplier is written as a raw unsigned varint only when non-zero. No
                // scaling is applied here.
                uint Unsigned1 = message.TaxBoostMultiplier;
                if (Unsigned1 != 0u)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)12, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(Unsigned1, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // CitizenTaxProductionRate follows the same skip-zero rule as the other unsigned
                // fields.
                uint Unsigned2 = message.CitizenTaxProductionRate;
                if (Unsigned2 != 0u)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)13, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(Unsigned2, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // Unlike the DateTime fields, the duration is omitted when it equals
                // TimeSpan.Zero. A negative duration is non-zero and is still written.
                System.TimeSpan timeSpan = message.TaxBoostDuration;
                if (timeSpan != System.TimeSpan.Zero)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)14, ProtoBuf.WireType.String, writer);
                    // The TimeSpan is encoded by BclHelpers as a length-delimited nested value,
                    // matching ReadTimeSpan in case 14 of the reader.
                    ProtoBuf.BclHelpers.WriteTimeSpan((System.TimeSpan)timeSpan, (ProtoBuf.ProtoWriter)writer);
                }
            }
            {
                // AdInstanceId is field 15 in this message and is written last, only when not
                // null.
                string string1 = message.AdInstanceId;
                if (string1 != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader((int)15, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(string1, (ProtoBuf.ProtoWriter)writer);
                }
            }
        }
        /// <summary>
        /// Reads one InitiateTaxBoostAdWatchProtoResponse with the same lazy-creation, merge and
        /// skip-unknown rules as the outpost reader. The only differences are its fields 7 to 15.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse Read(Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse message, ProtoBuf.ProtoReader reader)
        {
            int num;
            // The loop ends when ReadFieldHeader returns zero at the end of this message's scope.
            // A header with a repeated number simply runs its case again.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                bool flag;
                switch (num)
                {
                    case 1:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            flag = reader.ReadBoolean();
                            message.Success = flag;
                        }
                        break;
                    case 2:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            string text = reader.ReadString();
                            if (text != null)
                            {
                                message.ErrorDetails = text;
                            }
                        }
                        break;
                    case 3:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            uint Unsigned = reader.ReadUInt32();
                            message.ErrorType = Unsigned;
                        }
                        break;
                    case 4:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            double FixedFloat = reader.ReadDouble();
                            message.RequestUnitCharge = FixedFloat;
                        }
                        break;
                    case 5:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            string text = reader.ReadString();
                            if (text != null)
                            {
                                message.CorrelationId = text;
                            }
                        }
                        break;
                    case 6:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            flag = reader.ReadBoolean();
                            message.PendingPushNotifications = flag;
                        }
                        break;
                    case 7:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 7 is decoded by BclHelpers from its nested form. A later
                            // occurrence of the field replaces the earlier value.
                            System.DateTime Date = ProtoBuf.BclHelpers.ReadDateTime(reader);
                            message.TaxLastCollectedAt = Date;
                        }
                        break;
                    case 8:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // TaxReserve is read as a signed 32-bit varint, so a ten-byte negative
                            // encoding from the writer decodes back to the negative value.
                            int Int32 = reader.ReadInt32();
                            message.TaxReserve = Int32;
                        }
                        break;
                    case 9:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // CitizenCount is stored exactly as read. Zero only appears here if
                            // the sender wrote it explicitly.
                            uint Unsigned0 = reader.ReadUInt32();
                            message.CitizenCount = Unsigned0;
                        }
                        break;
                    case 10:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 10 fills TaxBoostStartAt and field 11 below fills
                            // TaxBoostEndAt. Their order on the wire does not matter to the
                            // reader.
                            System.DateTime Date0 = ProtoBuf.BclHelpers.ReadDateTime(reader);
                            message.TaxBoostStartAt = Date0;
                        }
                        break;
                    case 11:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            System.DateTime Date1 = ProtoBuf.BclHelpers.ReadDateTime(reader);
                            message.TaxBoostEndAt = Date1;
                        }
                        break;
                    case 12:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 12 goes to TaxBoostMultiplier with no validation of its range.
                            uint Unsigned = reader.ReadUInt32();
                            message.TaxBoostMultiplier = Unsigned;
                        }
                        break;
                    case 13:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            uint Unsigned1 = reader.ReadUInt32();
                            message.CitizenTaxProductionRate = Unsigned1;
                        }
                        break;
                    case 14:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 14 is decoded by BclHelpers as a nested TimeSpan. When it is
                            // absent, which is what the writer produces for a zero duration, the
                            // property keeps its existing or constructed value.
                            System.TimeSpan timeSpan = ProtoBuf.BclHelpers.ReadTimeSpan(reader);
                            message.TaxBoostDuration = timeSpan;
                        }
                        break;
                    case 15:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Field 15 fills AdInstanceId. As with the other strings, a null read
                            // leaves the current value in place.
                            string text = reader.ReadString();
                            if (text != null)
                            {
                                message.AdInstanceId = text;
                            }
                        }
                        break;
                    default:
                        {
                            if ((object)message == null)
                            {
                                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                                message = created;
                            }
                            // Unknown fields are skipped by wire type after the message has been
                            // created, keeping the result non-null.
                            reader.SkipField();
                        }
                        break;
                }
            }
            // Handles an empty payload: a null input still yields a new, reader-registered
            // instance instead of null.
            if ((object)message == null)
            {
                Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse created = new Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse();
                ProtoBuf.ProtoReader.NoteObject((object)created, reader);
                message = created;
            }
            return message;
        }
    }
}
