/*
 * Converts parcel building list items, the building list response, the building create request and
 * response, and the parcel retrieve response to and from the protobuf wire format, as overloads on
 * a TypeModel-derived Serializer. Each Write rejects subclasses and then emits populated fields in
 * ascending field-number order as a header plus a value. Most scalars that equal zero, false or
 * null are left out. Nested messages are framed by StartSubItem/EndSubItem around a call to the
 * matching Write overload. Each Read loops over field headers until the reader reports the end of
 * the message, creates its target lazily, appends repeated entries, skips unknown fields and
 * returns a non-null instance.
 */
using ProtoBuf.Meta;
using System.Collections.Generic;

namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : TypeModel
    {
        /// <summary>
        /// Writes one building list item field by field. ParcelBuildingType, CurrentBuildingCount
        /// and BuildingListEntry are omitted when they are 0, so a reader sees an absent field and
        /// keeps the type's default. This overload is also used for each element of BuildingsList
        /// in the list response below.
        /// </summary>
        private static void Write(ParcelBuildingListItemProto obj, ProtoBuf.ProtoWriter writer)
        {
            // Exact type comparison, not an assignability check, so an instance of a derived class
            // is rejected here instead of being written with only the fields this overload knows
            // about.
            if (obj.GetType() != typeof(ParcelBuildingListItemProto))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(ParcelBuildingListItemProto), obj.GetType());
            }

            {
                // A building type of 0 is never put on the wire, so after a round trip 0 and "not
                // set" cannot be told apart.
                uint val = obj.ParcelBuildingType;
                if (val != default(uint))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                }
            }
            {
                // Each element gets its own field-2 header instead of one packed block. For
                // example, [7, 9] becomes two header-plus-varint pairs. A null list and an empty
                // list both produce no bytes. The Read overload below accepts this form and the
                // packed form.
                List<uint> list = obj.RequiredResearches;
                if (list != null)
                {
                    using (List<uint>.Enumerator en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            uint val = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                            ProtoBuf.ProtoWriter.WriteUInt32(val, writer);

                        }
                    }
                }
            }
            {
                uint val = obj.CurrentBuildingCount;
                if (val != default(uint))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                }
            }
            {
                // The dictionary is written as repeated field-4 sub-messages, one per entry, each
                // holding the key as field 1 and the value as field 2. Dictionary enumeration
                // order is not a defined order, so two equal dictionaries may produce different
                // bytes.
                Dictionary<uint, uint> list = obj.MaxBuildingCount;
                if (list != null)
                {
                    using (Dictionary<uint, uint>.Enumerator en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            KeyValuePair<uint, uint> item = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                            // Null is passed because the entry is a framing wrapper, not an object
                            // instance of its own. The returned token must be handed to EndSubItem
                            // so that the entry's length prefix is completed.
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                            {
                                uint val = item.Key;
                                // Inside an entry, a zero key or a zero value is omitted. The
                                // reader starts both at 0, so an entry {0: 5} goes out as only
                                // field 2 = 5 and still reads back as key 0 with value 5.
                                if (val != default(uint))
                                {
                                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                                }
                            }
                            {
                                uint val = item.Value;
                                if (val != default(uint))
                                {
                                    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                                }
                            }
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                    }
                }
            }
            {
                uint val = obj.BuildingListEntry;
                if (val != default(uint))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                }
            }
            {
                // SampleBuilding is a nested message: a length-delimited header, then the
                // ParcelBuildingProto overload writes its body inside the sub-item frame. A null
                // building writes nothing.
                ParcelBuildingProto val = obj.SampleBuilding;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                    Write(val, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
        }

        /// <summary>
        /// Writes the list response: status fields 1–3, then each item as a repeated field-4
        /// sub-message, then fields 50–52, which are shared with the create response below.
        /// </summary>
        private static void Write(ParcelBuildingListProtoResponse obj, ProtoBuf.ProtoWriter writer)
        {
            if (obj.GetType() != typeof(ParcelBuildingListProtoResponse))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(ParcelBuildingListProtoResponse), obj.GetType());
            }

            {
                // A false Success is omitted, so a missing field 1 reads back as false.
                bool val = obj.Success;
                if (val != default(bool))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteBoolean(val, writer);
                }
            }
            {
                // Only null is skipped, so an empty string is still written as a zero-length field
                // and reads back as "" instead of null.
                string val = obj.ErrorDetails;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(val, writer);
                }
            }
            {
                uint val = obj.ErrorType;
                if (val != default(uint))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                }
            }
            {
                // Elements are written in list order, each framed as its own field-4 sub-message
                // by the item overload above. The reader appends them back in the same order.
                List<ParcelBuildingListItemProto> list = obj.BuildingsList;
                if (list != null)
                {
                    using (List<ParcelBuildingListItemProto>.Enumerator en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            ParcelBuildingListItemProto val = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                            Write(val, writer);
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                    }
                }
            }
            {
                // The comparison is against 0.0, so both 0.0 and -0.0 are omitted, while NaN
                // compares unequal and is written. The value goes out as an 8-byte little-endian
                // Fixed64.
                double val = obj.RequestUnitCharge;
                if (val != default(double))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
                    ProtoBuf.ProtoWriter.WriteDouble(val, writer);
                }
            }
            {
                // Field 51 follows the same rule as ErrorDetails: an empty correlation id is
                // written and a null one is not.
                string val = obj.CorrelationId;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(val, writer);
                }
            }
            {
                // Field 52 is written only when true.
                bool val = obj.PendingPushNotifications;
                if (val != default(bool))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteBoolean(val, writer);
                }
            }
        }

        /// <summary>
        /// Writes the create request: the building type, an optional rotation and a base id string.
        /// All three are skipped when they hold their empty value.
        /// </summary>
        private static void Write(ParcelBuildingCreateProtoRequest obj, ProtoBuf.ProtoWriter writer)
        {
            if (obj.GetType() != typeof(ParcelBuildingCreateProtoRequest))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(ParcelBuildingCreateProtoRequest), obj.GetType());
            }

            {
                uint val = obj.ParcelBuildingType;
                if (val != default(uint))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                }
            }
            {
                // Rotation is nullable, so unlike the plain uint fields, a value of 0 is still
                // written whenever it is set, and only null leaves field 2 out. For example,
                // Rotation = 0 emits the field-2 header followed by a single zero byte.
                uint? val = obj.Rotation;
                if (val != null)
                {
                    uint propVal = val.Value;
                    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(propVal, writer);
                }
            }
            {
                // Null leaves field 3 out, while an empty id is sent as a zero-length string.
                string val = obj.BaseId;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(val, writer);
                }
            }
        }

        /// <summary>
        /// Writes the create response. Status fields 1–3 come first, then inventory, building,
        /// card, queue and alert collections as framed sub-messages, then two timestamps, then
        /// fields 50–52.
        /// </summary>
        private static void Write(ParcelBuildingCreateProtoResponse obj, ProtoBuf.ProtoWriter writer)
        {
            if (obj.GetType() != typeof(ParcelBuildingCreateProtoResponse))
            {
                ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(ParcelBuildingCreateProtoResponse), obj.GetType());
            }

            {
                bool val = obj.Success;
                if (val != default(bool))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteBoolean(val, writer);
                }
            }
            {
                uint val = obj.ErrorType;
                if (val != default(uint))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteUInt32(val, writer);
                }
            }
            {
                string val = obj.ErrorDetails;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(val, writer);
                }
            }
            {
                // The property is typed as IEnumerable, so any sequence is accepted. It is
                // enumerated once, and each resource becomes its own field-4 sub-message written
                // by the ResourceProto overload.
                System.Collections.Generic.IEnumerable<ResourceProto> list = obj.UpdatedPlayerInventory;
                if (list != null)
                {
                    using (System.Collections.Generic.IEnumerator<ResourceProto> en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            ResourceProto val = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                            Write(val, writer);
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                    }
                }
            }
            {
                // The updated building is written only when present, using the same framing as
                // SampleBuilding in the list item.
                ParcelBuildingProto val = obj.UpdatedParcelBuildingProto;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
                    ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                    Write(val, writer);
                    ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            {
                // Cards, and below them the transaction queue and alert icons, follow the same
                // per-element framing, using field numbers 6, 7 and 10.
                System.Collections.Generic.IEnumerable<CardProto> list = obj.UpdatedCardInventory;
                if (list != null)
                {
                    using (System.Collections.Generic.IEnumerator<CardProto> en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            CardProto val = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                            Write(val, writer);
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                    }
                }
            }
            {
                System.Collections.Generic.IEnumerable<TransactionProto> list = obj.InventoryQueue;
                if (list != null)
                {
                    using (System.Collections.Generic.IEnumerator<TransactionProto> en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            TransactionProto val = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, writer);
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                            Write(val, writer);
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                    }
                }
            }
            {
                // There is no default check here: fields 8 and 9 are written on every call, even
                // for DateTime.MinValue. The length-delimited wire type in the header tells
                // BclHelpers.WriteDateTime to encode the value as a nested message.
                System.DateTime val = obj.UpdatedNextCitizenStartAt;
                ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, writer);
                ProtoBuf.BclHelpers.WriteDateTime(val, writer);
            }
            {
                // Same unconditional write as field 8, using field 9.
                System.DateTime val = obj.UpdatedNextCitizenAvailableAt;
                ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, writer);
                ProtoBuf.BclHelpers.WriteDateTime(val, writer);
            }
            {
                System.Collections.Generic.IEnumerable<AlertIconProto> list = obj.AlertIcons;
                if (list != null)
                {
                    using (System.Collections.Generic.IEnumerator<AlertIconProto> en = list.GetEnumerator())
                    {
                        while (en.MoveNext())
                        {
                            AlertIconProto val = en.Current;
                            ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, writer);
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
                            Write(val, writer);
                            ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                        }
                    }
                }
            }
            {
                // Fields 50–52 use the same numbers, wire types and skip rules as in the list
                // response, so both responses share this trailing layout.
                double val = obj.RequestUnitCharge;
                if (val != default(double))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(50, ProtoBuf.WireType.Fixed64, writer);
                    ProtoBuf.ProtoWriter.WriteDouble(val, writer);
                }
            }
            {
                string val = obj.CorrelationId;
                if (val != null)
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
                    ProtoBuf.ProtoWriter.WriteString(val, writer);
                }
            }
            {
                bool val = obj.PendingPushNotifications;
                if (val != default(bool))
                {
                    ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
                    ProtoBuf.ProtoWriter.WriteBoolean(val, writer);
                }
            }
        }

        /// <summary>
        /// Reads a parcel retrieve response until ReadFieldHeader returns 0, which marks the end of
        /// the current message or sub-item. obj can be null, or an existing instance whose fields
        /// are overwritten and whose lists are appended to. Each case first ensures the instance
        /// exists, so no field is stored on null.
        /// </summary>
        private static ParcelRetrieveProtoResponse Read(ParcelRetrieveProtoResponse obj, ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        {
                            if (obj == null)
                            {
                                // The instance is created on first use and passed to NoteObject
                                // right after construction, before any of its fields are assigned.
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            bool val = reader.ReadBoolean();
                            obj.Success = val;
                            break;
                        }
                    case 2:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            string val = reader.ReadString();
                            // A null string is not stored, so any value already on an existing
                            // instance is kept.
                            if (val != null)
                            {
                                obj.ErrorDetails = val;
                            }
                            break;
                        }
                    case 3:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            obj.ErrorType = val;
                            break;
                        }
                    case 4:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            // In this type, RequestUnitCharge is read from field 4, whereas the
                            // list response reads it from field 50. The sender must use the field
                            // number of the type being decoded.
                            double val = reader.ReadDouble();
                            obj.RequestUnitCharge = val;
                            break;
                        }
                    case 5:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            // oldList records whether the object already had a list. If it did,
                            // new items are appended to that list in place. Only a newly created
                            // list has to be assigned back.
                            List<ParcelBuildingProto> list = obj.ParcelBuildings;
                            var oldList = list;

                            if (list == null)
                            {
                                list = new List<ParcelBuildingProto>();
                            }
                            // The do/while consumes a run of adjacent field-5 entries through
                            // TryReadFieldHeader. A later field 5 that is not adjacent re-enters
                            // this case and, because the list is now set, appends to the same
                            // list.
                            int num = reader.FieldNumber;
                            do
                            {
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);

                                // Each element is read into a fresh instance, since null is
                                // passed, instead of being merged into an earlier element.
                                ParcelBuildingProto newItem = Read((ParcelBuildingProto)null, reader);

                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                list.Add(newItem);
                            } while (reader.TryReadFieldHeader(num));

                            // Null here means the existing list was appended to directly and needs
                            // no reassignment.
                            list = (oldList == list ? null : list);

                            if (list != null)
                            {
                                obj.ParcelBuildings = list;
                            }

                            break;
                        }
                    case 6:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            // This is the same append-or-create logic as field 5, used for menu
                            // items decoded by the list item overload below.
                            List<ParcelBuildingListItemProto> list = obj.ParcelBuildingMenuItems;
                            var oldList = list;

                            if (list == null)
                            {
                                list = new List<ParcelBuildingListItemProto>();
                            }
                            int num = reader.FieldNumber;
                            do
                            {
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);

                                ParcelBuildingListItemProto newItem = Read((ParcelBuildingListItemProto)null, reader);

                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                list.Add(newItem);
                            } while (reader.TryReadFieldHeader(num));

                            list = (oldList == list ? null : list);

                            if (list != null)
                            {
                                obj.ParcelBuildingMenuItems = list;
                            }

                            break;
                        }
                    case 51:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            string val = reader.ReadString();
                            if (val != null)
                            {
                                obj.CorrelationId = val;
                            }
                            break;
                        }
                    case 52:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            bool val = reader.ReadBoolean();
                            obj.PendingPushNotifications = val;
                            break;
                        }
                    // Unknown field numbers are skipped, so a message that carries extra fields
                    // still parses into the fields this type knows.
                    default:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
                            }

                            reader.SkipField();
                            break;
                        }
                }
            // An empty message never enters the switch. This check makes sure a new instance is
            // returned instead of null, so zero bytes yield an object with all defaults.
            if (obj == null)
            {
                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelRetrieveProtoResponse(), reader);
            }
            return obj;
        }

        /// <summary>
        /// Reads one building list item using the same loop, lazy creation and skipping as above.
        /// It is called with null for each element of BuildingsList and ParcelBuildingMenuItems.
        /// </summary>
        private static ParcelBuildingListItemProto Read(ParcelBuildingListItemProto obj, ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            obj.ParcelBuildingType = val;
                            break;
                        }
                    case 2:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            List<uint> list = obj.RequiredResearches;
                            var oldList = list;

                            if (list == null)
                            {
                                list = new List<uint>();
                            }
                            // Both encodings of a repeated uint are accepted. The unpacked form
                            // has one varint per header, as the Write overload above produces. The
                            // packed form is one length-delimited block. For example, packed [7,
                            // 9] arrives as length 2 followed by the bytes 07 09, and the
                            // HasSubValue loop reads two values.
                            if (reader.WireType != ProtoBuf.WireType.String)
                            {
                                int num = reader.FieldNumber;
                                // Unpacked path: keeps adding while the next header has the same
                                // field number.
                                do
                                {
                                    list.Add(reader.ReadUInt32());
                                } while (reader.TryReadFieldHeader(num));
                            }
                            else
                            {
                                // Packed path: reads varints until the sub-item's length is used
                                // up, then closes the frame.
                                var token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                while (global::ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, reader))
                                {
                                    list.Add(reader.ReadUInt32());
                                }
                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                            }

                            // As with the message lists, only a newly created list is assigned
                            // back. An existing list was filled in place.
                            list = (oldList == list ? null : list);

                            if (list != null)
                            {
                                obj.RequiredResearches = list;
                            }

                            break;
                        }
                    case 3:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            obj.CurrentBuildingCount = val;
                            break;
                        }
                    case 4:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            // Unlike the lists, the dictionary is assigned back to the property
                            // whether it already existed or was just created.
                            Dictionary<uint, uint> list = obj.MaxBuildingCount;

                            if (list == null)
                            {
                                list = new Dictionary<uint, uint>();
                            }
                            do
                            { uint tmpkey = default(uint), tmpval = default(uint);
                                var token = ProtoBuf.ProtoReader.StartSubItem(reader);
                                int num;
                                // Fields inside an entry other than 1 and 2 are skipped.
                                while ((num = reader.ReadFieldHeader()) > 0) switch(num)
                                {
                                    case 1:
                                        tmpkey = reader.ReadUInt32(); break;
                                    case 2:
                                        tmpval = reader.ReadUInt32(); break;
                                    default:
                                        reader.SkipField(); break;
                                }
                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                // Indexer assignment instead of Add: a repeated key overwrites the
                                // earlier entry, so entries {2: 5} then {2: 8} leave 2 mapped to
                                // 8, and no exception is raised.
                                list[tmpkey] = tmpval;
                            } while (reader.TryReadFieldHeader(4));

                            if (list != null)
                            {
                                obj.MaxBuildingCount = list;
                            }

                            break;
                        }
                    case 5:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            obj.BuildingListEntry = val;
                            break;
                        }
                    case 6:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            // The existing SampleBuilding is passed in so that the nested reader
                            // can merge into it. Two field-6 occurrences can therefore combine
                            // into one object.
                            ParcelBuildingProto oldVal = obj.SampleBuilding;
                            ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
                            ParcelBuildingProto newVal = Read(oldVal, reader);
                            ProtoBuf.ProtoReader.EndSubItem(token, reader);

                            ParcelBuildingProto val = newVal;
                            // The result is stored only when the nested reader returns an
                            // instance.
                            if (val != null)
                            {
                                obj.SampleBuilding = val;
                            }
                            break;
                        }
                    default:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
                            }

                            reader.SkipField();
                            break;
                        }
                }
            if (obj == null)
            {
                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListItemProto(), reader);
            }
            return obj;
        }

        /// <summary>
        /// Reads the list response. Fields 1–3 and 50–52 match the numbers its Write overload
        /// emits, and field 4 is read as a list of items decoded one by one.
        /// </summary>
        private static ParcelBuildingListProtoResponse Read(ParcelBuildingListProtoResponse obj, ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            bool val = reader.ReadBoolean();
                            obj.Success = val;
                            break;
                        }
                    case 2:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            string val = reader.ReadString();
                            if (val != null)
                            {
                                obj.ErrorDetails = val;
                            }
                            break;
                        }
                    case 3:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            obj.ErrorType = val;
                            break;
                        }
                    case 4:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            // This is the same append-or-create pattern as in the retrieve
                            // response: repeated field-4 items extend an existing list in place or
                            // fill a new one that is then assigned.
                            List<ParcelBuildingListItemProto> list = obj.BuildingsList;
                            var oldList = list;

                            if (list == null)
                            {
                                list = new List<ParcelBuildingListItemProto>();
                            }
                            int num = reader.FieldNumber;
                            do
                            {
                                ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);

                                ParcelBuildingListItemProto newItem = Read((ParcelBuildingListItemProto)null, reader);

                                ProtoBuf.ProtoReader.EndSubItem(token, reader);
                                list.Add(newItem);
                            } while (reader.TryReadFieldHeader(num));

                            list = (oldList == list ? null : list);

                            if (list != null)
                            {
                                obj.BuildingsList = list;
                            }

                            break;
                        }
                    case 50:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            // Field 50 is read as a double, matching the Fixed64 write above.
                            double val = reader.ReadDouble();
                            obj.RequestUnitCharge = val;
                            break;
                        }
                    case 51:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            string val = reader.ReadString();
                            if (val != null)
                            {
                                obj.CorrelationId = val;
                            }
                            break;
                        }
                    case 52:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            bool val = reader.ReadBoolean();
                            obj.PendingPushNotifications = val;
                            break;
                        }
                    default:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
                            }

                            reader.SkipField();
                            break;
                        }
                }
            if (obj == null)
            {
                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingListProtoResponse(), reader);
            }
            return obj;
        }

        /// <summary>
        /// Reads the create request. An absent field leaves the property untouched on an existing
        /// instance, or at its initial value on a new one.
        /// </summary>
        private static ParcelBuildingCreateProtoRequest Read(ParcelBuildingCreateProtoRequest obj, ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                switch (fieldNumber)
                {
                    case 1:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingCreateProtoRequest(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            obj.ParcelBuildingType = val;
                            break;
                        }
                    case 2:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingCreateProtoRequest(), reader);
                            }

                            uint val = reader.ReadUInt32();
                            // Assigning the uint sets the nullable Rotation, so a received 0 stays
                            // 0 instead of null. If field 2 never arrives, Rotation keeps its
                            // initial value.
                            obj.Rotation = val;
                            break;
                        }
                    case 3:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingCreateProtoRequest(), reader);
                            }

                            // A null string is not stored, as in the other string fields.
                            string val = reader.ReadString();
                            if (val != null)
                            {
                                obj.BaseId = val;
                            }
                            break;
                        }
                    default:
                        {
                            if (obj == null)
                            {
                                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingCreateProtoRequest(), reader);
                            }

                            reader.SkipField();
                            break;
                        }
                }
            // This is the same non-null guarantee as the other Read overloads: empty input still
            // produces a request instance.
            if (obj == null)
            {
                ProtoBuf.ProtoReader.NoteObject(obj = new ParcelBuildingCreateProtoRequest(), reader);
            }
            return obj;
        }
    }
}
