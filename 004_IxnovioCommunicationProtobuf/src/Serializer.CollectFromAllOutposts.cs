/*
 * Turns a protobuf byte stream into a CollectFromAllOutpostsProtoResponse as one part of a partial
 * Serializer type model. Read pulls field headers from the ProtoReader one at a time and switches
 * on the field number. It creates the target object the first time any field arrives. Scalar
 * fields are assigned directly. Repeated fields are filled by calling the Read overload for each
 * element type inside a StartSubItem/EndSubItem pair. Unknown field numbers are skipped, so the
 * reader's position is the only state the cases share, and it must stay aligned from one header to
 * the next.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;
namespace Ixnovio.Communication.Protobuf {
  public sealed partial class Serializer : pb::Meta.TypeModel {
        /// <summary>
        /// Returns the passed-in instance with stream data merged into it, or a new instance if
        /// null was passed. Scalars are overwritten by the last occurrence of their field. List
        /// fields are appended to, not replaced: an existing UpdatedPlayerInventory holding 2 items
        /// plus three field-7 entries in the stream ends as the same list holding 5 items.
        /// </summary>
        private static Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse Read(Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse instance, global::ProtoBuf.ProtoReader source) {
          int num;
          // ReadFieldHeader yields 0 when the current message or stream ends, which is the only
          // way out of this loop; any positive value is a field number to dispatch on.
          while ((num = source.ReadFieldHeader()) > 0) {
            switch (num) {
              case 1: {
                // Every case repeats this lazy creation so a property is never set on null. The
                // new object is registered with the reader through NoteObject before any of its
                // fields are read.
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // A later field 1 in the same stream overwrites this value, so the last
                    // occurrence wins.
                    bool value = source.ReadBoolean();
                    instance.Success = value;
                break;
              }
              case 2: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    string value = source.ReadString();
                    // A null string is ignored, so ErrorDetails keeps whatever it held before
                    // rather than being cleared.
                    if (value != null) instance.ErrorDetails = value;
                break;
              }
              case 3: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // Read as an unsigned 32-bit varint, so negative values cannot appear here.
                    uint value = source.ReadUInt32();
                    instance.ErrorType = value;
                break;
              }
              case 4: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // Read as a fixed 64-bit double.
                    double value = source.ReadDouble();
                    instance.RequestUnitCharge = value;
                break;
              }
              case 5: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    string value = source.ReadString();
                    // Same null guard as ErrorDetails: a null read leaves CorrelationId unchanged.
                    if (value != null) instance.CorrelationId = value;
                break;
              }
              case 6: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    bool value = source.ReadBoolean();
                    // A later field 6 overwrites this flag, just as with Success.
                    instance.PendingPushNotifications = value;
                break;
              }
              case 7: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // The list pattern starts here. oldvalue7 becomes the list that receives
                    // items, and newvalue7 keeps the property's original reference so the code can
                    // tell afterward whether a new list was made.
                    var oldvalue7 = instance.UpdatedPlayerInventory;
                    var newvalue7 = oldvalue7;
                    if (oldvalue7 == null) {
                      oldvalue7 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                    }
                    // Records the field number so the loop below can keep consuming consecutive
                    // entries that belong to this same repeated field.
                    var oldfield7 = source.FieldNumber;
                    do {
                      global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto> coll7 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)oldvalue7;
                      // Each element is a length-delimited sub-message. StartSubItem confines the
                      // nested Read to that element's bytes, and the token must go to the matching
                      // EndSubItem before the next element is read.
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.ResourceProto newitem7 = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll7.Add(newitem7);
                    } while (source.TryReadFieldHeader(oldfield7));
                    // If the property already held a list, the items were added in place,
                    // newvalue7 becomes null, and no assignment happens. If the property was null,
                    // the freshly created list is assigned once here.
                    newvalue7 = object.ReferenceEquals(newvalue7, oldvalue7) ? null : oldvalue7;
                    if (newvalue7 != null) instance.UpdatedPlayerInventory = newvalue7;
                break;
              }
              case 8: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // Same append-or-create handling as field 7, with CardProto elements going
                    // into UpdatedCardInventory.
                    var oldvalue8 = instance.UpdatedCardInventory;
                    var newvalue8 = oldvalue8;
                    if (oldvalue8 == null) {
                      oldvalue8 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                    }
                    var oldfield8 = source.FieldNumber;
                    do {
                      global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto> coll8 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto>)oldvalue8;
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.CardProto newitem8 = Read((global::Ixnovio.Communication.Protobuf.CardProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll8.Add(newitem8);
                    } while (source.TryReadFieldHeader(oldfield8));
                    // The property setter runs only when a new list was created, never when an
                    // existing list was extended.
                    newvalue8 = object.ReferenceEquals(newvalue8, oldvalue8) ? null : oldvalue8;
                    if (newvalue8 != null) instance.UpdatedCardInventory = newvalue8;
                break;
              }
              case 9: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // InventoryQueue is filled with TransactionProto elements using the same
                    // consecutive-entry loop.
                    var oldvalue9 = instance.InventoryQueue;
                    var newvalue9 = oldvalue9;
                    if (oldvalue9 == null) {
                      oldvalue9 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                    }
                    var oldfield9 = source.FieldNumber;
                    do {
                      global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto> coll9 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>)oldvalue9;
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.TransactionProto newitem9 = Read((global::Ixnovio.Communication.Protobuf.TransactionProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll9.Add(newitem9);
                    } while (source.TryReadFieldHeader(oldfield9));
                    newvalue9 = object.ReferenceEquals(newvalue9, oldvalue9) ? null : oldvalue9;
                    if (newvalue9 != null) instance.InventoryQueue = newvalue9;
                break;
              }
              case 10: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    var oldvalue10 = instance.UpdatedAchievements;
                    var newvalue10 = oldvalue10;
                    if (oldvalue10 == null) {
                      oldvalue10 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
                    }
                    var oldfield10 = source.FieldNumber;
                    do {
                      // Here the collection is typed directly as List rather than cast to
                      // ICollection, but items are added the same way.
                      global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> coll10 = oldvalue10;
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto newitem10 = Read((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll10.Add(newitem10);
                    } while (source.TryReadFieldHeader(oldfield10));
                    newvalue10 = object.ReferenceEquals(newvalue10, oldvalue10) ? null : oldvalue10;
                    // Assigns UpdatedAchievements only when the property was null at entry.
                    if (newvalue10 != null) instance.UpdatedAchievements = newvalue10;
                break;
              }
              case 11: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // AlertIcons follows the same pattern with AlertIconProto elements.
                    var oldvalue11 = instance.AlertIcons;
                    var newvalue11 = oldvalue11;
                    if (oldvalue11 == null) {
                      oldvalue11 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
                    }
                    var oldfield11 = source.FieldNumber;
                    do {
                      global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto> coll11 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>)oldvalue11;
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.AlertIconProto newitem11 = Read((global::Ixnovio.Communication.Protobuf.AlertIconProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll11.Add(newitem11);
                    } while (source.TryReadFieldHeader(oldfield11));
                    newvalue11 = object.ReferenceEquals(newvalue11, oldvalue11) ? null : oldvalue11;
                    if (newvalue11 != null) instance.AlertIcons = newvalue11;
                break;
              }
              case 12: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    var oldvalue12 = instance.UpdatedOutposts;
                    var newvalue12 = oldvalue12;
                    if (oldvalue12 == null) {
                      oldvalue12 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.BuildingProto>();
                    }
                    var oldfield12 = source.FieldNumber;
                    do {
                      // As with field 10, this uses the List type directly, without the
                      // ICollection cast.
                      global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.BuildingProto> coll12 = oldvalue12;
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.BuildingProto newitem12 = Read((global::Ixnovio.Communication.Protobuf.BuildingProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll12.Add(newitem12);
                    } while (source.TryReadFieldHeader(oldfield12));
                    newvalue12 = object.ReferenceEquals(newvalue12, oldvalue12) ? null : oldvalue12;
                    if (newvalue12 != null) instance.UpdatedOutposts = newvalue12;
                break;
              }
              case 13: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                    // CollectedResources uses the same ResourceProto element reader as field 7 but
                    // fills a separate list. Entries for field 13 never land in
                    // UpdatedPlayerInventory.
                    var oldvalue13 = instance.CollectedResources;
                    var newvalue13 = oldvalue13;
                    if (oldvalue13 == null) {
                      oldvalue13 = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                    }
                    var oldfield13 = source.FieldNumber;
                    do {
                      global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto> coll13 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>)oldvalue13;
                      pb::SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(source);
                      global::Ixnovio.Communication.Protobuf.ResourceProto newitem13 = Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                      global::ProtoBuf.ProtoReader.EndSubItem(token, source);
                      coll13.Add(newitem13);
                    } while (source.TryReadFieldHeader(oldfield13));
                    // The null-versus-new decision mirrors the other repeated fields, so an
                    // existing CollectedResources list keeps its identity.
                    newvalue13 = object.ReferenceEquals(newvalue13, oldvalue13) ? null : oldvalue13;
                    if (newvalue13 != null) instance.CollectedResources = newvalue13;
                break;
              }
              // Any field number outside 1–13 still forces creation of the instance, so a message
              // made only of unknown fields yields an object rather than null.
              default: {
                if (instance == null) {
                  instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
                  global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                }
                // SkipField consumes the unknown value according to its wire type, which keeps the
                // reader aligned on the next header. Its data is discarded.
                source.SkipField();
                break;
              }
            }
          }
          // Covers an empty message, where the loop never runs. When null was passed in, callers
          // still get a fresh registered instance with every property at its default.
          if (instance == null) {
            instance = new global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
          }
          // The result is the caller's own object when one was supplied, so the merge is visible
          // through both references.
          return instance;
        }
  }
}

#endregion
#pragma warning restore 1591, 0612, 3021
