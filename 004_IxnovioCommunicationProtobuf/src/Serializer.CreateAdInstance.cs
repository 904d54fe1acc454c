/*
 * Converts two server response messages to and from the protobuf wire format through
 * protobuf-net's low-level ProtoWriter and ProtoReader, as one part of the partial Serializer type
 * model. Each Write method emits the message's fields in ascending field-number order and leaves
 * out most default values. Repeated members go out as one length-delimited sub-message per
 * element, delegating to the element type's own Write overload. Read pulls field headers until the
 * message ends and creates the response object lazily on the first field. It appends repeated
 * entries to any list the object already holds. Only CreateAdInstanceProtoResponse has a reader
 * here, and the two messages number their trailing ad-instance field differently, so their bytes
 * are not interchangeable.
 */
using System;
using System.Collections.Generic;

namespace Ixnovio.Communication.Protobuf
{
  #pragma warning disable CS1591, CS0612, CS3021
  public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
  {
    /// <summary>
    /// Serializes one CreateAdInstanceProtoResponse into dest, field by field from 1 to 20. The
    /// caller is expected to have opened any enclosing sub-item already, because this method writes
    /// only the bare fields. A scalar that equals its default writes nothing, so a reader sees it
    /// as absent rather than as an explicit value.
    /// </summary>
    private static void Write(global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse obj, global::ProtoBuf.ProtoWriter dest)
    {
      // The check is on the exact type, so a subclass instance is rejected before any bytes are
      // written. This writer knows only this class's fields and would silently drop anything a
      // derived type added.
      if ((object) obj.GetType() != (object) typeof (global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse))
        global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse), obj.GetType());
      // False is the wire default for a bool, so only true is written. An unsuccessful response
      // therefore carries no field 1 at all.
      bool flag = obj.Success;
      if (flag)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(flag, dest);
      }
      string str = obj.ErrorDetails;
      if (str != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.ProtoWriter.WriteString(str, dest);
      }
      // Because the value is unsigned, the test above is the same as "not zero". ErrorType 0 is
      // omitted, while 3 is written as a one-byte varint after the header.
      uint num = obj.ErrorType;
      if (num > 0U)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteUInt32(num, dest);
      }
      double requestUnitCharge = obj.RequestUnitCharge;
      // The inequality test also omits negative zero, because -0.0 compares equal to 0.0. NaN
      // compares unequal to everything, so a NaN charge is written.
      if (requestUnitCharge != 0.0)
      {
        // A double goes out as Fixed64, always eight bytes little-endian, rather than as a varint.
        // The matching Read case uses ReadDouble for the same reason.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, dest);
        global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, dest);
      }
      string correlationId = obj.CorrelationId;
      if (correlationId != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.ProtoWriter.WriteString(correlationId, dest);
      }
      bool pendingPushNotifications = obj.PendingPushNotifications;
      if (pendingPushNotifications)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, dest);
      }
      // Each element of a repeated field gets its own header with the same field number, so three
      // resources produce three field-7 entries. A null sequence writes nothing, and so does an
      // empty one, so the reader cannot tell them apart.
      IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
      if (updatedPlayerInventory != null)
      {
        using (IEnumerator<global::Ixnovio.Communication.Protobuf.ResourceProto> enumerator = updatedPlayerInventory.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = enumerator.Current;
            // WireType.String marks the element as length-delimited. StartSubItem and EndSubItem
            // bracket the nested Write so the writer can fill in the element's byte length once
            // its contents are known, and the token returned by StartSubItem must be passed back
            // to the matching EndSubItem.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) resourceProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(resourceProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = obj.UpdatedCardInventory;
      if (updatedCardInventory != null)
      {
        // Works the same way as the resource loop above, but uses foreach over the sequence
        // instead of driving the enumerator by hand. Every card becomes its own field-8
        // sub-message.
        foreach (global::Ixnovio.Communication.Protobuf.CardProto cardProto in updatedCardInventory)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
          global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) cardProto, dest);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(cardProto, dest);
          global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
      }
      IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = obj.InventoryQueue;
      if (inventoryQueue != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.TransactionProto transactionProto in inventoryQueue)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
          global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) transactionProto, dest);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(transactionProto, dest);
          global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
      }
      // The property is typed as a concrete List, so its struct enumerator is used directly. The
      // encoding per achievement matches the other repeated fields: a field-10 header followed by
      // a length-delimited sub-message.
      List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements = obj.UpdatedAchievements;
      if (updatedAchievements != null)
      {
        using (List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>.Enumerator enumerator = updatedAchievements.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievementProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) achievementProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(achievementProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = obj.AlertIcons;
      if (alertIcons != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.AlertIconProto alertIconProto in alertIcons)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, dest);
          global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) alertIconProto, dest);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(alertIconProto, dest);
          global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
      }
      List<global::Ixnovio.Communication.Protobuf.BuildingProto> updatedOutposts = obj.UpdatedOutposts;
      if (updatedOutposts != null)
      {
        using (List<global::Ixnovio.Communication.Protobuf.BuildingProto>.Enumerator enumerator = updatedOutposts.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.BuildingProto buildingProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) buildingProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(buildingProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      // Field 13 has the same element type as field 7 but is written as a separate repeated field.
      // A reader tells the two lists apart only by their field number.
      IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> collectedResources = obj.CollectedResources;
      if (collectedResources != null)
      {
        using (IEnumerator<global::Ixnovio.Communication.Protobuf.ResourceProto> enumerator = collectedResources.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) resourceProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(resourceProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      // Unlike the scalar fields, this timestamp is written on every call, even when it holds
      // DateTime's default value. BclHelpers writes a DateTime as a nested message, which is why
      // the header uses WireType.String.
      DateTime taxLastCollectedAt = obj.TaxLastCollectedAt;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
      global::ProtoBuf.BclHelpers.WriteDateTime(taxLastCollectedAt, dest);
      int taxReserve = obj.TaxReserve;
      // Zero is omitted. A negative reserve is still written as a plain Int32 varint, and standard
      // protobuf encoding spends ten bytes on any negative int32, for example -1.
      if (taxReserve != 0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(taxReserve, dest);
      }
      // Both tax-boost timestamps are written unconditionally, in the same way as field 14.
      // Because of this, these three DateTime fields are present in every encoded message.
      DateTime taxBoostStartAt = obj.TaxBoostStartAt;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
      global::ProtoBuf.BclHelpers.WriteDateTime(taxBoostStartAt, dest);
      DateTime taxBoostEndAt = obj.TaxBoostEndAt;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, dest);
      global::ProtoBuf.BclHelpers.WriteDateTime(taxBoostEndAt, dest);
      uint taxBoostMultiplier = obj.TaxBoostMultiplier;
      if (taxBoostMultiplier > 0U)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteUInt32(taxBoostMultiplier, dest);
      }
      TimeSpan taxBoostDuration = obj.TaxBoostDuration;
      // A zero-length duration is omitted. Any other duration, including a negative one, is
      // written through BclHelpers as a nested message under field 19.
      if (!(taxBoostDuration == TimeSpan.Zero))
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.BclHelpers.WriteTimeSpan(taxBoostDuration, dest);
      }
      string adInstanceId = obj.AdInstanceId;
      // AdInstanceId is the last field, so returning on null just ends the message without field
      // 20. A non-null value, even an empty string, is still written.
      if (adInstanceId == null)
        return;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, dest);
      global::ProtoBuf.ProtoWriter.WriteString(adInstanceId, dest);
    }

    /// <summary>
    /// Deserializes a CreateAdInstanceProtoResponse from source. It fills obj when the caller
    /// passes one in and otherwise creates a new instance. Fields that are absent from the stream
    /// leave the instance's current values untouched. A field number that appears more than once is
    /// handled by the last scalar value winning, while repeated-field entries accumulate.
    /// </summary>
    private static global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse Read(
      global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse obj,
      global::ProtoBuf.ProtoReader source)
    {
      int num1;
      // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
      // loop. Each positive result is a field number whose value must be consumed in full by
      // exactly one case before the next header is read.
      while ((num1 = source.ReadFieldHeader()) > 0)
      {
        switch (num1)
        {
          case 1:
            // The instance is created only when the first field arrives, whatever its number. This
            // same block repeats in every case and once more after the loop.
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              // NoteObject registers the new instance with the reader as the object under
              // construction. Registering before any value is read keeps the reader's bookkeeping
              // in step with the object that is being filled.
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // A repeated field 1 overwrites the earlier value. For example, true followed by false
            // ends with Success set to false.
            bool flag1 = source.ReadBoolean();
            obj.Success = flag1;
            continue;
          case 2:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Only a non-null result is assigned, so ErrorDetails keeps its previous value
            // otherwise. An empty string read from the wire is assigned like any other value.
            string str1 = source.ReadString();
            if (str1 != null)
            {
              obj.ErrorDetails = str1;
              continue;
            }
            continue;
          case 3:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // The value is read as an unsigned varint to mirror WriteUInt32. A field value larger
            // than uint's range is handled by the reader, not by this method.
            uint num2 = source.ReadUInt32();
            obj.ErrorType = num2;
            continue;
          case 4:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            double num3 = source.ReadDouble();
            obj.RequestUnitCharge = num3;
            continue;
          case 5:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            string str2 = source.ReadString();
            if (str2 != null)
            {
              obj.CorrelationId = str2;
              continue;
            }
            continue;
          case 6:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            bool flag2 = source.ReadBoolean();
            obj.PendingPushNotifications = flag2;
            continue;
          case 7:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // When the object already holds a sequence, new elements are appended to it instead of
            // replacing it. A null property is given a fresh List.
            IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory1 = obj.UpdatedPlayerInventory;
            // The original reference is kept so that, after reading, the method can tell whether a
            // new list was created and needs to be assigned back.
            IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> protoList1 = updatedPlayerInventory1;
            if (updatedPlayerInventory1 == null)
              updatedPlayerInventory1 = (IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto>) new List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
            // The current field number is saved so the do-while loop below can keep consuming
            // consecutive field-7 entries without going back through the switch.
            int fieldNumber1 = source.FieldNumber;
            // Each pass reads one length-delimited ResourceProto through its own Read overload,
            // starting from null so a new element is built each time. TryReadFieldHeader consumes
            // the next header only when it repeats the same field number. For example, headers 7,
            // 7, 8 add two resources and then leave header 8 for the outer loop.
            do
            {
              ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto> resourceProtos = (ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>) updatedPlayerInventory1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.ResourceProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              resourceProtos.Add(resourceProto);
            }
            while (source.TryReadFieldHeader(fieldNumber1));
            // If the property already held the sequence, the elements went straight into it and
            // there is nothing to assign. Only a newly created list is stored back. If field-7
            // entries are split by another field, the second run finds that stored list and
            // appends to it.
            IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> resourceProtos1 = (object) protoList1 == (object) updatedPlayerInventory1 ? (IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto>) null : updatedPlayerInventory1;
            if (resourceProtos1 != null)
            {
              obj.UpdatedPlayerInventory = resourceProtos1;
              continue;
            }
            continue;
          case 8:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Same pattern as field 7: reuse any existing card sequence or start a List, read each
            // field-8 sub-message as a CardProto, and assign only a newly created list.
            IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory1 = obj.UpdatedCardInventory;
            IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> cardProtos1 = updatedCardInventory1;
            if (updatedCardInventory1 == null)
              updatedCardInventory1 = (IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto>) new List<global::Ixnovio.Communication.Protobuf.CardProto>();
            int fieldNumber2 = source.FieldNumber;
            do
            {
              ICollection<global::Ixnovio.Communication.Protobuf.CardProto> cardProtos2 = (ICollection<global::Ixnovio.Communication.Protobuf.CardProto>) updatedCardInventory1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.CardProto cardProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.CardProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              cardProtos2.Add(cardProto);
            }
            while (source.TryReadFieldHeader(fieldNumber2));
            IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> cardProtos3 = (object) cardProtos1 == (object) updatedCardInventory1 ? (IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto>) null : updatedCardInventory1;
            if (cardProtos3 != null)
            {
              obj.UpdatedCardInventory = cardProtos3;
              continue;
            }
            continue;
          case 9:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Same pattern for field 9. Every consecutive TransactionProto entry is appended in
            // wire order, so queue order follows the order the entries were written in.
            IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue1 = obj.InventoryQueue;
            IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> transactionProtos1 = inventoryQueue1;
            if (inventoryQueue1 == null)
              inventoryQueue1 = (IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto>) new List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
            int fieldNumber3 = source.FieldNumber;
            do
            {
              ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto> transactionProtos2 = (ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>) inventoryQueue1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.TransactionProto transactionProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.TransactionProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              transactionProtos2.Add(transactionProto);
            }
            while (source.TryReadFieldHeader(fieldNumber3));
            IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> transactionProtos3 = (object) transactionProtos1 == (object) inventoryQueue1 ? (IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto>) null : inventoryQueue1;
            if (transactionProtos3 != null)
            {
              obj.InventoryQueue = transactionProtos3;
              continue;
            }
            continue;
          case 10:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // The property is a concrete List here, so no ICollection cast is needed and elements
            // are added to it directly. The reference comparison afterward still avoids
            // reassigning a list the object already owns.
            List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements1 = obj.UpdatedAchievements;
            List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> achievementProtoList1 = updatedAchievements1;
            if (updatedAchievements1 == null)
              updatedAchievements1 = new List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
            int fieldNumber4 = source.FieldNumber;
            do
            {
              List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> achievementProtoList2 = updatedAchievements1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievementProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              achievementProtoList2.Add(achievementProto);
            }
            while (source.TryReadFieldHeader(fieldNumber4));
            List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> achievementProtoList3 = (object) achievementProtoList1 == (object) updatedAchievements1 ? (List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>) null : updatedAchievements1;
            if (achievementProtoList3 != null)
            {
              obj.UpdatedAchievements = achievementProtoList3;
              continue;
            }
            continue;
          case 11:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Same append-or-create pattern for field 11, with each AlertIconProto read as its own
            // sub-message.
            IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons1 = obj.AlertIcons;
            IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIconProtos1 = alertIcons1;
            if (alertIcons1 == null)
              alertIcons1 = (IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto>) new List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
            int fieldNumber5 = source.FieldNumber;
            do
            {
              ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIconProtos2 = (ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>) alertIcons1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.AlertIconProto alertIconProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.AlertIconProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              alertIconProtos2.Add(alertIconProto);
            }
            while (source.TryReadFieldHeader(fieldNumber5));
            IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIconProtos3 = (object) alertIconProtos1 == (object) alertIcons1 ? (IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto>) null : alertIcons1;
            if (alertIconProtos3 != null)
            {
              obj.AlertIcons = alertIconProtos3;
              continue;
            }
            continue;
          case 12:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Same pattern for field 12, using the concrete BuildingProto List that the property
            // already exposes.
            List<global::Ixnovio.Communication.Protobuf.BuildingProto> updatedOutposts1 = obj.UpdatedOutposts;
            List<global::Ixnovio.Communication.Protobuf.BuildingProto> buildingProtoList1 = updatedOutposts1;
            if (updatedOutposts1 == null)
              updatedOutposts1 = new List<global::Ixnovio.Communication.Protobuf.BuildingProto>();
            int fieldNumber6 = source.FieldNumber;
            do
            {
              List<global::Ixnovio.Communication.Protobuf.BuildingProto> buildingProtoList2 = updatedOutposts1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.BuildingProto buildingProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.BuildingProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              buildingProtoList2.Add(buildingProto);
            }
            while (source.TryReadFieldHeader(fieldNumber6));
            List<global::Ixnovio.Communication.Protobuf.BuildingProto> buildingProtoList3 = (object) buildingProtoList1 == (object) updatedOutposts1 ? (List<global::Ixnovio.Communication.Protobuf.BuildingProto>) null : updatedOutposts1;
            if (buildingProtoList3 != null)
            {
              obj.UpdatedOutposts = buildingProtoList3;
              continue;
            }
            continue;
          case 13:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Field 13 fills CollectedResources, a separate sequence from field 7 even though both
            // hold ResourceProto elements.
            IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> collectedResources1 = obj.CollectedResources;
            IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> protoList2 = collectedResources1;
            if (collectedResources1 == null)
              collectedResources1 = (IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto>) new List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
            int fieldNumber7 = source.FieldNumber;
            do
            {
              ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto> resourceProtos = (ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>) collectedResources1;
              global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
              global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.ResourceProto) null, source);
              global::ProtoBuf.ProtoReader.EndSubItem(token, source);
              resourceProtos.Add(resourceProto);
            }
            while (source.TryReadFieldHeader(fieldNumber7));
            IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> resourceProtos2 = (object) protoList2 == (object) collectedResources1 ? (IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto>) null : collectedResources1;
            if (resourceProtos2 != null)
            {
              obj.CollectedResources = resourceProtos2;
              continue;
            }
            continue;
          case 14:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // BclHelpers.ReadDateTime consumes the nested message that WriteDateTime produced.
            // Because the writer always emits fields 14, 16 and 17, a message from that writer
            // sets all three timestamps.
            DateTime dateTime1 = global::ProtoBuf.BclHelpers.ReadDateTime(source);
            obj.TaxLastCollectedAt = dateTime1;
            continue;
          case 15:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Read as a signed varint to match WriteInt32, so a ten-byte negative encoding comes
            // back as the original negative value.
            int num4 = source.ReadInt32();
            obj.TaxReserve = num4;
            continue;
          case 16:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            DateTime dateTime2 = global::ProtoBuf.BclHelpers.ReadDateTime(source);
            obj.TaxBoostStartAt = dateTime2;
            continue;
          case 17:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            DateTime dateTime3 = global::ProtoBuf.BclHelpers.ReadDateTime(source);
            obj.TaxBoostEndAt = dateTime3;
            continue;
          case 18:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            uint num5 = source.ReadUInt32();
            obj.TaxBoostMultiplier = num5;
            continue;
          case 19:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Consumes the nested TimeSpan message written under field 19. When that field is
            // absent, TaxBoostDuration keeps whatever the instance already held.
            TimeSpan timeSpan = global::ProtoBuf.BclHelpers.ReadTimeSpan(source);
            obj.TaxBoostDuration = timeSpan;
            continue;
          case 20:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // AdInstanceId is field 20 in this message. The outpost-collection response writes its
            // AdInstanceId under field 14, so bytes from one message type would land in the wrong
            // property if read as the other.
            string str3 = source.ReadString();
            if (str3 != null)
            {
              obj.AdInstanceId = str3;
              continue;
            }
            continue;
          default:
            if (obj == null)
            {
              global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
              global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
              obj = instanceProtoResponse;
            }
            // Unknown field numbers, such as a field 21 from a sender with a newer schema, are
            // skipped according to their wire type. This lets the rest of the message still be
            // read.
            source.SkipField();
            continue;
        }
      }
      // Reached when the message has no fields at all, for example a zero-length sub-item.
      // Creating the instance here means Read never returns null.
      if (obj == null)
      {
        global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse instanceProtoResponse = new global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse();
        global::ProtoBuf.ProtoReader.NoteObject((object) instanceProtoResponse, source);
        obj = instanceProtoResponse;
      }
      return obj;
    }

    /// <summary>
    /// Serializes an InitiateOutpostCollectionAdWatchProtoResponse. It shares fields 1 to 13 with
    /// CreateAdInstanceProtoResponse, same numbers and encodings, but has none of the tax fields,
    /// and it puts AdInstanceId at field 14.
    /// </summary>
    private static void Write(
      global::Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse obj,
      global::ProtoBuf.ProtoWriter dest)
    {
      // The exact-type check rejects subclasses here too, for the same reason as in the other
      // writer.
      if ((object) obj.GetType() != (object) typeof (global::Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse))
        global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (global::Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse), obj.GetType());
      // Fields 1 to 6 follow the same default-skipping rules as the other writer: false, null,
      // zero and 0.0 are left out.
      bool flag = obj.Success;
      if (flag)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(flag, dest);
      }
      string str = obj.ErrorDetails;
      if (str != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.ProtoWriter.WriteString(str, dest);
      }
      uint num = obj.ErrorType;
      if (num > 0U)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteUInt32(num, dest);
      }
      double requestUnitCharge = obj.RequestUnitCharge;
      if (requestUnitCharge != 0.0)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed64, dest);
        global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, dest);
      }
      string correlationId = obj.CorrelationId;
      if (correlationId != null)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.ProtoWriter.WriteString(correlationId, dest);
      }
      bool pendingPushNotifications = obj.PendingPushNotifications;
      if (pendingPushNotifications)
      {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, dest);
      }
      // The repeated fields 7 to 13 are encoded exactly as in CreateAdInstanceProtoResponse. Each
      // element is written as its own length-delimited sub-message under the field's number.
      IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = obj.UpdatedPlayerInventory;
      if (updatedPlayerInventory != null)
      {
        using (IEnumerator<global::Ixnovio.Communication.Protobuf.ResourceProto> enumerator = updatedPlayerInventory.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) resourceProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(resourceProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = obj.UpdatedCardInventory;
      if (updatedCardInventory != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.CardProto cardProto in updatedCardInventory)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
          global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) cardProto, dest);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(cardProto, dest);
          global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
      }
      IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = obj.InventoryQueue;
      if (inventoryQueue != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.TransactionProto transactionProto in inventoryQueue)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
          global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) transactionProto, dest);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(transactionProto, dest);
          global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
      }
      List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements = obj.UpdatedAchievements;
      if (updatedAchievements != null)
      {
        using (List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>.Enumerator enumerator = updatedAchievements.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievementProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) achievementProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(achievementProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = obj.AlertIcons;
      if (alertIcons != null)
      {
        foreach (global::Ixnovio.Communication.Protobuf.AlertIconProto alertIconProto in alertIcons)
        {
          global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, dest);
          global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) alertIconProto, dest);
          global::Ixnovio.Communication.Protobuf.Serializer.Write(alertIconProto, dest);
          global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
      }
      List<global::Ixnovio.Communication.Protobuf.BuildingProto> updatedOutposts = obj.UpdatedOutposts;
      if (updatedOutposts != null)
      {
        using (List<global::Ixnovio.Communication.Protobuf.BuildingProto>.Enumerator enumerator = updatedOutposts.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.BuildingProto buildingProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) buildingProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(buildingProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      // CollectedResources again uses field 13, separate from the player-inventory resources under
      // field 7.
      IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> collectedResources = obj.CollectedResources;
      if (collectedResources != null)
      {
        using (IEnumerator<global::Ixnovio.Communication.Protobuf.ResourceProto> enumerator = collectedResources.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            global::Ixnovio.Communication.Protobuf.ResourceProto resourceProto = enumerator.Current;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem((object) resourceProto, dest);
            global::Ixnovio.Communication.Protobuf.Serializer.Write(resourceProto, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
          }
        }
      }
      string adInstanceId = obj.AdInstanceId;
      // Field 14 carries AdInstanceId in this message, unlike the tax timestamp that field 14
      // holds in CreateAdInstanceProtoResponse. A null id ends the message here, while an empty
      // string is still written.
      if (adInstanceId == null)
        return;
      global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
      global::ProtoBuf.ProtoWriter.WriteString(adInstanceId, dest);
    }
  }
}
