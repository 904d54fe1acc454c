using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Ixnovio.Communication.Protobuf
{
	public sealed partial class Serializer : TypeModel
	{
		/// <summary>
		/// Reads one response message until ReadFieldHeader returns 0, which marks the end of the
		/// message or sub-item. The instance is created on the first field and registered with
		/// NoteObject before any nested read. A message with no fields still yields a new empty
		/// instance, so the result is never null.
		/// </summary>
		private static InAppPurchaseCreateProtoResponse Read(InAppPurchaseCreateProtoResponse a, ProtoReader b)
		{
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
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
													// Unknown field numbers are skipped, so messages
													// carrying extra fields still read. The instance is
													// still created first, so the return value is the
													// same as when only known fields are present.
													if (a == null)
													{
														InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
														ProtoReader.NoteObject(response, b);
														a = response;
													}
													b.SkipField();
												}
												else
												{
													if (a == null)
													{
														InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
														ProtoReader.NoteObject(response, b);
														a = response;
													}
													IEnumerable<TransactionProto> inventoryQueue = a.InventoryQueue;
													IEnumerable<TransactionProto> originalInventoryQueue = inventoryQueue;
													if (inventoryQueue == null)
													{
														inventoryQueue = new List<TransactionProto>();
													}
													int fieldNumber = b.FieldNumber;
													// Repeated items arrive as consecutive
													// length-delimited entries. TryReadFieldHeader takes
													// the next header only when it carries the same
													// field number and otherwise leaves it for the outer
													// loop. If entries are not consecutive, the outer
													// loop comes back here and appends to the same list.
													do
													{
														SubItemToken token = ProtoReader.StartSubItem(b);
														// Each element is read with a null target, so every
														// element is a new instance.
														TransactionProto transactionProto = Read((TransactionProto)null, b);
														ProtoReader.EndSubItem(token, b);
														((ICollection<TransactionProto>)inventoryQueue).Add(transactionProto);
													}
													while (b.TryReadFieldHeader(fieldNumber));
													// The setter runs only when a new list was created
													// above. An existing list was appended to in place,
													// so field 9 entries merge into the current queue
													// rather than replacing it.
													originalInventoryQueue = (originalInventoryQueue == inventoryQueue) ? null : inventoryQueue;
													if (originalInventoryQueue != null)
													{
														a.InventoryQueue = originalInventoryQueue;
													}
												}
											}
											else
											{
												if (a == null)
												{
													InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
													ProtoReader.NoteObject(response, b);
													a = response;
												}
												IEnumerable<CardProto> cardInventory = a.UpdatedCardInventory;
												IEnumerable<CardProto> originalCardInventory = cardInventory;
												if (cardInventory == null)
												{
													cardInventory = new List<CardProto>();
												}
												int fieldNumber = b.FieldNumber;
												do
												{
													SubItemToken token = ProtoReader.StartSubItem(b);
													CardProto cardProto = Read((CardProto)null, b);
													ProtoReader.EndSubItem(token, b);
													((ICollection<CardProto>)cardInventory).Add(cardProto);
												}
												while (b.TryReadFieldHeader(fieldNumber));
												// As with field 9, an existing card list is extended
												// in place and only a newly created list is
												// assigned.
												originalCardInventory = (originalCardInventory == cardInventory) ? null : cardInventory;
												if (originalCardInventory != null)
												{
													a.UpdatedCardInventory = originalCardInventory;
												}
											}
										}
										else
										{
											if (a == null)
											{
												InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
												ProtoReader.NoteObject(response, b);
												a = response;
											}
											IEnumerable<ResourceProto> playerInventory = a.UpdatedPlayerInventory;
											IEnumerable<ResourceProto> originalPlayerInventory = playerInventory;
											if (playerInventory == null)
											{
												playerInventory = new List<ResourceProto>();
											}
											int fieldNumber = b.FieldNumber;
											do
											{
												SubItemToken token = ProtoReader.StartSubItem(b);
												ResourceProto resourceProto = Read((ResourceProto)null, b);
												ProtoReader.EndSubItem(token, b);
												((ICollection<ResourceProto>)playerInventory).Add(resourceProto);
											}
											while (b.TryReadFieldHeader(fieldNumber));
											// As with field 9, an existing resource list is
											// extended in place and only a newly created list is
											// assigned.
											originalPlayerInventory = (originalPlayerInventory == playerInventory) ? null : playerInventory;
											if (originalPlayerInventory != null)
											{
												a.UpdatedPlayerInventory = originalPlayerInventory;
											}
										}
									}
									else
									{
										if (a == null)
										{
											InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
											ProtoReader.NoteObject(response, b);
											a = response;
										}
										flag = b.ReadBoolean();
										a.PendingPushNotifications = flag;
									}
								}
								else
								{
									if (a == null)
									{
										InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
										ProtoReader.NoteObject(response, b);
										a = response;
									}
									// A null string leaves the current CorrelationId unchanged
									// instead of clearing it.
									string text = b.ReadString();
									if (text != null)
									{
										a.CorrelationId = text;
									}
								}
							}
							else
							{
								if (a == null)
								{
									InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
									ProtoReader.NoteObject(response, b);
									a = response;
								}
								num3 = b.ReadDouble();
								a.RequestUnitCharge = num3;
							}
						}
						else
						{
							if (a == null)
							{
								InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
								ProtoReader.NoteObject(response, b);
								a = response;
							}
							num2 = b.ReadUInt32();
							a.ErrorType = num2;
						}
					}
					else
					{
						if (a == null)
						{
							InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
							ProtoReader.NoteObject(response, b);
							a = response;
						}
						string text = b.ReadString();
						if (text != null)
						{
							a.ErrorDetails = text;
						}
					}
				}
				else
				{
					if (a == null)
					{
						InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
						ProtoReader.NoteObject(response, b);
						a = response;
					}
					flag = b.ReadBoolean();
					a.Success = flag;
				}
			}
			// Reached when the stream held no fields at all; the empty instance keeps the return
			// value non-null.
			if (a == null)
			{
				InAppPurchaseCreateProtoResponse response = new InAppPurchaseCreateProtoResponse();
				ProtoReader.NoteObject(response, b);
				a = response;
			}
			return a;
		}

		private static void Write(KeyValuePair<uint, List<ResourceProto>> a, ProtoWriter b)
		{
			uint key = a.Key;
			// The key is written even when it is 0, so every entry carries field 1. A null value
			// list writes the key and no field 2 at all.
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteUInt32(key, b);
			List<ResourceProto> value = a.Value;
			if (value == null)
			{
				return;
			}
			List<ResourceProto> list = value;
			// The struct enumerator is disposed in finally, so it is released even when a nested
			// write throws.
			List<ResourceProto>.Enumerator enumerator = list.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ResourceProto resourceProto = enumerator.Current;
					ProtoWriter.WriteFieldHeader(2, WireType.String, b);
					SubItemToken token = ProtoWriter.StartSubItem(resourceProto, b);
					Write(resourceProto, b);
					ProtoWriter.EndSubItem(token, b);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		/// <summary>
		/// The pair is rebuilt at the end because KeyValuePair is immutable. Starting values come
		/// from the passed-in pair, so fields absent from the stream keep them, and list items are
		/// appended to any list already present.
		/// </summary>
		private static KeyValuePair<uint, List<ResourceProto>> Read(KeyValuePair<uint, List<ResourceProto>> a, ProtoReader b)
		{
			uint item = a.Key;
			List<ResourceProto> item2 = a.Value;
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						b.SkipField();
					}
					else
					{
						List<ResourceProto> original = item2;
						if (item2 == null)
						{
							item2 = new List<ResourceProto>();
						}
						int fieldNumber = b.FieldNumber;
						do
						{
							SubItemToken token = ProtoReader.StartSubItem(b);
							ResourceProto resourceProto = Read((ResourceProto)null, b);
							ProtoReader.EndSubItem(token, b);
							item2.Add(resourceProto);
						}
						while (b.TryReadFieldHeader(fieldNumber));
						List<ResourceProto> flag = (original == item2) ? null : item2;
						if (flag != null)
						{
							item2 = flag;
						}
					}
				}
				else
				{
					item = b.ReadUInt32();
				}
			}
			a = new KeyValuePair<uint, List<ResourceProto>>(item, item2);
			return a;
		}

		private static void Write(TransactionProto a, ProtoWriter b)
		{
			// Only the exact type is accepted; an instance of a derived type throws here.
			if (a.GetType() != typeof(TransactionProto))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(TransactionProto), a.GetType());
			}
			// Zero values of fields 1 to 3 are left out, and the reader then leaves those members
			// at the instance defaults.
			uint resourceType = a.ResourceType;
			if (resourceType != 0u)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
				ProtoWriter.WriteUInt32(resourceType, b);
			}
			int resourceValue = a.ResourceValue;
			if (resourceValue != 0)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
				ProtoWriter.WriteInt32(resourceValue, b);
			}
			int maxCapacityValue = a.MaxCapacityValue;
			if (maxCapacityValue != 0)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
				ProtoWriter.WriteInt32(maxCapacityValue, b);
			}
			DateTime availableAt = a.AvailableAt;
			// AvailableAt is written on every call, even at default(DateTime), unlike the
			// zero-skipped integers above. It goes out as a length-delimited sub-message with
			// header byte (4 << 3) | 2 = 34.
			ProtoWriter.WriteFieldHeader(4, WireType.String, b);
			BclHelpers.WriteDateTime(availableAt, b);
		}

		private static TransactionProto Read(TransactionProto a, ProtoReader b)
		{
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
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
								// Unknown fields are skipped after the instance is created, so the
								// result is never null.
								if (a == null)
								{
									TransactionProto transaction = new TransactionProto();
									ProtoReader.NoteObject(transaction, b);
									a = transaction;
								}
								b.SkipField();
							}
							else
							{
								if (a == null)
								{
									TransactionProto transaction = new TransactionProto();
									ProtoReader.NoteObject(transaction, b);
									a = transaction;
								}
								DateTime availableAt = BclHelpers.ReadDateTime(b);
								a.AvailableAt = availableAt;
							}
						}
						else
						{
							if (a == null)
							{
								TransactionProto transaction = new TransactionProto();
								ProtoReader.NoteObject(transaction, b);
								a = transaction;
							}
							num2 = b.ReadInt32();
							a.MaxCapacityValue = num2;
						}
					}
					else
					{
						if (a == null)
						{
							TransactionProto transaction = new TransactionProto();
							ProtoReader.NoteObject(transaction, b);
							a = transaction;
						}
						num2 = b.ReadInt32();
						a.ResourceValue = num2;
					}
				}
				else
				{
					if (a == null)
					{
						TransactionProto transaction = new TransactionProto();
						ProtoReader.NoteObject(transaction, b);
						a = transaction;
					}
					uint num3 = b.ReadUInt32();
					a.ResourceType = num3;
				}
			}
			if (a == null)
			{
				TransactionProto transaction = new TransactionProto();
				ProtoReader.NoteObject(transaction, b);
				a = transaction;
			}
			return a;
		}

		private static void Write(KeyValuePair<uint, List<TimeSpan>> a, ProtoWriter b)
		{
			uint key = a.Key;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteUInt32(key, b);
			List<TimeSpan> value = a.Value;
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
					// Each TimeSpan is its own field-2 item in the BclHelpers length-delimited
					// form. A list of 3 spans therefore produces three field-2 headers, not one
					// packed block.
					ProtoWriter.WriteFieldHeader(2, WireType.String, b);
					BclHelpers.WriteTimeSpan(timeSpan, b);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		private static KeyValuePair<uint, List<TimeSpan>> Read(KeyValuePair<uint, List<TimeSpan>> a, ProtoReader b)
		{
			uint item = a.Key;
			List<TimeSpan> item2 = a.Value;
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						b.SkipField();
					}
					else
					{
						List<TimeSpan> original = item2;
						if (item2 == null)
						{
							item2 = new List<TimeSpan>();
						}
						int fieldNumber = b.FieldNumber;
						do
						{
							// No sub-item is started here because BclHelpers.ReadTimeSpan reads
							// the length-delimited value itself.
							item2.Add(BclHelpers.ReadTimeSpan(b));
						}
						while (b.TryReadFieldHeader(fieldNumber));
						List<TimeSpan> flag = (original == item2) ? null : item2;
						if (flag != null)
						{
							item2 = flag;
						}
					}
				}
				else
				{
					item = b.ReadUInt32();
				}
			}
			a = new KeyValuePair<uint, List<TimeSpan>>(item, item2);
			return a;
		}

		private static void Write(KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> a, ProtoWriter b)
		{
			uint key = a.Key;
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteUInt32(key, b);
			Dictionary<uint, TroopUnitProto> value = a.Value;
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
					ProtoWriter.WriteFieldHeader(2, WireType.String, b);
					// A null instance is passed because the entry is a KeyValuePair value type,
					// which has no reference identity to track.
					SubItemToken token = ProtoWriter.StartSubItem(null, b);
					Write(keyValuePair, b);
					ProtoWriter.EndSubItem(token, b);
				}
			}
			finally
			{
				enumerator.Dispose();
			}
		}

		private static KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> Read(KeyValuePair<uint, Dictionary<uint, TroopUnitProto>> a, ProtoReader b)
		{
			uint item = a.Key;
			Dictionary<uint, TroopUnitProto> item2 = a.Value;
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
			{
				if (num != 1)
				{
					if (num != 2)
					{
						b.SkipField();
					}
					else
					{
						Dictionary<uint, TroopUnitProto> original = item2;
						if (item2 == null)
						{
							item2 = new Dictionary<uint, TroopUnitProto>();
						}
						int fieldNumber = b.FieldNumber;
						do
						{
							// Entries go in through ICollection.Add. On a Dictionary this throws
							// ArgumentException for a key already present, so a duplicate key
							// aborts the read. WaitTime further down uses the indexer instead,
							// where the last value wins.
							KeyValuePair<uint, TroopUnitProto> entry = default(KeyValuePair<uint, TroopUnitProto>);
							SubItemToken token = ProtoReader.StartSubItem(b);
							KeyValuePair<uint, TroopUnitProto> readEntry = Read(entry, b);
							ProtoReader.EndSubItem(token, b);
							((ICollection<KeyValuePair<uint, TroopUnitProto>>)item2).Add(readEntry);
						}
						while (b.TryReadFieldHeader(fieldNumber));
						Dictionary<uint, TroopUnitProto> flag = (original == item2) ? null : item2;
						if (flag != null)
						{
							item2 = flag;
						}
					}
				}
				else
				{
					item = b.ReadUInt32();
				}
			}
			a = new KeyValuePair<uint, Dictionary<uint, TroopUnitProto>>(item, item2);
			return a;
		}

		/// <summary>
		/// Every scalar equal to its default (0, 0.0 or false) is left out. A null InventoryCost or
		/// WaitTime writes nothing for that field.
		/// </summary>
		private static void Write(TroopUnitProto a, ProtoWriter b)
		{
			if (a.GetType() != typeof(TroopUnitProto))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(TroopUnitProto), a.GetType());
			}
			List<ResourceProto> inventoryCost = a.InventoryCost;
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
						ProtoWriter.WriteFieldHeader(1, WireType.String, b);
						SubItemToken token = ProtoWriter.StartSubItem(resourceProto, b);
						Write(resourceProto, b);
						ProtoWriter.EndSubItem(token, b);
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			Dictionary<uint, TimeSpan> waitTime = a.WaitTime;
			if (waitTime != null)
			{
				Dictionary<uint, TimeSpan> dictionary = waitTime;
				Dictionary<uint, TimeSpan>.Enumerator enumerator2 = dictionary.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						KeyValuePair<uint, TimeSpan> keyValuePair = enumerator2.Current;
						ProtoWriter.WriteFieldHeader(2, WireType.String, b);
						// A null instance is passed for the same reason: the map entry is a value
						// type.
						SubItemToken token2 = ProtoWriter.StartSubItem(null, b);
						uint key = keyValuePair.Key;
						// Inside each map entry, a zero key and TimeSpan.Zero are left out. The
						// reader starts each entry at 0 and default(TimeSpan), which equals
						// TimeSpan.Zero, so the entry round-trips unchanged.
						if (key != 0u)
						{
							ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
							ProtoWriter.WriteUInt32(key, b);
						}
						TimeSpan value = keyValuePair.Value;
						if (!(value == TimeSpan.Zero))
						{
							ProtoWriter.WriteFieldHeader(2, WireType.String, b);
							BclHelpers.WriteTimeSpan(value, b);
						}
						ProtoWriter.EndSubItem(token2, b);
					}
				}
				finally
				{
					enumerator2.Dispose();
				}
			}
			int attackType = a.AttackType;
			if (attackType != 0)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
				ProtoWriter.WriteInt32(attackType, b);
			}
			int preferredTarget = a.PreferredTarget;
			if (preferredTarget != 0)
			{
				ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
				ProtoWriter.WriteInt32(preferredTarget, b);
			}
			int armySpace = a.ArmySpace;
			if (armySpace != 0)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, b);
				ProtoWriter.WriteInt32(armySpace, b);
			}
			double speed = a.Speed;
			if (speed != 0.0)
			{
				// Doubles go out as Fixed64: header byte (6 << 3) | 1 = 49, followed by 8 bytes.
				// Negative zero compares equal to 0.0 and is left out, while NaN compares unequal
				// and is written.
				ProtoWriter.WriteFieldHeader(6, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(speed, b);
			}
			double range = a.Range;
			if (range != 0.0)
			{
				ProtoWriter.WriteFieldHeader(7, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(range, b);
			}
			double damage = a.Damage;
			if (damage != 0.0)
			{
				ProtoWriter.WriteFieldHeader(8, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(damage, b);
			}
			int hp = a.Hp;
			if (hp != 0)
			{
				ProtoWriter.WriteFieldHeader(9, WireType.Variant, b);
				ProtoWriter.WriteInt32(hp, b);
			}
			int troopType = a.TroopType;
			if (troopType != 0)
			{
				ProtoWriter.WriteFieldHeader(10, WireType.Variant, b);
				ProtoWriter.WriteInt32(troopType, b);
			}
			double hitSpeed = a.HitSpeed;
			if (hitSpeed != 0.0)
			{
				ProtoWriter.WriteFieldHeader(11, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(hitSpeed, b);
			}
			bool isMercenary = a.IsMercenary;
			// Only true is written; false is the default that the reader leaves in place.
			if (isMercenary)
			{
				ProtoWriter.WriteFieldHeader(12, WireType.Variant, b);
				ProtoWriter.WriteBoolean(isMercenary, b);
			}
			double damageDelay = a.DamageDelay;
			if (damageDelay != 0.0)
			{
				ProtoWriter.WriteFieldHeader(13, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(damageDelay, b);
			}
			uint level = a.Level;
			if (level != 0u)
			{
				ProtoWriter.WriteFieldHeader(14, WireType.Variant, b);
				ProtoWriter.WriteUInt32(level, b);
			}
		}

		/// <summary>
		/// Uses the same lazy creation and skipping as the response reader. Fields missing from the
		/// stream keep the passed instance's values or the constructor defaults, which matches the
		/// writer leaving out zeros.
		/// </summary>
		private static TroopUnitProto Read(TroopUnitProto a, ProtoReader b)
		{
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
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
																		if (a == null)
																		{
																			TroopUnitProto unit = new TroopUnitProto();
																			ProtoReader.NoteObject(unit, b);
																			a = unit;
																		}
																		b.SkipField();
																	}
																	else
																	{
																		if (a == null)
																		{
																			TroopUnitProto unit = new TroopUnitProto();
																			ProtoReader.NoteObject(unit, b);
																			a = unit;
																		}
																		uint num4 = b.ReadUInt32();
																		a.Level = num4;
																	}
																}
																else
																{
																	if (a == null)
																	{
																		TroopUnitProto unit = new TroopUnitProto();
																		ProtoReader.NoteObject(unit, b);
																		a = unit;
																	}
																	num3 = b.ReadDouble();
																	a.DamageDelay = num3;
																}
															}
															else
															{
																if (a == null)
																{
																	TroopUnitProto unit = new TroopUnitProto();
																	ProtoReader.NoteObject(unit, b);
																	a = unit;
																}
																bool flag = b.ReadBoolean();
																a.IsMercenary = flag;
															}
														}
														else
														{
															if (a == null)
															{
																TroopUnitProto unit = new TroopUnitProto();
																ProtoReader.NoteObject(unit, b);
																a = unit;
															}
															num3 = b.ReadDouble();
															a.HitSpeed = num3;
														}
													}
													else
													{
														if (a == null)
														{
															TroopUnitProto unit = new TroopUnitProto();
															ProtoReader.NoteObject(unit, b);
															a = unit;
														}
														num2 = b.ReadInt32();
														a.TroopType = num2;
													}
												}
												else
												{
													if (a == null)
													{
														TroopUnitProto unit = new TroopUnitProto();
														ProtoReader.NoteObject(unit, b);
														a = unit;
													}
													num2 = b.ReadInt32();
													a.Hp = num2;
												}
											}
											else
											{
												if (a == null)
												{
													TroopUnitProto unit = new TroopUnitProto();
													ProtoReader.NoteObject(unit, b);
													a = unit;
												}
												num3 = b.ReadDouble();
												a.Damage = num3;
											}
										}
										else
										{
											if (a == null)
											{
												TroopUnitProto unit = new TroopUnitProto();
												ProtoReader.NoteObject(unit, b);
												a = unit;
											}
											num3 = b.ReadDouble();
											a.Range = num3;
										}
									}
									else
									{
										if (a == null)
										{
											TroopUnitProto unit = new TroopUnitProto();
											ProtoReader.NoteObject(unit, b);
											a = unit;
										}
										num3 = b.ReadDouble();
										a.Speed = num3;
									}
								}
								else
								{
									if (a == null)
									{
										TroopUnitProto unit = new TroopUnitProto();
										ProtoReader.NoteObject(unit, b);
										a = unit;
									}
									num2 = b.ReadInt32();
									a.ArmySpace = num2;
								}
							}
							else
							{
								if (a == null)
								{
									TroopUnitProto unit = new TroopUnitProto();
									ProtoReader.NoteObject(unit, b);
									a = unit;
								}
								num2 = b.ReadInt32();
								a.PreferredTarget = num2;
							}
						}
						else
						{
							if (a == null)
							{
								TroopUnitProto unit = new TroopUnitProto();
								ProtoReader.NoteObject(unit, b);
								a = unit;
							}
							num2 = b.ReadInt32();
							a.AttackType = num2;
						}
					}
					else
					{
						if (a == null)
						{
							TroopUnitProto unit = new TroopUnitProto();
							ProtoReader.NoteObject(unit, b);
							a = unit;
						}
						// An existing WaitTime dictionary is filled in place, and new entries
						// merge with the keys already there.
						Dictionary<uint, TimeSpan> dictionary = a.WaitTime;
						if (dictionary == null)
						{
							dictionary = new Dictionary<uint, TimeSpan>();
						}
						do
						{
							// These are reset for each entry, so a missing field 1 or 2 gives key
							// 0 or a zero span rather than the previous entry's value.
							uint num4 = 0u;
							TimeSpan timeSpan = default(TimeSpan);
							SubItemToken token = ProtoReader.StartSubItem(b);
							int innerField;
							while ((innerField = b.ReadFieldHeader()) > 0)
							{
								if (innerField != 1)
								{
									if (innerField != 2)
									{
										b.SkipField();
									}
									else
									{
										timeSpan = BclHelpers.ReadTimeSpan(b);
									}
								}
								else
								{
									num4 = b.ReadUInt32();
								}
							}
							ProtoReader.EndSubItem(token, b);
							// Assigning through the indexer means a repeated key overwrites the
							// earlier one, so the last entry wins. A missing key or value lands as
							// 0 or TimeSpan.Zero, which are the same values the writer leaves out.
							dictionary[num4] = timeSpan;
						}
						while (b.TryReadFieldHeader(2));
						// This is assigned on every pass; when the dictionary already existed, it
						// sets the same instance back.
						a.WaitTime = dictionary;
					}
				}
				else
				{
					if (a == null)
					{
						TroopUnitProto unit = new TroopUnitProto();
						ProtoReader.NoteObject(unit, b);
						a = unit;
					}
					List<ResourceProto> list = a.InventoryCost;
					List<ResourceProto> originalList = list;
					if (list == null)
					{
						list = new List<ResourceProto>();
					}
					int fieldNumber = b.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(b);
						ResourceProto resourceProto = Read((ResourceProto)null, b);
						ProtoReader.EndSubItem(token, b);
						list.Add(resourceProto);
					}
					while (b.TryReadFieldHeader(fieldNumber));
					originalList = (originalList == list) ? null : list;
					if (originalList != null)
					{
						a.InventoryCost = originalList;
					}
				}
			}
			if (a == null)
			{
				TroopUnitProto unit = new TroopUnitProto();
				ProtoReader.NoteObject(unit, b);
				a = unit;
			}
			return a;
		}

		/// <summary>
		/// Zero values are left out, so an all-default unit writes no bytes inside its sub-item.
		/// </summary>
		private static void Write(DeployedBattleUnit a, ProtoWriter b)
		{
			if (a.GetType() != typeof(DeployedBattleUnit))
			{
				TypeModel.ThrowUnexpectedSubtype(typeof(DeployedBattleUnit), a.GetType());
			}
			uint unitType = a.UnitType;
			if (unitType != 0u)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
				ProtoWriter.WriteUInt32(unitType, b);
			}
			float deployAt = a.DeployAt;
			if (deployAt != 0f)
			{
				// A float goes out as Fixed32: header (2 << 3) | 5 = 21, followed by 4 bytes. As
				// with the doubles, -0f compares equal to 0f and is skipped.
				ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, b);
				ProtoWriter.WriteSingle(deployAt, b);
			}
			uint lotPlacement = a.LotPlacement;
			if (lotPlacement != 0u)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
				ProtoWriter.WriteUInt32(lotPlacement, b);
			}
		}

		private static DeployedBattleUnit Read(DeployedBattleUnit a, ProtoReader b)
		{
			int num;
			while ((num = b.ReadFieldHeader()) > 0)
			{
				if (a == null)
				{
					DeployedBattleUnit unit = new DeployedBattleUnit();
					ProtoReader.NoteObject(unit, b);
					a = unit;
				}
				if (num == 1)
				{
					a.UnitType = b.ReadUInt32();
				}
				else if (num == 2)
				{
					a.DeployAt = b.ReadSingle();
				}
				else if (num == 3)
				{
					a.LotPlacement = b.ReadUInt32();
				}
				else
				{
					b.SkipField();
				}
			}
			if (a == null)
			{
				DeployedBattleUnit unit = new DeployedBattleUnit();
				ProtoReader.NoteObject(unit, b);
				a = unit;
			}
			return a;
		}
	}
}
