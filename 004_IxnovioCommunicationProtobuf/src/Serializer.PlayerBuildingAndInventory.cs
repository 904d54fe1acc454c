using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
	public sealed partial class Serializer : ProtoBuf.Meta.TypeModel
	{
		private static void Write(PlayerBuildingProtoResponse a, ProtoWriter b)
		{
			// Only the exact type is accepted. A derived instance makes ThrowUnexpectedSubtype
			// throw, because this writer knows nothing about a subclass's extra members.
			if (a.GetType() != typeof(PlayerBuildingProtoResponse))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerBuildingProtoResponse), a.GetType());
			}
			// A field is written only when it differs from its default (false, null, 0). A reader
			// that finds nothing gets the same default back. As a result, an explicit false or 0
			// cannot be told apart from an absent field.
			bool boolean = a.Success;
			bool flag = boolean;
			if (flag)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
				ProtoWriter.WriteBoolean(boolean, b);
			}
			string errorDetails = a.ErrorDetails;
			bool flag2 = errorDetails != null;
			if (flag2)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, b);
				ProtoWriter.WriteString(errorDetails, b);
			}
			uint uInt = a.ErrorType;
			bool flag3 = uInt != 0U;
			if (flag3)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
				ProtoWriter.WriteUInt32(uInt, b);
			}
			// A null list writes nothing. An empty list also writes nothing, so the reader leaves
			// the property unset and empty cannot be told apart from null.
			IEnumerable<BuildingProto> baseBuildings = a.BaseBuildings;
			bool flag4 = baseBuildings != null;
			if (flag4)
			{
				foreach (BuildingProto buildingProto in baseBuildings)
				{
					// Each element gets its own length-delimited header (an unpacked repeated
					// field). Three buildings produce three field-4 entries, each framed by
					// StartSubItem/EndSubItem.
					ProtoWriter.WriteFieldHeader(4, WireType.String, b);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(buildingProto, b);
					Serializer.Write(buildingProto, b);
					ProtoWriter.EndSubItem(subItemToken, b);
				}
			}
			IEnumerable<AlertIconProto> alertIcons = a.AlertIcons;
			bool flag5 = alertIcons != null;
			if (flag5)
			{
				foreach (AlertIconProto alertIconProto in alertIcons)
				{
					ProtoWriter.WriteFieldHeader(5, WireType.String, b);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(alertIconProto, b);
					Serializer.Write(alertIconProto, b);
					ProtoWriter.EndSubItem(subItemToken, b);
				}
			}
			// The test uses `!=`, so NaN is still written. Negative zero compares equal to 0.0 and
			// is dropped, so it comes back as positive zero.
			double requestUnitCharge = a.RequestUnitCharge;
			bool flag6 = requestUnitCharge != 0.0;
			if (flag6)
			{
				// Fields 50 to 52 use the same numbers and wire types in both responses. Keep them
				// in step when adding fields, or a shared reader will misread one of the two.
				ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(requestUnitCharge, b);
			}
			string correlationId = a.CorrelationId;
			bool flag7 = correlationId != null;
			if (flag7)
			{
				ProtoWriter.WriteFieldHeader(51, WireType.String, b);
				ProtoWriter.WriteString(correlationId, b);
			}
			bool pendingPushNotifications = a.PendingPushNotifications;
			bool flag8 = pendingPushNotifications;
			if (flag8)
			{
				ProtoWriter.WriteFieldHeader(52, WireType.Variant, b);
				ProtoWriter.WriteBoolean(pendingPushNotifications, b);
			}
		}

		/// <summary>
		/// Passing a non-null `a` merges the stream into that object. Passing null creates a new
		/// one.
		/// </summary>
		private static PlayerBuildingProtoResponse Read(PlayerBuildingProtoResponse a, ProtoReader b)
		{
			int fieldNumber;
			while ((fieldNumber = b.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
					case 1:
					{
						// The object is created on the first field seen, not up front. NoteObject
						// registers it with the reader before any member is filled, which keeps
						// reference tracking in sync with the stream.
						bool flag = a == null;
						bool flag2 = flag;
						if (flag2)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						// A field that appears twice simply overwrites. The last value in the
						// stream wins.
						a.Success = b.ReadBoolean();
						break;
					}
					case 2:
					{
						bool flag3 = a == null;
						bool flag4 = flag3;
						if (flag4)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						// Only a non-null string is stored, so a null result leaves any value
						// already on the object untouched.
						string text = b.ReadString();
						bool flag5 = text != null;
						bool flag6 = flag5;
						if (flag6)
						{
							a.ErrorDetails = text;
						}
						break;
					}
					case 3:
					{
						bool flag7 = a == null;
						bool flag8 = flag7;
						if (flag8)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						a.ErrorType = b.ReadUInt32();
						break;
					}
					case 4:
					{
						bool flag9 = a == null;
						bool flag10 = flag9;
						if (flag10)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						IEnumerable<BuildingProto> collection;
						// `collection` keeps the original reference. If the property already holds
						// a collection, items are appended to it in place and the property is not
						// reassigned.
						IEnumerable<BuildingProto> ienumerable = collection = a.BaseBuildings;
						bool flag11 = ienumerable == null;
						bool flag12 = flag11;
						// A fresh List is made only when the property is null. The property is set
						// at the end only when this new list was created.
						if (flag12)
						{
							ienumerable = new List<BuildingProto>();
						}
						// The header for the first element has already been consumed by
						// ReadFieldHeader, so the loop reads one element before testing.
						// TryReadFieldHeader then takes every immediately following element with
						// the same field number.
						int fieldNumber2 = b.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(b);
							// Each element is read fresh with a null target, so a nested element
							// is never merged into an existing one.
							BuildingProto buildingProto = Serializer.Read((BuildingProto)null, b);
							ProtoReader.EndSubItem(subItemToken, b);
							((ICollection<BuildingProto>)ienumerable).Add(buildingProto);
						}
						while (b.TryReadFieldHeader(fieldNumber2));
						bool flag13 = collection != ienumerable;
						bool flag14 = flag13;
						if (flag14)
						{
							a.BaseBuildings = ienumerable;
						}
						break;
					}
					case 5:
					{
						bool flag15 = a == null;
						bool flag16 = flag15;
						if (flag16)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						IEnumerable<AlertIconProto> collection2;
						IEnumerable<AlertIconProto> ienumerable2 = collection2 = a.AlertIcons;
						bool flag17 = ienumerable2 == null;
						bool flag18 = flag17;
						if (flag18)
						{
							ienumerable2 = new List<AlertIconProto>();
						}
						int fieldNumber3 = b.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(b);
							AlertIconProto alertIconProto = Serializer.Read((AlertIconProto)null, b);
							ProtoReader.EndSubItem(subItemToken, b);
							((ICollection<AlertIconProto>)ienumerable2).Add(alertIconProto);
						}
						while (b.TryReadFieldHeader(fieldNumber3));
						bool flag19 = collection2 != ienumerable2;
						bool flag20 = flag19;
						if (flag20)
						{
							a.AlertIcons = ienumerable2;
						}
						break;
					}
					case 50:
					{
						bool flag21 = a == null;
						bool flag22 = flag21;
						if (flag22)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						a.RequestUnitCharge = b.ReadDouble();
						break;
					}
					case 51:
					{
						bool flag23 = a == null;
						bool flag24 = flag23;
						if (flag24)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						string text2 = b.ReadString();
						bool flag25 = text2 != null;
						bool flag26 = flag25;
						if (flag26)
						{
							a.CorrelationId = text2;
						}
						break;
					}
					case 52:
					{
						bool flag27 = a == null;
						bool flag28 = flag27;
						if (flag28)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						a.PendingPushNotifications = b.ReadBoolean();
						break;
					}
					default:
					{
						bool flag29 = a == null;
						bool flag30 = flag29;
						if (flag30)
						{
							PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
							ProtoReader.NoteObject(playerBuildingProtoResponse, b);
							a = playerBuildingProtoResponse;
						}
						// Unknown field numbers are skipped rather than rejected. This lets a
						// newer sender add fields without breaking this reader.
						b.SkipField();
						break;
					}
				}
			}
			// An empty message never enters the loop. This step makes sure a fresh, registered
			// instance is returned rather than null.
			bool flag31 = a == null;
			bool flag32 = flag31;
			if (flag32)
			{
				PlayerBuildingProtoResponse playerBuildingProtoResponse = new PlayerBuildingProtoResponse();
				ProtoReader.NoteObject(playerBuildingProtoResponse, b);
				a = playerBuildingProtoResponse;
			}
			return a;
		}

		private static void Write(PlayerInventoryProtoResponse a, ProtoWriter b)
		{
			// Only the exact type is accepted here too. Derived instances make
			// ThrowUnexpectedSubtype throw.
			if (a.GetType() != typeof(PlayerInventoryProtoResponse))
			{
				ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlayerInventoryProtoResponse), a.GetType());
			}
			bool boolean = a.Success;
			bool flag = boolean;
			if (flag)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
				ProtoWriter.WriteBoolean(boolean, b);
			}
			string errorDetails = a.ErrorDetails;
			bool flag2 = errorDetails != null;
			if (flag2)
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, b);
				ProtoWriter.WriteString(errorDetails, b);
			}
			uint uInt = a.ErrorType;
			bool flag3 = uInt != 0U;
			if (flag3)
			{
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
				ProtoWriter.WriteUInt32(uInt, b);
			}
			// Null and empty lists both write nothing, so both come back unset.
			IEnumerable<ResourceProto> resources = a.Resources;
			bool flag4 = resources != null;
			if (flag4)
			{
				foreach (ResourceProto resourceProto in resources)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, b);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(resourceProto, b);
					Serializer.Write(resourceProto, b);
					ProtoWriter.EndSubItem(subItemToken, b);
				}
			}
			IEnumerable<CardProto> mercenaryCards = a.MercenaryCards;
			bool flag5 = mercenaryCards != null;
			if (flag5)
			{
				foreach (CardProto cardProto in mercenaryCards)
				{
					ProtoWriter.WriteFieldHeader(5, WireType.String, b);
					SubItemToken subItemToken = ProtoWriter.StartSubItem(cardProto, b);
					Serializer.Write(cardProto, b);
					ProtoWriter.EndSubItem(subItemToken, b);
				}
			}
			// NaN is written because the test uses `!=`. Negative zero is dropped as if it were
			// 0.0.
			double requestUnitCharge = a.RequestUnitCharge;
			bool flag6 = requestUnitCharge != 0.0;
			if (flag6)
			{
				ProtoWriter.WriteFieldHeader(50, WireType.Fixed64, b);
				ProtoWriter.WriteDouble(requestUnitCharge, b);
			}
			string correlationId = a.CorrelationId;
			bool flag7 = correlationId != null;
			if (flag7)
			{
				ProtoWriter.WriteFieldHeader(51, WireType.String, b);
				ProtoWriter.WriteString(correlationId, b);
			}
			bool pendingPushNotifications = a.PendingPushNotifications;
			bool flag8 = pendingPushNotifications;
			if (flag8)
			{
				ProtoWriter.WriteFieldHeader(52, WireType.Variant, b);
				ProtoWriter.WriteBoolean(pendingPushNotifications, b);
			}
		}

		private static PlayerInventoryProtoResponse Read(PlayerInventoryProtoResponse a, ProtoReader b)
		{
			int fieldNumber;
			while ((fieldNumber = b.ReadFieldHeader()) > 0)
			{
				switch (fieldNumber)
				{
					case 1:
					{
						bool flag = a == null;
						bool flag2 = flag;
						if (flag2)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						a.Success = b.ReadBoolean();
						break;
					}
					case 2:
					{
						bool flag3 = a == null;
						bool flag4 = flag3;
						if (flag4)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						string text = b.ReadString();
						bool flag5 = text != null;
						bool flag6 = flag5;
						if (flag6)
						{
							a.ErrorDetails = text;
						}
						break;
					}
					case 3:
					{
						bool flag7 = a == null;
						bool flag8 = flag7;
						if (flag8)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						a.ErrorType = b.ReadUInt32();
						break;
					}
					case 4:
					{
						bool flag9 = a == null;
						bool flag10 = flag9;
						if (flag10)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						IEnumerable<ResourceProto> collection;
						// Items are appended to an existing Resources collection. The property is
						// reassigned only if a new list had to be created.
						IEnumerable<ResourceProto> ienumerable = collection = a.Resources;
						bool flag11 = ienumerable == null;
						bool flag12 = flag11;
						if (flag12)
						{
							ienumerable = new List<ResourceProto>();
						}
						// The first element's header is already consumed. Subsequent elements with
						// the same field number are read in this loop.
						int fieldNumber2 = b.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(b);
							ResourceProto resourceProto = Serializer.Read((ResourceProto)null, b);
							ProtoReader.EndSubItem(subItemToken, b);
							((ICollection<ResourceProto>)ienumerable).Add(resourceProto);
						}
						while (b.TryReadFieldHeader(fieldNumber2));
						bool flag13 = collection != ienumerable;
						bool flag14 = flag13;
						if (flag14)
						{
							a.Resources = ienumerable;
						}
						break;
					}
					case 5:
					{
						bool flag15 = a == null;
						bool flag16 = flag15;
						if (flag16)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						IEnumerable<CardProto> collection2;
						// MercenaryCards follows the same append-or-create rule as Resources.
						IEnumerable<CardProto> ienumerable2 = collection2 = a.MercenaryCards;
						bool flag17 = ienumerable2 == null;
						bool flag18 = flag17;
						if (flag18)
						{
							ienumerable2 = new List<CardProto>();
						}
						int fieldNumber3 = b.FieldNumber;
						do
						{
							SubItemToken subItemToken = ProtoReader.StartSubItem(b);
							CardProto cardProto = Serializer.Read((CardProto)null, b);
							ProtoReader.EndSubItem(subItemToken, b);
							((ICollection<CardProto>)ienumerable2).Add(cardProto);
						}
						while (b.TryReadFieldHeader(fieldNumber3));
						bool flag19 = collection2 != ienumerable2;
						bool flag20 = flag19;
						if (flag20)
						{
							a.MercenaryCards = ienumerable2;
						}
						break;
					}
					case 50:
					{
						bool flag21 = a == null;
						bool flag22 = flag21;
						if (flag22)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						a.RequestUnitCharge = b.ReadDouble();
						break;
					}
					case 51:
					{
						bool flag23 = a == null;
						bool flag24 = flag23;
						if (flag24)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						string text2 = b.ReadString();
						bool flag25 = text2 != null;
						bool flag26 = flag25;
						if (flag26)
						{
							a.CorrelationId = text2;
						}
						break;
					}
					case 52:
					{
						bool flag27 = a == null;
						bool flag28 = flag27;
						if (flag28)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						a.PendingPushNotifications = b.ReadBoolean();
						break;
					}
					default:
					{
						bool flag29 = a == null;
						bool flag30 = flag29;
						if (flag30)
						{
							PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
							ProtoReader.NoteObject(playerInventoryProtoResponse, b);
							a = playerInventoryProtoResponse;
						}
						// Unknown fields are skipped, so newer senders remain readable.
						b.SkipField();
						break;
					}
				}
			}
			// A message with no fields still yields a new instance, never null.
			bool flag31 = a == null;
			bool flag32 = flag31;
			if (flag32)
			{
				PlayerInventoryProtoResponse playerInventoryProtoResponse = new PlayerInventoryProtoResponse();
				ProtoReader.NoteObject(playerInventoryProtoResponse, b);
				a = playerInventoryProtoResponse;
			}
			return a;
		}
	}
}
