/*
 * Rebuilds a PlayerRetrieveProtoResponse from a protobuf-net ProtoReader by reading one field
 * header at a time and dispatching on its field number. Scalar fields are read and assigned
 * directly. Repeated fields are read as consecutive length-delimited entries. Map fields are read
 * as key/value sub-messages, and nested messages are handed to the matching Read overloads
 * elsewhere in the Serializer partial class, each wrapped in StartSubItem/EndSubItem. All cases
 * share one reader, so every case must consume exactly its own field's bytes before the loop reads
 * the next header. The response object is created on first need and is never null on return.
 */
namespace Ixnovio.Communication.Protobuf
{
    using global::System;

    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Fills the given instance, or a new one if instance is null, with every field found
        /// before the reader reports the end of the current message. Passing an existing object
        /// merges into it: scalars are overwritten, and repeated fields append to lists already on
        /// the object. Nested message fields pass their current value into the nested Read, so they
        /// merge too. Unknown field numbers are skipped rather than rejected. The caller must
        /// position source at the start of this message's fields, either at stream start or just
        /// inside a StartSubItem, because the loop stops at the first zero header.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse Read(global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse instance, global::ProtoBuf.ProtoReader source)
        {
            // Holds the field number of the header just read. The map cases further down reuse
            // this same variable for their inner loops, which is harmless only because the outer
            // loop re-reads a header into it before the switch looks at it again.
            int num;
            // ReadFieldHeader decodes the next tag and returns its field number, or 0 when the
            // current message or sub-item has no bytes left, which ends the loop. For example, a
            // tag byte of 0x08 is field 1 with varint wire type, so num becomes 1 and case 1 runs.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                // Field numbers 17 and 19 have no case here, so they land in default and are
                // skipped like any other unrecognised number.
                switch (num)
                {
                    case 1:
                        {
                            // Every case repeats this lazy-creation step so the response exists
                            // before the first assignment, whatever field arrives first. When the
                            // caller passed an instance, this block is bypassed and fields are
                            // written into that object.
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object20;
                                // The new object is registered with the reader through NoteObject
                                // before any of its fields are populated, so the reader knows this
                                // object from the moment it exists; the same pattern appears in
                                // every case and in the final fallback.
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object20 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object20;
                            }
                            // A varint of 1 reads as true and 0 as false. If field 1 appears twice
                            // in the stream, the later occurrence overwrites the earlier one, as
                            // with every scalar field in this method.
                            var fieldValue = source.ReadBoolean();
                            instance.Success = fieldValue;
                            break;
                        }

                    case 2:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object21;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object21 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object21;
                            }
                            // ReadString decodes a length-delimited UTF-8 value. The null check
                            // means a null result leaves any ErrorDetails already on a passed-in
                            // instance untouched, while an empty string still replaces it.
                            var fieldValue = source.ReadString();
                            if (fieldValue != null)
                            {
                                instance.ErrorDetails = fieldValue;
                            }
                            break;
                        }

                    case 3:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object22;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object22 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object22;
                            }
                            // ErrorType is read as an unsigned varint, so values range from 0 to
                            // 4294967295 and no sign handling is involved.
                            var fieldValue = source.ReadUInt32();
                            instance.ErrorType = fieldValue;
                            break;
                        }

                    case 4:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object23;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object23 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object23;
                            }
                            var fieldValue = source.ReadString();
                            if (fieldValue != null)
                            {
                                instance.NickName = fieldValue;
                            }
                            break;
                        }

                    case 5:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object24;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object24 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object24;
                            }
                            // Avatar is read as a signed 32-bit varint; a negative value occupies
                            // ten bytes on the wire but still comes back as the original int.
                            var fieldValue = source.ReadInt32();
                            instance.Avatar = fieldValue;
                            break;
                        }

                    case 6:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object25;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object25 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object25;
                            }
                            // Repeated-field pattern, used here and in the other list cases: take
                            // the list already on the property, remember its reference in the Orig
                            // variable, and create a new list only when the property is null.
                            // Items are then added to whichever list was chosen.
                            var __typed_object26 = instance.UpdatedPlayerInventory;
                            var __typed_object26Orig = __typed_object26;
                            if (object.ReferenceEquals(__typed_object26, null))
                            {
                                __typed_object26 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }

                            // The field number is captured now because the inner Read calls move
                            // the reader on. This value is what TryReadFieldHeader matches to
                            // decide whether the next entry belongs to the same repeated field.
                            var field = source.FieldNumber;
                            // A do-while is used because the header for the first entry has
                            // already been consumed by the outer loop, so at least one entry must
                            // be read before checking for more.
                            do
                            {
                                // StartSubItem reads the entry's length prefix and limits the
                                // reader to those bytes, so the nested Read stops at the entry
                                // boundary instead of running into the parent's next field.
                                // EndSubItem then returns the reader to the outer message using
                                // the token.
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                // Passing a typed null makes the ResourceProto overload create a
                                // fresh element for each entry instead of merging into a shared
                                // one, so three entries yield three separate objects.
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)__typed_object26).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            // If the list came from the property, the items were already added to
                            // it in place, so the reference comparison turns the variable to null
                            // and the property is not reassigned. Only a list created above is
                            // written back. Example: property null, two entries read, new list of
                            // 2 assigned; if field 6 appears again later, the next pass finds that
                            // list and appends to it.
                            __typed_object26 = object.ReferenceEquals(__typed_object26, __typed_object26Orig) ? null : __typed_object26;
                            if (__typed_object26 != null)
                            {
                                // Reached only when the list was created in this pass, so the
                                // property goes from null to a list holding at least one item,
                                // because the do-while always adds one element.
                                instance.UpdatedPlayerInventory = __typed_object26;
                            }
                            break;
                        }

                    case 7:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object27;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object27 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object27;
                            }
                            // Same repeated-field pattern as field 6, with BuildingProto entries.
                            // Each element is read by the BuildingProto overload and appended to
                            // TileBuildings in stream order.
                            var __typed_object28 = instance.TileBuildings;
                            var __typed_object28Orig = __typed_object28;
                            if (object.ReferenceEquals(__typed_object28, null))
                            {
                                __typed_object28 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.BuildingProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.BuildingProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.BuildingProto>)__typed_object28).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object28 = object.ReferenceEquals(__typed_object28, __typed_object28Orig) ? null : __typed_object28;
                            if (__typed_object28 != null)
                            {
                                instance.TileBuildings = __typed_object28;
                            }
                            break;
                        }

                    case 8:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object29;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object29 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object29;
                            }
                            // Fields 8 and 9 both carry BarrackUnitProto entries but fill
                            // different properties, so the field number alone decides whether an
                            // entry lands in AvailableTroopUnits or TrainingTroopUnits.
                            var __typed_object30 = instance.AvailableTroopUnits;
                            var __typed_object30Orig = __typed_object30;
                            if (object.ReferenceEquals(__typed_object30, null))
                            {
                                __typed_object30 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.BarrackUnitProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.BarrackUnitProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.BarrackUnitProto>)__typed_object30).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            // As in the other list cases, an existing AvailableTroopUnits list is
                            // grown in place and left on the property; only a newly created list
                            // is assigned.
                            __typed_object30 = object.ReferenceEquals(__typed_object30, __typed_object30Orig) ? null : __typed_object30;
                            if (__typed_object30 != null)
                            {
                                instance.AvailableTroopUnits = __typed_object30;
                            }
                            break;
                        }

                    case 9:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object31;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object31 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object31;
                            }
                            // Same handling as field 8, but for TrainingTroopUnits; entries are
                            // read with a null starting element so each BarrackUnitProto is a
                            // separate object.
                            var __typed_object32 = instance.TrainingTroopUnits;
                            var __typed_object32Orig = __typed_object32;
                            if (object.ReferenceEquals(__typed_object32, null))
                            {
                                __typed_object32 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.BarrackUnitProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.BarrackUnitProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.BarrackUnitProto>)__typed_object32).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object32 = object.ReferenceEquals(__typed_object32, __typed_object32Orig) ? null : __typed_object32;
                            if (__typed_object32 != null)
                            {
                                instance.TrainingTroopUnits = __typed_object32;
                            }
                            break;
                        }

                    case 10:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object33;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object33 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object33;
                            }
                            // TroopStats is a dictionary from uint to an inner dictionary, so each
                            // wire entry is a sub-message decoded into one key/value pair rather
                            // than a single message object.
                            var __typed_object34 = instance.TroopStats;
                            var __typed_object34Orig = __typed_object34;
                            if (object.ReferenceEquals(__typed_object34, null))
                            {
                                __typed_object34 = new global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.TroopUnitProto>>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                // A default pair is passed in, so the KeyValuePair overload starts
                                // from key 0 and a null inner dictionary for each entry.
                                var oneitem_TyreadValue = new global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.TroopUnitProto>>();
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                // The pair overload reads the outer key and the nested dictionary
                                // between the StartSubItem and EndSubItem calls around it.
                                var fieldValue = Read(oneitem_TyreadValue, source);
                                // After this, the pair is added through ICollection.Add, which on
                                // a Dictionary behaves like Add: if two entries carry the same
                                // outer key, the second throws an ArgumentException instead of
                                // replacing the first.
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.TroopUnitProto>>>)__typed_object34).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            // Same reference rule as the lists: a dictionary already on TroopStats
                            // receives the pairs in place and is not reassigned, while a new
                            // dictionary is stored.
                            __typed_object34 = object.ReferenceEquals(__typed_object34, __typed_object34Orig) ? null : __typed_object34;
                            if (__typed_object34 != null)
                            {
                                instance.TroopStats = __typed_object34;
                            }
                            break;
                        }

                    case 11:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object35;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object35 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object35;
                            }
                            // BclHelpers.ReadDateTime reads the DateTime in the encoding
                            // protobuf-net uses for it and consumes exactly that field's bytes;
                            // the same helper handles fields 22, 23, 25, 28 and 35.
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            instance.NextCitizenAvailableAt = fieldValue;
                            break;
                        }

                    case 12:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object36;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object36 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object36;
                            }
                            // CitizenCount is an unsigned varint; a later occurrence of field 12
                            // replaces the earlier value rather than adding to it.
                            var fieldValue = source.ReadUInt32();
                            instance.CitizenCount = fieldValue;
                            break;
                        }

                    case 13:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object37;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object37 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object37;
                            }
                            var __typed_object38 = instance.ResearchItems;
                            var __typed_object38Orig = __typed_object38;
                            if (object.ReferenceEquals(__typed_object38, null))
                            {
                                __typed_object38 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResearchItemProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.ResearchItemProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResearchItemProto>)__typed_object38).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object38 = object.ReferenceEquals(__typed_object38, __typed_object38Orig) ? null : __typed_object38;
                            if (__typed_object38 != null)
                            {
                                instance.ResearchItems = __typed_object38;
                            }
                            break;
                        }

                    case 14:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object39;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object39 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object39;
                            }
                            // Single nested message: the current CurrentResearchItem, possibly
                            // null, is passed into the nested Read, so fields in the stream are
                            // merged into an existing object or build a new one when there is
                            // none.
                            var subitem = instance.CurrentResearchItem;
                            global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            // The overload returns the object it filled; when it was given an
                            // existing item, that same item is expected back with its fields
                            // updated.
                            var fieldValue = Read(subitem, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            var __typed_object40 = fieldValue;
                            // A null result leaves the property as it was; otherwise the returned
                            // object is assigned, which covers the case where the property started
                            // as null.
                            if (__typed_object40 != null)
                            {
                                instance.CurrentResearchItem = __typed_object40;
                            }
                            break;
                        }

                    case 15:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object41;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object41 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object41;
                            }
                            // ScholarCostList uses the same ResourceProto list handling as
                            // UpdatedPlayerInventory, but it is a separate property, so costs read
                            // here never mix with inventory entries.
                            var __typed_object42 = instance.ScholarCostList;
                            var __typed_object42Orig = __typed_object42;
                            if (object.ReferenceEquals(__typed_object42, null))
                            {
                                __typed_object42 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)__typed_object42).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object42 = object.ReferenceEquals(__typed_object42, __typed_object42Orig) ? null : __typed_object42;
                            if (__typed_object42 != null)
                            {
                                instance.ScholarCostList = __typed_object42;
                            }
                            break;
                        }

                    case 16:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object43;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object43 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object43;
                            }
                            // ScholarCount is read as an unsigned varint and assigned directly,
                            // replacing any earlier value.
                            var fieldValue = source.ReadUInt32();
                            instance.ScholarCount = fieldValue;
                            break;
                        }

                    // Field 17 is absent from this switch, so the case after 16 is 18; a field 17
                    // in the stream is consumed by default and ignored.
                    case 18:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object44;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object44 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object44;
                            }
                            // VacantCost follows the list pattern: existing lists are appended to,
                            // and a null property receives a new list only after at least one
                            // entry is read.
                            var __typed_object45 = instance.VacantCost;
                            var __typed_object45Orig = __typed_object45;
                            if (object.ReferenceEquals(__typed_object45, null))
                            {
                                __typed_object45 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)__typed_object45).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object45 = object.ReferenceEquals(__typed_object45, __typed_object45Orig) ? null : __typed_object45;
                            if (__typed_object45 != null)
                            {
                                instance.VacantCost = __typed_object45;
                            }
                            break;
                        }

                    // Field 19 is likewise not handled, so the numbering continues at 20.
                    case 20:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object46;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object46 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object46;
                            }
                            // GreatHallLevel is an unsigned varint; for example, a single byte
                            // 0x05 after the tag sets it to 5.
                            var fieldValue = source.ReadUInt32();
                            instance.GreatHallLevel = fieldValue;
                            break;
                        }

                    case 21:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object47;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object47 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object47;
                            }
                            // UpdatedCardInventory collects CardProto entries using the same rules
                            // as the other repeated fields.
                            var __typed_object48 = instance.UpdatedCardInventory;
                            var __typed_object48Orig = __typed_object48;
                            if (object.ReferenceEquals(__typed_object48, null))
                            {
                                __typed_object48 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.CardProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto>)__typed_object48).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object48 = object.ReferenceEquals(__typed_object48, __typed_object48Orig) ? null : __typed_object48;
                            if (__typed_object48 != null)
                            {
                                instance.UpdatedCardInventory = __typed_object48;
                            }
                            break;
                        }

                    case 22:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object49;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object49 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object49;
                            }
                            // TaxBoostStartAt and TaxBoostEndAt, in field 23, are read
                            // independently; nothing here checks that one precedes the other.
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            instance.TaxBoostStartAt = fieldValue;
                            break;
                        }

                    case 23:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object50;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object50 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object50;
                            }
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            instance.TaxBoostEndAt = fieldValue;
                            break;
                        }

                    case 24:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object51;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object51 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object51;
                            }
                            // ReadTimeSpan is the TimeSpan counterpart of ReadDateTime and fills
                            // TaxBoostDuration from its own field, separately from the start and
                            // end times.
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadTimeSpan(source);
                            instance.TaxBoostDuration = fieldValue;
                            break;
                        }

                    case 25:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object52;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object52 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object52;
                            }
                            // TaxLastCollectedAt is read with the same DateTime helper and
                            // assigned as is.
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            instance.TaxLastCollectedAt = fieldValue;
                            break;
                        }

                    case 26:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object53;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object53 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object53;
                            }
                            // CitizenTaxProductionRate is an unsigned integer here, so any
                            // fractional rate must be encoded elsewhere; only whole values can be
                            // carried.
                            var fieldValue = source.ReadUInt32();
                            instance.CitizenTaxProductionRate = fieldValue;
                            break;
                        }

                    case 27:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object54;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object54 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object54;
                            }
                            // BattleCost is a map from uint to ResourceProto, read entry by entry
                            // with the key and value fields decoded inline rather than through a
                            // pair overload.
                            var __typed_object55 = instance.BattleCost;
                            var __typed_object55Orig = __typed_object55;
                            if (object.ReferenceEquals(__typed_object55, null))
                            {
                                __typed_object55 = new global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }

                            // Each iteration handles one map entry sub-message; the loop repeats
                            // while the next header is again field 27, so consecutive entries are
                            // read in one pass.
                            do
                            {
                                // Key and value are reset for every entry, so an entry missing its
                                // key field is stored under key 0 and one missing its value field
                                // stores null.
                                uint key = default(uint);
                                ResourceProto value = default(ResourceProto);
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                // The inner loop reads headers only until the entry's sub-item
                                // ends, at which point ReadFieldHeader returns 0. This overwrites
                                // num, which the outer loop refreshes before its next switch.
                                while ((num = source.ReadFieldHeader()) > 0)
                                    switch (num)
                                    {
                                        case 1:
                                            // Inner field 1 is the map key as an unsigned varint.
                                            key = source.ReadUInt32();
                                            break;
                                        case 2:
                                            {
                                                // Inner field 2 is the ResourceProto value, itself
                                                // length-delimited, so it needs its own token nested
                                                // inside the entry's token.
                                                global::ProtoBuf.SubItemToken valueToken = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                                // value starts null for each entry, so the first
                                                // occurrence creates an object; a second field 2
                                                // inside the same entry merges into that object
                                                // instead of replacing it.
                                                value = Read(value, source);
                                                global::ProtoBuf.ProtoReader.EndSubItem(valueToken, source);
                                                break;
                                            }
                                        default:
                                            // Unknown fields inside an entry are skipped so the
                                            // inner loop can still reach the end of the entry.
                                            source.SkipField();
                                            break;
                                    }
                                // Closes the entry's sub-item, returning the reader to the parent
                                // message so the following TryReadFieldHeader sees the next outer
                                // tag.
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                // The indexer overwrites on duplicate keys, so the last entry
                                // wins. Example: entries (1, A) then (1, B) leave BattleCost[1]
                                // equal to B, and the count stays 1.
                                __typed_object55[key] = value;
                            }
                            while (source.TryReadFieldHeader(27));
                            __typed_object55 = __typed_object55;
                            // The variable was made non-null above, so this test always passes;
                            // the dictionary is written back to BattleCost even when it is the
                            // same instance that was already there.
                            if (__typed_object55 != null)
                            {
                                instance.BattleCost = __typed_object55;
                            }
                            break;
                        }

                    case 28:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object59;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object59 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object59;
                            }
                            // GhLevelEndAt is read with the shared DateTime helper; as with the
                            // other timestamps, the value is assigned without range checks.
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            instance.GhLevelEndAt = fieldValue;
                            break;
                        }

                    case 29:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object60;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object60 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object60;
                            }
                            // InventoryQueue holds TransactionProto entries in stream order, using
                            // the list rules described at field 6.
                            var __typed_object61 = instance.InventoryQueue;
                            var __typed_object61Orig = __typed_object61;
                            if (object.ReferenceEquals(__typed_object61, null))
                            {
                                __typed_object61 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.TransactionProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>)__typed_object61).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object61 = object.ReferenceEquals(__typed_object61, __typed_object61Orig) ? null : __typed_object61;
                            if (__typed_object61 != null)
                            {
                                instance.InventoryQueue = __typed_object61;
                            }
                            break;
                        }

                    case 30:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object62;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object62 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object62;
                            }
                            // TaxBoostMultiplier is an unsigned integer, so it can only carry
                            // whole multiples.
                            var fieldValue = source.ReadUInt32();
                            instance.TaxBoostMultiplier = fieldValue;
                            break;
                        }

                    case 31:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object63;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object63 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object63;
                            }
                            // ReadSingle reads a 32-bit float, so TaxMaxDuration keeps float
                            // precision, unlike the double fields further down.
                            var fieldValue = source.ReadSingle();
                            instance.TaxMaxDuration = fieldValue;
                            break;
                        }

                    case 32:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object64;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object64 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object64;
                            }
                            // TaxReserve is a signed 32-bit value, so negative reserves can be
                            // represented.
                            var fieldValue = source.ReadInt32();
                            instance.TaxReserve = fieldValue;
                            break;
                        }

                    case 33:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object65;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object65 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object65;
                            }
                            // Theme is an unsigned varint assigned directly.
                            var fieldValue = source.ReadUInt32();
                            instance.Theme = fieldValue;
                            break;
                        }

                    case 34:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object66;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object66 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object66;
                            }
                            // MatchMakingCost is another ResourceProto list read with the standard
                            // repeated-field loop.
                            var __typed_object67 = instance.MatchMakingCost;
                            var __typed_object67Orig = __typed_object67;
                            if (object.ReferenceEquals(__typed_object67, null))
                            {
                                __typed_object67 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)__typed_object67).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object67 = object.ReferenceEquals(__typed_object67, __typed_object67Orig) ? null : __typed_object67;
                            if (__typed_object67 != null)
                            {
                                instance.MatchMakingCost = __typed_object67;
                            }
                            break;
                        }

                    case 35:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object68;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object68 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object68;
                            }
                            // DailyCrateAvailableAt is read with the shared DateTime helper.
                            var fieldValue = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                            instance.DailyCrateAvailableAt = fieldValue;
                            break;
                        }

                    case 36:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object69;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object69 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object69;
                            }
                            // DailyCrateBonusStack is an unsigned varint; a later occurrence
                            // replaces the earlier one.
                            var fieldValue = source.ReadUInt32();
                            instance.DailyCrateBonusStack = fieldValue;
                            break;
                        }

                    case 37:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object70;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object70 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object70;
                            }
                            // DailyCrateBonusTypes maps uint to uint, so both key and value are
                            // plain varints read inline and no nested message token is needed for
                            // the value.
                            var __typed_object71 = instance.DailyCrateBonusTypes;
                            var __typed_object71Orig = __typed_object71;
                            if (object.ReferenceEquals(__typed_object71, null))
                            {
                                __typed_object71 = new global::System.Collections.Generic.Dictionary<uint, uint>();
                            }

                            do
                            {
                                // Both key and value default to 0 for each entry, so an entry
                                // carrying only a key maps that key to 0.
                                uint key = default(uint);
                                uint value = default(uint);
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                // As in the BattleCost map, this inner loop reuses num and ends
                                // when the entry's bytes run out.
                                while ((num = source.ReadFieldHeader()) > 0)
                                    switch (num)
                                    {
                                        case 1:
                                            key = source.ReadUInt32();
                                            break;
                                        case 2:
                                            // The value is read directly as an unsigned varint; a
                                            // repeated field 2 within one entry keeps the last
                                            // value.
                                            value = source.ReadUInt32();
                                            break;
                                        default:
                                            source.SkipField();
                                            break;
                                    }
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                // The indexer overwrites on duplicate keys: entries (3, 1) then
                                // (3, 4) leave key 3 mapped to 4.
                                __typed_object71[key] = value;
                            }
                            while (source.TryReadFieldHeader(37));
                            __typed_object71 = __typed_object71;
                            // As with BattleCost, the dictionary is non-null at this point and is
                            // always written back to the property.
                            if (__typed_object71 != null)
                            {
                                instance.DailyCrateBonusTypes = __typed_object71;
                            }
                            break;
                        }

                    case 38:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object78;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object78 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object78;
                            }
                            // TileBuildingList holds BuildingListItemProto entries and is separate
                            // from the BuildingProto list in field 7; the two are filled
                            // independently.
                            var __typed_object79 = instance.TileBuildingList;
                            var __typed_object79Orig = __typed_object79;
                            if (object.ReferenceEquals(__typed_object79, null))
                            {
                                __typed_object79 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.BuildingListItemProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.BuildingListItemProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.BuildingListItemProto>)__typed_object79).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object79 = object.ReferenceEquals(__typed_object79, __typed_object79Orig) ? null : __typed_object79;
                            if (__typed_object79 != null)
                            {
                                instance.TileBuildingList = __typed_object79;
                            }
                            break;
                        }

                    case 39:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object80;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object80 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object80;
                            }
                            // TaxBonusLevel1 and TaxBonusLevel2 are doubles read independently of
                            // each other.
                            var fieldValue = source.ReadDouble();
                            instance.TaxBonusLevel1 = fieldValue;
                            break;
                        }

                    case 40:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object81;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object81 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object81;
                            }
                            var fieldValue = source.ReadDouble();
                            instance.TaxBonusLevel2 = fieldValue;
                            break;
                        }

                    case 41:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object82;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object82 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object82;
                            }
                            // PlayerAchievements is a map from uint to PlayerAchievementProto,
                            // read with the same inline key/value loop as BattleCost.
                            var __typed_object83 = instance.PlayerAchievements;
                            var __typed_object83Orig = __typed_object83;
                            if (object.ReferenceEquals(__typed_object83, null))
                            {
                                __typed_object83 = new global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.PlayerAchievementProto>();
                            }

                            do
                            {
                                uint key = default(uint);
                                // value starts null per entry, so an entry without field 2 stores
                                // a null achievement under its key.
                                PlayerAchievementProto value = default(PlayerAchievementProto);
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                while ((num = source.ReadFieldHeader()) > 0)
                                    switch (num)
                                    {
                                        case 1:
                                            key = source.ReadUInt32();
                                            break;
                                        case 2:
                                            {
                                                global::ProtoBuf.SubItemToken valueToken = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                                // The PlayerAchievementProto overload receives the
                                                // current value, null on the first occurrence, and
                                                // returns the filled object.
                                                value = Read(value, source);
                                                global::ProtoBuf.ProtoReader.EndSubItem(valueToken, source);
                                                break;
                                            }
                                        default:
                                            source.SkipField();
                                            break;
                                    }
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                // Duplicate keys overwrite: the last entry for a given achievement
                                // key is the one kept.
                                __typed_object83[key] = value;
                            }
                            while (source.TryReadFieldHeader(41));
                            __typed_object83 = __typed_object83;
                            // The dictionary is non-null here, so it is always assigned back to
                            // PlayerAchievements.
                            if (__typed_object83 != null)
                            {
                                instance.PlayerAchievements = __typed_object83;
                            }
                            break;
                        }

                    case 42:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object90;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object90 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object90;
                            }
                            // UpdatedAchievements is a list of UpdatedAchievementProto, separate
                            // from the PlayerAchievements map, and uses the standard list rules.
                            var __typed_object91 = instance.UpdatedAchievements;
                            var __typed_object91Orig = __typed_object91;
                            if (object.ReferenceEquals(__typed_object91, null))
                            {
                                __typed_object91 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>)__typed_object91).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object91 = object.ReferenceEquals(__typed_object91, __typed_object91Orig) ? null : __typed_object91;
                            if (__typed_object91 != null)
                            {
                                instance.UpdatedAchievements = __typed_object91;
                            }
                            break;
                        }

                    case 43:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object92;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object92 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object92;
                            }
                            // LumberMillResearchBonus and StoneQuarryResearchBonus are doubles
                            // read and assigned directly.
                            var fieldValue = source.ReadDouble();
                            instance.LumberMillResearchBonus = fieldValue;
                            break;
                        }

                    case 44:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object93;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object93 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object93;
                            }
                            var fieldValue = source.ReadDouble();
                            instance.StoneQuarryResearchBonus = fieldValue;
                            break;
                        }

                    case 45:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object94;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object94 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object94;
                            }
                            // CardDealerSummonCost is a single nested message handled like
                            // CurrentResearchItem: the existing object is passed in to be merged,
                            // and a non-null result is stored.
                            var subitem = instance.CardDealerSummonCost;
                            global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            var fieldValue = Read(subitem, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                            var __typed_object95 = fieldValue;
                            // A null result keeps whatever CardDealerSummonCost already held.
                            if (__typed_object95 != null)
                            {
                                instance.CardDealerSummonCost = __typed_object95;
                            }
                            break;
                        }

                    case 46:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object96;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object96 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object96;
                            }
                            // ResearchBonuses is a list of ResearchBonusProto, read with the
                            // standard repeated-field loop and stored only if newly created.
                            var __typed_object97 = instance.ResearchBonuses;
                            var __typed_object97Orig = __typed_object97;
                            if (object.ReferenceEquals(__typed_object97, null))
                            {
                                __typed_object97 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResearchBonusProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.ResearchBonusProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResearchBonusProto>)__typed_object97).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object97 = object.ReferenceEquals(__typed_object97, __typed_object97Orig) ? null : __typed_object97;
                            if (__typed_object97 != null)
                            {
                                instance.ResearchBonuses = __typed_object97;
                            }
                            break;
                        }

                    case 47:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object98;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object98 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object98;
                            }
                            // TutorialId follows the string rule: a null result leaves the
                            // existing value, while an empty string replaces it.
                            var fieldValue = source.ReadString();
                            if (fieldValue != null)
                            {
                                instance.TutorialId = fieldValue;
                            }
                            break;
                        }

                    case 48:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object99;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object99 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object99;
                            }
                            // TutorialCheckpoint is an unsigned varint assigned directly.
                            var fieldValue = source.ReadUInt32();
                            instance.TutorialCheckpoint = fieldValue;
                            break;
                        }

                    case 49:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object100;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object100 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object100;
                            }
                            // PlayableRadius and RequestUnitCharge are doubles read and assigned
                            // directly, with no range checks.
                            var fieldValue = source.ReadDouble();
                            instance.PlayableRadius = fieldValue;
                            break;
                        }

                    case 50:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object101;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object101 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object101;
                            }
                            var fieldValue = source.ReadDouble();
                            instance.RequestUnitCharge = fieldValue;
                            break;
                        }

                    case 51:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object102;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object102 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object102;
                            }
                            // CorrelationId is read as a string and kept only when ReadString
                            // returns non-null.
                            var fieldValue = source.ReadString();
                            if (fieldValue != null)
                            {
                                instance.CorrelationId = fieldValue;
                            }
                            break;
                        }

                    case 52:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object103;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object103 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object103;
                            }
                            // PendingPushNotifications is a varint boolean; as with Success, the
                            // last occurrence decides the value.
                            var fieldValue = source.ReadBoolean();
                            instance.PendingPushNotifications = fieldValue;
                            break;
                        }

                    case 53:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object104;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object104 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object104;
                            }
                            // AlertIcons is the last list field handled and collects
                            // AlertIconProto entries with the same append-in-place rule.
                            var __typed_object105 = instance.AlertIcons;
                            var __typed_object105Orig = __typed_object105;
                            if (object.ReferenceEquals(__typed_object105, null))
                            {
                                __typed_object105 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
                            }

                            var field = source.FieldNumber;
                            do
                            {
                                global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                var fieldValue = Read((global::Ixnovio.Communication.Protobuf.AlertIconProto)null, source);
                                global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                                ((global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>)__typed_object105).Add(fieldValue);
                            }
                            while (source.TryReadFieldHeader(field));
                            __typed_object105 = object.ReferenceEquals(__typed_object105, __typed_object105Orig) ? null : __typed_object105;
                            if (__typed_object105 != null)
                            {
                                instance.AlertIcons = __typed_object105;
                            }
                            break;
                        }

                    // Any field number without a case, including 17 and 19 or numbers above 53,
                    // reaches this branch. Even then the response is created, so a message made
                    // only of unknown fields still produces a non-null object.
                    default:
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object106;
                                global::ProtoBuf.ProtoReader.NoteObject(__typed_object106 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                                instance = __typed_object106;
                            }
                            // SkipField consumes the field's payload according to its wire type.
                            // Without it, the payload bytes would be read as the next header and
                            // the rest of the message would be decoded incorrectly.
                            source.SkipField();
                            break;
                        }
                }
            }

            // Covers input with no fields at all: for an empty message the loop never runs, and
            // this block supplies a new, registered response with default values.
            if (instance == null)
            {
                global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse __typed_object107;
                global::ProtoBuf.ProtoReader.NoteObject(__typed_object107 = new global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse(), source);
                instance = __typed_object107;
            }

            // The returned object is either the caller's instance, now merged with the stream's
            // fields, or a newly created one; it is never null.
            return instance;
        }
    }
}
