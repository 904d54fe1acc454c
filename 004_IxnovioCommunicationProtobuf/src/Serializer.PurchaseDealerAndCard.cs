/*
 * Serializes three message types to and from the protobuf wire format for the Serializer type
 * model: a dealer purchase response, a card, and a collect-resource request. Each Write overload
 * emits fields in ascending field-number order and usually skips a field whose value is false,
 * zero or null. Nested messages are written as length-prefixed sub-items, and the matching Write
 * or Read overload for the nested type handles their contents. Each Read overload loops over field
 * headers until the current message or sub-item ends, and creates the target object the first time
 * it sees any field. Repeated fields are read in batches that append to any collection already on
 * the object.
 */
using System.Collections.Generic;

namespace Ixnovio.Communication.Protobuf
{
	public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
	{
		/// <summary>
		/// Writes a purchase response field by field. Callers must pass a non-null instance,
		/// because GetType is called on it before anything is written.
		/// </summary>
		private static void Write(PurchaseDealerProtoResponse instance, ProtoBuf.ProtoWriter writer)
		{
			// Only the exact type is accepted. A derived instance would lose its extra members, so
			// protobuf-net's ThrowUnexpectedSubtype is called instead.
			if (instance.GetType() != typeof(PurchaseDealerProtoResponse))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PurchaseDealerProtoResponse), instance.GetType());
			}
			// A false Success is not written. A reader that sees no field 1 keeps the property's
			// default, so false round-trips without costing any bytes.
			bool success = instance.Success;
			if (success)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
			}
			// Null is the only string value that is skipped. An empty string is still written as
			// field 2 with a zero length.
			string errorDetails = instance.ErrorDetails;
			if (errorDetails != null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(errorDetails, writer);
			}
			uint errorType = instance.ErrorType;
			if (errorType != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(errorType, writer);
			}
			// The test uses double comparison. -0.0 equals 0.0 and is skipped, while NaN is not
			// equal to 0.0 and is written as eight fixed bytes.
			double requestUnitCharge = instance.RequestUnitCharge;
			if (requestUnitCharge != 0.0)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Fixed64, writer);
				ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, writer);
			}
			// Each element becomes its own field 5 entry, not one packed block. Read gathers
			// consecutive field 5 entries into a single collection.
			IEnumerable<ResourceProto> updatedPlayerInventory = instance.UpdatedPlayerInventory;
			if (updatedPlayerInventory != null)
			{
				// The enumerator is disposed in finally, so a failure while writing an element
				// still releases it.
				IEnumerator<ResourceProto> enumerator = updatedPlayerInventory.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ResourceProto proto = enumerator.Current;
						ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
						// StartSubItem and EndSubItem must be paired around the nested Write. The
						// token lets the writer fill in the length prefix for the bytes written
						// between the two calls.
						ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(proto, writer);
						Write(proto, writer);
						ProtoBuf.ProtoWriter.EndSubItem(token, writer);
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			IEnumerable<CardProto> updatedCardInventory = instance.UpdatedCardInventory;
			if (updatedCardInventory != null)
			{
				IEnumerator<CardProto> enumerator2 = updatedCardInventory.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						CardProto proto2 = enumerator2.Current;
						ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
						ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoWriter.StartSubItem(proto2, writer);
						Write(proto2, writer);
						ProtoBuf.ProtoWriter.EndSubItem(token2, writer);
					}
				}
				finally
				{
					enumerator2.Dispose();
				}
			}
			// NextReset is written every time, with no default check. BclHelpers.WriteDateTime
			// encodes it as a nested value, which is why the header uses the String
			// (length-delimited) wire type.
			System.DateTime nextReset = instance.NextReset;
			ProtoBuf.ProtoWriter.WriteFieldHeader(7, ProtoBuf.WireType.String, writer);
			ProtoBuf.BclHelpers.WriteDateTime(nextReset, writer);
			// This repeats the field 5 pattern for field 8, walking the List directly. Each cost
			// entry is a separate length-delimited ResourceProto.
			List<ResourceProto> cost = instance.Cost;
			if (cost != null)
			{
				foreach (ResourceProto resourceProto in cost)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(8, ProtoBuf.WireType.String, writer);
					ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoWriter.StartSubItem(resourceProto, writer);
					Write(resourceProto, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token3, writer);
				}
			}
			// Only one card is written. Read merges any later field 9 into the card it already
			// holds rather than replacing it.
			CardProto card = instance.Card;
			if (card != null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(9, ProtoBuf.WireType.String, writer);
				ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoWriter.StartSubItem(card, writer);
				Write(card, writer);
				ProtoBuf.ProtoWriter.EndSubItem(token4, writer);
			}
			bool newCard = instance.NewCard;
			if (newCard)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(10, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteBoolean(newCard, writer);
			}
			// Transactions, achievements and alert icons (fields 11 to 13) each use the same
			// repeated sub-item layout. Each one delegates to its element type's Write overload.
			IEnumerable<TransactionProto> inventoryQueue = instance.InventoryQueue;
			if (inventoryQueue != null)
			{
				foreach (TransactionProto transactionProto in inventoryQueue)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(11, ProtoBuf.WireType.String, writer);
					ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoWriter.StartSubItem(transactionProto, writer);
					Write(transactionProto, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token5, writer);
				}
			}
			List<UpdatedAchievementProto> updatedAchievements = instance.UpdatedAchievements;
			if (updatedAchievements != null)
			{
				foreach (UpdatedAchievementProto updatedAchievementProto in updatedAchievements)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(12, ProtoBuf.WireType.String, writer);
					ProtoBuf.SubItemToken token6 = ProtoBuf.ProtoWriter.StartSubItem(updatedAchievementProto, writer);
					Write(updatedAchievementProto, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token6, writer);
				}
			}
			IEnumerable<AlertIconProto> alertIcons = instance.AlertIcons;
			if (alertIcons != null)
			{
				foreach (AlertIconProto alertIconProto in alertIcons)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(13, ProtoBuf.WireType.String, writer);
					ProtoBuf.SubItemToken token7 = ProtoBuf.ProtoWriter.StartSubItem(alertIconProto, writer);
					Write(alertIconProto, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token7, writer);
				}
			}
			// A CardType of 0 is omitted, like ErrorType. A reader therefore cannot tell an
			// explicit 0 from an absent field.
			uint cardType = instance.CardType;
			if (cardType != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(14, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(cardType, writer);
			}
			// Fields 51 and 52 follow straight after 14. Their larger numbers take two-byte
			// headers (51 << 3 | 2 = 410, which needs two varint bytes), but the layout is
			// otherwise the same.
			string correlationId = instance.CorrelationId;
			if (correlationId != null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(51, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(correlationId, writer);
			}
			bool pendingPushNotifications = instance.PendingPushNotifications;
			if (pendingPushNotifications)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(52, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
			}
		}

		/// <summary>
		/// Reads a purchase response. It fills the instance passed in, or creates one if null is
		/// passed, and returns that object. Fields may arrive in any order, and a repeated scalar
		/// field overwrites the earlier value.
		/// </summary>
		private static PurchaseDealerProtoResponse Read(PurchaseDealerProtoResponse instance, ProtoBuf.ProtoReader reader)
		{
			int num;
			// ReadFieldHeader returns 0 at the end of the current sub-item or stream, which ends
			// the loop. Each case consumes exactly its own field's payload.
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				switch (num)
				{
				case 1:
				{
					// The object is created only when the first field arrives. NoteObject
					// registers it with the reader so protobuf-net's reference tracking can find
					// it. Every case repeats this check because any field may come first.
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					bool flag = reader.ReadBoolean();
					instance.Success = flag;
					break;
				}
				case 2:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// The property is assigned only for a non-null string, so a value already on
					// the instance survives a null read.
					string text = reader.ReadString();
					if (text != null)
					{
						instance.ErrorDetails = text;
					}
					break;
				}
				case 3:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					uint errorType = reader.ReadUInt32();
					instance.ErrorType = errorType;
					break;
				}
				case 4:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					double requestUnitCharge = reader.ReadDouble();
					instance.RequestUnitCharge = requestUnitCharge;
					break;
				}
				case 5:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// When the property already holds a collection, new items are appended to it
					// in place. For example, two field 5 batches separated by another field give
					// one collection with both batches' items.
					IEnumerable<ResourceProto> updatedPlayerInventory = instance.UpdatedPlayerInventory;
					IEnumerable<ResourceProto> original = updatedPlayerInventory;
					// If the property is null, a List is created, and this new collection is the
					// only case that gets assigned back below.
					if (updatedPlayerInventory == null)
					{
						updatedPlayerInventory = new List<ResourceProto>();
					}
					// This records the field number so the do/while can keep reading elements
					// while the next header is the same field.
					int fieldNumber = reader.FieldNumber;
					do
					{
						// This cast requires an existing property value to implement
						// ICollection<ResourceProto>. A freshly created List always does.
						ICollection<ResourceProto> collection = (ICollection<ResourceProto>)updatedPlayerInventory;
						ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						ResourceProto item = Read((ResourceProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
						collection.Add(item);
					}
					while (reader.TryReadFieldHeader(fieldNumber));
					IEnumerable<ResourceProto> previous = original;
					// If the collection is the same object that was already on the property,
					// result is null and the property is left alone. Only a newly created list is
					// assigned.
					IEnumerable<ResourceProto> result = (previous == updatedPlayerInventory) ? null : updatedPlayerInventory;
					if (result != null)
					{
						instance.UpdatedPlayerInventory = result;
					}
					break;
				}
				case 6:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					IEnumerable<CardProto> updatedCardInventory = instance.UpdatedCardInventory;
					IEnumerable<CardProto> original = updatedCardInventory;
					if (updatedCardInventory == null)
					{
						updatedCardInventory = new List<CardProto>();
					}
					int fieldNumber2 = reader.FieldNumber;
					do
					{
						ICollection<CardProto> collection = (ICollection<CardProto>)updatedCardInventory;
						ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(reader);
						CardProto item2 = Read((CardProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token2, reader);
						collection.Add(item2);
					}
					while (reader.TryReadFieldHeader(fieldNumber2));
					IEnumerable<CardProto> previous = original;
					IEnumerable<CardProto> result = (previous == updatedCardInventory) ? null : updatedCardInventory;
					if (result != null)
					{
						instance.UpdatedCardInventory = result;
					}
					break;
				}
				case 7:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// BclHelpers.ReadDateTime reads the nested encoding that WriteDateTime
					// produces for field 7.
					System.DateTime nextReset = ProtoBuf.BclHelpers.ReadDateTime(reader);
					instance.NextReset = nextReset;
					break;
				}
				case 8:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// The cost list uses the same append-or-create logic as field 5. Because the
					// property is typed as List, no cast is needed.
					List<ResourceProto> cost = instance.Cost;
					List<ResourceProto> original = cost;
					if (cost == null)
					{
						cost = new List<ResourceProto>();
					}
					int fieldNumber3 = reader.FieldNumber;
					do
					{
						List<ResourceProto> list = cost;
						ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(reader);
						ResourceProto item = Read((ResourceProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token3, reader);
						list.Add(item);
					}
					while (reader.TryReadFieldHeader(fieldNumber3));
					List<ResourceProto> previous = original;
					List<ResourceProto> result = (previous == cost) ? null : cost;
					if (result != null)
					{
						instance.Cost = result;
					}
					break;
				}
				case 9:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// The existing card is passed into Read, so a second field 9 merges its fields
					// into the same CardProto instead of replacing it.
					CardProto card = instance.Card;
					ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(reader);
					// Read(CardProto) returns the passed card when there is one, so for an
					// existing card this assignment writes the same reference back.
					CardProto cardProto = Read(card, reader);
					ProtoBuf.ProtoReader.EndSubItem(token4, reader);
					CardProto readCard = cardProto;
					CardProto result = readCard;
					if (result != null)
					{
						instance.Card = result;
					}
					break;
				}
				case 10:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					bool newCard = reader.ReadBoolean();
					instance.NewCard = newCard;
					break;
				}
				case 11:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// Transactions, achievements and alert icons (fields 11 to 13) repeat the
					// collection pattern. The IEnumerable-typed properties need an ICollection
					// cast, and the List-typed one does not.
					IEnumerable<TransactionProto> inventoryQueue = instance.InventoryQueue;
					IEnumerable<TransactionProto> original = inventoryQueue;
					if (inventoryQueue == null)
					{
						inventoryQueue = new List<TransactionProto>();
					}
					int fieldNumber4 = reader.FieldNumber;
					do
					{
						ICollection<TransactionProto> collection = (ICollection<TransactionProto>)inventoryQueue;
						ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(reader);
						TransactionProto item2 = Read((TransactionProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token5, reader);
						collection.Add(item2);
					}
					while (reader.TryReadFieldHeader(fieldNumber4));
					IEnumerable<TransactionProto> previous = original;
					IEnumerable<TransactionProto> result = (previous == inventoryQueue) ? null : inventoryQueue;
					if (result != null)
					{
						instance.InventoryQueue = result;
					}
					break;
				}
				case 12:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					List<UpdatedAchievementProto> updatedAchievements = instance.UpdatedAchievements;
					List<UpdatedAchievementProto> original = updatedAchievements;
					if (updatedAchievements == null)
					{
						updatedAchievements = new List<UpdatedAchievementProto>();
					}
					int fieldNumber5 = reader.FieldNumber;
					do
					{
						List<UpdatedAchievementProto> list = updatedAchievements;
						ProtoBuf.SubItemToken token6 = ProtoBuf.ProtoReader.StartSubItem(reader);
						UpdatedAchievementProto item3 = Read((UpdatedAchievementProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token6, reader);
						list.Add(item3);
					}
					while (reader.TryReadFieldHeader(fieldNumber5));
					List<UpdatedAchievementProto> previous = original;
					List<UpdatedAchievementProto> result = (previous == updatedAchievements) ? null : updatedAchievements;
					if (result != null)
					{
						instance.UpdatedAchievements = result;
					}
					break;
				}
				case 13:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					IEnumerable<AlertIconProto> alertIcons = instance.AlertIcons;
					IEnumerable<AlertIconProto> original = alertIcons;
					if (alertIcons == null)
					{
						alertIcons = new List<AlertIconProto>();
					}
					int fieldNumber6 = reader.FieldNumber;
					do
					{
						ICollection<AlertIconProto> collection = (ICollection<AlertIconProto>)alertIcons;
						ProtoBuf.SubItemToken token7 = ProtoBuf.ProtoReader.StartSubItem(reader);
						AlertIconProto item4 = Read((AlertIconProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token7, reader);
						collection.Add(item4);
					}
					while (reader.TryReadFieldHeader(fieldNumber6));
					IEnumerable<AlertIconProto> previous = original;
					IEnumerable<AlertIconProto> result = (previous == alertIcons) ? null : alertIcons;
					if (result != null)
					{
						instance.AlertIcons = result;
					}
					break;
				}
				case 14:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					uint cardType = reader.ReadUInt32();
					instance.CardType = cardType;
					break;
				}
				case 51:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// The correlation id uses the same null guard as ErrorDetails.
					string text2 = reader.ReadString();
					if (text2 != null)
					{
						instance.CorrelationId = text2;
					}
					break;
				}
				case 52:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					bool pendingPushNotifications = reader.ReadBoolean();
					instance.PendingPushNotifications = pendingPushNotifications;
					break;
				}
				// An unknown field number still causes the instance to be created. SkipField then
				// uses the header's wire type to move past the payload, so newer senders with
				// extra fields can still be read.
				default:
				{
					if (instance == null)
					{
						PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					reader.SkipField();
					break;
				}
				}
			}
			// An empty message or sub-item has no fields, so without this step the method would
			// return null. Here it yields a default object instead.
			if (instance == null)
			{
				PurchaseDealerProtoResponse created = new PurchaseDealerProtoResponse();
				ProtoBuf.ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes one card. Zero counts and a false InBarracks are omitted, and upgrade costs are
		/// written as repeated ResourceProto sub-items under field 5.
		/// </summary>
		private static void Write(CardProto instance, ProtoBuf.ProtoWriter writer)
		{
			// The exact-type check is the same as in the response writer, and it also requires a
			// non-null instance.
			if (instance.GetType() != typeof(CardProto))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(CardProto), instance.GetType());
			}
			// Fields 1 to 4 are all uint varints with 0 as the omitted default. A card at level 0
			// with count 0 therefore writes only its non-zero fields.
			uint mercenaryType = instance.MercenaryType;
			if (mercenaryType != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(mercenaryType, writer);
			}
			uint currentLevel = instance.CurrentLevel;
			if (currentLevel != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(currentLevel, writer);
			}
			uint count = instance.Count;
			if (count != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(count, writer);
			}
			uint nextLevelCount = instance.NextLevelCount;
			if (nextLevelCount != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(nextLevelCount, writer);
			}
			// Each upgrade cost entry gets its own field 5 header and length-prefixed body.
			List<ResourceProto> upgradeCost = instance.UpgradeCost;
			if (upgradeCost != null)
			{
				foreach (ResourceProto resourceProto in upgradeCost)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.String, writer);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(resourceProto, writer);
					Write(resourceProto, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
			// InBarracks is written only when true, as field 6.
			bool inBarracks = instance.InBarracks;
			if (inBarracks)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteBoolean(inBarracks, writer);
			}
		}

		/// <summary>
		/// Reads a card into the given instance, or a new one when null is passed. This is how a
		/// response's field 9 merges into a card it already holds.
		/// </summary>
		private static CardProto Read(CardProto instance, ProtoBuf.ProtoReader reader)
		{
			int num;
			// The loop stops at the end of the card's sub-item, because the caller has already
			// called StartSubItem.
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				switch (num)
				{
				case 1:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					uint mercenaryType = reader.ReadUInt32();
					instance.MercenaryType = mercenaryType;
					break;
				}
				case 2:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					uint currentLevel = reader.ReadUInt32();
					instance.CurrentLevel = currentLevel;
					break;
				}
				case 3:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					uint count = reader.ReadUInt32();
					instance.Count = count;
					break;
				}
				case 4:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					uint nextLevelCount = reader.ReadUInt32();
					instance.NextLevelCount = nextLevelCount;
					break;
				}
				case 5:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// Upgrade costs are appended to an existing list, or collected into a new list
					// that is assigned once the batch ends.
					List<ResourceProto> upgradeCost = instance.UpgradeCost;
					List<ResourceProto> original = upgradeCost;
					if (upgradeCost == null)
					{
						upgradeCost = new List<ResourceProto>();
					}
					int fieldNumber = reader.FieldNumber;
					do
					{
						List<ResourceProto> list = upgradeCost;
						ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						ResourceProto item = Read((ResourceProto)null, reader);
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
						list.Add(item);
					}
					while (reader.TryReadFieldHeader(fieldNumber));
					List<ResourceProto> previous = original;
					// A reference match means the items went into the list already on the card, so
					// no assignment is needed.
					List<ResourceProto> result = (previous == upgradeCost) ? null : upgradeCost;
					if (result != null)
					{
						instance.UpgradeCost = result;
					}
					break;
				}
				case 6:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					bool inBarracks = reader.ReadBoolean();
					instance.InBarracks = inBarracks;
					break;
				}
				// Unknown card fields are skipped after the card is created, just as in the
				// response reader.
				default:
				{
					if (instance == null)
					{
						CardProto created = new CardProto();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					reader.SkipField();
					break;
				}
				}
			}
			// A zero-length card sub-item still yields a CardProto rather than null.
			if (instance == null)
			{
				CardProto created = new CardProto();
				ProtoBuf.ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}

		/// <summary>
		/// Writes a collect-resource request as two optional fields: a location string (field 1)
		/// and a parcel id (field 2).
		/// </summary>
		private static void Write(CollectResourceProtoRequest instance, ProtoBuf.ProtoWriter writer)
		{
			if (instance.GetType() != typeof(CollectResourceProtoRequest))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(CollectResourceProtoRequest), instance.GetType());
			}
			// A null location is omitted, while an empty string is written with a zero length.
			string location = instance.Location;
			if (location != null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
				ProtoBuf.ProtoWriter.WriteString(location, writer);
			}
			// Parcel id 0 is not written, so after reading it cannot be told apart from a missing
			// id.
			uint parcelId = instance.ParcelId;
			if (parcelId != 0u)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
				ProtoBuf.ProtoWriter.WriteUInt32(parcelId, writer);
			}
		}

		/// <summary>
		/// Reads a collect-resource request, with the same lazy creation, field switch and
		/// unknown-field skipping as the other readers.
		/// </summary>
		private static CollectResourceProtoRequest Read(CollectResourceProtoRequest instance, ProtoBuf.ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				switch (num)
				{
				case 1:
				{
					if (instance == null)
					{
						CollectResourceProtoRequest created = new CollectResourceProtoRequest();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// The location is assigned only when non-null, so a value already on the
					// instance is otherwise kept.
					string text = reader.ReadString();
					if (text != null)
					{
						instance.Location = text;
					}
					break;
				}
				case 2:
				{
					if (instance == null)
					{
						CollectResourceProtoRequest created = new CollectResourceProtoRequest();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// A repeated field 2 overwrites the earlier parcel id, so the last value in
					// the stream wins.
					uint parcelId = reader.ReadUInt32();
					instance.ParcelId = parcelId;
					break;
				}
				default:
				{
					if (instance == null)
					{
						CollectResourceProtoRequest created = new CollectResourceProtoRequest();
						ProtoBuf.ProtoReader.NoteObject(created, reader);
						instance = created;
					}
					// Skipping unknown fields keeps the request readable when the sender has added
					// fields.
					reader.SkipField();
					break;
				}
				}
			}
			// An empty input returns a new request whose properties are all defaults, rather than
			// null.
			if (instance == null)
			{
				CollectResourceProtoRequest created = new CollectResourceProtoRequest();
				ProtoBuf.ProtoReader.NoteObject(created, reader);
				instance = created;
			}
			return instance;
		}
	}
}
