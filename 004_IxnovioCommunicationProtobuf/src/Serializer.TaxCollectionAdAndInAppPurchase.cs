/*
 * Converts three message types to and from the protobuf wire format with protobuf-net's low-level
 * ProtoWriter and ProtoReader: a tax-collection ad-watch response, an in-app purchase create
 * request and an in-app purchase create response. Each Write method first rejects any runtime type
 * other than the exact one it handles, then emits fields in ascending field-number order and
 * leaves out scalars and strings that hold their default value. Each Read method loops over field
 * headers and creates the target instance only when needed, so it can either fill a new object or
 * merge into one the caller passes in. Nested messages and list items are handed to other Write
 * and Read overloads of this same partial class, each wrapped in a length-prefixed sub-item.
 */
namespace Ixnovio.Communication.Protobuf
{
  public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
  {
    /// <summary>
    /// Serializes the ad-watch response as fields 1 to 15 in order. Scalars are written only when
    /// non-default, lists as one sub-message per item, and the timestamp in field 13 in every case.
    /// A reader that finds a field missing keeps whatever value its target already holds. A decoder
    /// that starts from a fresh object therefore sees the type's defaults for any omitted field.
    /// </summary>
    private static void Write(global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse message, global::ProtoBuf.ProtoWriter writer)
    {
      // The check compares exact types, so an instance of a derived class is rejected here instead
      // of being written with only the base fields; ThrowUnexpectedSubtype raises the error.
      if (message.GetType() != typeof (global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse))
        global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse), message.GetType());
      // False is the protobuf default for bool, so only true is put on the wire, as a one-byte
      // varint under field 1. When merging into an existing object whose Success is true, a sent
      // false never reaches the reader and the true stays.
      bool success = message.Success;
      if (success)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
      }
      // A null string is left out entirely. An empty string is not null, so it is still written,
      // as field 2 with a zero length prefix.
      string errorDetails = message.ErrorDetails;
      if (errorDetails != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
      }
      // Unsigned values go out as plain varints. For example, ErrorType 300 takes two bytes after
      // the header, and 0 is skipped as the default.
      uint errorType = message.ErrorType;
      if (errorType != 0U)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
      }
      // Doubles use the Fixed64 wire type, so any written value costs eight bytes after the
      // header. The test uses numeric equality: -0.0 equals 0.0 and is dropped, while NaN is
      // unequal to everything and is written.
      double requestUnitCharge = message.RequestUnitCharge;
      if (requestUnitCharge != 0.0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
      }
      // Same null-only rule as ErrorDetails; the value is written under field 5.
      string correlationId = message.CorrelationId;
      if (correlationId != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
      }
      // Written only when true, for the same reason as Success.
      bool pendingPushNotifications = message.PendingPushNotifications;
      if (pendingPushNotifications)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
      }
      // Repeated message field: each item gets its own field-7 header, so three resources produce
      // three consecutive field-7 records, not one packed block. A null sequence writes nothing.
      // An empty sequence also writes nothing, and the reader cannot tell the two apart.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = message.UpdatedPlayerInventory;
      if (updatedPlayerInventory != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.ResourceProto item in updatedPlayerInventory)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
          // StartSubItem and EndSubItem bracket the nested Write so the writer can emit the length
          // prefix that the String wire type needs. Each token must be closed in the same order it
          // was opened.
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // Card items are written like the resources above, under field 8, one record per card.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = message.UpdatedCardInventory;
      if (updatedCardInventory != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.CardProto item in updatedCardInventory)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // Transactions follow the same per-item pattern under field 9.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = message.InventoryQueue;
      if (inventoryQueue != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.TransactionProto item in inventoryQueue)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // This property is typed as List rather than IEnumerable, but the encoding is the same: one
      // field-10 record per achievement.
      System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements = message.UpdatedAchievements;
      if (updatedAchievements != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto item in updatedAchievements)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // Alert icons repeat the per-item pattern under field 11.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = message.AlertIcons;
      if (alertIcons != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.AlertIconProto item in alertIcons)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // A single nested message, written only when present. Its bytes are wrapped in one
      // length-prefixed sub-item under field 12.
      global::Ixnovio.Communication.Protobuf.ResourceProto collectedTax = message.CollectedTax;
      if (collectedTax != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(collectedTax, writer);
        global::Ixnovio.Communication.Protobuf.Serializer.Write(collectedTax, writer);
        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
      }
      // Unlike every other field, the timestamp has no default check. Field 13 is written on every
      // call, even for default(DateTime), and BclHelpers encodes it as a nested length-prefixed
      // value, which explains the String wire type.
      System.DateTime taxLastCollectedAt = message.TaxLastCollectedAt;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, writer);
      global::ProtoBuf.BclHelpers.WriteDateTime(taxLastCollectedAt, writer);
      // WriteInt32 uses a plain varint, not zigzag encoding. By the protobuf rules a negative
      // reserve such as -1 is sign-extended to 64 bits and takes ten bytes, while 1 takes one
      // byte.
      int taxReserve = message.TaxReserve;
      if (taxReserve != 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteInt32(taxReserve, writer);
      }
      // Field 15 is the last one, so returning on null ends the message without writing it. Any
      // field added later must go before this return, or it will be skipped whenever AdInstanceId
      // is null.
      string adInstanceId = message.AdInstanceId;
      if (adInstanceId == null)
        return;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, writer);
      global::ProtoBuf.ProtoWriter.WriteString(adInstanceId, writer);
    }

    /// <summary>
    /// Decodes an ad-watch response from the reader's current message or sub-item. When message is
    /// non-null, fields are merged into it: scalars are overwritten and list items are appended.
    /// When message is null, a new instance is created on the first field, or at the end if there
    /// are none. The return value is never null.
    /// </summary>
    private static global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse Read(global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse message, global::ProtoBuf.ProtoReader reader)
    {
      int field;
      // ReadFieldHeader returns zero or less at the end of the current sub-item or stream, which
      // ends the loop. Each case must consume its whole field, or the next header would be read
      // from the middle of a value.
      while ((field = reader.ReadFieldHeader()) > 0)
      {
        switch (field)
        {
          case 1:
            // The instance is created lazily, and NoteObject registers it with the reader as soon
            // as it exists and before any of its fields are read. This block repeats in every case
            // so that whichever field arrives first creates the object.
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // A later occurrence of the same scalar field overwrites an earlier one. If field 1
            // appears twice, first true and then false, Success ends up false.
            bool success = reader.ReadBoolean();
            message.Success = success;
            continue;
          case 2:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // The assignment is skipped on null, so a null result leaves any merged-in
            // ErrorDetails unchanged.
            string errorDetails = reader.ReadString();
            if (errorDetails != null)
            {
              message.ErrorDetails = errorDetails;
              continue;
            }
            continue;
          case 3:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Read back as an unsigned varint, matching WriteUInt32 on the write side.
            uint errorType = reader.ReadUInt32();
            message.ErrorType = errorType;
            continue;
          case 4:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Reads the eight-byte Fixed64 value that WriteDouble produced.
            double requestUnitCharge = reader.ReadDouble();
            message.RequestUnitCharge = requestUnitCharge;
            continue;
          case 5:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Same null-guarded assignment as ErrorDetails.
            string correlationId = reader.ReadString();
            if (correlationId != null)
            {
              message.CorrelationId = correlationId;
              continue;
            }
            continue;
          case 6:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            bool pendingPushNotifications = reader.ReadBoolean();
            message.PendingPushNotifications = pendingPushNotifications;
            continue;
          case 7:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // The existing collection is kept in two variables: one to add into, and one to
            // remember whether it already belonged to the message. If the property is null, a new
            // List is created. A non-null existing value must also implement ICollection, because
            // items are added through that cast and any other IEnumerable would make the cast
            // throw.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory1 = message.UpdatedPlayerInventory;
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory2 = updatedPlayerInventory1;
            if (updatedPlayerInventory1 == null)
              updatedPlayerInventory1 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
            // FieldNumber is saved so that TryReadFieldHeader keeps consuming headers only while
            // they repeat this same number. A run of consecutive field-7 records is thus read in
            // one pass of the do-while loop.
            int fieldNumber1 = reader.FieldNumber;
            do
            {
              // Each item is read with a null target, so the nested Read builds a fresh
              // ResourceProto for every record instead of merging several records into one object.
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              global::Ixnovio.Communication.Protobuf.ResourceProto item = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.ResourceProto) null, reader);
              global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
              ((System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>) updatedPlayerInventory1).Add(item);
            }
            while (reader.TryReadFieldHeader(fieldNumber1));
            // The property is reassigned only when a new list was created here. For fields
            // arriving as 7, 7, 8, 7: the first run creates a list with two items and assigns it.
            // The later 7 finds that list already on the message, appends the third item to it,
            // sees the same reference and skips the setter.
            updatedPlayerInventory2 = updatedPlayerInventory1 == updatedPlayerInventory2 ? null : updatedPlayerInventory1;
            if (updatedPlayerInventory2 != null)
            {
              message.UpdatedPlayerInventory = updatedPlayerInventory2;
              continue;
            }
            continue;
          case 8:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Card records take the same path as field 7: an existing collection is reused, or a
            // new List is made, and consecutive field-8 records are appended.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory1 = message.UpdatedCardInventory;
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory2 = updatedCardInventory1;
            if (updatedCardInventory1 == null)
              updatedCardInventory1 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
            int fieldNumber2 = reader.FieldNumber;
            do
            {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              global::Ixnovio.Communication.Protobuf.CardProto item = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.CardProto) null, reader);
              global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
              ((System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto>) updatedCardInventory1).Add(item);
            }
            while (reader.TryReadFieldHeader(fieldNumber2));
            // Assigned only when a new list was created, for the same reason as field 7.
            updatedCardInventory2 = updatedCardInventory1 == updatedCardInventory2 ? null : updatedCardInventory1;
            if (updatedCardInventory2 != null)
            {
              message.UpdatedCardInventory = updatedCardInventory2;
              continue;
            }
            continue;
          case 9:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Transaction records under field 9 follow the same reuse-or-create and append logic.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue1 = message.InventoryQueue;
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue2 = inventoryQueue1;
            if (inventoryQueue1 == null)
              inventoryQueue1 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
            int fieldNumber3 = reader.FieldNumber;
            do
            {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              global::Ixnovio.Communication.Protobuf.TransactionProto item = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.TransactionProto) null, reader);
              global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
              ((System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>) inventoryQueue1).Add(item);
            }
            while (reader.TryReadFieldHeader(fieldNumber3));
            // Reassigned only when the list is new, for the same reason as field 7.
            inventoryQueue2 = inventoryQueue1 == inventoryQueue2 ? null : inventoryQueue1;
            if (inventoryQueue2 != null)
            {
              message.InventoryQueue = inventoryQueue2;
              continue;
            }
            continue;
          case 10:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // UpdatedAchievements is already a List, so items are added directly, with no cast to
            // ICollection.
            System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements1 = message.UpdatedAchievements;
            System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements2 = updatedAchievements1;
            if (updatedAchievements1 == null)
              updatedAchievements1 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
            int fieldNumber4 = reader.FieldNumber;
            do
            {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto item = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto) null, reader);
              global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
              updatedAchievements1.Add(item);
            }
            while (reader.TryReadFieldHeader(fieldNumber4));
            // Same new-list-only reassignment as the other repeated fields.
            updatedAchievements2 = updatedAchievements1 == updatedAchievements2 ? null : updatedAchievements1;
            if (updatedAchievements2 != null)
            {
              message.UpdatedAchievements = updatedAchievements2;
              continue;
            }
            continue;
          case 11:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Alert icons under field 11 are read with the same repeated-field loop.
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons1 = message.AlertIcons;
            System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons2 = alertIcons1;
            if (alertIcons1 == null)
              alertIcons1 = new System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
            int fieldNumber5 = reader.FieldNumber;
            do
            {
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
              global::Ixnovio.Communication.Protobuf.AlertIconProto item = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.AlertIconProto) null, reader);
              global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
              ((System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>) alertIcons1).Add(item);
            }
            while (reader.TryReadFieldHeader(fieldNumber5));
            // Reassigned only when the list is new, for the same reason as field 7.
            alertIcons2 = alertIcons1 == alertIcons2 ? null : alertIcons1;
            if (alertIcons2 != null)
            {
              message.AlertIcons = alertIcons2;
              continue;
            }
            continue;
          case 12:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // The current CollectedTax is passed in as the merge target. If field 12 appears more
            // than once, or the message already had a value, the nested fields are merged into
            // that same object instead of replacing it.
            global::Ixnovio.Communication.Protobuf.ResourceProto collectedTax = message.CollectedTax;
            global::ProtoBuf.SubItemToken collectedTaxToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
            global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = global::Ixnovio.Communication.Protobuf.Serializer.Read(collectedTax, reader);
            global::ProtoBuf.ProtoReader.EndSubItem(collectedTaxToken, reader);
            // The nested Read's result is stored only when non-null, so a null result cannot clear
            // an existing CollectedTax.
            if (resourceProto != null)
            {
              message.CollectedTax = resourceProto;
              continue;
            }
            continue;
          case 13:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Reads the nested timestamp written by BclHelpers.WriteDateTime. Because Write always
            // emits field 13, a round trip always sets this property.
            System.DateTime dateTime = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
            message.TaxLastCollectedAt = dateTime;
            continue;
          case 14:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Reads the plain varint from WriteInt32, so a ten-byte negative encoding decodes back
            // to the same negative value.
            int taxReserve = reader.ReadInt32();
            message.TaxReserve = taxReserve;
            continue;
          case 15:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Null-guarded like the other strings; field 15 is the last one the switch recognises.
            string adInstanceId = reader.ReadString();
            if (adInstanceId != null)
            {
              message.AdInstanceId = adInstanceId;
              continue;
            }
            continue;
          // An unknown field number still causes the instance to be created, then SkipField
          // consumes the field according to its wire type. This lets newer senders add fields
          // without breaking this reader. The skipped data is not stored anywhere.
          default:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            reader.SkipField();
            continue;
        }
      }
      // A message with no fields at all, such as a zero-length sub-item, still yields a new
      // registered instance, so callers get an object with default values rather than null.
      if (message == null)
      {
        global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse instance = new global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse();
        global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
        message = instance;
      }
      return message;
    }

    /// <summary>
    /// Serializes the purchase request as two fields: PurchaseType as a varint under field 1,
    /// written only when non-zero, and Receipt under field 2. Subclasses are rejected like the
    /// other Write methods.
    /// </summary>
    private static void Write(global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest message, global::ProtoBuf.ProtoWriter writer)
    {
      if (message.GetType() != typeof (global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest))
        global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest), message.GetType());
      uint purchaseType = message.PurchaseType;
      if (purchaseType != 0U)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(purchaseType, writer);
      }
      // Receipt is the final field, so a null receipt simply ends the message. For example,
      // PurchaseType 0 with a null receipt produces an empty message.
      string receipt = message.Receipt;
      if (receipt == null)
        return;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
      global::ProtoBuf.ProtoWriter.WriteString(receipt, writer);
    }

    /// <summary>
    /// Decodes the purchase request with the same lazy-create and merge rules as the ad-watch Read.
    /// Field 1 overwrites PurchaseType, field 2 sets Receipt when the result is non-null, and every
    /// other field is skipped.
    /// </summary>
    private static global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest Read(global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest message, global::ProtoBuf.ProtoReader reader)
    {
      int field;
      while ((field = reader.ReadFieldHeader()) > 0)
      {
        switch (field)
        {
          case 1:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest instance = new global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // Unsigned varint, matching WriteUInt32. A repeated field 1 leaves the last value
            // read.
            uint purchaseType = reader.ReadUInt32();
            message.PurchaseType = purchaseType;
            continue;
          case 2:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest instance = new global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            // The null guard keeps an existing Receipt when a merge reads back null.
            string receipt = reader.ReadString();
            if (receipt != null)
            {
              message.Receipt = receipt;
              continue;
            }
            continue;
          // Unknown fields are skipped after the instance exists, so an input made only of unknown
          // fields still returns a non-null object.
          default:
            if (message == null)
            {
              global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest instance = new global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest();
              global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
              message = instance;
            }
            reader.SkipField();
            continue;
        }
      }
      // Covers input with no fields at all, so the method never returns null.
      if (message == null)
      {
        global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest instance = new global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest();
        global::ProtoBuf.ProtoReader.NoteObject(instance, reader);
        message = instance;
      }
      return message;
    }

    /// <summary>
    /// Serializes the purchase response with the same field numbers, wire types and
    /// default-skipping rules as fields 1 to 9 of the ad-watch response, so those shared fields
    /// have the same encoding in both messages. It writes no field beyond 9.
    /// </summary>
    private static void Write(global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoResponse message, global::ProtoBuf.ProtoWriter writer)
    {
      if (message.GetType() != typeof (global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoResponse))
        global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoResponse), message.GetType());
      bool success = message.Success;
      if (success)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
      }
      string errorDetails = message.ErrorDetails;
      if (errorDetails != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
      }
      uint errorType = message.ErrorType;
      if (errorType != 0U)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
      }
      // Doubles use Fixed64, so a non-zero charge costs eight bytes; as above, -0.0 is dropped and
      // NaN is written.
      double unitCharge = message.RequestUnitCharge;
      if (unitCharge != 0.0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, writer);
        global::ProtoBuf.ProtoWriter.WriteDouble(unitCharge, writer);
      }
      string correlationId = message.CorrelationId;
      if (correlationId != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
      }
      // Written only when true, as in the ad-watch response.
      bool notifications = message.PendingPushNotifications;
      if (notifications)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
        global::ProtoBuf.ProtoWriter.WriteBoolean(notifications, writer);
      }
      // Each resource becomes its own field-7 sub-message; a null or empty sequence writes
      // nothing.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = message.UpdatedPlayerInventory;
      if (updatedPlayerInventory != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.ResourceProto item in updatedPlayerInventory)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // Cards become separate field-8 sub-messages under the same rule.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = message.UpdatedCardInventory;
      if (updatedCardInventory != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.CardProto item in updatedCardInventory)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
          global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
          global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
        }
      }
      // Field 9 is the last field, so a null queue ends the method. Any later field would have to
      // be written before this return.
      System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = message.InventoryQueue;
      if (inventoryQueue == null)
        return;
      // Each transaction is written as its own length-prefixed field-9 record, so an empty queue
      // produces no output for this field.
      foreach (global::Ixnovio.Communication.Protobuf.TransactionProto item in inventoryQueue)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
        global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
        global::Ixnovio.Communication.Protobuf.Serializer.Write(item, writer);
        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
      }
    }
  }
}
