/*
 * Reads three message types and writes two of them in the protobuf wire format through the
 * protobuf-net reader and writer, plus a string-to-count entry used for one map field. Each Read
 * loops over field headers until the reader reports none left, dispatches on the field number, and
 * creates the target object lazily the first time any field is seen, known or unknown. An empty
 * message therefore still yields a fresh default object. Each Write emits fields in ascending
 * number order and omits null strings, zero integers and null lists. Nested list items and map
 * entries go through the overload for their element type, each wrapped in a length-delimited
 * sub-item.
 */
namespace Ixnovio.Communication.Protobuf
{
  using Ixnovio.Communication.Protobuf;
  using Ixnovio.Communication.Protobuf.Ads;
  using Ixnovio.Communication.Protobuf.NotificationData;
  
  public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
  {
    /// <summary>
    /// Fills the response passed in, or a new one if it is null, from the reader's current message
    /// and returns it. Fields absent from the wire keep their existing values. A field that appears
    /// twice ends with the last value read.
    /// </summary>
    private static RetrieveAssetsVersionProtoResponse Read(RetrieveAssetsVersionProtoResponse a, ProtoBuf.ProtoReader b)
    {
      int num;
      // ReadFieldHeader returns 0 at the end of the message or sub-item, which ends the loop;
      // every field number seen is positive.
      while ((num = b.ReadFieldHeader()) > 0)
      {
        bool flag;
        string str;
        switch (num)
        {
          case 1:
            // The object is created only when a field is actually present. NoteObject registers it
            // with the reader before any property is set. The same guard repeats in every case
            // because any field may arrive first.
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // A varint of 0 reads as false and any other value as true.
            flag = b.ReadBoolean();
            a.Success = flag;
            continue;

          case 2:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            // A null string leaves the property untouched rather than clearing it. An empty string
            // is still assigned.
            if (str != null)
            {
              a.ErrorDetails = str;
            }
            continue;

          case 3:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // ErrorType is read as an unsigned varint, so its range is 0 to 4294967295.
            var num2 = b.ReadUInt32();
            a.ErrorType = num2;
            continue;

          case 4:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.UnityUIVersion = str;
            }
            continue;

          case 5:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.UnityModelsVersion = str;
            }
            continue;

          case 6:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.UnityMappingVersion = str;
            }
            continue;

          case 7:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.UnitySoundVersion = str;
            }
            continue;

