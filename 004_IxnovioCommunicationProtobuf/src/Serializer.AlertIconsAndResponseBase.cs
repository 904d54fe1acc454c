/*
 * Serializes and deserializes a set of message types to and from the protobuf wire format, as part
 * of a hand-written protobuf-net TypeModel. Each Write method first rejects any runtime type other
 * than the exact declared one. It then emits every field that is set under a fixed field number,
 * skipping values equal to false, 0 or null. Each Read method loops over field headers until the
 * current message or sub-item ends, and creates the target object on the first field it sees.
 * Unknown fields are skipped, and repeated fields are appended to the object's existing list if it
 * has one. Nested messages recurse into the matching Read or Write overload between StartSubItem
 * and EndSubItem, so the reader or writer cursor is shared by the whole call tree.
 */
namespace Ixnovio.Communication.Protobuf
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using ProtoBuf.Meta;
    
    public sealed partial class Serializer : TypeModel
    {
        /// <summary>
        /// Reads a push-notification response. It takes status fields 1-3, two repeated
        /// notification lists on 4 and 5, and the request metadata on 50-52. Pass null to get a new
        /// instance, or pass an existing object to merge the incoming fields into it; scalar fields
        /// present in the payload overwrite the current values.
        /// </summary>
        private static RetrievePendingPushNotificationsProtoResponse Read(RetrievePendingPushNotificationsProtoResponse obj, ProtoReader reader)
        {
            int num;
            // ReadFieldHeader returns 0 at the end of the current message or length-delimited
            // sub-item, which ends the loop. Each positive field number is dispatched once per
            // occurrence, so a repeated scalar field simply overwrites the earlier value.
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            // Every case repeats this lazy creation so that whichever field
                            // arrives first builds the object. NoteObject registers the new
                            // instance with the reader before any nested data is read, which lets
                            // reference tracking resolve to it.
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.Success = reader.ReadBoolean();
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            // The property is assigned only when the read produced a non-null
                            // string, so an existing value is never replaced with null.
                            string value = reader.ReadString();
                            if ((value != null))
                            {
                                obj.ErrorDetails = value;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.ErrorType = reader.ReadUInt32();
                            continue;
                        }
                    case 4:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            // The current list is kept in fld_copy so that the reference check
                            // after the loop can tell whether it was reused or freshly created.
                            List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> items = obj.BaseNotifications;
                            List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> fld_copy = items;
                            if ((items == null))
                            {
                                items = new List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto>();
                            }
                            // The field number is remembered so that TryReadFieldHeader consumes
                            // only back-to-back entries of field 4. A different header is left for
                            // the outer loop to dispatch.
                            int field = reader.FieldNumber;
                            do
                            {
                                List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> fld = items;
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                // Each element is read with a null target, so every entry becomes
                                // a fresh NotificationDataProto. StartSubItem and EndSubItem bound
                                // the read to that element's length-delimited bytes.
                                Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto fld_2 = Read((Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto)null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                fld.Add(fld_2);
                            }
                            while (reader.TryReadFieldHeader(field));
                            // The property is assigned only when a new list was created. Example:
                            // if BaseNotifications was already a list L, items is L, the elements
                            // were added in place and the setter is not called. If it was null,
                            // the new list is not fld_copy and is stored.
                            items = ((object)fld_copy == (object)items ? null : items);
                            if ((items != null))
                            {
                                obj.BaseNotifications = items;
                            }
                            continue;
                        }
                    case 5:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            // This handles field 5 in the same way as field 4, but fills
                            // OutpostNotifications. Entries arriving in separate runs of the same
                            // field keep appending to the same list.
                            List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> _items = obj.OutpostNotifications;
                            List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> _fld_copy = _items;
                            if ((_items == null))
                            {
                                _items = new List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto>();
                            }
                            int _field = reader.FieldNumber;
                            do
                            {
                                List<Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto> _fld = _items;
                                SubItemToken _token = ProtoReader.StartSubItem(reader);
                                Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto _fld_2 = Read((Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto)null, reader);
                                ProtoReader.EndSubItem(_token, reader);
                                _fld.Add(_fld_2);
                            }
                            while (reader.TryReadFieldHeader(_field));
                            _items = ((object)_fld_copy == (object)_items ? null : _items);
                            if ((_items != null))
                            {
                                obj.OutpostNotifications = _items;
                            }
                            continue;
                        }
                    // In this type the charge, correlation id and pending flag sit on 50, 51 and
                    // 52, while ProtoResponseBase and DeactivateAlertIconsProtoResponse use 4, 5
                    // and 6 for the same properties.
                    case 50:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            // ReadDouble consumes an 8-byte fixed64 value, which matches what the
                            // writers in this class emit for RequestUnitCharge.
                            obj.RequestUnitCharge = reader.ReadDouble();
                            continue;
                        }
                    case 51:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            string value = reader.ReadString();
                            if ((value != null))
                            {
                                obj.CorrelationId = value;
                            }
                            continue;
                        }
                    case 52:
                        {
                            if ((obj == null))
                            {
                                obj = new RetrievePendingPushNotificationsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.PendingPushNotifications = reader.ReadBoolean();
                            continue;
                        }
                }
                // An unrecognised field number still forces the object to exist, and SkipField
                // then discards that field's payload. Reading therefore continues past data this
                // type does not know.
                if ((obj == null))
                {
                    obj = new RetrievePendingPushNotificationsProtoResponse();
                    ProtoReader.NoteObject(obj, reader);
                }
                reader.SkipField();
            }
            // A message with no fields at all still yields a new instance, so this method returns
            // a non-null object whenever it returns.
            if ((obj == null))
            {
                obj = new RetrievePendingPushNotificationsProtoResponse();
                ProtoReader.NoteObject(obj, reader);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes an alert icon as field 1 (alert type) plus one field-2 entry per activation time.
        /// </summary>
        private static void Write(AlertIconProto obj, ProtoWriter writer)
        {
            // Only the exact type is accepted; a subclass instance goes to ThrowUnexpectedSubtype
            // instead of being written with a partial set of fields.
            if ((obj.GetType() != typeof(AlertIconProto)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(AlertIconProto), obj.GetType());
            }
            uint fld = obj.AlertType;
            // Zero is not written. Example: AlertType 0 produces no bytes for field 1, and the
            // reader then leaves the property at whatever the constructor set.
            if ((fld != 0))
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(fld, writer);
            }
            else
            {
            }
            // ActiveAt is the last field, so returning early when it is null skips nothing. Any
            // field added after it would be lost whenever ActiveAt is null unless it is written
            // before this check.
            List<System.DateTime> fld_2 = obj.ActiveAt;
            if ((fld_2 == null))
            {
                return;
            }
            List<System.DateTime> list = fld_2;
            // Each DateTime gets its own field-2 header rather than a packed block. BclHelpers
            // writes a DateTime as a length-delimited value, hence WireType.String. An empty list
            // writes nothing.
            for (System.Collections.Generic.List<System.DateTime>.Enumerator enumerator = list.GetEnumerator(); enumerator.MoveNext(); )
            {
                System.DateTime item = enumerator.Current;
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoBuf.BclHelpers.WriteDateTime(item, writer);
            }
        }
        
        /// <summary>
        /// Reads an alert icon and mirrors the Write above; field 2 entries are appended to
        /// ActiveAt.
        /// </summary>
        private static AlertIconProto Read(AlertIconProto obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            if ((obj == null))
                            {
                                obj = new AlertIconProto();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.AlertType = reader.ReadUInt32();
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null))
                            {
                                obj = new AlertIconProto();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            List<System.DateTime> items = obj.ActiveAt;
                            List<System.DateTime> fld_copy = items;
                            if ((items == null))
                            {
                                items = new List<System.DateTime>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                // ReadDateTime decodes the length-delimited value that
                                // BclHelpers.WriteDateTime produced. The loop keeps going while
                                // the next header is also field 2.
                                items.Add(ProtoBuf.BclHelpers.ReadDateTime(reader));
                            }
                            while (reader.TryReadFieldHeader(field));
                            // This uses the same reuse rule as the notification lists: an existing
                            // ActiveAt list is filled in place, and only a newly created list is
                            // assigned back.
                            items = ((object)fld_copy == (object)items ? null : items);
                            if ((items != null))
                            {
                                obj.ActiveAt = items;
                            }
                            continue;
                        }
                }
                if ((obj == null))
                {
                    obj = new AlertIconProto();
                    ProtoReader.NoteObject(obj, reader);
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                obj = new AlertIconProto();
                ProtoReader.NoteObject(obj, reader);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the request as a single repeated field 1 of unsigned integers in unpacked form.
        /// Example: AlertTypes [3, 7] becomes two separate field-1 headers, each followed by a
        /// varint.
        /// </summary>
        private static void Write(DeactivateAlertIconsProtoRequest obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(DeactivateAlertIconsProtoRequest)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(DeactivateAlertIconsProtoRequest), obj.GetType());
            }
            // A null list writes nothing at all, which makes the request an empty message.
            List<uint> fld = obj.AlertTypes;
            if ((fld == null))
            {
                return;
            }
            List<uint> list = fld;
            for (System.Collections.Generic.List<uint>.Enumerator enumerator = list.GetEnumerator(); enumerator.MoveNext(); )
            {
                uint item = enumerator.Current;
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(item, writer);
            }
        }
        
        /// <summary>
        /// Reads the alert-type list and accepts both layouts that a protobuf encoder may use for
        /// repeated varints.
        /// </summary>
        private static DeactivateAlertIconsProtoRequest Read(DeactivateAlertIconsProtoRequest obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoRequest();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            List<uint> items = obj.AlertTypes;
                            List<uint> fld_copy = items;
                            if ((items == null))
                            {
                                items = new List<uint>();
                            }
                            // A length-delimited wire type on field 1 means a packed block. Any
                            // other wire type means one value per header, which is the form the
                            // Write above produces.
                            if ((reader.WireType != WireType.String))
                            {
                                // In the unpacked form, consecutive field-1 headers are consumed
                                // here, and each carries a single varint.
                                int field = reader.FieldNumber;
                                do
                                {
                                    items.Add(reader.ReadUInt32());
                                }
                                while (reader.TryReadFieldHeader(field));
                            }
                            else
                            {
                                // In the packed form, one header covers the whole block.
                                // HasSubValue stays true while bytes remain inside it. Example: a
                                // block holding the varints 3 and 7 adds both, then EndSubItem
                                // checks that the block was fully consumed.
                                SubItemToken subToken = ProtoReader.StartSubItem(reader);
                                while ((ProtoReader.HasSubValue(WireType.Variant, reader) != false))
                                {
                                    items.Add(reader.ReadUInt32());
                                }
                                ProtoReader.EndSubItem(subToken, reader);
                            }
                            // As elsewhere, the setter runs only if a new list was created. An
                            // existing AlertTypes list has already received the values in place.
                            items = ((object)fld_copy == (object)items ? null : items);
                            if ((items != null))
                            {
                                obj.AlertTypes = items;
                            }
                            continue;
                        }
                }
                if ((obj == null))
                {
                    obj = new DeactivateAlertIconsProtoRequest();
                    ProtoReader.NoteObject(obj, reader);
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                obj = new DeactivateAlertIconsProtoRequest();
                ProtoReader.NoteObject(obj, reader);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the response using the same fields 1-6 as ProtoResponseBase, plus the alert icons
        /// as repeated field 7.
        /// </summary>
        private static void Write(DeactivateAlertIconsProtoResponse obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(DeactivateAlertIconsProtoResponse)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(DeactivateAlertIconsProtoResponse), obj.GetType());
            }
            // A false Success is left off the wire; the reader's default then stands in for it.
            bool fld = obj.Success;
            if ((fld != false))
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(fld, writer);
            }
            else
            {
            }
            // Only null is skipped. An empty string is still written as a zero-length field 2, so
            // it reads back as empty and not as null.
            string fld_2 = obj.ErrorDetails;
            if ((fld_2 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(fld_2, writer);
            }
            uint fld_3 = obj.ErrorType;
            if ((fld_3 != 0))
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(fld_3, writer);
            }
            else
            {
            }
            // The comparison treats -0.0 as equal to 0, so it is not written, while NaN compares
            // unequal and is written as 8 fixed64 bytes.
            double fld_4 = obj.RequestUnitCharge;
            if ((fld_4 != 0))
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(fld_4, writer);
            }
            else
            {
            }
            string fld_5 = obj.CorrelationId;
            if ((fld_5 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(fld_5, writer);
            }
            bool fld_6 = obj.PendingPushNotifications;
            if ((fld_6 != false))
            {
                ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(fld_6, writer);
            }
            else
            {
            }
            // AlertIcons is any IEnumerable, so a general enumerator is used, and the using block
            // disposes it even if a nested write throws.
            System.Collections.Generic.IEnumerable<AlertIconProto> fld_7 = obj.AlertIcons;
            if ((fld_7 == null))
            {
                return;
            }
            System.Collections.Generic.IEnumerable<AlertIconProto> list = fld_7;
            using (System.Collections.Generic.IEnumerator<AlertIconProto> enumerator = list.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    AlertIconProto item = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                    // Each icon is wrapped in its own length-delimited field-7 sub-item. The token
                    // from StartSubItem must be handed back to EndSubItem so the writer can close
                    // that item's length.
                    SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                    // This recurses into the AlertIconProto overload, which applies the same
                    // exact-type check to each element.
                    Write(item, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
            }
        }
        
        /// <summary>
        /// Reads the response. Fields 1-6 fill the shared status and metadata properties, and field
        /// 7 appends alert icons.
        /// </summary>
        private static DeactivateAlertIconsProtoResponse Read(DeactivateAlertIconsProtoResponse obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.Success = reader.ReadBoolean();
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            string value = reader.ReadString();
                            if ((value != null))
                            {
                                obj.ErrorDetails = value;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.ErrorType = reader.ReadUInt32();
                            continue;
                        }
                    case 4:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.RequestUnitCharge = reader.ReadDouble();
                            continue;
                        }
                    case 5:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            string value = reader.ReadString();
                            if ((value != null))
                            {
                                obj.CorrelationId = value;
                            }
                            continue;
                        }
                    case 6:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.PendingPushNotifications = reader.ReadBoolean();
                            continue;
                        }
                    case 7:
                        {
                            if ((obj == null))
                            {
                                obj = new DeactivateAlertIconsProtoResponse();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            // The property is typed as IEnumerable, so when it is null a List is
                            // created to collect the incoming icons.
                            System.Collections.Generic.IEnumerable<AlertIconProto> oldValue = obj.AlertIcons;
                            System.Collections.Generic.IEnumerable<AlertIconProto> fld_copy = oldValue;
                            if ((oldValue == null))
                            {
                                oldValue = new System.Collections.Generic.List<AlertIconProto>();
                            }
                            int field = reader.FieldNumber;
                            do
                            {
                                // Adding requires an ICollection. An existing AlertIcons value
                                // must implement ICollection<AlertIconProto> with a working Add,
                                // or this cast or the Add call throws.
                                System.Collections.Generic.ICollection<AlertIconProto> fld = ((System.Collections.Generic.ICollection<AlertIconProto>)(oldValue));
                                SubItemToken token = ProtoReader.StartSubItem(reader);
                                // Each icon is read into a new AlertIconProto via the overload
                                // above, bounded by its sub-item token.
                                AlertIconProto fld_2 = Read((AlertIconProto)null, reader);
                                ProtoReader.EndSubItem(token, reader);
                                fld.Add(fld_2);
                            }
                            while (reader.TryReadFieldHeader(field));
                            // The setter runs only when the list was created here, so an existing
                            // collection keeps its identity and receives the new icons in place.
                            oldValue = ((object)fld_copy == (object)oldValue ? null : oldValue);
                            if ((oldValue != null))
                            {
                                obj.AlertIcons = oldValue;
                            }
                            continue;
                        }
                }
                if ((obj == null))
                {
                    obj = new DeactivateAlertIconsProtoResponse();
                    ProtoReader.NoteObject(obj, reader);
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                obj = new DeactivateAlertIconsProtoResponse();
                ProtoReader.NoteObject(obj, reader);
            }
            return obj;
        }
        
        /// <summary>
        /// This overload serializes no fields for IProtoResponseBase. GetType always returns a
        /// concrete runtime type, which can never equal an interface type, so any instance passed
        /// here reaches ThrowUnexpectedSubtype.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.IProtoResponseBase obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(Ixnovio.Communication.Protobuf.IProtoResponseBase)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.IProtoResponseBase), obj.GetType());
            }
        }
        
        /// <summary>
        /// An interface cannot be instantiated. If no target is supplied, the first field, or the
        /// end of an empty message, reaches ThrowCannotCreateInstance. If a target is supplied,
        /// every field is skipped and the object is returned unchanged.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.IProtoResponseBase Read(Ixnovio.Communication.Protobuf.IProtoResponseBase obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if ((obj == null))
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IProtoResponseBase));
                    obj = null;
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IProtoResponseBase));
                obj = null;
            }
            return obj;
        }
        
        /// <summary>
        /// This follows the IProtoResponseBase writer pattern for IResourceResponse: no fields, and
        /// every instance fails the exact-type comparison.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.IResourceResponse obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(Ixnovio.Communication.Protobuf.IResourceResponse)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.IResourceResponse), obj.GetType());
            }
        }
        
        /// <summary>
        /// Reading IResourceResponse requires a caller-supplied instance. With one, the payload is
        /// skipped field by field and the instance comes back untouched.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.IResourceResponse Read(Ixnovio.Communication.Protobuf.IResourceResponse obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if ((obj == null))
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IResourceResponse));
                    obj = null;
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IResourceResponse));
                obj = null;
            }
            return obj;
        }
        
        /// <summary>
        /// This is the same no-field writer, here for IAchievementResponse.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.IAchievementResponse obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(Ixnovio.Communication.Protobuf.IAchievementResponse)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.IAchievementResponse), obj.GetType());
            }
        }
        
        /// <summary>
        /// This is the same reader behaviour for IAchievementResponse: a null target reaches
        /// ThrowCannotCreateInstance, and a non-null target only has its fields skipped.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.IAchievementResponse Read(Ixnovio.Communication.Protobuf.IAchievementResponse obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if ((obj == null))
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IAchievementResponse));
                    obj = null;
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IAchievementResponse));
                obj = null;
            }
            return obj;
        }
        
        /// <summary>
        /// This is the same no-field writer, for IAlertIconResponse.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.IAlertIconResponse obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(Ixnovio.Communication.Protobuf.IAlertIconResponse)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.IAlertIconResponse), obj.GetType());
            }
        }
        
        /// <summary>
        /// This is the same reader behaviour, for IAlertIconResponse.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.IAlertIconResponse Read(Ixnovio.Communication.Protobuf.IAlertIconResponse obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                if ((obj == null))
                {
                    TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IAlertIconResponse));
                    obj = null;
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                TypeModel.ThrowCannotCreateInstance(typeof(Ixnovio.Communication.Protobuf.IAlertIconResponse));
                obj = null;
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the common response fields on 1-6: success flag, error details, error type,
        /// request charge, correlation id and pending-notification flag. Each is emitted only when
        /// it differs from false, 0 or null.
        /// </summary>
        private static void Write(Ixnovio.Communication.Protobuf.ProtoResponseBase obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(Ixnovio.Communication.Protobuf.ProtoResponseBase)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.ProtoResponseBase), obj.GetType());
            }
            bool fld = obj.Success;
            if ((fld != false))
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(fld, writer);
            }
            else
            {
            }
            string fld_2 = obj.ErrorDetails;
            if ((fld_2 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(fld_2, writer);
            }
            uint fld_3 = obj.ErrorType;
            if ((fld_3 != 0))
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(fld_3, writer);
            }
            else
            {
            }
            // RequestUnitCharge uses field 4 here, with the fixed64 encoding that ReadDouble
            // expects on the read side.
            double fld_4 = obj.RequestUnitCharge;
            if ((fld_4 != 0))
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(fld_4, writer);
            }
            else
            {
            }
            string fld_5 = obj.CorrelationId;
            if ((fld_5 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(fld_5, writer);
            }
            // Nothing follows this flag, so a message with every field at its default encodes to
            // zero bytes.
            bool fld_6 = obj.PendingPushNotifications;
            if ((fld_6 != false))
            {
                ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(fld_6, writer);
            }
            else
            {
            }
        }
        
        /// <summary>
        /// Reads fields 1-6 into a ProtoResponseBase, creating the concrete class itself when no
        /// target is given. Field numbers outside 1-6 are skipped, so data that another layout
        /// stores on 50-52 is not picked up here.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.ProtoResponseBase Read(Ixnovio.Communication.Protobuf.ProtoResponseBase obj, ProtoReader reader)
        {
            int num;
            while ((num = reader.ReadFieldHeader()) > 0)
            {
                switch (num)
                {
                    case 1:
                        {
                            if ((obj == null))
                            {
                                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.Success = reader.ReadBoolean();
                            continue;
                        }
                    case 2:
                        {
                            if ((obj == null))
                            {
                                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            string value = reader.ReadString();
                            if ((value != null))
                            {
                                obj.ErrorDetails = value;
                            }
                            continue;
                        }
                    case 3:
                        {
                            if ((obj == null))
                            {
                                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.ErrorType = reader.ReadUInt32();
                            continue;
                        }
                    case 4:
                        {
                            if ((obj == null))
                            {
                                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.RequestUnitCharge = reader.ReadDouble();
                            continue;
                        }
                    case 5:
                        {
                            if ((obj == null))
                            {
                                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            string value = reader.ReadString();
                            if ((value != null))
                            {
                                obj.CorrelationId = value;
                            }
                            continue;
                        }
                    case 6:
                        {
                            if ((obj == null))
                            {
                                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                                ProtoReader.NoteObject(obj, reader);
                            }
                            obj.PendingPushNotifications = reader.ReadBoolean();
                            continue;
                        }
                }
                if ((obj == null))
                {
                    obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                    ProtoReader.NoteObject(obj, reader);
                }
                reader.SkipField();
            }
            if ((obj == null))
            {
                obj = new Ixnovio.Communication.Protobuf.ProtoResponseBase();
                ProtoReader.NoteObject(obj, reader);
            }
            return obj;
        }
        
        /// <summary>
        /// Writes the assets-version response. Status uses 1-3, seven optional strings use 4-10 and
        /// the request metadata uses 50-52, which is the same numbering that the push-notification
        /// reader above expects for its metadata.
        /// </summary>
        private static void Write(RetrieveAssetsVersionProtoResponse obj, ProtoWriter writer)
        {
            if ((obj.GetType() != typeof(RetrieveAssetsVersionProtoResponse)))
            {
                TypeModel.ThrowUnexpectedSubtype(typeof(RetrieveAssetsVersionProtoResponse), obj.GetType());
            }
            bool fld = obj.Success;
            if ((fld != false))
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(fld, writer);
            }
            else
            {
            }
            string fld_2 = obj.ErrorDetails;
            if ((fld_2 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                ProtoWriter.WriteString(fld_2, writer);
            }
            uint fld_3 = obj.ErrorType;
            if ((fld_3 != 0))
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(fld_3, writer);
            }
            else
            {
            }
            // Each version string is independent. A null one is omitted, and the reader then
            // leaves that property as constructed.
            string fld_4 = obj.UnityUIVersion;
            if ((fld_4 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                ProtoWriter.WriteString(fld_4, writer);
            }
            string fld_5 = obj.UnityModelsVersion;
            if ((fld_5 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                ProtoWriter.WriteString(fld_5, writer);
            }
            string fld_6 = obj.UnityMappingVersion;
            if ((fld_6 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                ProtoWriter.WriteString(fld_6, writer);
            }
            string fld_7 = obj.UnitySoundVersion;
            if ((fld_7 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                ProtoWriter.WriteString(fld_7, writer);
            }
            string fld_8 = obj.UnityTextVersion;
            if ((fld_8 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                ProtoWriter.WriteString(fld_8, writer);
            }
            // Environment sits on field 9, between the version strings, so the numbers do not
            // follow the property groupings.
            string fld_9 = obj.Environment;
            if ((fld_9 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                ProtoWriter.WriteString(fld_9, writer);
            }
            string fld_10 = obj.UnityTutorialVersion;
            if ((fld_10 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
                ProtoWriter.WriteString(fld_10, writer);
            }
            // The charge goes on field 50 here rather than 4. The ProtoResponseBase reader would
            // skip fields 50-52 of this payload as unknown fields.
            double fld_11 = obj.RequestUnitCharge;
            if ((fld_11 != 0))
            {
                ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
                ProtoWriter.WriteDouble(fld_11, writer);
            }
            else
            {
            }
            string fld_12 = obj.CorrelationId;
            if ((fld_12 == null))
            {
            }
            else
            {
                ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
                ProtoWriter.WriteString(fld_12, writer);
            }
            // This pending flag on field 52 is the last field written. As with the other booleans,
            // false is omitted.
            bool fld_13 = obj.PendingPushNotifications;
            if ((fld_13 != false))
            {
                ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(fld_13, writer);
            }
            else
            {
            }
        }
    }
}
