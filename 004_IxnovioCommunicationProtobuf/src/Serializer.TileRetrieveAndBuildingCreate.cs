/*
 * Converts three message types to and from the protocol buffer wire format through protobuf-net's
 * ProtoWriter and ProtoReader: a tile retrieval response, a building creation response and a
 * building list item. Each Write method emits a field header, then a value, for every member that
 * differs from its default, and hands nested messages to the matching Write overload inside a
 * length-prefixed sub-item. Each Read method loops over field headers until the reader reports
 * none left, creating the target object on the first field it sees and dispatching on the field
 * number. Each Read fills repeated members by consuming consecutive headers with the same number.
 * Unknown numbers are skipped, so newer senders stay readable. Both response types share the
 * trailing fields 50, 51 and 52.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
namespace Ixnovio.Communication.Protobuf {
  public sealed partial class Serializer : TypeModel {
    /// <summary>
    /// Writes the tile retrieval response as fields 1 to 4 plus 50 to 52. The value must be
    /// non-null, because its runtime type is read before anything else. Nothing is written for a
    /// member left at its default, so an all-default response produces zero bytes.
    /// </summary>
    private static void Write(Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse value, ProtoWriter writer) {
      // The exact runtime type must match. An instance of a derived class is rejected here rather
      // than written with only the base members.
      if (value.GetType() != typeof(Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse)) ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse), value.GetType());
      {
        bool success = value.Success;
        // A false flag is omitted entirely, and the reader's default stands in for it. For
        // example, Success = true writes field 1 with value 1, while Success = false writes
        // nothing.
        if (success) {
          ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(success, writer);
        }
      }
      {
        string errorDetails = value.ErrorDetails;
        // A null string is skipped. An empty string is not null, so it is still written as field 2
        // with length zero.
        if (errorDetails != default(string)) {
          ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
          ProtoWriter.WriteString(errorDetails, writer);
        }
      }
      {
        uint errorType = value.ErrorType;
        // An error type of 0 is treated as "not set" and omitted, so 0 and absent are
        // indistinguishable on the wire.
        if (errorType != 0u) {
          ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(errorType, writer);
        }
      }
      // Repeated field 4 is written unpacked: each building gets its own header. A null sequence
      // and an empty sequence both produce no output.
      global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.BuildingProto> buildings = value.Buildings;
      if (buildings != null) {
        global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.BuildingProto> buildingEnumerator = buildings.GetEnumerator();
        try {
          while (buildingEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.BuildingProto building = buildingEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
              // StartSubItem opens a length-prefixed block, and the nested Write fills it.
              // EndSubItem must be paired with the same token so the length is patched in.
              // Skipping EndSubItem would leave the outer stream malformed.
              SubItemToken token = ProtoWriter.StartSubItem(building, writer);
              Write(building, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          // The enumerator is disposed in finally, so it is released even if a nested Write throws
          // partway through the sequence.
          global::System.IDisposable disposable = buildingEnumerator as global::System.IDisposable;
          if (disposable != null) disposable.Dispose();
        }
      }
      {
        double requestUnitCharge = value.RequestUnitCharge;
        // Field 50 is an IEEE double in 8 fixed bytes. Only 0.0 is skipped. Because -0.0 compares
        // equal to 0.0 it is skipped too, while NaN compares unequal and is written.
        if (requestUnitCharge != default(double)) {
          ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
          ProtoWriter.WriteDouble(requestUnitCharge, writer);
        }
      }
      {
        string correlationId = value.CorrelationId;
        // The correlation id follows the same null-skip rule as the error details. Its field
        // number, 51, is shared with the building creation response.
        if (correlationId != default(string)) {
          ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
          ProtoWriter.WriteString(correlationId, writer);
        }
      }
      {
        bool pendingPushNotifications = value.PendingPushNotifications;
        // Field 52 is emitted only when true, like Success.
        if (pendingPushNotifications) {
          ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
        }
      }
    }
    /// <summary>
    /// Rebuilds a tile retrieval response, merging into value when one is passed in and otherwise
    /// creating one lazily. A non-null instance is returned even for empty input.
    /// </summary>
    private static Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse Read(Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse value, ProtoReader reader) {
      int field;
      // ReadFieldHeader returns 0 at the end of the stream or of the enclosing sub-item, which
      // ends the loop. Fields may arrive in any order, and a repeated scalar number overwrites the
      // earlier value.
      while ((field = reader.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1: {
            // The object is created only when the first field arrives, and it is registered with
            // the reader through NoteObject before any member is set. Every case repeats this
            // check because any field may come first.
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            bool success = reader.ReadBoolean();
            value.Success = success;
            break;
          }
          case 2: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            string errorDetails = reader.ReadString();
            // A null result leaves the existing ErrorDetails untouched instead of clearing it.
            if (errorDetails != null) value.ErrorDetails = errorDetails;
            break;
          }
          case 3: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            uint errorType = reader.ReadUInt32();
            value.ErrorType = errorType;
            break;
          }
          case 4: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            // The existing list is kept and appended to, so buildings already present on a
            // passed-in value survive and the new ones follow them.
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.BuildingProto> buildings = value.Buildings;
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.BuildingProto> originalBuildings = buildings;
            if (buildings == null) buildings = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.BuildingProto>();
            // The current field number is captured so the do-while below can keep consuming
            // adjacent field-4 entries in one pass. The loop stops at the first header with a
            // different number.
            int fieldNumber = reader.FieldNumber;
            do {
              // The member is typed as an enumerable but must actually be a collection. A sequence
              // that is not an ICollection would fail this cast.
              global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.BuildingProto> collection = (global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.BuildingProto>) buildings;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                // Each element starts from a fresh default, so the nested Read always builds a new
                // building rather than reusing the previous element.
                Ixnovio.Communication.Protobuf.BuildingProto building = Read(default(Ixnovio.Communication.Protobuf.BuildingProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(building);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            // The property is only reassigned when a new list was created here. When the existing
            // list was appended to in place, no setter call is needed.
            if (!object.ReferenceEquals(originalBuildings, buildings)) value.Buildings = (global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.BuildingProto>)buildings;
            break;
          }
          case 50: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            // The double is read as the same 8 fixed bytes that field 50 was written with.
            double requestUnitCharge = reader.ReadDouble();
            value.RequestUnitCharge = requestUnitCharge;
            break;
          }
          case 51: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            string correlationId = reader.ReadString();
            if (correlationId != null) value.CorrelationId = correlationId;
            break;
          }
          case 52: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            bool pendingPushNotifications = reader.ReadBoolean();
            value.PendingPushNotifications = pendingPushNotifications;
            break;
          }
          default: {
            // Unknown field numbers still cause the object to be created, and then their payload
            // is skipped. Input containing only unrecognised fields therefore yields an empty
            // response rather than null.
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
            reader.SkipField();
            break;
          }
        }
      }
      // This covers input with no fields at all. A fresh default response is registered and
      // returned, so callers never receive null from this method.
      if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse(), reader);
      return value;
    }
    /// <summary>
    /// Writes the building creation response. Fields 2 and 3 are swapped relative to the tile
    /// response: here ErrorType is 2 and ErrorDetails is 3. Blocks cannot be copied between the two
    /// types without renumbering.
    /// </summary>
    private static void Write(Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse value, ProtoWriter writer) {
      if (value.GetType() != typeof(Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse)) ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse), value.GetType());
      {
        bool success = value.Success;
        // False is omitted, and true becomes field 1 with value 1.
        if (success) {
          ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(success, writer);
        }
      }
      {
        uint errorType = value.ErrorType;
        // A nonzero error type goes to field 2 as a varint. For example, 5 is written as the
        // single byte 0x05 after the header.
        if (errorType != 0u) {
          ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(errorType, writer);
        }
      }
      {
        string errorDetails = value.ErrorDetails;
        // A non-null error details string goes to field 3, length-prefixed UTF-8.
        if (errorDetails != default(string)) {
          ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
          ProtoWriter.WriteString(errorDetails, writer);
        }
      }
      // Each inventory resource is written as its own field-4 sub-message. An empty inventory
      // writes nothing, which the reader cannot tell apart from an absent one.
      global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = value.UpdatedPlayerInventory;
      if (updatedPlayerInventory != null) {
        global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.ResourceProto> playerInventoryEnumerator = updatedPlayerInventory.GetEnumerator();
        try {
          while (playerInventoryEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.ResourceProto resource = playerInventoryEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
              SubItemToken token = ProtoWriter.StartSubItem(resource, writer);
              Write(resource, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          // Disposal happens even when a nested Write throws.
          global::System.IDisposable playerInventoryDisposable = playerInventoryEnumerator as global::System.IDisposable;
          if (playerInventoryDisposable != null) playerInventoryDisposable.Dispose();
        }
      }
      // Card entries use field 5 and follow the same per-element sub-item pattern.
      global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = value.UpdatedCardInventory;
      if (updatedCardInventory != null) {
        global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.CardProto> cardInventoryEnumerator = updatedCardInventory.GetEnumerator();
        try {
          while (cardInventoryEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.CardProto card = cardInventoryEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
              SubItemToken token = ProtoWriter.StartSubItem(card, writer);
              Write(card, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          global::System.IDisposable cardInventoryDisposable = cardInventoryEnumerator as global::System.IDisposable;
          if (cardInventoryDisposable != null) cardInventoryDisposable.Dispose();
        }
      }
      // Queue transactions go to field 6 in enumeration order. The reader appends them in the same
      // order, so sequence is preserved across a round trip.
      global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = value.InventoryQueue;
      if (inventoryQueue != null) {
        global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueueEnumerator = inventoryQueue.GetEnumerator();
        try {
          while (inventoryQueueEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.TransactionProto transaction = inventoryQueueEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
              SubItemToken token = ProtoWriter.StartSubItem(transaction, writer);
              Write(transaction, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          global::System.IDisposable inventoryQueueDisposable = inventoryQueueEnumerator as global::System.IDisposable;
          if (inventoryQueueDisposable != null) inventoryQueueDisposable.Dispose();
        }
      }
      // This member is a concrete List, so its struct enumerator is used directly instead of the
      // interface enumerator used for the enumerable members above.
      global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> nextVacantCost = value.NextVacantCost;
      if (nextVacantCost != null) {
        global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>.Enumerator nextVacantCostEnumerator = nextVacantCost.GetEnumerator();
        try {
          while (nextVacantCostEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.ResourceProto cost = nextVacantCostEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
              SubItemToken token = ProtoWriter.StartSubItem(cost, writer);
              Write(cost, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          // The struct enumerator is disposed directly, without the type test needed for the
          // interface-typed enumerators.
          nextVacantCostEnumerator.Dispose();
        }
      }
      // Achievements use field 8, one sub-message each.
      global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements = value.UpdatedAchievements;
      if (updatedAchievements != null) {
        global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto>.Enumerator achievementEnumerator = updatedAchievements.GetEnumerator();
        try {
          while (achievementEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievement = achievementEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
              SubItemToken token = ProtoWriter.StartSubItem(achievement, writer);
              Write(achievement, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          achievementEnumerator.Dispose();
        }
      }
      {
        Ixnovio.Communication.Protobuf.BuildingProto createdBuilding = value.CreatedBuilding;
        // The single created building is field 9 and is omitted when null. There is no marker for
        // "absent", so the reader simply leaves its property unchanged.
        if (createdBuilding != null) {
          ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
          SubItemToken token = ProtoWriter.StartSubItem(createdBuilding, writer);
          Write(createdBuilding, writer);
          ProtoWriter.EndSubItem(token, writer);
        }
      }
      // Alert icons, field 10, are written unpacked like the other repeated messages.
      global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = value.AlertIcons;
      if (alertIcons != null) {
        global::System.Collections.Generic.IEnumerator<Ixnovio.Communication.Protobuf.AlertIconProto> alertIconEnumerator = alertIcons.GetEnumerator();
        try {
          while (alertIconEnumerator.MoveNext()) {
            Ixnovio.Communication.Protobuf.AlertIconProto alertIcon = alertIconEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
              SubItemToken token = ProtoWriter.StartSubItem(alertIcon, writer);
              Write(alertIcon, writer);
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          global::System.IDisposable alertIconDisposable = alertIconEnumerator as global::System.IDisposable;
          if (alertIconDisposable != null) alertIconDisposable.Dispose();
        }
      }
      {
        double requestUnitCharge = value.RequestUnitCharge;
        // Fields 50 to 52 use the same numbers and rules as in the tile response. A change here
        // should be mirrored there to keep both types consistent on the wire.
        if (requestUnitCharge != default(double)) {
          ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
          ProtoWriter.WriteDouble(requestUnitCharge, writer);
        }
      }
      {
        string correlationId = value.CorrelationId;
        if (correlationId != default(string)) {
          ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
          ProtoWriter.WriteString(correlationId, writer);
        }
      }
      {
        bool pendingPushNotifications = value.PendingPushNotifications;
        if (pendingPushNotifications) {
          ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
          ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
        }
      }
    }
    /// <summary>
    /// Rebuilds a building creation response. It creates the object lazily, appends repeated
    /// entries to existing lists and merges field 9 into any building already present.
    /// </summary>
    private static Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse Read(Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse value, ProtoReader reader) {
      int field;
      while ((field = reader.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            bool success = reader.ReadBoolean();
            // Success is set from field 1, and a later field 1 in the same stream overwrites an
            // earlier one.
            value.Success = success;
            break;
          }
          case 2: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            uint errorType = reader.ReadUInt32();
            // Field 2 is the error type here, matching the writer's numbering for this message.
            value.ErrorType = errorType;
            break;
          }
          case 3: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            string errorDetails = reader.ReadString();
            if (errorDetails != null) value.ErrorDetails = errorDetails;
            break;
          }
          case 4: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // Inventory entries are appended to the existing list when there is one, or to a new
            // list that is assigned back afterwards.
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.ResourceProto> playerInventory = value.UpdatedPlayerInventory;
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.ResourceProto> originalPlayerInventory = playerInventory;
            if (playerInventory == null) playerInventory = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>();
            int fieldNumber = reader.FieldNumber;
            do {
              global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.ResourceProto> collection = (global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.ResourceProto>) playerInventory;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                Ixnovio.Communication.Protobuf.ResourceProto resource = Read(default(Ixnovio.Communication.Protobuf.ResourceProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(resource);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            if (!object.ReferenceEquals(originalPlayerInventory, playerInventory)) value.UpdatedPlayerInventory = (global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>)playerInventory;
            break;
          }
          case 5: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // Card entries from field 5 are accumulated the same way as the inventory entries.
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.CardProto> cardInventory = value.UpdatedCardInventory;
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.CardProto> originalCardInventory = cardInventory;
            if (cardInventory == null) cardInventory = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.CardProto>();
            int fieldNumber = reader.FieldNumber;
            do {
              global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.CardProto> collection = (global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.CardProto>) cardInventory;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                Ixnovio.Communication.Protobuf.CardProto card = Read(default(Ixnovio.Communication.Protobuf.CardProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(card);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            if (!object.ReferenceEquals(originalCardInventory, cardInventory)) value.UpdatedCardInventory = (global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.CardProto>)cardInventory;
            break;
          }
          case 6: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // Transactions keep their wire order because each one is added as it is read.
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = value.InventoryQueue;
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.TransactionProto> originalInventoryQueue = inventoryQueue;
            if (inventoryQueue == null) inventoryQueue = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.TransactionProto>();
            int fieldNumber = reader.FieldNumber;
            do {
              global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.TransactionProto> collection = (global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.TransactionProto>) inventoryQueue;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                Ixnovio.Communication.Protobuf.TransactionProto transaction = Read(default(Ixnovio.Communication.Protobuf.TransactionProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(transaction);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            if (!object.ReferenceEquals(originalInventoryQueue, inventoryQueue)) value.InventoryQueue = (global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.TransactionProto>)inventoryQueue;
            break;
          }
          case 7: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // This member is a concrete List, so no ICollection cast is needed and the new list
            // can be assigned back without a conversion.
            global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> nextVacantCost = value.NextVacantCost;
            global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> originalNextVacantCost = nextVacantCost;
            if (nextVacantCost == null) nextVacantCost = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto>();
            int fieldNumber = reader.FieldNumber;
            do {
              global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.ResourceProto> collection = nextVacantCost;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                Ixnovio.Communication.Protobuf.ResourceProto cost = Read(default(Ixnovio.Communication.Protobuf.ResourceProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(cost);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            // The setter runs only when this code allocated the list. Appending to an existing
            // list already updated the object.
            if (!object.ReferenceEquals(originalNextVacantCost, nextVacantCost)) value.NextVacantCost = nextVacantCost;
            break;
          }
          case 8: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // Achievements from field 8 accumulate into the existing or a new list.
            global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> achievements = value.UpdatedAchievements;
            global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> originalAchievements = achievements;
            if (achievements == null) achievements = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
            int fieldNumber = reader.FieldNumber;
            do {
              global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.UpdatedAchievementProto> collection = achievements;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                Ixnovio.Communication.Protobuf.UpdatedAchievementProto achievement = Read(default(Ixnovio.Communication.Protobuf.UpdatedAchievementProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(achievement);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            if (!object.ReferenceEquals(originalAchievements, achievements)) value.UpdatedAchievements = achievements;
            break;
          }
          case 9: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // The current building, possibly null, is handed to the nested Read as its starting
            // instance, so a repeated field 9 can add to a building read earlier.
            Ixnovio.Communication.Protobuf.BuildingProto createdBuilding = value.CreatedBuilding;
            SubItemToken token = ProtoReader.StartSubItem(reader);
            Ixnovio.Communication.Protobuf.BuildingProto readBuilding;
            // The result is kept only when it is non-null. A null result cannot clear an existing
            // building.
            bool hasBuilding = ((readBuilding = Read(createdBuilding, reader)) != default(Ixnovio.Communication.Protobuf.BuildingProto));
            ProtoReader.EndSubItem(token, reader);
            // The assignment comes after EndSubItem, so the sub-item is fully consumed even if the
            // nested read produced nothing.
            if (hasBuilding) value.CreatedBuilding = readBuilding;
            break;
          }
          case 10: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // Alert icons from field 10 are cast to ICollection before adding, so the member must
            // hold a collection type.
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = value.AlertIcons;
            global::System.Collections.Generic.IEnumerable<Ixnovio.Communication.Protobuf.AlertIconProto> originalAlertIcons = alertIcons;
            if (alertIcons == null) alertIcons = new global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.AlertIconProto>();
            int fieldNumber = reader.FieldNumber;
            do {
              global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.AlertIconProto> collection = (global::System.Collections.Generic.ICollection<Ixnovio.Communication.Protobuf.AlertIconProto>) alertIcons;
              {
                SubItemToken token = ProtoReader.StartSubItem(reader);
                Ixnovio.Communication.Protobuf.AlertIconProto alertIcon = Read(default(Ixnovio.Communication.Protobuf.AlertIconProto), reader);
                ProtoReader.EndSubItem(token, reader);
                collection.Add(alertIcon);
              }
            } while (reader.TryReadFieldHeader(fieldNumber));
            if (!object.ReferenceEquals(originalAlertIcons, alertIcons)) value.AlertIcons = (global::System.Collections.Generic.List<Ixnovio.Communication.Protobuf.AlertIconProto>)alertIcons;
            break;
          }
          case 50: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            // Field 50 is read back as a fixed 8-byte double.
            double requestUnitCharge = reader.ReadDouble();
            value.RequestUnitCharge = requestUnitCharge;
            break;
          }
          case 51: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            string correlationId = reader.ReadString();
            // A null correlation id leaves the existing value untouched.
            if (correlationId != null) value.CorrelationId = correlationId;
            break;
          }
          case 52: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            bool pendingPushNotifications = reader.ReadBoolean();
            value.PendingPushNotifications = pendingPushNotifications;
            break;
          }
          default: {
            // Unrecognised fields are skipped by wire type, so payloads carrying numbers this
            // reader does not know still parse.
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
            reader.SkipField();
            break;
          }
        }
      }
      // Empty input still yields a registered, default-constructed response.
      if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse(), reader);
      return value;
    }
    /// <summary>
    /// Writes a building list item: a type id, a list of required research ids, an entry id, a
    /// current count, a map of maximum counts and an optional sample building.
    /// </summary>
    private static void Write(Ixnovio.Communication.Protobuf.BuildingListItemProto value, ProtoWriter writer) {
      if (value.GetType() != typeof(Ixnovio.Communication.Protobuf.BuildingListItemProto)) ThrowUnexpectedSubtype(typeof(Ixnovio.Communication.Protobuf.BuildingListItemProto), value.GetType());
      {
        uint buildingType = value.BuildingType;
        // A zero building type is omitted and reads back as the default.
        if (buildingType != 0u) {
          ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(buildingType, writer);
        }
      }
      // Research ids are written unpacked, one field-2 varint per id. The reader accepts this form
      // and the packed form. Duplicate ids are kept, because the list is written as-is.
      global::System.Collections.Generic.List<uint> requiredResearches = value.RequiredResearches;
      if (requiredResearches != null) {
        global::System.Collections.Generic.List<uint>.Enumerator researchEnumerator = requiredResearches.GetEnumerator();
        try {
          while (researchEnumerator.MoveNext()) {
            uint research = researchEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
              ProtoWriter.WriteUInt32(research, writer);
            }
          }
        } finally {
          researchEnumerator.Dispose();
        }
      }
      {
        uint buildingListEntry = value.BuildingListEntry;
        if (buildingListEntry != 0u) {
          ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
          ProtoWriter.WriteUInt32(buildingListEntry, writer);
        }
      }
      {
        int currentBuildingCount = value.CurrentBuildingCount;
        // A zero count is omitted. A negative count is still written as int32 varint, which takes
        // 10 bytes on the wire.
        if (currentBuildingCount != default(int)) {
          ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
          ProtoWriter.WriteInt32(currentBuildingCount, writer);
        }
      }
      // The dictionary goes out as repeated field 5, with each pair as a sub-message whose key is
      // field 1 and whose value is field 2. Enumeration order follows the dictionary, so the byte
      // order of entries is not fixed by insertion order.
      global::System.Collections.Generic.Dictionary<uint, uint> maxBuildingCount = value.MaxBuildingCount;
      if (maxBuildingCount != null) {
        global::System.Collections.Generic.Dictionary<uint, uint>.Enumerator maxCountEnumerator = maxBuildingCount.GetEnumerator();
        try {
          while (maxCountEnumerator.MoveNext()) {
            global::System.Collections.Generic.KeyValuePair<uint, uint> entry = maxCountEnumerator.Current;
            {
              ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
              // The pair has no object of its own, so null is passed as the sub-item's instance.
              SubItemToken token = ProtoWriter.StartSubItem(null, writer);
              uint key = entry.Key;
              // A zero key is omitted inside the pair. For example, key 0 with count 4 writes only
              // field 2 = 4, and the reader rebuilds key 0 from its default.
              if (key != 0u) {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(key, writer);
              }
              uint count = entry.Value;
              // A zero count is omitted the same way, so the pair {0: 0} is written as an empty
              // sub-item and reads back as the entry 0 → 0.
              if (count != 0u) {
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteUInt32(count, writer);
              }
              // The pair's sub-item is closed here so its length prefix is correct before the next
              // pair begins.
              ProtoWriter.EndSubItem(token, writer);
            }
          }
        } finally {
          maxCountEnumerator.Dispose();
        }
      }
      {
        Ixnovio.Communication.Protobuf.BuildingProto sampleBuilding = value.SampleBuilding;
        // The sample building is field 6 and is written only when non-null.
        if (sampleBuilding != null) {
          ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
          SubItemToken token = ProtoWriter.StartSubItem(sampleBuilding, writer);
          Write(sampleBuilding, writer);
          ProtoWriter.EndSubItem(token, writer);
        }
      }
    }
    /// <summary>
    /// Rebuilds a building list item, accepting both packed and unpacked research ids and
    /// rebuilding the map from key/value sub-messages.
    /// </summary>
    private static Ixnovio.Communication.Protobuf.BuildingListItemProto Read(Ixnovio.Communication.Protobuf.BuildingListItemProto value, ProtoReader reader) {
      int field;
      while ((field = reader.ReadFieldHeader()) > 0) {
        switch (field) {
          case 1: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            uint buildingType = reader.ReadUInt32();
            // A repeated field 1 overwrites the earlier type id.
            value.BuildingType = buildingType;
            break;
          }
          case 2: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            global::System.Collections.Generic.List<uint> requiredResearches = value.RequiredResearches;
            global::System.Collections.Generic.List<uint> originalResearches = requiredResearches;
            if (requiredResearches == null) requiredResearches = new global::System.Collections.Generic.List<uint>();
            // A length-delimited wire type means the ids are packed into one block. Any other wire
            // type means one id per header, which is the form this class writes. Both are added in
            // order.
            if (reader.WireType != WireType.String) {
              int fieldNumber = reader.FieldNumber;
              do {
                // In the unpacked form each header carries one id, and TryReadFieldHeader keeps
                // consuming while the next header is also field 2.
                requiredResearches.Add(reader.ReadUInt32());
              } while (reader.TryReadFieldHeader(fieldNumber));
            } else {
              // In the packed form all ids sit in one length-prefixed block. HasSubValue reports
              // whether varints remain before the block ends. For example, the packed bytes 03 01
              // 02 yield ids 1 and 2.
              SubItemToken token = ProtoReader.StartSubItem(reader);
              while (ProtoReader.HasSubValue(WireType.Variant, reader))
                requiredResearches.Add(reader.ReadUInt32());
              ProtoReader.EndSubItem(token, reader);
            }
            // The list is assigned back only when newly created. An existing list has already been
            // appended to.
            if (!object.ReferenceEquals(originalResearches, requiredResearches)) value.RequiredResearches = requiredResearches;
            break;
          }
          case 3: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            uint buildingListEntry = reader.ReadUInt32();
            value.BuildingListEntry = buildingListEntry;
            break;
          }
          case 4: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            // The count is read as int32, which restores negative values written by WriteInt32.
            int currentBuildingCount = reader.ReadInt32();
            value.CurrentBuildingCount = currentBuildingCount;
            break;
          }
          case 5: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            // An existing dictionary receives the incoming pairs, and missing entries are not
            // cleared.
            global::System.Collections.Generic.Dictionary<uint, uint> maxBuildingCount = value.MaxBuildingCount;
            if (maxBuildingCount == null) maxBuildingCount = new global::System.Collections.Generic.Dictionary<uint, uint>();
            do {
              // Both halves default to 0 for every pair, so a pair missing either field gets 0 for
              // it, matching the writer's zero omission.
              uint key = default(uint);
              uint count = default(uint);
              SubItemToken token = ProtoReader.StartSubItem(reader);
              // The outer field variable is reused here. This is harmless because the outer loop
              // reassigns it before it is checked again. Unknown fields inside a pair are skipped.
              while ((field = reader.ReadFieldHeader()) > 0)
                switch (field) {
                  case 1:
                    key = reader.ReadUInt32();
                    break;
                  case 2:
                    count = reader.ReadUInt32();
                    break;
                  default:
                    reader.SkipField();
                    break;
                }
              ProtoReader.EndSubItem(token, reader);
              // The indexer overwrites existing keys, so the last pair for a duplicated key wins.
              // For example, pairs 7 → 2 then 7 → 5 leave 7 → 5.
              maxBuildingCount[key] = count;
            } while (reader.TryReadFieldHeader(5));
            // The dictionary is assigned back unconditionally, whether it was the existing one or
            // newly created.
            value.MaxBuildingCount = maxBuildingCount;
            break;
          }
          case 6: {
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            // The current sample building is passed as the starting instance. The property is only
            // replaced when the nested read returns non-null.
            Ixnovio.Communication.Protobuf.BuildingProto sampleBuilding = value.SampleBuilding;
            SubItemToken token = ProtoReader.StartSubItem(reader);
            Ixnovio.Communication.Protobuf.BuildingProto readBuilding;
            bool hasBuilding = ((readBuilding = Read(sampleBuilding, reader)) != default(Ixnovio.Communication.Protobuf.BuildingProto));
            ProtoReader.EndSubItem(token, reader);
            if (hasBuilding) value.SampleBuilding = readBuilding;
            break;
          }
          default: {
            // Unknown fields are skipped after the object is created.
            if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
            reader.SkipField();
            break;
          }
        }
      }
      // Empty input returns a fresh, registered list item instead of null.
      if (value == null) ProtoReader.NoteObject(value = new Ixnovio.Communication.Protobuf.BuildingListItemProto(), reader);
      return value;
    }
  }
}
