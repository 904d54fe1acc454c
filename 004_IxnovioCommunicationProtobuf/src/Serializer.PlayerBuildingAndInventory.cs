/*
 * Encodes and decodes two player response messages to and from the protobuf wire format through
 * protobuf-net's ProtoWriter and ProtoReader. One message carries building and alert-icon lists,
 * and the other carries resource and mercenary-card lists. Both share header fields 1 to 3 and
 * trailer fields 50 to 52, and they differ only in the element types of repeated fields 4 and 5.
 * Each Write emits a field only when its value differs from its default, and it hands every list
 * element to the matching element Write inside a length-prefixed sub-item. Each Read walks field
 * headers until none remain, creates its target on the first field, and passes list elements to
 * the matching element Read.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
	public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
	{
		/// <summary>
		/// Writes the building response's fields in ascending field-number order. Nothing is
		/// written for default values, so an object whose flags are false, whose strings are null,
		/// whose numbers are zero and whose lists are null or empty produces zero bytes.
		/// </summary>
		private static void Write(PlayerBuildingProtoResponse obj, ProtoWriter writer)
		{
			// Only the exact type is accepted, because this writer has no field layout for derived
			// types. A subclass instance makes ThrowUnexpectedSubtype throw before any byte is
			// written.
			if (obj.GetType() != typeof(PlayerBuildingProtoResponse))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerBuildingProtoResponse), obj.GetType());
			}
			// A false Success is left out because false is the wire default, so a reader that sees
			// no field 1 keeps whatever value its target already holds.
			bool boolean = obj.Success;
			bool flag = boolean;
			if (flag)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(boolean, writer);
			}
			// A null string is skipped, but an empty string is still written as field 2 with
			// length zero, so null and empty stay distinct on the wire.
			string errorDetails = obj.ErrorDetails;
			bool flag2 = errorDetails != null;
			if (flag2)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(errorDetails, writer);
			}
			// ErrorType is written as a plain varint. A value of 5, for example, takes one byte
			// after the header, and any value at or above 128 takes more.
			uint uInt = obj.ErrorType;
			bool flag3 = uInt != 0U;
			if (flag3)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteUInt32(uInt, writer);
			}
			// Each element becomes its own field-4 entry rather than one packed block, so three
			// buildings produce three separate headers followed by three length-prefixed bodies.
			IEnumerable<BuildingProto> baseBuildings = obj.BaseBuildings;
			bool flag4 = baseBuildings != null;
			if (flag4)
			{
				foreach (BuildingProto buildingProto in baseBuildings)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
					// StartSubItem reserves the length prefix, and EndSubItem fills it in after
					// the nested Write, so these three calls must stay paired in this order.
					SubItemToken subItemToken = ProtoWriter.StartSubItem(buildingProto, writer);
					Serializer.Write(buildingProto, writer);
					ProtoWriter.EndSubItem(subItemToken, writer);
				}
			}
			IEnumerable<AlertIconProto> alertIcons = obj.AlertIcons;
			bool flag5 = alertIcons != null;
			if (flag5)
			{
				foreach (AlertIconProto alertIconProto in alertIcons)
				{
					ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(alertIconProto, writer);
					Serializer.Write(alertIconProto, writer);
					ProtoWriter.EndSubItem(subItemToken, writer);
				}
			}
			// The comparison with 0.0 also treats negative zero as zero and skips it, while NaN
			// compares unequal and is written as an 8-byte fixed64 field 50.
			double requestUnitCharge = obj.RequestUnitCharge;
			bool flag6 = requestUnitCharge != 0.0;
			if (flag6)
			{
				ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(requestUnitCharge, writer);
			}
			string correlationId = obj.CorrelationId;
			bool flag7 = correlationId != null;
			if (flag7)
			{
				ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
				ProtoWriter.WriteString(correlationId, writer);
			}
			// Field 52 follows the same rule as field 1: only true is written.
			bool pendingPushNotifications = obj.PendingPushNotifications;
			bool flag8 = pendingPushNotifications;
			if (flag8)
			{
				ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
			}
		}

		/// <summary>
		/// Passing a non-null `obj` merges the stream into that object. Passing null creates a new
		/// one.
		/// </summary>
		private static PlayerBuildingProtoResponse Read(PlayerBuildingProtoResponse obj, ProtoReader reader)
		{
			// Holds the current field number. A header read of zero or less ends the loop, which
			// is how the end of the stream or of the enclosing sub-item is detected.
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
					case 1:
					{
						// Every case creates the target on first use and registers it with
						// NoteObject before setting any member. With that, the first field of the
						// stream, whichever it is, produces the object the rest of the loop fills.
						bool flag = obj == null;
						bool flag2 = flag;
						if (flag2)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						obj.Success = reader.ReadBoolean();
						break;
					}
					case 2:
					{
						bool flag3 = obj == null;
						bool flag4 = flag3;
						if (flag4)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						// A null result leaves any existing ErrorDetails untouched, so merging
						// into a non-null obj keeps its old text unless the stream supplies new
						// text.
						string text = reader.ReadString();
						bool flag5 = text != null;
						bool flag6 = flag5;
						if (flag6)
						{
							obj.ErrorDetails = text;
						}
						break;
					}
					case 3:
					{
						bool flag7 = obj == null;
						bool flag8 = flag7;
						if (flag8)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						// For scalar fields that appear more than once, each read overwrites the
						// previous one, so the last occurrence on the wire wins.
						obj.ErrorType = reader.ReadUInt32();
						break;
					}
					case 4:
					{
						bool flag9 = obj == null;
						bool flag10 = flag9;
						if (flag10)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						// Keeps the original reference in collection so that the code can tell
						// afterwards whether a new list had to be created.
						IEnumerable<BuildingProto> collection;
						// An existing collection is reused, and its current elements are kept, so
						// new elements are appended to it. The cast below requires it to implement
						// ICollection<BuildingProto>, or an InvalidCastException is thrown.
						IEnumerable<BuildingProto> ienumerable = collection = obj.BaseBuildings;
						bool flag11 = ienumerable == null;
						bool flag12 = flag11;
						if (flag12)
						{
							ienumerable = new List<BuildingProto>();
						}
						// Remembers the field number, so the loop keeps consuming adjacent field-4
						// entries. TryReadFieldHeader only advances when the next header matches,
						// and it leaves any other field for the outer while loop.
						int fieldNumber2 = reader.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
							// Passing null makes the element Read create a fresh BuildingProto for
							// each entry instead of merging several entries into one.
							BuildingProto buildingProto = Serializer.Read((BuildingProto)null, reader);
							ProtoReader.EndSubItem(subItemToken, reader);
							((ICollection<BuildingProto>)ienumerable).Add(buildingProto);
						}
						while (reader.TryReadFieldHeader(fieldNumber2));
						// The property is assigned only when a new list was created. If the
						// caller's collection was reused, it already holds the added elements.
						bool flag13 = collection != ienumerable;
						bool flag14 = flag13;
						if (flag14)
						{
							obj.BaseBuildings = ienumerable;
						}
						break;
					}
					// Field 5 works like field 4 with AlertIconProto elements. A later,
					// non-adjacent run of field 5 appends to the same collection, because the list
					// is read back from obj each time.
					case 5:
					{
						bool flag15 = obj == null;
						bool flag16 = flag15;
						if (flag16)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						IEnumerable<AlertIconProto> collection2;
						IEnumerable<AlertIconProto> ienumerable2 = collection2 = obj.AlertIcons;
						bool flag17 = ienumerable2 == null;
						bool flag18 = flag17;
						if (flag18)
						{
							ienumerable2 = new List<AlertIconProto>();
						}
						int fieldNumber3 = reader.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
							AlertIconProto alertIconProto = Serializer.Read((AlertIconProto)null, reader);
							ProtoReader.EndSubItem(subItemToken, reader);
							((ICollection<AlertIconProto>)ienumerable2).Add(alertIconProto);
						}
						while (reader.TryReadFieldHeader(fieldNumber3));
						bool flag19 = collection2 != ienumerable2;
						bool flag20 = flag19;
						if (flag20)
						{
							obj.AlertIcons = ienumerable2;
						}
						break;
					}
					// The fixed64 double and the correlation string in fields 50 and 51 are read
					// back in the same way Write emitted them.
					case 50:
					{
						bool flag21 = obj == null;
						bool flag22 = flag21;
						if (flag22)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						obj.RequestUnitCharge = reader.ReadDouble();
						break;
					}
					case 51:
					{
						bool flag23 = obj == null;
						bool flag24 = flag23;
						if (flag24)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						string text2 = reader.ReadString();
						bool flag25 = text2 != null;
						bool flag26 = flag25;
						if (flag26)
						{
							obj.CorrelationId = text2;
						}
						break;
					}
					case 52:
					{
						bool flag27 = obj == null;
						bool flag28 = flag27;
						if (flag28)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						obj.PendingPushNotifications = reader.ReadBoolean();
						break;
					}
					// Unknown field numbers are skipped rather than rejected, so a stream carrying
					// fields this reader does not know still decodes. The skipped data is not
					// kept.
					default:
					{
						bool flag29 = obj == null;
						bool flag30 = flag29;
						if (flag30)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
							obj = playerBuildingProtoResponse;
						}
						reader.SkipField();
						break;
					}
				}
			}
			// An empty stream never enters the switch, so the object is created here. An empty
			// payload therefore still returns a non-null response, with whatever values the
			// constructor leaves.
			bool flag31 = obj == null;
			bool flag32 = flag31;
			if (flag32)
			{
				PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
				ProtoReader.NoteObject(playerBuildingProtoResponse, reader);
				obj = playerBuildingProtoResponse;
			}
			return obj;
		}

		/// <summary>
		/// Uses the same layout and default-skipping rules as the building response writer above,
		/// with resources in field 4 and mercenary cards in field 5.
		/// </summary>
		private static void Write(PlayerInventoryProtoResponse obj, ProtoWriter writer)
		{
			if (obj.GetType() != typeof(PlayerInventoryProtoResponse))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerInventoryProtoResponse), obj.GetType());
			}
			bool boolean = obj.Success;
			bool flag = boolean;
			if (flag)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(boolean, writer);
			}
			string errorDetails = obj.ErrorDetails;
			bool flag2 = errorDetails != null;
			if (flag2)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(errorDetails, writer);
			}
			uint uInt = obj.ErrorType;
			bool flag3 = uInt != 0U;
			if (flag3)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteUInt32(uInt, writer);
			}
			// Each resource goes out as a separate field-4 sub-item. A null list and an empty list
			// both write nothing, so a reader cannot tell them apart.
			IEnumerable<ResourceProto> resources = obj.Resources;
			bool flag4 = resources != null;
			if (flag4)
			{
				foreach (ResourceProto resourceProto in resources)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(resourceProto, writer);
					Serializer.Write(resourceProto, writer);
					ProtoWriter.EndSubItem(subItemToken, writer);
				}
			}
			// Cards follow the same repeated, unpacked layout in field 5.
			IEnumerable<CardProto> mercenaryCards = obj.MercenaryCards;
			bool flag5 = mercenaryCards != null;
			if (flag5)
			{
				foreach (CardProto cardProto in mercenaryCards)
				{
					ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(cardProto, writer);
					Serializer.Write(cardProto, writer);
					ProtoWriter.EndSubItem(subItemToken, writer);
				}
			}
			double requestUnitCharge = obj.RequestUnitCharge;
			bool flag6 = requestUnitCharge != 0.0;
			if (flag6)
			{
				ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, writer);
				ProtoWriter.WriteDouble(requestUnitCharge, writer);
			}
			string correlationId = obj.CorrelationId;
			bool flag7 = correlationId != null;
			if (flag7)
			{
				ProtoWriter.WriteFieldHeader(51, WireType.String, writer);
				ProtoWriter.WriteString(correlationId, writer);
			}
			bool pendingPushNotifications = obj.PendingPushNotifications;
			bool flag8 = pendingPushNotifications;
			if (flag8)
			{
				ProtoWriter.WriteFieldHeader(52, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(pendingPushNotifications, writer);
			}
		}

		/// <summary>
		/// Uses the same loop as the building response reader. Passing a non-null obj merges into
		/// it, and null creates a new object on the first field or at the end.
		/// </summary>
		private static PlayerInventoryProtoResponse Read(PlayerInventoryProtoResponse obj, ProtoReader reader)
		{
			int fieldNumber;
			while ((fieldNumber = reader.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
					case 1:
					{
						bool flag = obj == null;
						bool flag2 = flag;
						if (flag2)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						obj.Success = reader.ReadBoolean();
						break;
					}
					case 2:
					{
						bool flag3 = obj == null;
						bool flag4 = flag3;
						if (flag4)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						string text = reader.ReadString();
						bool flag5 = text != null;
						bool flag6 = flag5;
						if (flag6)
						{
							obj.ErrorDetails = text;
						}
						break;
					}
					case 3:
					{
						bool flag7 = obj == null;
						bool flag8 = flag7;
						if (flag8)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						obj.ErrorType = reader.ReadUInt32();
						break;
					}
					case 4:
					{
						bool flag9 = obj == null;
						bool flag10 = flag9;
						if (flag10)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						IEnumerable<ResourceProto> collection;
						// An existing Resources collection is appended to rather than replaced. It
						// must accept Add through ICollection<ResourceProto>.
						IEnumerable<ResourceProto> ienumerable = collection = obj.Resources;
						bool flag11 = ienumerable == null;
						bool flag12 = flag11;
						if (flag12)
						{
							ienumerable = new List<ResourceProto>();
						}
						// Consecutive field-4 entries are consumed in one pass. For example,
						// headers 4, 4, 5 read two resources here and then return to the switch
						// for field 5.
						int fieldNumber2 = reader.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
							ResourceProto resourceProto = Serializer.Read((ResourceProto)null, reader);
							ProtoReader.EndSubItem(subItemToken, reader);
							((ICollection<ResourceProto>)ienumerable).Add(resourceProto);
						}
						while (reader.TryReadFieldHeader(fieldNumber2));
						// If a new list was created because Resources was null, it is assigned
						// back, and otherwise the existing collection already holds the additions.
						bool flag13 = collection != ienumerable;
						bool flag14 = flag13;
						if (flag14)
						{
							obj.Resources = ienumerable;
						}
						break;
					}
					case 5:
					{
						bool flag15 = obj == null;
						bool flag16 = flag15;
						if (flag16)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						IEnumerable<CardProto> collection2;
						// MercenaryCards gets the same treatment: existing cards are kept, and
						// each decoded CardProto is appended.
						IEnumerable<CardProto> ienumerable2 = collection2 = obj.MercenaryCards;
						bool flag17 = ienumerable2 == null;
						bool flag18 = flag17;
						if (flag18)
						{
							ienumerable2 = new List<CardProto>();
						}
						int fieldNumber3 = reader.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(reader);
							CardProto cardProto = Serializer.Read((CardProto)null, reader);
							ProtoReader.EndSubItem(subItemToken, reader);
							((ICollection<CardProto>)ienumerable2).Add(cardProto);
						}
						while (reader.TryReadFieldHeader(fieldNumber3));
						bool flag19 = collection2 != ienumerable2;
						bool flag20 = flag19;
						if (flag20)
						{
							obj.MercenaryCards = ienumerable2;
						}
						break;
					}
					case 50:
					{
						bool flag21 = obj == null;
						bool flag22 = flag21;
						if (flag22)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						obj.RequestUnitCharge = reader.ReadDouble();
						break;
					}
					case 51:
					{
						bool flag23 = obj == null;
						bool flag24 = flag23;
						if (flag24)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						string text2 = reader.ReadString();
						bool flag25 = text2 != null;
						bool flag26 = flag25;
						if (flag26)
						{
							obj.CorrelationId = text2;
						}
						break;
					}
					case 52:
					{
						bool flag27 = obj == null;
						bool flag28 = flag27;
						if (flag28)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						obj.PendingPushNotifications = reader.ReadBoolean();
						break;
					}
					// Unrecognised fields are skipped here as well, and the target is still
					// created so that the method never returns null.
					default:
					{
						bool flag29 = obj == null;
						bool flag30 = flag29;
						if (flag30)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
							obj = playerInventoryProtoResponse;
						}
						reader.SkipField();
						break;
					}
				}
			}
			// This covers a zero-length payload, which yields a new PlayerInventoryProtoResponse
			// rather than null.
			bool flag31 = obj == null;
			bool flag32 = flag31;
			if (flag32)
			{
				PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
				ProtoReader.NoteObject(playerInventoryProtoResponse, reader);
				obj = playerInventoryProtoResponse;
			}
			return obj;
		}
	}
}