          case 8:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.UnityTextVersion = str;
            }
            continue;

          case 9:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.Environment = str;
            }
            continue;

          case 10:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.UnityTutorialVersion = str;
            }
            continue;

          // Field numbers jump from 10 to 50. Numbers 11 to 49, like any other unlisted number,
          // fall through to the skip below.
          case 50:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // Read as a double, so the wire field must carry an 8-byte fixed value.
            var num3 = b.ReadDouble();
            a.RequestUnitCharge = num3;
            continue;

          case 51:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.CorrelationId = str;
            }
            continue;

          case 52:
            if (a == null)
            {
              RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            flag = b.ReadBoolean();
            a.PendingPushNotifications = flag;
            continue;
        }
        // Only unknown field numbers reach here, because every case ends with continue. The object
        // is still created so that a message made only of unknown fields returns non-null.
        if (a == null)
        {
          RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
          ProtoBuf.ProtoReader.NoteObject(obj, b);
          a = obj;
        }
        // SkipField consumes the payload according to its wire type, so the next ReadFieldHeader
        // starts on a header and not mid-value.
        b.SkipField();
      }
      // Reached with a null target only when the message had no fields at all; the caller then
      // gets a default object instead of null.
      if (a == null)
      {
        RetrieveAssetsVersionProtoResponse obj = new RetrieveAssetsVersionProtoResponse();
        ProtoBuf.ProtoReader.NoteObject(obj, b);
        a = obj;
      }
      return a;
    }
    /// <summary>
    /// Serializes a notification field by field in number order, 1 to 13. Null strings, zero
    /// integers and null lists are left out so that the reader keeps its defaults for them.
    /// </summary>
    private static void Write(Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto a, ProtoBuf.ProtoWriter b)
    {
      // Only the exact type is accepted. An instance of a derived type makes
      // ThrowUnexpectedSubtype throw instead of writing a partial message.
      if (a.GetType() != typeof(Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto))
      {
        ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto), a.GetType());
      }
      {
        var num = a.NotificationType;
        // Zero is omitted, so a reader leaves NotificationType at its initial value, which matches
        // only if that value is also 0.
        if (num != 0)
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, b);
          ProtoBuf.ProtoWriter.WriteUInt32(num, b);
        }
      }
      {
        var str = a.Identifier;
        // Only null suppresses the field. An empty string still writes the header followed by a
        // zero length.
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, b);
          ProtoBuf.ProtoWriter.WriteString(str, b);
        }
      }
      {
        var str = a.PlayerId;
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, b);
          ProtoBuf.ProtoWriter.WriteString(str, b);
        }
      }
      {
        var str = a.RaiderUserName;
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, b);
          ProtoBuf.ProtoWriter.WriteString(str, b);
        }
      }
      {
        // RaidedAt is written unconditionally, even when it holds the default DateTime, because no
        // emptiness test applies to it. BclHelpers encodes the date as a length-delimited nested
        // value, which is why the wire type is String.
        var obj = a.RaidedAt;
        ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, b);
        ProtoBuf.BclHelpers.WriteDateTime(obj, b);
      }
      {
        var num = a.Outcome;
        if (num != 0)
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, b);
          // Outcome, like NotificationType, goes out as an unsigned varint and is read back with
          // ReadUInt32.
          ProtoBuf.ProtoWriter.WriteUInt32(num, b);
        }
      }
      {
        // Each list element becomes its own field-7 entry, with no packing. A null list and an
        // empty list both produce no bytes, so a reader cannot tell them apart.
        var type = a.ResourcesRaided;
        if (type == null)
        {
        }
        else
        {
          var list = type;
          using (var enumerator = list.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              var obj = enumerator.Current;
              ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, b);
              // StartSubItem opens a length-delimited block around the element. EndSubItem closes
              // it so the element's length is recorded before the next header.
              var token = ProtoBuf.ProtoWriter.StartSubItem(obj, b);
              // Resolves to the overload for the element type, ResourceProto.
              Write(obj, b);
              ProtoBuf.ProtoWriter.EndSubItem(token, b);
            }
          }
        }
      }
      {
        var type = a.UpdatedPlayerInventory;
        if (type == null)
        {
        }
        else
        {
          var list = type;
          using (var enumerator = list.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              var obj = enumerator.Current;
              // Same pattern as field 7, under field number 8.
              ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, b);
              var token = ProtoBuf.ProtoWriter.StartSubItem(obj, b);
              Write(obj, b);
              ProtoBuf.ProtoWriter.EndSubItem(token, b);
            }
          }
        }
      }
      {
        var type = a.InventoryQueue;
        if (type == null)
        {
        }
        else
        {
          var list = type;
          using (var enumerator = list.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              var obj = enumerator.Current;
              ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, b);
              var token = ProtoBuf.ProtoWriter.StartSubItem(obj, b);
              // Resolves to the TransactionProto overload.
              Write(obj, b);
              ProtoBuf.ProtoWriter.EndSubItem(token, b);
            }
          }
        }
      }
      {
        // Each map entry is written as its own field-10 sub-item containing key and value. Entries
        // follow the dictionary's enumeration order.
        var type = a.DamagedBuildingIds;
        if (type == null)
        {
        }
        else
        {
          using (var enumerator = type.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              var obj = enumerator.Current;
              ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.String, b);
              // Passes null instead of the entry as the sub-item instance.
              var token = ProtoBuf.ProtoWriter.StartSubItem(null, b);
              // Resolves to the KeyValuePair overload at the end of this class.
              Serializer.Write(obj, b);
              ProtoBuf.ProtoWriter.EndSubItem(token, b);
            }
          }
        }
      }
      {
        var str = a.OutpostCityName;
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(11, ProtoBuf.WireType.String, b);
          ProtoBuf.ProtoWriter.WriteString(str, b);
        }
      }
      {
        // ResourceReserve is signed. WriteInt32 uses a plain varint rather than zigzag, so a
        // negative value such as -1 takes ten bytes on the wire.
        var num = a.ResourceReserve;
        if (num != 0)
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(12, ProtoBuf.WireType.Variant, b);
          ProtoBuf.ProtoWriter.WriteInt32(num, b);
        }
      }
      {
        // OutpostId is the last field written, under number 13.
        var str = a.OutpostId;
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(13, ProtoBuf.WireType.String, b);
          ProtoBuf.ProtoWriter.WriteString(str, b);
        }
      }
    }
    /// <summary>
    /// Fills the notification passed in, or a new one if it is null. Repeated fields append to any
    /// list already on the object instead of replacing it.
    /// </summary>
    private static Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto Read(Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto a, ProtoBuf.ProtoReader b)
    {
      int num;
      while ((num = b.ReadFieldHeader()) > 0)
      {
        uint num2;
        switch (num)
        {
          case 1:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            num2 = b.ReadUInt32();
            a.NotificationType = num2;
            continue;

          case 2:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            var str = b.ReadString();
            if (str != null)
            {
              a.Identifier = str;
            }
            continue;

          case 3:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.PlayerId = str;
            }
            continue;

          case 4:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.RaiderUserName = str;
            }
            continue;

          case 5:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // Reads the nested date encoding written by BclHelpers.WriteDateTime.
            var dateTime = ProtoBuf.BclHelpers.ReadDateTime(b);
            a.RaidedAt = dateTime;
            continue;

          case 6:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            num2 = b.ReadUInt32();
            a.Outcome = num2;
            continue;

          case 7:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // The existing list is reused if present. With two items already in ResourcesRaided
            // and three field-7 entries on the wire, the result holds five items.
            var resourcesRaided = a.ResourcesRaided;
            var originalResourcesRaided = resourcesRaided;
            if (resourcesRaided == null)
            {
              resourcesRaided = new System.Collections.Generic.List<ResourceProto>();
            }

            // Remembers the current field number. TryReadFieldHeader consumes the next header only
            // if it carries the same number, so one pass of the do-while reads a run of adjacent
            // entries.
            var num3 = b.FieldNumber;
            ProtoBuf.SubItemToken token;
            do {
              token = ProtoBuf.ProtoReader.StartSubItem(b);
              // Passing null makes the ResourceProto overload build a fresh element for each
              // entry.
              var raidedResource = Read((ResourceProto)null, b);
              ProtoBuf.ProtoReader.EndSubItem(token, b);
              (resourcesRaided as System.Collections.Generic.ICollection<ResourceProto>).Add(raidedResource);
            } while (b.TryReadFieldHeader(num3));

            // The property is assigned only when a new list was created here. A list that already
            // existed was filled in place and needs no assignment. Because the list is assigned
            // after the first run, a later non-adjacent run of field 7 appends to it.
            originalResourcesRaided = (object)originalResourcesRaided == (object)resourcesRaided ? null : resourcesRaided;
            if (originalResourcesRaided != null) a.ResourcesRaided = originalResourcesRaided as System.Collections.Generic.List<ResourceProto>;
            continue;

          case 8:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            var updatedPlayerInventory = a.UpdatedPlayerInventory;
            var originalUpdatedPlayerInventory = updatedPlayerInventory;
            if (updatedPlayerInventory == null)
            {
              updatedPlayerInventory = new System.Collections.Generic.List<ResourceProto>();
            }

            // Same reuse-and-append handling as field 7, for field 8.
            num3 = b.FieldNumber;
            do {
              token = ProtoBuf.ProtoReader.StartSubItem(b);
              var inventoryResource = Read((ResourceProto)null, b);
              ProtoBuf.ProtoReader.EndSubItem(token, b);
              (updatedPlayerInventory as System.Collections.Generic.ICollection<ResourceProto>).Add(inventoryResource);
            } while (b.TryReadFieldHeader(num3));

            originalUpdatedPlayerInventory = (object)originalUpdatedPlayerInventory == (object)updatedPlayerInventory ? null : updatedPlayerInventory;
            if (originalUpdatedPlayerInventory != null) a.UpdatedPlayerInventory = originalUpdatedPlayerInventory as System.Collections.Generic.List<ResourceProto>;
            continue;

          case 9:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            var inventoryQueue = a.InventoryQueue;
            var originalInventoryQueue = inventoryQueue;
            if (inventoryQueue == null)
            {
              inventoryQueue = new System.Collections.Generic.List<TransactionProto>();
            }

            // Same run-reading loop, with TransactionProto elements.
            num3 = b.FieldNumber;
            do {
              token = ProtoBuf.ProtoReader.StartSubItem(b);
              var transaction = Read((TransactionProto)null, b);
              ProtoBuf.ProtoReader.EndSubItem(token, b);
              (inventoryQueue as System.Collections.Generic.ICollection<TransactionProto>).Add(transaction);
            } while (b.TryReadFieldHeader(num3));

            originalInventoryQueue = (object)originalInventoryQueue == (object)inventoryQueue ? null : inventoryQueue;
            if (originalInventoryQueue != null) a.InventoryQueue = originalInventoryQueue as System.Collections.Generic.List<TransactionProto>;
            continue;

          case 10:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // Entries are added through ICollection.Add, which on a Dictionary throws
            // ArgumentException for a key already present. A duplicate key on the wire, or an
            // entry already in the existing map, stops the read with that exception.
            var damagedBuildingIds = a.DamagedBuildingIds;
            var originalDamagedBuildingIds = damagedBuildingIds;
            if (damagedBuildingIds == null)
            {
              damagedBuildingIds = new System.Collections.Generic.Dictionary<System.String, System.UInt32>();
            }

            num3 = b.FieldNumber;
            do {
              // The default pair has a null key and a value of 0. An entry missing field 1
              // therefore keeps a null key, which the Add below rejects with
              // ArgumentNullException.
              var oneItem = default(System.Collections.Generic.KeyValuePair<System.String, System.UInt32>);

              token = ProtoBuf.ProtoReader.StartSubItem(b);
              oneItem = Serializer.Read(oneItem, b);
              ProtoBuf.ProtoReader.EndSubItem(token, b);

              (damagedBuildingIds as System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<System.String, System.UInt32>>).Add(oneItem);
            } while (b.TryReadFieldHeader(num3));

            // As with the lists, only a dictionary created here is assigned back to the property.
            originalDamagedBuildingIds = (object)originalDamagedBuildingIds == (object)damagedBuildingIds ? null : damagedBuildingIds;
            if (originalDamagedBuildingIds != null) a.DamagedBuildingIds = originalDamagedBuildingIds as System.Collections.Generic.Dictionary<System.String, System.UInt32>;
            continue;

          case 11:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.OutpostCityName = str;
            }
            continue;

          case 12:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            // Read as int32 to match the writer, so a ten-byte varint decodes back to a negative
            // number.
            var num4 = b.ReadInt32();
            a.ResourceReserve = num4;
            continue;

          case 13:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.OutpostId = str;
            }
            continue;
        }
        if (a == null)
        {
          Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
          ProtoBuf.ProtoReader.NoteObject(obj, b);
          a = obj;
        }
        b.SkipField();
      }
      if (a == null)
      {
        Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto obj = new Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto();
        ProtoBuf.ProtoReader.NoteObject(obj, b);
        a = obj;
      }
      return a;
    }
    /// <summary>
    /// Serializes the ad-callback message as two optional strings, PlayerId as field 1 and
    /// AdInstanceId as field 2. Each is omitted when null.
    /// </summary>
    private static void Write(Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto obj, ProtoBuf.ProtoWriter writer)
    {
      // The exact-type check matches the one in the notification writer.
      if (obj.GetType() != typeof(Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto))
      {
        ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto), obj.GetType());
      }
      {
        var str = obj.PlayerId;
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(str, writer);
        }
      }
      {
        var str = obj.AdInstanceId;
        if (str == null)
        {
        }
        else
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(str, writer);
        }
      }
    }
    /// <summary>
    /// Fills the ad-callback object passed in, or a new one, from fields 1 and 2. Unknown fields
    /// are skipped, and null strings leave properties unchanged.
    /// </summary>
    private static Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto Read(Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto a, ProtoBuf.ProtoReader b)
    {
      int num;
      while ((num = b.ReadFieldHeader()) > 0)
      {
        switch (num)
        {
          case 1:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto obj = new Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            var str = b.ReadString();
            if (str != null)
            {
              a.PlayerId = str;
            }
            continue;

          case 2:
            if (a == null)
            {
              Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto obj = new Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto();
              ProtoBuf.ProtoReader.NoteObject(obj, b);
              a = obj;
            }
            str = b.ReadString();
            if (str != null)
            {
              a.AdInstanceId = str;
            }
            continue;
        }
        // As in the other readers, an unknown field still forces creation of the object before it
        // is skipped.
        if (a == null)
        {
          Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto obj = new Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto();
          ProtoBuf.ProtoReader.NoteObject(obj, b);
          a = obj;
        }
        b.SkipField();
      }
      // A message with no fields yields a new default object.
      if (a == null)
      {
        Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto obj = new Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto();
        ProtoBuf.ProtoReader.NoteObject(obj, b);
        a = obj;
      }
      return a;
    }
    /// <summary>
    /// Writes one damaged-building entry: the building id as field 1 when it is not null, and the
    /// damage as field 2 when it is not zero.
    /// </summary>
    private static void Write(System.Collections.Generic.KeyValuePair<System.String, System.UInt32> obj, ProtoBuf.ProtoWriter writer)
    {
      {
        // A null key is omitted, which on reading leaves the key at the null from the starting
        // pair.
        var str = obj.Key;
        if (str != null)
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
          ProtoBuf.ProtoWriter.WriteString(str, writer);
        }
      }
      {
        var value = obj.Value;
        // A value of 0 is omitted, and the reader restores it as 0 from the default pair.
        if (value != 0U)
        {
          ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
          ProtoBuf.ProtoWriter.WriteUInt32(value, writer);
        }
      }
    }
    /// <summary>
    /// Reads one damaged-building entry, starting from the pair passed in.
    /// </summary>
    private static System.Collections.Generic.KeyValuePair<System.String, System.UInt32> Read(System.Collections.Generic.KeyValuePair<System.String, System.UInt32> obj, ProtoBuf.ProtoReader reader)
    {
      // Both parts start from the pair passed in. The map reader always passes a default pair, so
      // an absent field yields a null key or a value of 0.
      var key = obj.Key;
      var value = obj.Value;
      int num;
      while ((num = reader.ReadFieldHeader()) > 0)
      {
        switch (num)
        {
          case 1:
            // No null check is applied here, unlike the message readers. If field 1 repeats, the
            // last string read wins.
            key = reader.ReadString();
            continue;

          case 2:
            value = reader.ReadUInt32();
            continue;
        }
        // Fields other than 1 and 2 are skipped, so extra data inside an entry does not misalign
        // the reader.
        reader.SkipField();
      }
      // A new pair is built from the two locals because a KeyValuePair cannot be changed after
      // construction.
      return new System.Collections.Generic.KeyValuePair<System.String, System.UInt32>(key, value);
    }
  }
}
