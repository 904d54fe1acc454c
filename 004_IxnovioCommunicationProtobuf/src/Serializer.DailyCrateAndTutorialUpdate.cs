/*
 * Static read and write routines that turn several response and request messages to and from the
 * protobuf wire format, inside a partial protobuf-net TypeModel. Each Read loops over field
 * headers, dispatches on the field number, creates and registers the target object on first need,
 * merges values into it and skips numbers it does not know. Each Write first rejects subclasses,
 * then emits only fields that differ from their default, in ascending field-number order. Nested
 * messages and list elements go to other Read and Write overloads of this class, bracketed by
 * sub-item tokens so that each child is length-delimited. Fields 1 to 3 and 50 to 52 carry the
 * same names and wire types in every message here.
 */
namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Deserializes a CollectedDailyCrateProtoResponse and merges it into instance, which may
        /// be null. When it is null, an object is created on the first field or at the end, so a
        /// non-null result is returned even for an empty message. Scalars overwrite. Repeated
        /// fields append to whatever list the instance already holds.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse Read(global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse instance, global::ProtoBuf.ProtoReader source)
        {
            // Field number of the current header. It is reused by the repeated-field loops to
            // match follow-on headers.
            int num;
            // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
            // the loop. Each positive value is one field, dispatched by the nested checks below.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                // Field numbers 1 through 13 are tested one by one down the nesting. Any other
                // number falls through to the switch, which handles 50, 51 and 52 and skips the
                // rest.
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (num != 3)
                        {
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
                                                    if (num != 10)
                                                    {
                                                        if (num != 11)
                                                        {
                                                            if (num != 12)
                                                            {
                                                                if (num != 13)
                                                                {
                                                                    // The switch is reached only for numbers outside 1
                                                                    // to 13.
                                                                    switch (num)
                                                                    {
                                                                        case 50:
                                                                            {
                                                                                // Every branch repeats this lazy creation, so the
                                                                                // object exists before any property is set,
                                                                                // whichever field comes first.
                                                                                if (instance == null)
                                                                                {
                                                                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject26 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                                    // NoteObject records the new object with the reader
                                                                                    // before any of its fields are filled, for
                                                                                    // protobuf-net's object tracking.
                                                                                    global::ProtoBuf.ProtoReader.NoteObject(newObject26, source);
                                                                                    instance = newObject26;
                                                                                }
                                                                                // Field 50 is a 64-bit fixed double. A later
                                                                                // occurrence of the same field overwrites an earlier
                                                                                // one.
                                                                                instance.RequestUnitCharge = source.ReadDouble();
                                                                                break;
                                                                            }
                                                                        case 51:
                                                                            {
                                                                                if (instance == null)
                                                                                {
                                                                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject27 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                                    global::ProtoBuf.ProtoReader.NoteObject(newObject27, source);
                                                                                    instance = newObject27;
                                                                                }
                                                                                // A null string from the reader is not stored, so a
                                                                                // CorrelationId already on a passed-in instance is
                                                                                // kept.
                                                                                string obj4 = source.ReadString();
                                                                                if (obj4 != null)
                                                                                {
                                                                                    instance.CorrelationId = obj4;
                                                                                }
                                                                                break;
                                                                            }
                                                                        case 52:
                                                                            {
                                                                                if (instance == null)
                                                                                {
                                                                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject28 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                                    global::ProtoBuf.ProtoReader.NoteObject(newObject28, source);
                                                                                    instance = newObject28;
                                                                                }
                                                                                // Field 52 is a varint boolean. Any nonzero value
                                                                                // reads as true.
                                                                                instance.PendingPushNotifications = source.ReadBoolean();
                                                                                break;
                                                                            }
                                                                        // Unknown field numbers are skipped by wire type
                                                                        // rather than rejected. Messages carrying extra
                                                                        // fields still parse, but those fields are lost.
                                                                        default:
                                                                            {
                                                                                if (instance == null)
                                                                                {
                                                                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject29 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                                    global::ProtoBuf.ProtoReader.NoteObject(newObject29, source);
                                                                                    instance = newObject29;
                                                                                }
                                                                                // SkipField consumes the payload of the current
                                                                                // field so that the next ReadFieldHeader lands on a
                                                                                // real header.
                                                                                source.SkipField();
                                                                                break;
                                                                            }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Field 13: a repeated UpdatedAchievementProto
                                                                    // message.
                                                                    if (instance == null)
                                                                    {
                                                                        global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject30 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                        global::ProtoBuf.ProtoReader.NoteObject(newObject30, source);
                                                                        instance = newObject30;
                                                                    }
                                                                    // The list already on the instance is taken as the
                                                                    // target, so decoded items are appended to it rather
                                                                    // than replacing it.
                                                                    global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> updatedAchievements = instance.UpdatedAchievements;
                                                                    // Keeps the original reference so the code can later
                                                                    // tell whether a new list had to be made.
                                                                    var updatedAchievements_2 = updatedAchievements;
                                                                    // A new list is made only when the instance has
                                                                    // none. If one existed it is filled in place, and
                                                                    // the property setter is not called.
                                                                    if (updatedAchievements == null)
                                                                    {
                                                                        updatedAchievements = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto>();
                                                                    }
                                                                    // The number of the header just read, so the loop
                                                                    // can pick up consecutive headers with the same
                                                                    // number.
                                                                    int fieldNumber24 = source.FieldNumber;
                                                                    // A repeated message is sent as one header per
                                                                    // element. This loop consumes a run of consecutive
                                                                    // elements in one go. Example: headers 13, 13, 13, 1
                                                                    // add three items, then return 1 to the outer loop.
                                                                    do
                                                                    {
                                                                        global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto> obj5 = updatedAchievements;
                                                                        // StartSubItem limits the reader to the element's
                                                                        // length prefix, so the nested Read stops at the
                                                                        // element's end instead of running on into the
                                                                        // parent's fields.
                                                                        global::ProtoBuf.SubItemToken token23 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                                                        // Passing null makes the nested Read build a fresh
                                                                        // element each time, so elements are never merged
                                                                        // into one another.
                                                                        global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto newObject31 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto)null, source);
                                                                        // EndSubItem must pair with its token. It returns
                                                                        // the reader to the parent message after the
                                                                        // element's bytes.
                                                                        global::ProtoBuf.ProtoReader.EndSubItem(token23, source);
                                                                        obj5.Add(newObject31);
                                                                    } while (source.TryReadFieldHeader(fieldNumber24));
                                                                    // Comparing references gives null when the original
                                                                    // list was reused, and gives the new list when one
                                                                    // was created. Example: the instance held null, and
                                                                    // two elements were read into a new list, so the
                                                                    // result is that list and the setter runs once.
                                                                    updatedAchievements_2 = ((updatedAchievements_2 == updatedAchievements) ? null : updatedAchievements);
                                                                    // Only a newly created list is assigned back. A list
                                                                    // that was already there already holds the appended
                                                                    // items.
                                                                    if (updatedAchievements_2 != null)
                                                                    {
                                                                        instance.UpdatedAchievements = updatedAchievements;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Field 12: a varint boolean for NewTroopCard.
                                                                if (instance == null)
                                                                {
                                                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject32 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                    global::ProtoBuf.ProtoReader.NoteObject(newObject32, source);
                                                                    instance = newObject32;
                                                                }
                                                                // A field that is absent leaves this property as it
                                                                // was on the instance, so merging into an existing
                                                                // object keeps older values.
                                                                instance.NewTroopCard = source.ReadBoolean();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Field 11: a repeated AlertIconProto message, read
                                                            // with the same append-and-assign-if-new pattern as
                                                            // field 13.
                                                            if (instance == null)
                                                            {
                                                                global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject33 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                                global::ProtoBuf.ProtoReader.NoteObject(newObject33, source);
                                                                instance = newObject33;
                                                            }
                                                            // The property is typed as a sequence. Items are
                                                            // added through ICollection below, so any value
                                                            // already stored here must implement ICollection of
                                                            // AlertIconProto, or the cast throws.
                                                            global::System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.AlertIconProto> alertIcons = instance.AlertIcons;
                                                            var alertIcons_2 = alertIcons;
                                                            if (alertIcons == null)
                                                            {
                                                                alertIcons = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.AlertIconProto>();
                                                            }
                                                            int fieldNumber22 = source.FieldNumber;
                                                            do
                                                            {
                                                                // The cast is needed because the local is declared
                                                                // as IEnumerable. Lists created above always pass
                                                                // it.
                                                                global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto> obj6 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.AlertIconProto>) alertIcons;
                                                                global::ProtoBuf.SubItemToken token21 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                                                global::Ixnovio.Communication.Protobuf.AlertIconProto newObject34 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.AlertIconProto)null, source);
                                                                global::ProtoBuf.ProtoReader.EndSubItem(token21, source);
                                                                obj6.Add(newObject34);
                                                            } while (source.TryReadFieldHeader(fieldNumber22));
                                                            // The same reference test as for achievements: the
                                                            // setter runs only when the list was created in this
                                                            // call.
                                                            alertIcons_2 = ((alertIcons_2 == alertIcons) ? null : alertIcons);
                                                            if (alertIcons_2 != null)
                                                            {
                                                                instance.AlertIcons = alertIcons;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Field 10: repeated CardProto elements collected
                                                        // into CardsCollected.
                                                        if (instance == null)
                                                        {
                                                            global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject35 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                            global::ProtoBuf.ProtoReader.NoteObject(newObject35, source);
                                                            instance = newObject35;
                                                        }
                                                        // Typed as List, so no cast is needed to append.
                                                        global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto> cardsCollected = instance.CardsCollected;
                                                        var cardsCollected_2 = cardsCollected;
                                                        if (cardsCollected == null)
                                                        {
                                                            cardsCollected = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                                                        }
                                                        int fieldNumber20 = source.FieldNumber;
                                                        do
                                                        {
                                                            global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto> obj7 = cardsCollected;
                                                            global::ProtoBuf.SubItemToken token19 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                                            global::Ixnovio.Communication.Protobuf.CardProto newObject36 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.CardProto)null, source);
                                                            global::ProtoBuf.ProtoReader.EndSubItem(token19, source);
                                                            obj7.Add(newObject36);
                                                        } while (source.TryReadFieldHeader(fieldNumber20));
                                                        // A pre-existing list has already been appended to
                                                        // in place. Only a new list needs the setter.
                                                        cardsCollected_2 = ((cardsCollected_2 == cardsCollected) ? null : cardsCollected);
                                                        if (cardsCollected_2 != null)
                                                        {
                                                            instance.CardsCollected = cardsCollected;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Field 9: repeated ResourceProto elements collected
                                                    // into ResourcesCollected.
                                                    if (instance == null)
                                                    {
                                                        global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject37 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                        global::ProtoBuf.ProtoReader.NoteObject(newObject37, source);
                                                        instance = newObject37;
                                                    }
                                                    // Items from runs of field 9 that are not adjacent
                                                    // also end up here. Each new run re-enters this
                                                    // branch and appends to the list stored on the first
                                                    // run.
                                                    global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto> resourcesCollected = instance.ResourcesCollected;
                                                    var resourcesCollected_2 = resourcesCollected;
                                                    if (resourcesCollected == null)
                                                    {
                                                        resourcesCollected = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                                                    }
                                                    int fieldNumber18 = source.FieldNumber;
                                                    do
                                                    {
                                                        global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto> obj8 = resourcesCollected;
                                                        global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                                        global::Ixnovio.Communication.Protobuf.ResourceProto newObject38 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                                                        global::ProtoBuf.ProtoReader.EndSubItem(token17, source);
                                                        obj8.Add(newObject38);
                                                    } while (source.TryReadFieldHeader(fieldNumber18));
                                                    // On a second run the property already holds the
                                                    // list made on the first run, so the references
                                                    // match and no further assignment happens.
                                                    resourcesCollected_2 = ((resourcesCollected_2 == resourcesCollected) ? null : resourcesCollected);
                                                    if (resourcesCollected_2 != null)
                                                    {
                                                        instance.ResourcesCollected = resourcesCollected;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Field 8: a varint unsigned 32-bit count stored in
                                                // UpdatedBonusStack.
                                                if (instance == null)
                                                {
                                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject39 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                    global::ProtoBuf.ProtoReader.NoteObject(newObject39, source);
                                                    instance = newObject39;
                                                }
                                                // ReadUInt32 decodes a varint. Values above uint
                                                // range are outside what this field accepts.
                                                instance.UpdatedBonusStack = source.ReadUInt32();
                                            }
                                        }
                                        else
                                        {
                                            // Field 7: a DateTime that is decoded by
                                            // protobuf-net's BCL helper, not by a primitive read.
                                            if (instance == null)
                                            {
                                                global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject40 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                                global::ProtoBuf.ProtoReader.NoteObject(newObject40, source);
                                                instance = newObject40;
                                            }
                                            // BclHelpers reads the date in protobuf-net's own
                                            // DateTime encoding, so the sender must encode this
                                            // field the same way for the value to round-trip.
                                            instance.NextAvailableDailyCrateAt = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                                        }
                                    }
                                    else
                                    {
                                        // Field 6: repeated TransactionProto elements queued in
                                        // InventoryQueue.
                                        if (instance == null)
                                        {
                                            global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject41 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                            global::ProtoBuf.ProtoReader.NoteObject(newObject41, source);
                                            instance = newObject41;
                                        }
                                        // The property is a sequence, so an existing value must
                                        // also be an ICollection of TransactionProto for the add
                                        // below to work.
                                        global::System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.TransactionProto> inventoryQueue = instance.InventoryQueue;
                                        var inventoryQueue_2 = inventoryQueue;
                                        if (inventoryQueue == null)
                                        {
                                            inventoryQueue = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.TransactionProto>();
                                        }
                                        int fieldNumber16 = source.FieldNumber;
                                        do
                                        {
                                            // The cast happens on every element, but it targets
                                            // the same list object each time.
                                            global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto> obj9 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.TransactionProto>) inventoryQueue;
                                            global::ProtoBuf.SubItemToken token15 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                            global::Ixnovio.Communication.Protobuf.TransactionProto newObject42 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.TransactionProto)null, source);
                                            global::ProtoBuf.ProtoReader.EndSubItem(token15, source);
                                            obj9.Add(newObject42);
                                        } while (source.TryReadFieldHeader(fieldNumber16));
                                        // As elsewhere, a null result here means the existing
                                        // collection was filled in place.
                                        inventoryQueue_2 = ((inventoryQueue_2 == inventoryQueue) ? null : inventoryQueue);
                                        if (inventoryQueue_2 != null)
                                        {
                                            instance.InventoryQueue = inventoryQueue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Field 5: repeated CardProto elements for
                                    // UpdatedCardInventory.
                                    if (instance == null)
                                    {
                                        global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject43 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                        global::ProtoBuf.ProtoReader.NoteObject(newObject43, source);
                                        instance = newObject43;
                                    }
                                    // The same sequence-plus-cast rule applies: a stored value
                                    // must be an ICollection of CardProto.
                                    global::System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.CardProto> updatedCardInventory = instance.UpdatedCardInventory;
                                    var updatedCardInventory_2 = updatedCardInventory;
                                    if (updatedCardInventory == null)
                                    {
                                        updatedCardInventory = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.CardProto>();
                                    }
                                    int fieldNumber14 = source.FieldNumber;
                                    do
                                    {
                                        global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto> obj10 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.CardProto>) updatedCardInventory;
                                        global::ProtoBuf.SubItemToken token13 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                        global::Ixnovio.Communication.Protobuf.CardProto newObject44 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.CardProto)null, source);
                                        global::ProtoBuf.ProtoReader.EndSubItem(token13, source);
                                        obj10.Add(newObject44);
                                    } while (source.TryReadFieldHeader(fieldNumber14));
                                    // The setter is called only when this read had to create the
                                    // collection.
                                    updatedCardInventory_2 = ((updatedCardInventory_2 == updatedCardInventory) ? null : updatedCardInventory);
                                    if (updatedCardInventory_2 != null)
                                    {
                                        instance.UpdatedCardInventory = updatedCardInventory;
                                    }
                                }
                            }
                            else
                            {
                                // Field 4: repeated ResourceProto elements for
                                // UpdatedPlayerInventory.
                                if (instance == null)
                                {
                                    global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject45 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                    global::ProtoBuf.ProtoReader.NoteObject(newObject45, source);
                                    instance = newObject45;
                                }
                                // An existing inventory sequence is appended to, not cleared.
                                // Callers that want a fresh result should pass a null instance.
                                global::System.Collections.Generic.IEnumerable<global::Ixnovio.Communication.Protobuf.ResourceProto> updatedPlayerInventory = instance.UpdatedPlayerInventory;
                                var updatedPlayerInventory_2 = updatedPlayerInventory;
                                if (updatedPlayerInventory == null)
                                {
                                    updatedPlayerInventory = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                                }
                                int fieldNumber12 = source.FieldNumber;
                                do
                                {
                                    global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto> obj11 = (global::System.Collections.Generic.ICollection<global::Ixnovio.Communication.Protobuf.ResourceProto>) updatedPlayerInventory;
                                    global::ProtoBuf.SubItemToken token11 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                                    global::Ixnovio.Communication.Protobuf.ResourceProto newObject46 = global::Ixnovio.Communication.Protobuf.Serializer.Read((global::Ixnovio.Communication.Protobuf.ResourceProto)null, source);
                                    global::ProtoBuf.ProtoReader.EndSubItem(token11, source);
                                    obj11.Add(newObject46);
                                } while (source.TryReadFieldHeader(fieldNumber12));
                                // A null result means the original collection object was reused
                                // and already holds the new items.
                                updatedPlayerInventory_2 = ((updatedPlayerInventory_2 == updatedPlayerInventory) ? null : updatedPlayerInventory);
                                if (updatedPlayerInventory_2 != null)
                                {
                                    instance.UpdatedPlayerInventory = updatedPlayerInventory;
                                }
                            }
                        }
                        else
                        {
                            // Field 3: ErrorType as a varint unsigned 32-bit number.
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject47 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(newObject47, source);
                                instance = newObject47;
                            }
                            // Zero is the default and is also what writers here leave off the
                            // wire, so a missing field and a zero value cannot be told apart.
                            instance.ErrorType = source.ReadUInt32();
                        }
                    }
                    else
                    {
                        // Field 2: ErrorDetails as a length-delimited UTF-8 string.
                        if (instance == null)
                        {
                            global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject48 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                            global::ProtoBuf.ProtoReader.NoteObject(newObject48, source);
                            instance = newObject48;
                        }
                        // A null return leaves any existing ErrorDetails untouched.
                        string obj12 = source.ReadString();
                        if (obj12 != null)
                        {
                            instance.ErrorDetails = obj12;
                        }
                    }
                }
                else
                {
                    // Field 1: Success as a varint boolean.
                    if (instance == null)
                    {
                        global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject49 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                        global::ProtoBuf.ProtoReader.NoteObject(newObject49, source);
                        instance = newObject49;
                    }
                    instance.Success = source.ReadBoolean();
                }
            }
            // Reached when the message has no fields at all, or when only the loop ended. It
            // guarantees a non-null result for an empty payload.
            if (instance == null)
            {
                global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse newObject50 = new global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse();
                global::ProtoBuf.ProtoReader.NoteObject(newObject50, source);
                instance = newObject50;
            }
            // Returns the caller's object when one was passed in, otherwise the object created
            // above.
            return instance;
        }

        /// <summary>
        /// Serializes a PlayerTutorialUpdateProtoResponse. It writes only fields 1 to 3 and 50 to
        /// 52, each only when its value is not the default.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse instance, global::ProtoBuf.ProtoWriter dest)
        {
            // The instance must be non-null, because GetType would throw on null. An object of a
            // derived type is rejected, since this writer knows only this class's fields.
            if (instance.GetType() != typeof(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse))
            {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse), instance.GetType());
            }
            // False is the default and is not written. Field 1 as a varint gives header byte 8
            // followed by value 1.
            bool flag = instance.Success;
            if (flag)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteBoolean(flag, dest);
            }
            // Null is left out. An empty string is still written, as header 18 and length 0.
            string errorDetails = instance.ErrorDetails;
            if (errorDetails != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(errorDetails, dest);
            }
            // A zero ErrorType is omitted, so readers see it as the default.
            uint errorType = instance.ErrorType;
            if (errorType != 0u)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, dest);
            }
            // A value equal to 0.0 is left out. Negative zero compares equal and is also omitted,
            // while NaN compares unequal and is written.
            double requestUnitCharge = instance.RequestUnitCharge;
            if (requestUnitCharge != 0.0)
            {
                // Field 50 with wire type Fixed64 gives header value 401, a two-byte varint,
                // followed by eight bytes of double.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, dest);
                global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, dest);
            }
            // CorrelationId is written only when it is non-null, as a length-delimited string
            // under field 51.
            string correlationId = instance.CorrelationId;
            if (correlationId != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(correlationId, dest);
            }
            // Only true is written for field 52. False matches the reader's default.
            bool pendingPushNotifications = instance.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, dest);
            }
        }

        /// <summary>
        /// Deserializes a PlayerTutorialUpdateProtoResponse into instance, or into a new object. It
        /// uses the same field numbers and the same lazy creation as the writer above.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse Read(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse instance, global::ProtoBuf.ProtoReader source)
        {
            int num;
            // The loop runs until the reader reports the end of the message with header 0.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                // Numbers 1, 2, 3, 50, 51 and 52 are tested in turn. Anything else reaches the
                // skip at the innermost level.
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (num != 3)
                        {
                            if (num != 50)
                            {
                                if (num != 51)
                                {
                                    if (num != 52)
                                    {
                                        // Even an unknown field creates the instance, so later
                                        // known fields and the final return use the same object.
                                        if (instance == null)
                                        {
                                            global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject58 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                                            global::ProtoBuf.ProtoReader.NoteObject(newObject58, source);
                                            instance = newObject58;
                                        }
                                        // Skipping keeps the reader aligned when the payload has
                                        // fields this type does not define.
                                        source.SkipField();
                                    }
                                    else
                                    {
                                        if (instance == null)
                                        {
                                            global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject59 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                                            global::ProtoBuf.ProtoReader.NoteObject(newObject59, source);
                                            instance = newObject59;
                                        }
                                        // Field 52: PendingPushNotifications. A later occurrence
                                        // overwrites an earlier one.
                                        instance.PendingPushNotifications = source.ReadBoolean();
                                    }
                                }
                                else
                                {
                                    if (instance == null)
                                    {
                                        global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject60 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                                        global::ProtoBuf.ProtoReader.NoteObject(newObject60, source);
                                        instance = newObject60;
                                    }
                                    // Field 51: CorrelationId. A null read keeps the existing
                                    // value.
                                    string obj13 = source.ReadString();
                                    if (obj13 != null)
                                    {
                                        instance.CorrelationId = obj13;
                                    }
                                }
                            }
                            else
                            {
                                if (instance == null)
                                {
                                    global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject61 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                                    global::ProtoBuf.ProtoReader.NoteObject(newObject61, source);
                                    instance = newObject61;
                                }
                                // Field 50: a Fixed64 double, matching the writer's wire type for
                                // RequestUnitCharge.
                                instance.RequestUnitCharge = source.ReadDouble();
                            }
                        }
                        else
                        {
                            if (instance == null)
                            {
                                global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject62 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                                global::ProtoBuf.ProtoReader.NoteObject(newObject62, source);
                                instance = newObject62;
                            }
                            // Field 3: a varint ErrorType.
                            instance.ErrorType = source.ReadUInt32();
                        }
                    }
                    else
                    {
                        if (instance == null)
                        {
                            global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject63 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                            global::ProtoBuf.ProtoReader.NoteObject(newObject63, source);
                            instance = newObject63;
                        }
                        // Field 2: ErrorDetails. A null read keeps the existing value.
                        string obj14 = source.ReadString();
                        if (obj14 != null)
                        {
                            instance.ErrorDetails = obj14;
                        }
                    }
                }
                else
                {
                    if (instance == null)
                    {
                        global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject64 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                        global::ProtoBuf.ProtoReader.NoteObject(newObject64, source);
                        instance = newObject64;
                    }
                    // Field 1: Success.
                    instance.Success = source.ReadBoolean();
                }
            }
            // Covers an empty message, so the caller never gets null back.
            if (instance == null)
            {
                global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse newObject65 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse();
                global::ProtoBuf.ProtoReader.NoteObject(newObject65, source);
                instance = newObject65;
            }
            return instance;
        }

        /// <summary>
        /// Serializes a PlayerTutorialUpdateProtoRequest as at most two fields: the tutorial id and
        /// a checkpoint number.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest instance, global::ProtoBuf.ProtoWriter dest)
        {
            // A non-null instance of exactly this type is required. Subclasses are rejected.
            if (instance.GetType() != typeof(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest))
            {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest), instance.GetType());
            }
            // Field 1, length-delimited. A null TutorialId is not sent, and the reader then leaves
            // its property unchanged.
            string tutorialId = instance.TutorialId;
            if (tutorialId != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(tutorialId, dest);
            }
            // Field 2 as a varint. Checkpoint 0 is not written, so the reader keeps its default of
            // 0. A checkpoint of 5 is sent as header 16 then byte 5.
            uint tutorialCheckpoint = instance.TutorialCheckpoint;
            if (tutorialCheckpoint != 0u)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteUInt32(tutorialCheckpoint, dest);
            }
        }

        /// <summary>
        /// Deserializes a PlayerTutorialUpdateProtoRequest, merging fields 1 and 2 into instance
        /// and skipping all other numbers.
        /// </summary>
        private static global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest Read(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest instance, global::ProtoBuf.ProtoReader source)
        {
            int num;
            // Stops at header 0, the end of the message or of the enclosing sub-item.
            while ((num = source.ReadFieldHeader()) > 0)
            {
                if (num != 1)
                {
                    if (num != 2)
                    {
                        if (instance == null)
                        {
                            global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest newObject69 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest();
                            global::ProtoBuf.ProtoReader.NoteObject(newObject69, source);
                            instance = newObject69;
                        }
                        // Numbers other than 1 and 2 are consumed and dropped.
                        source.SkipField();
                    }
                    else
                    {
                        if (instance == null)
                        {
                            global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest newObject70 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest();
                            global::ProtoBuf.ProtoReader.NoteObject(newObject70, source);
                            instance = newObject70;
                        }
                        // Field 2: TutorialCheckpoint, a varint unsigned 32-bit value.
                        instance.TutorialCheckpoint = source.ReadUInt32();
                    }
                }
                else
                {
                    if (instance == null)
                    {
                        global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest newObject71 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest();
                        global::ProtoBuf.ProtoReader.NoteObject(newObject71, source);
                        instance = newObject71;
                    }
                    // Field 1: TutorialId. A null read does not overwrite an existing id.
                    string obj15 = source.ReadString();
                    if (obj15 != null)
                    {
                        instance.TutorialId = obj15;
                    }
                }
            }
            // An empty payload still yields a new request object.
            if (instance == null)
            {
                global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest newObject72 = new global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest();
                global::ProtoBuf.ProtoReader.NoteObject(newObject72, source);
                instance = newObject72;
            }
            return instance;
        }

        /// <summary>
        /// Serializes an AppliedRunesTileBuildingProtoResponse: the status fields 1 to 3, four
        /// repeated message lists, one optional nested building, and fields 50 to 52. Each element
        /// and the building go through the matching Write overload inside a length-delimited
        /// sub-item.
        /// </summary>
        private static void Write(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse instance, global::ProtoBuf.ProtoWriter dest)
        {
            // The instance must be non-null. A derived type is rejected before anything is
            // written.
            if (instance.GetType() != typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse))
            {
                global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse), instance.GetType());
            }
            // Success is written only when true, under field 1 as a varint.
            bool flag = instance.Success;
            if (flag)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteBoolean(flag, dest);
            }
            // Field 2 is written only when ErrorDetails is non-null.
            string errorDetails = instance.ErrorDetails;
            if (errorDetails != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(errorDetails, dest);
            }
            // Field 3 is written only when ErrorType is nonzero.
            uint errorType = instance.ErrorType;
            if (errorType != 0u)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteUInt32(errorType, dest);
            }
            // A null inventory gives a null enumerator, and nothing is written. An empty list also
            // writes nothing, so readers cannot tell null from empty.
            global::System.Collections.Generic.IEnumerator<global::Ixnovio.Communication.Protobuf.ResourceProto> enumerator = instance.UpdatedPlayerInventory?.GetEnumerator();
            if (enumerator != null)
            {
                try
                {
                    // Each element gets its own header, not a packed block. Three resources
                    // produce three field-4 records.
                    while (enumerator.MoveNext())
                    {
                        global::Ixnovio.Communication.Protobuf.ResourceProto instance2 = enumerator.Current;
                        // Field 4 with wire type String gives header byte 34, marking a
                        // length-prefixed nested message.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                        // StartSubItem reserves the length prefix for this element. The element
                        // object is passed so the writer can track it.
                        global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(instance2, dest);
                        // This resolves to the ResourceProto overload of Write, which writes the
                        // element's own fields inside the sub-item.
                        global::Ixnovio.Communication.Protobuf.Serializer.Write(instance2, dest);
                        // EndSubItem closes the element and fixes its length. Every StartSubItem
                        // above must be matched before the next header.
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, dest);
                    }
                }
                finally
                {
                    ((global::System.IDisposable) enumerator)?.Dispose();
                }
            }
            // Field 5: each CardProto in UpdatedCardInventory, written the same way as field 4.
            // Nothing is written when the list is null or empty.
            global::System.Collections.Generic.IEnumerator<global::Ixnovio.Communication.Protobuf.CardProto> enumerator2 = instance.UpdatedCardInventory?.GetEnumerator();
            if (enumerator2 != null)
            {
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        global::Ixnovio.Communication.Protobuf.CardProto instance3 = enumerator2.Current;
                        // Header byte 42: field 5, length-delimited.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
                        global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(instance3, dest);
                        global::Ixnovio.Communication.Protobuf.Serializer.Write(instance3, dest);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
                    }
                }
                finally
                {
                    ((global::System.IDisposable) enumerator2)?.Dispose();
                }
            }
            // Field 6: each TransactionProto in InventoryQueue, one length-delimited record per
            // element.
            global::System.Collections.Generic.IEnumerator<global::Ixnovio.Communication.Protobuf.TransactionProto> enumerator3 = instance.InventoryQueue?.GetEnumerator();
            if (enumerator3 != null)
            {
                try
                {
                    while (enumerator3.MoveNext())
                    {
                        global::Ixnovio.Communication.Protobuf.TransactionProto instance4 = enumerator3.Current;
                        // Header byte 50: field 6, length-delimited.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
                        global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(instance4, dest);
                        global::Ixnovio.Communication.Protobuf.Serializer.Write(instance4, dest);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token3, dest);
                    }
                }
                finally
                {
                    ((global::System.IDisposable) enumerator3)?.Dispose();
                }
            }
            // Field 7 holds at most one nested BuildingProto. It is left out when null.
            global::Ixnovio.Communication.Protobuf.BuildingProto updatedBuilding = instance.UpdatedBuilding;
            if (updatedBuilding != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
                // A single nested message uses the same sub-item bracketing as list elements.
                global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoWriter.StartSubItem(updatedBuilding, dest);
                global::Ixnovio.Communication.Protobuf.Serializer.Write(updatedBuilding, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token4, dest);
            }
            // Field 8: each AlertIconProto, written only after fields 1 to 7, which keeps the
            // output in ascending field order.
            global::System.Collections.Generic.IEnumerator<global::Ixnovio.Communication.Protobuf.AlertIconProto> enumerator4 = instance.AlertIcons?.GetEnumerator();
            if (enumerator4 != null)
            {
                try
                {
                    while (enumerator4.MoveNext())
                    {
                        global::Ixnovio.Communication.Protobuf.AlertIconProto instance5 = enumerator4.Current;
                        // Header byte 66: field 8, length-delimited.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
                        global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoWriter.StartSubItem(instance5, dest);
                        global::Ixnovio.Communication.Protobuf.Serializer.Write(instance5, dest);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token5, dest);
                    }
                }
                finally
                {
                    ((global::System.IDisposable) enumerator4)?.Dispose();
                }
            }
            // Field 50: a Fixed64 double, omitted when it compares equal to 0.0.
            double requestUnitCharge = instance.RequestUnitCharge;
            if (requestUnitCharge != 0.0)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(50, global::ProtoBuf.WireType.Fixed64, dest);
                global::ProtoBuf.ProtoWriter.WriteDouble(requestUnitCharge, dest);
            }
            // Field 51 is written only when CorrelationId is non-null.
            string correlationId = instance.CorrelationId;
            if (correlationId != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(51, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(correlationId, dest);
            }
            // Field 52 is written only when PendingPushNotifications is true. It closes the
            // message, since no higher number is used here.
            bool pendingPushNotifications = instance.PendingPushNotifications;
            if (pendingPushNotifications)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(52, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteBoolean(pendingPushNotifications, dest);
            }
        }

    }

}
