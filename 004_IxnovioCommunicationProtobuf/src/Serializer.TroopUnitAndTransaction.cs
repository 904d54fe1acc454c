/*
 * Protobuf-net read and write routines for an in-app purchase response, inventory transactions,
 * troop unit stats and deployed battle units, plus the uint-keyed list and map entries that carry
 * them. Each Read loops over field headers until the reader reports the end of the current message
 * or sub-item. It creates its target object lazily, registers it with the reader, dispatches on
 * the field number and skips unknown fields. Nested messages are framed by StartSubItem/EndSubItem
 * token pairs, which must wrap every nested Read or Write so that length prefixes and reader
 * positions stay aligned. Scalar writes mostly leave out zero or false values, so a reader must
 * treat an absent field as its default.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Ixnovio.Communication.Protobuf
{
	public sealed partial class Serializer : TypeModel
	{
		/// <summary>
		/// Builds or fills a response from the reader. Fields 1 to 6 are scalars: success flag,
		/// error details, error type, request unit charge, correlation id and pending-notification
		/// flag. Fields 7, 8 and 9 are repeated sub-messages appended to UpdatedPlayerInventory,
		/// UpdatedCardInventory and InventoryQueue. A null obj plus an empty message still yields a
		/// new, empty response, so this method never returns null.
		/// </summary>
		private static InAppPurchaseCreateProtoResponse Read(InAppPurchaseCreateProtoResponse obj, ProtoReader reader)
		{
			int num;
			// ReadFieldHeader returns 0 at the end of this message or sub-item, which is the only
			// way out of the loop.
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				bool flag;
				if (num != 1)
				{
					if (num != 2)
					{
						uint num2;
						if (num != 3)
						{
							double num3;
							if (num != 4)
							{
								if (num != 5)
								{
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (num != 9)
												{
													// An unknown field number still forces the object
													// into existence before it is skipped, so a message
													// holding only unrecognised fields returns an empty
													// response.
													if (obj == null)
													{
														InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
														// The new instance is registered with the reader
														// before any field is stored on it, as at every
														// creation point in these Reads.
														ProtoReader.NoteObject(response, reader);
														obj = response;
													}
													reader.SkipField();
												}
												else
												{
													if (obj == null)
													{
														InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
														ProtoReader.NoteObject(response, reader);
														obj = response;
													}
													// An existing collection is reused, so incoming
													// transactions are appended to what obj already
													// holds: two queued items plus three on the wire
													// give five. The Add below casts to
													// ICollection<TransactionProto>, so a non-null
													// existing value must implement that interface or
													// the cast throws.
													IEnumerable<TransactionProto> inventoryQueue = obj.InventoryQueue;
													IEnumerable<TransactionProto> originalInventoryQueue = inventoryQueue;
													if (inventoryQueue == null)
													{
														inventoryQueue = new List<TransactionProto>();
													}
													// Repeated elements arrive as consecutive fields
													// with the same number. TryReadFieldHeader consumes
													// the next header only when it matches, so this loop
													// reads the whole run and leaves any other header
													// for the outer loop.
													int fieldNumber = reader.FieldNumber;
													do
													{
														// Each element is length-delimited, so the token
														// from StartSubItem must go back to EndSubItem after
														// the nested Read to return the reader to the outer
														// message boundary.
														SubItemToken token = ProtoReader.StartSubItem(reader);
														TransactionProto transactionProto = Read((TransactionProto)null, reader);
														ProtoReader.EndSubItem(token, reader);
														((ICollection<TransactionProto>)inventoryQueue).Add(transactionProto);
													}
													while (reader.TryReadFieldHeader(fieldNumber));
													// The property is assigned only when a new list was
													// created above, because a reused collection has
													// already been filled in place.
													originalInventoryQueue = (originalInventoryQueue == inventoryQueue) ? null : inventoryQueue;
													if (originalInventoryQueue != null)
													{
														obj.InventoryQueue = originalInventoryQueue;
													}
												}
											}
											else
											{
												if (obj == null)
												{
													InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
													ProtoReader.NoteObject(response, reader);
													obj = response;
												}
												// Same append-or-create rule as field 9, applied to
												// the card inventory, including the requirement that
												// an existing value implements
												// ICollection<CardProto>.
												IEnumerable<CardProto> cardInventory = obj.UpdatedCardInventory;
												IEnumerable<CardProto> originalCardInventory = cardInventory;
												if (cardInventory == null)
												{
													cardInventory = new List<CardProto>();
												}
												int fieldNumber = reader.FieldNumber;
												do
												{
													SubItemToken token = ProtoReader.StartSubItem(reader);
													CardProto cardProto = Read((CardProto)null, reader);
													ProtoReader.EndSubItem(token, reader);
													((ICollection<CardProto>)cardInventory).Add(cardProto);
												}
												while (reader.TryReadFieldHeader(fieldNumber));
												originalCardInventory = (originalCardInventory == cardInventory) ? null : cardInventory;
												if (originalCardInventory != null)
												{
													obj.UpdatedCardInventory = originalCardInventory;
												}
											}
										}
										else
										{
											if (obj == null)
											{
												InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
												ProtoReader.NoteObject(response, reader);
												obj = response;
											}
											// Same append-or-create rule as field 9, applied to
											// the player's resource inventory.
											IEnumerable<ResourceProto> playerInventory = obj.UpdatedPlayerInventory;
											IEnumerable<ResourceProto> originalPlayerInventory = playerInventory;
											if (playerInventory == null)
											{
												playerInventory = new List<ResourceProto>();
											}
											int fieldNumber = reader.FieldNumber;
											do
											{
												SubItemToken token = ProtoReader.StartSubItem(reader);
												ResourceProto resourceProto = Read((ResourceProto)null, reader);
												ProtoReader.EndSubItem(token, reader);
												((ICollection<ResourceProto>)playerInventory).Add(resourceProto);
											}
											while (reader.TryReadFieldHeader(fieldNumber));
											originalPlayerInventory = (originalPlayerInventory == playerInventory) ? null : playerInventory;
											if (originalPlayerInventory != null)
											{
												obj.UpdatedPlayerInventory = originalPlayerInventory;
											}
										}
									}
									else
									{
										if (obj == null)
										{
											InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
											ProtoReader.NoteObject(response, reader);
											obj = response;
										}
										flag = reader.ReadBoolean();
										obj.PendingPushNotifications = flag;
									}
								}
								else
								{
									if (obj == null)
									{
										InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
										ProtoReader.NoteObject(response, reader);
										obj = response;
									}
									// Only non-null text is assigned, so a null result leaves any
									// CorrelationId already on obj unchanged.
									string text = reader.ReadString();
									if (text != null)
									{
										obj.CorrelationId = text;
									}
								}
							}
							else
							{
								if (obj == null)
								{
									InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
									ProtoReader.NoteObject(response, reader);
									obj = response;
								}
								num3 = reader.ReadDouble();
								obj.RequestUnitCharge = num3;
							}
						}
						else
						{
							if (obj == null)
							{
								InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
								ProtoReader.NoteObject(response, reader);
								obj = response;
							}
							num2 = reader.ReadUInt32();
							obj.ErrorType = num2;
						}
					}
					else
					{
						if (obj == null)
						{
							InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
							ProtoReader.NoteObject(response, reader);
							obj = response;
						}
						// As with the correlation id, ErrorDetails is overwritten only by non-null
						// text.
						string text = reader.ReadString();
						if (text != null)
						{
							obj.ErrorDetails = text;
						}
					}
				}
				else
				{
					if (obj == null)
					{
						InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
						ProtoReader.NoteObject(response, reader);
						obj = response;
					}
					flag = reader.ReadBoolean();
					obj.Success = flag;
				}
			}
			// Reached with a null obj only when the message carried no fields at all, so an empty
			// response is returned instead of null.
			if (obj == null)
			{
				InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
				ProtoReader.NoteObject(response, reader);
				obj = response;
			}
			return obj;
		}

		/// <summary>
		/// Writes one entry of a uint-keyed map of resource lists as a small message, with the key
		/// as field 1 and each resource as a repeated field 2. The key is written even when it is
		/// zero, unlike the zero-skipping scalar writes in this class. A null list produces an
		/// entry holding only the key.
		/// </summary>
		private static void Write(KeyValuePair<uint, List<ResourceProto>> obj, ProtoWriter writer)
		{
			uint key = obj.Key;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteUInt32(key, writer);
			List<ResourceProto> value = obj.Value;
			if (value == null)
			{
				return;
			}
			List<ResourceProto> list = value;
			// The explicit enumerator, with Dispose in finally, has the same shape as a foreach
			// loop. Changing the list while it is being written makes MoveNext throw.
			List<ResourceProto>.Enumerator enumerator = list.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ResourceProto resourceProto = enumerator.Current;
					ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
					// The resource instance itself is passed to StartSubItem, while the map-entry
					// sub-items in this class pass null instead.
					SubItemToken token = ProtoWriter.StartSubItem(resourceProto, writer);
					Write(resourceProto, writer);
					ProtoWriter.EndSubItem(token, writer);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		/// <summary>
		/// Rebuilds a uint-keyed resource-list entry. The key and list start from the incoming pair
		/// and are updated as fields arrive. Because KeyValuePair is immutable, a new pair is built
		/// at the end. A later field 1 overwrites an earlier key, and runs of field 2 append to the
		/// starting list when there is one.
		/// </summary>
		private static KeyValuePair<uint, List<ResourceProto>> Read(KeyValuePair<uint, List<ResourceProto>> obj, ProtoReader reader)
		{
			uint item = obj.Key;
			List<ResourceProto> item2 = obj.Value;
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						reader.SkipField();
					}
					else
					{
						List<ResourceProto> original = item2;
						if (item2 == null)
						{
							item2 = new List<ResourceProto>();
						}
						int fieldNumber = reader.FieldNumber;
						do
						{
							SubItemToken token = ProtoReader.StartSubItem(reader);
							ResourceProto resourceProto = Read((ResourceProto)null, reader);
							ProtoReader.EndSubItem(token, reader);
							item2.Add(resourceProto);
						}
						while (reader.TryReadFieldHeader(fieldNumber));
						// Whether the list was reused or newly created, item2 already holds it at
						// this point, so the pair built below carries the filled list.
						List<ResourceProto> flag = (original == item2) ? null : item2;
						if (flag != null)
						{
							item2 = flag;
						}
					}
				}
				else
				{
					item = reader.ReadUInt32();
				}
			}
			obj = new KeyValuePair<uint, List<ResourceProto>>(item, item2);
			return obj;
		}

		/// <summary>
		/// Only the exact TransactionProto type is accepted; a derived instance makes
		/// ThrowUnexpectedSubtype raise an error before anything is written.
		/// </summary>
		private static void Write(TransactionProto obj, ProtoWriter writer)
		{
			if (obj.GetType() != typeof(TransactionProto))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(TransactionProto), obj.GetType());
			}
			// Fields 1 to 3 are skipped when zero, so on reading they keep whatever value the new
			// object already has.
			uint resourceType = obj.ResourceType;
			if (resourceType != 0u)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteUInt32(resourceType, writer);
			}
			int resourceValue = obj.ResourceValue;
			if (resourceValue != 0)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt32(resourceValue, writer);
			}
			int maxCapacityValue = obj.MaxCapacityValue;
			if (maxCapacityValue != 0)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteInt32(maxCapacityValue, writer);
			}
			// AvailableAt is always written, even for default(DateTime), as a length-delimited
			// field 4 through BclHelpers, so every serialized transaction has at least this field.
			DateTime availableAt = obj.AvailableAt;
			ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
			BclHelpers.WriteDateTime(availableAt, writer);
		}

		/// <summary>
		/// Reads a transaction. Field 1 is ResourceType (uint), fields 2 and 3 are ResourceValue
		/// and MaxCapacityValue (int), and field 4 is AvailableAt, decoded by
		/// BclHelpers.ReadDateTime. A repeated field overwrites the earlier value, so the last
		/// occurrence on the wire wins.
		/// </summary>
		private static TransactionProto Read(TransactionProto obj, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					int num2;
					if (num != 2)
					{
						if (num != 3)
						{
							if (num != 4)
							{
								if (obj == null)
								{
									TransactionProto transaction = new TransactionProto();
									ProtoReader.NoteObject(transaction, reader);
									obj = transaction;
								}
								reader.SkipField();
							}
							else
							{
								if (obj == null)
								{
									TransactionProto transaction = new TransactionProto();
									ProtoReader.NoteObject(transaction, reader);
									obj = transaction;
								}
								DateTime availableAt = BclHelpers.ReadDateTime(reader);
								obj.AvailableAt = availableAt;
							}
						}
						else
						{
							if (obj == null)
							{
								TransactionProto transaction = new TransactionProto();
								ProtoReader.NoteObject(transaction, reader);
								obj = transaction;
							}
							num2 = reader.ReadInt32();
							obj.MaxCapacityValue = num2;
						}
					}
					else
					{
						if (obj == null)
						{
							TransactionProto transaction = new TransactionProto();
							ProtoReader.NoteObject(transaction, reader);
							obj = transaction;
						}
						num2 = reader.ReadInt32();
						obj.ResourceValue = num2;
					}
				}
				else
				{
					if (obj == null)
					{
						TransactionProto transaction = new TransactionProto();
						ProtoReader.NoteObject(transaction, reader);
						obj = transaction;
					}
					uint num3 = reader.ReadUInt32();
					obj.ResourceType = num3;
				}
			}
			// An empty message still produces a new transaction, so the list readers above never
			// receive null elements from this method.
			if (obj == null)
			{
				TransactionProto transaction = new TransactionProto();
				ProtoReader.NoteObject(transaction, reader);
				obj = transaction;
			}
			return obj;
		}

		/// <summary>
		/// Writes a uint key as field 1 and each TimeSpan as a repeated field 2 encoded by
		/// BclHelpers. Unlike WaitTime map entries, zero durations are not skipped, so list length
		/// and order survive a round trip: [0s, 5s] writes two field-2 entries.
		/// </summary>
		private static void Write(KeyValuePair<uint, List<TimeSpan>> obj, ProtoWriter writer)
		{
			uint key = obj.Key;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteUInt32(key, writer);
			List<TimeSpan> value = obj.Value;
			if (value == null)
			{
				return;
			}
			List<TimeSpan> list = value;
			List<TimeSpan>.Enumerator enumerator = list.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					TimeSpan timeSpan = enumerator.Current;
					ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
					BclHelpers.WriteTimeSpan(timeSpan, writer);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		/// <summary>
		/// Reverses the writer above. Each field-2 value is decoded directly by
		/// BclHelpers.ReadTimeSpan, without an explicit sub-item token, and appended in wire order
		/// to the starting list or to a new one.
		/// </summary>
		private static KeyValuePair<uint, List<TimeSpan>> Read(KeyValuePair<uint, List<TimeSpan>> obj, ProtoReader reader)
		{
			uint item = obj.Key;
			List<TimeSpan> item2 = obj.Value;
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						reader.SkipField();
					}
					else
					{
						List<TimeSpan> original = item2;
						if (item2 == null)
						{
							item2 = new List<TimeSpan>();
						}
						int fieldNumber = reader.FieldNumber;
						do
						{
							item2.Add(BclHelpers.ReadTimeSpan(reader));
						}
						while (reader.TryReadFieldHeader(fieldNumber));
						List<TimeSpan> flag = (original == item2) ? null : item2;
						if (flag != null)
						{
							item2 = flag;
						}
					}
				}
				else
				{
					item = reader.ReadUInt32();
				}
			}
			obj = new KeyValuePair<uint, List<TimeSpan>>(item, item2);
			return obj;
		}

		/// <summary>
		/// Writes an entry of a two-level map: the outer key as field 1, then each inner key/unit
		/// pair as a field-2 sub-item, encoded by the pair overload of Write. Inner entries follow
		/// the dictionary's enumeration order.
		/// </summary>
		private static void Write(KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> obj, ProtoWriter writer)
		{
			uint key = obj.Key;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteUInt32(key, writer);
			Dictionary<uint, TroopUnitProto> value = obj.Value;
			if (value == null)
			{
				return;
			}
			Dictionary<uint, TroopUnitProto> dictionary = value;
			Dictionary<uint, TroopUnitProto>.Enumerator enumerator = dictionary.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<uint, TroopUnitProto> keyValuePair = enumerator.Current;
					ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
					SubItemToken token = ProtoWriter.StartSubItem(null, writer);
					Write(keyValuePair, writer);
					ProtoWriter.EndSubItem(token, writer);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		/// <summary>
		/// Rebuilds an outer map entry, filling either the dictionary passed in with obj or a new
		/// one, and then wraps the key and dictionary in a new pair.
		/// </summary>
		private static KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> Read(KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> obj, ProtoReader reader)
		{
			uint item = obj.Key;
			Dictionary<uint, TroopUnitProto> item2 = obj.Value;
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						reader.SkipField();
					}
					else
					{
						Dictionary<uint, TroopUnitProto> original = item2;
						if (item2 == null)
						{
							item2 = new Dictionary<uint, TroopUnitProto>();
						}
						int fieldNumber = reader.FieldNumber;
						do
						{
							KeyValuePair<uint, TroopUnitProto> entry = default(KeyValuePair<uint, TroopUnitProto>);
							SubItemToken token = ProtoReader.StartSubItem(reader);
							// The Read overload for a single uint/unit pair decodes each inner
							// entry inside its own sub-item framing.
							KeyValuePair<uint, TroopUnitProto> readEntry = Read(entry, reader);
							ProtoReader.EndSubItem(token, reader);
							((ICollection<KeyValuePair<uint, TroopUnitProto>>)item2).Add(readEntry);
						}
						while (reader.TryReadFieldHeader(fieldNumber));
						Dictionary<uint, TroopUnitProto> flag = (original == item2) ? null : item2;
						if (flag != null)
						{
							item2 = flag;
						}
					}
				}
				else
				{
					item = reader.ReadUInt32();
				}
			}
			obj = new KeyValuePair<uint, Dictionary<uint, TroopUnitProto>>(item, item2);
			return obj;
		}

		/// <summary>
		/// Writes a troop unit: repeated InventoryCost resources as field 1, WaitTime as repeated
		/// field-2 map entries, then twelve scalar stats as fields 3 to 14. Ints and uints use
		/// Variant and doubles use Fixed64; each scalar is omitted when it is zero or false. A
		/// derived type is rejected before anything is written.
		/// </summary>
		private static void Write(TroopUnitProto obj, ProtoWriter writer)
		{
			if (obj.GetType() != typeof(TroopUnitProto))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(TroopUnitProto), obj.GetType());
			}
			List<ResourceProto> inventoryCost = obj.InventoryCost;
			List<ResourceProto> list;
			if (inventoryCost != null)
			{
				list = inventoryCost;
				List<ResourceProto>.Enumerator enumerator = list.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ResourceProto resourceProto = enumerator.Current;
						ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
						SubItemToken token = ProtoWriter.StartSubItem(resourceProto, writer);
						Write(resourceProto, writer);
						ProtoWriter.EndSubItem(token, writer);
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			// Each WaitTime pair becomes a nested entry whose key (field 1) and duration (field 2)
			// are omitted when they are 0 or TimeSpan.Zero. The reader starts each entry at 0 and
			// default(TimeSpan), which equals TimeSpan.Zero, so {0: Zero} is written as an empty
			// sub-item and still reads back as {0: Zero}.
			Dictionary<uint, TimeSpan> waitTime = obj.WaitTime;
			if (waitTime != null)
			{
				Dictionary<uint, TimeSpan> dictionary = waitTime;
				Dictionary<uint, TimeSpan>.Enumerator enumerator2 = dictionary.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						KeyValuePair<uint, TimeSpan> keyValuePair = enumerator2.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
						SubItemToken token2 = ProtoWriter.StartSubItem(null, writer);
						uint key = keyValuePair.Key;
						if (key != 0u)
						{
							ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
							ProtoWriter.WriteUInt32(key, writer);
						}
						TimeSpan value = keyValuePair.Value;
						if (!(value == TimeSpan.Zero))
						{
							ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
							BclHelpers.WriteTimeSpan(value, writer);
						}
						ProtoWriter.EndSubItem(token2, writer);
					}
				}
				finally
				{
					enumerator2.Dispose();
				}
			}
			int attackType = obj.AttackType;
			if (attackType != 0)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteInt32(attackType, writer);
			}
			int preferredTarget = obj.PreferredTarget;
			if (preferredTarget != 0)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
				ProtoWriter.WriteInt32(preferredTarget, writer);
			}
			int armySpace = obj.ArmySpace;
			if (armySpace != 0)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
				ProtoWriter.WriteInt32(armySpace, writer);
			}
			double speed = obj.Speed;
			if (speed != 0.0)
			{
				ProtoWriter.WriteFieldHeader(6, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(speed, writer);
			}
			double range = obj.Range;
			if (range != 0.0)
			{
				ProtoWriter.WriteFieldHeader(7, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(range, writer);
			}
			double damage = obj.Damage;
			if (damage != 0.0)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(damage, writer);
			}
			int hp = obj.Hp;
			if (hp != 0)
			{
				ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer);
				ProtoWriter.WriteInt32(hp, writer);
			}
			int troopType = obj.TroopType;
			if (troopType != 0)
			{
				ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
				ProtoWriter.WriteInt32(troopType, writer);
			}
			double hitSpeed = obj.HitSpeed;
			if (hitSpeed != 0.0)
			{
				ProtoWriter.WriteFieldHeader(11, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(hitSpeed, writer);
			}
			// Only true is written; false is what the reader leaves when the field is absent.
			bool isMercenary = obj.IsMercenary;
			if (isMercenary)
			{
				ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(isMercenary, writer);
			}
			double damageDelay = obj.DamageDelay;
			if (damageDelay != 0.0)
			{
				ProtoWriter.WriteFieldHeader(13, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(damageDelay, writer);
			}
			uint level = obj.Level;
			if (level != 0u)
			{
				ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer);
				ProtoWriter.WriteUInt32(level, writer);
			}
		}

		/// <summary>
		/// Reads a troop unit field by field, mirroring the writer's numbering. The resource list
		/// and the WaitTime map extend any collections obj already holds, and repeated scalar
		/// fields keep the last value seen.
		/// </summary>
		private static TroopUnitProto Read(TroopUnitProto obj, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						int num2;
						if (num != 3)
						{
							if (num != 4)
							{
								if (num != 5)
								{
									double num3;
									if (num != 6)
									{
										if (num != 7)
										{
											if (num != 8)
											{
												if (num != 9)
												{
													if (num != 10)
													{
														if (num != 11)
														{
															if (num != 12)
															{
																if (num != 13)
																{
																	if (num != 14)
																	{
																		if (obj == null)
																		{
																			TroopUnitProto unit = new TroopUnitProto();
																			ProtoReader.NoteObject(unit, reader);
																			obj = unit;
																		}
																		reader.SkipField();
																	}
																	else
																	{
																		if (obj == null)
																		{
																			TroopUnitProto unit = new TroopUnitProto();
																			ProtoReader.NoteObject(unit, reader);
																			obj = unit;
																		}
																		uint num4 = reader.ReadUInt32();
																		obj.Level = num4;
																	}
																}
																else
																{
																	if (obj == null)
																	{
																		TroopUnitProto unit = new TroopUnitProto();
																		ProtoReader.NoteObject(unit, reader);
																		obj = unit;
																	}
																	num3 = reader.ReadDouble();
																	obj.DamageDelay = num3;
																}
															}
															else
															{
																if (obj == null)
																{
																	TroopUnitProto unit = new TroopUnitProto();
																	ProtoReader.NoteObject(unit, reader);
																	obj = unit;
																}
																bool flag = reader.ReadBoolean();
																obj.IsMercenary = flag;
															}
														}
														else
														{
															if (obj == null)
															{
																TroopUnitProto unit = new TroopUnitProto();
																ProtoReader.NoteObject(unit, reader);
																obj = unit;
															}
															num3 = reader.ReadDouble();
															obj.HitSpeed = num3;
														}
													}
													else
													{
														if (obj == null)
														{
															TroopUnitProto unit = new TroopUnitProto();
															ProtoReader.NoteObject(unit, reader);
															obj = unit;
														}
														num2 = reader.ReadInt32();
														obj.TroopType = num2;
													}
												}
												else
												{
													if (obj == null)
													{
														TroopUnitProto unit = new TroopUnitProto();
														ProtoReader.NoteObject(unit, reader);
														obj = unit;
													}
													num2 = reader.ReadInt32();
													obj.Hp = num2;
												}
											}
											else
											{
												if (obj == null)
												{
													TroopUnitProto unit = new TroopUnitProto();
													ProtoReader.NoteObject(unit, reader);
													obj = unit;
												}
												num3 = reader.ReadDouble();
												obj.Damage = num3;
											}
										}
										else
										{
											if (obj == null)
											{
												TroopUnitProto unit = new TroopUnitProto();
												ProtoReader.NoteObject(unit, reader);
												obj = unit;
											}
											num3 = reader.ReadDouble();
											obj.Range = num3;
										}
									}
									else
									{
										if (obj == null)
										{
											TroopUnitProto unit = new TroopUnitProto();
											ProtoReader.NoteObject(unit, reader);
											obj = unit;
										}
										num3 = reader.ReadDouble();
										obj.Speed = num3;
									}
								}
								else
								{
									if (obj == null)
									{
										TroopUnitProto unit = new TroopUnitProto();
										ProtoReader.NoteObject(unit, reader);
										obj = unit;
									}
									num2 = reader.ReadInt32();
									obj.ArmySpace = num2;
								}
							}
							else
							{
								if (obj == null)
								{
									TroopUnitProto unit = new TroopUnitProto();
									ProtoReader.NoteObject(unit, reader);
									obj = unit;
								}
								num2 = reader.ReadInt32();
								obj.PreferredTarget = num2;
							}
						}
						else
						{
							if (obj == null)
							{
								TroopUnitProto unit = new TroopUnitProto();
								ProtoReader.NoteObject(unit, reader);
								obj = unit;
							}
							num2 = reader.ReadInt32();
							obj.AttackType = num2;
						}
					}
					else
					{
						if (obj == null)
						{
							TroopUnitProto unit = new TroopUnitProto();
							ProtoReader.NoteObject(unit, reader);
							obj = unit;
						}
						// WaitTime reuses an existing dictionary and, unlike the list fields, is
						// always assigned back, whether or not it was newly created.
						Dictionary<uint, TimeSpan> dictionary = obj.WaitTime;
						if (dictionary == null)
						{
							dictionary = new Dictionary<uint, TimeSpan>();
						}
						// The run of map entries continues while the next header is field 2, the
						// number this branch handles, so it ends the same way as the
						// FieldNumber-based loops.
						do
						{
							// Key and duration start at their defaults because the writer omits
							// zero values inside each entry.
							uint num4 = 0u;
							TimeSpan timeSpan = default(TimeSpan);
							SubItemToken token = ProtoReader.StartSubItem(reader);
							int innerField;
							while ((innerField = reader.ReadFieldHeader()) > 0)
							{
								if (innerField != 1)
								{
									if (innerField != 2)
									{
										reader.SkipField();
									}
									else
									{
										timeSpan = BclHelpers.ReadTimeSpan(reader);
									}
								}
								else
								{
									num4 = reader.ReadUInt32();
								}
							}
							ProtoReader.EndSubItem(token, reader);
							// Entries are stored through the indexer, so a repeated key overwrites
							// instead of throwing: {3: 2s} followed by {3: 5s} leaves key 3 mapped
							// to 5s.
							dictionary[num4] = timeSpan;
						}
						while (reader.TryReadFieldHeader(2));
						obj.WaitTime = dictionary;
					}
				}
				else
				{
					if (obj == null)
					{
						TroopUnitProto unit = new TroopUnitProto();
						ProtoReader.NoteObject(unit, reader);
						obj = unit;
					}
					// Same append-or-create rule as the response collections, but the list type is
					// concrete here, so Add needs no cast.
					List<ResourceProto> list = obj.InventoryCost;
					List<ResourceProto> originalList = list;
					if (list == null)
					{
						list = new List<ResourceProto>();
					}
					int fieldNumber = reader.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(reader);
						ResourceProto resourceProto = Read((ResourceProto)null, reader);
						ProtoReader.EndSubItem(token, reader);
						list.Add(resourceProto);
					}
					while (reader.TryReadFieldHeader(fieldNumber));
					originalList = (originalList == list) ? null : list;
					if (originalList != null)
					{
						obj.InventoryCost = originalList;
					}
				}
			}
			if (obj == null)
			{
				TroopUnitProto unit = new TroopUnitProto();
				ProtoReader.NoteObject(unit, reader);
				obj = unit;
			}
			return obj;
		}

		/// <summary>
		/// Writes unit type and lot placement as uint varints and DeployAt as a 4-byte Fixed32
		/// float, each omitted when zero. A derived type is rejected first.
		/// </summary>
		private static void Write(DeployedBattleUnit obj, ProtoWriter writer)
		{
			if (obj.GetType() != typeof(DeployedBattleUnit))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DeployedBattleUnit), obj.GetType());
			}
			uint unitType = obj.UnitType;
			if (unitType != 0u)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteUInt32(unitType, writer);
			}
			float deployAt = obj.DeployAt;
			if (deployAt != 0f)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(deployAt, writer);
			}
			uint lotPlacement = obj.LotPlacement;
			if (lotPlacement != 0u)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteUInt32(lotPlacement, writer);
			}
		}

		/// <summary>
		/// Creates the object on the first field header of any number, known or unknown, and then
		/// dispatches. With no fields at all, the check after the loop still returns an empty unit.
		/// Field 2 is read with ReadSingle to match the Fixed32 float the writer emits.
		/// </summary>
		private static DeployedBattleUnit Read(DeployedBattleUnit obj, ProtoReader reader)
		{
			int num;
			while ((num = reader.ReadFieldHeader()) > 0)
			{
				if (obj == null)
				{
					DeployedBattleUnit unit = new DeployedBattleUnit();
					ProtoReader.NoteObject(unit, reader);
					obj = unit;
				}
				if (num == 1)
				{
					obj.UnitType = reader.ReadUInt32();
				}
				else if (num == 2)
				{
					obj.DeployAt = reader.ReadSingle();
				}
				else if (num == 3)
				{
					obj.LotPlacement = reader.ReadUInt32();
				}
				else
				{
					reader.SkipField();
				}
			}
			if (obj == null)
			{
				DeployedBattleUnit unit = new DeployedBattleUnit();
				ProtoReader.NoteObject(unit, reader);
				obj = unit;
			}
			return obj;
		}
	}
}
