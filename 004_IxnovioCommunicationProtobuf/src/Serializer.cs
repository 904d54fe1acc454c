/*
 * Maps the 82 listed message types to integer keys and routes protobuf-net serialization through
 * hand-written Write/Read pairs by overriding TypeModel. The static constructor numbers the types
 * by list position, and GetKeyImpl looks a type up in that table. Serialize and Deserialize switch
 * on the same key to the overload for that type. The BuildingProto, ResourceProto and
 * List<ResourceProto> pairs show the per-message pattern: writers emit fields in field-number
 * order and mostly skip default values, while readers loop over field headers, create the target
 * only when needed, merge into an existing instance and skip unknown fields.
 */
namespace Ixnovio.Communication.Protobuf
{
    public sealed partial class Serializer : global::ProtoBuf.Meta.TypeModel
    {
        /// <summary>
        /// Lookup from message type to its key, filled once by the static constructor and only read
        /// afterwards. A key is the type's position in the constructor's list. The case labels in
        /// Serialize and Deserialize use the same numbers, so all three places must agree.
        /// </summary>
        static readonly global::System.Collections.Generic.Dictionary<global::System.Type, int> knownTypes;

        /// <summary>
        /// Gives every message type that has a Write/Read pair its key, in the order of the list.
        /// </summary>
        static Serializer()
        {
            // Position in this array becomes the key, so order matters. Inserting a type in the
            // middle shifts every later key by one. For example, BuildingProto would move from 19
            // to 20, and the case labels in both switch statements would then cast to the wrong
            // types.
            global::System.Type[] types = new global::System.Type[]
            {
                typeof(global::Ixnovio.Communication.Protobuf.AddNotificationIdentifierProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.AddNotificationIdentifierProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.AddTroopsProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto),
                typeof(global::Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.AlertIconProto),
                typeof(global::Ixnovio.Communication.Protobuf.BarrackUnitProto),
                typeof(global::Ixnovio.Communication.Protobuf.BattleBuffProto),
                typeof(global::Ixnovio.Communication.Protobuf.BattleCreateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BattleScoutProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BattleValidateProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.BattleValidateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingListItemProto),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingListProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingProto),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingUpdateProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.BuildingUpdateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.CardProto),
                typeof(global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.CollectResourceProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.CollectResourceProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.CollectTaxProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.CollectTierRewardProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.DeactivateAlertIconsProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.DeactivateAlertIconsProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.DeployedBattleUnit),
                typeof(global::Ixnovio.Communication.Protobuf.GenerateJwtFromFbProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.GenerateJwtFromFbProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.GetDealerProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.LogProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.LogProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.MatchmakingOpponentResponse),
                typeof(global::Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingCreateProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingCreateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingListItemProto),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingListProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingProto),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingUpdateProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelBuildingUpdateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.ParcelRetrieveProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerAchievementProto),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerBuildingProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerInventoryProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerProfileProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerUpdateProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.PlayerVacancyProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.ProtoResponseBase),
                typeof(global::Ixnovio.Communication.Protobuf.PurchaseDealerProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.RemoveNotificationIdentifierProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.RemoveNotificationIdentifierProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.ResearchBonusProto),
                typeof(global::Ixnovio.Communication.Protobuf.ResearchItemProto),
                typeof(global::Ixnovio.Communication.Protobuf.ResourceProto),
                typeof(global::Ixnovio.Communication.Protobuf.RetrieveAssetsVersionProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.RetrievePendingPushNotificationsProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.TrainingTroopRemoveProtoRequest),
                typeof(global::Ixnovio.Communication.Protobuf.TransactionProto),
                typeof(global::Ixnovio.Communication.Protobuf.TroopBuffProto),
                typeof(global::Ixnovio.Communication.Protobuf.TroopUnitProto),
                typeof(global::Ixnovio.Communication.Protobuf.UpdateTroopInBarracksProtoResponse),
                typeof(global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto),
            };
            // Pre-sizing to the array length (82 here) lets the dictionary hold every entry
            // without growing while the loop fills it.
            knownTypes = new global::System.Collections.Generic.Dictionary<global::System.Type, int>(types.Length);
            // Each type gets its array index: AddNotificationIdentifierProtoRequest gets 0,
            // BuildingProto gets 19, ResourceProto gets 65 and UpdatedAchievementProto gets 81.
            // Dictionary.Add throws on a duplicate key, so a type listed twice would make the
            // static constructor fail and leave the whole Serializer unusable.
            for (int i = 0; i < types.Length; i++) knownTypes.Add(types[i], i);
        }

        /// <summary>
        /// Translates a runtime type into the key used by Serialize and Deserialize. The match is
        /// on the exact Type object, so a subclass of a listed type is not found unless it is
        /// listed itself.
        /// </summary>
        protected override int GetKeyImpl(global::System.Type key)
        {
            int value;
            // A type missing from the table yields -1, which the base model treats as "not handled
            // here". Every listed type gets a result from 0 to 81.
            return knownTypes.TryGetValue(key, out value) ? value : -1;
        }

        /// <summary>
        /// Writes one message of the type identified by key into dest by handing it to the matching
        /// Write overload. The key must come from GetKeyImpl for the runtime type of value.
        /// Otherwise the cast in the chosen case throws InvalidCastException.
        /// </summary>
        protected override void Serialize(int key, object value, global::ProtoBuf.ProtoWriter dest)
        {
            // Each case casts to the type whose index equals the case label and then returns at
            // once, so exactly one Write overload runs per call.
            switch (key)
            {
                case 0: Write((global::Ixnovio.Communication.Protobuf.AddNotificationIdentifierProtoRequest)value, dest); return;
                case 1: Write((global::Ixnovio.Communication.Protobuf.AddNotificationIdentifierProtoResponse)value, dest); return;
                case 2: Write((global::Ixnovio.Communication.Protobuf.AddTroopsProtoRequest)value, dest); return;
                case 3: Write((global::Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto)value, dest); return;
                case 4: Write((global::Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse)value, dest); return;
                case 5: Write((global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse)value, dest); return;
                case 6: Write((global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse)value, dest); return;
                case 7: Write((global::Ixnovio.Communication.Protobuf.AlertIconProto)value, dest); return;
                case 8: Write((global::Ixnovio.Communication.Protobuf.BarrackUnitProto)value, dest); return;
                case 9: Write((global::Ixnovio.Communication.Protobuf.BattleBuffProto)value, dest); return;
                case 10: Write((global::Ixnovio.Communication.Protobuf.BattleCreateProtoResponse)value, dest); return;
                case 11: Write((global::Ixnovio.Communication.Protobuf.BattleScoutProtoResponse)value, dest); return;
                case 12: Write((global::Ixnovio.Communication.Protobuf.BattleValidateProtoRequest)value, dest); return;
                case 13: Write((global::Ixnovio.Communication.Protobuf.BattleValidateProtoResponse)value, dest); return;
                case 14: Write((global::Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse)value, dest); return;
                case 15: Write((global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse)value, dest); return;
                case 16: Write((global::Ixnovio.Communication.Protobuf.BuildingListItemProto)value, dest); return;
                case 17: Write((global::Ixnovio.Communication.Protobuf.BuildingListProtoResponse)value, dest); return;
                case 18: Write((global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse)value, dest); return;
                // Key 19 is BuildingProto, whose Write overload below also rejects subclasses.
                case 19: Write((global::Ixnovio.Communication.Protobuf.BuildingProto)value, dest); return;
                case 20: Write((global::Ixnovio.Communication.Protobuf.BuildingUpdateProtoRequest)value, dest); return;
                case 21: Write((global::Ixnovio.Communication.Protobuf.BuildingUpdateProtoResponse)value, dest); return;
                case 22: Write((global::Ixnovio.Communication.Protobuf.CardProto)value, dest); return;
                case 23: Write((global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse)value, dest); return;
                case 24: Write((global::Ixnovio.Communication.Protobuf.CollectResourceProtoRequest)value, dest); return;
                case 25: Write((global::Ixnovio.Communication.Protobuf.CollectResourceProtoResponse)value, dest); return;
                case 26: Write((global::Ixnovio.Communication.Protobuf.CollectTaxProtoResponse)value, dest); return;
                case 27: Write((global::Ixnovio.Communication.Protobuf.CollectTierRewardProtoResponse)value, dest); return;
                case 28: Write((global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse)value, dest); return;
                case 29: Write((global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse)value, dest); return;
                case 30: Write((global::Ixnovio.Communication.Protobuf.DeactivateAlertIconsProtoRequest)value, dest); return;
                case 31: Write((global::Ixnovio.Communication.Protobuf.DeactivateAlertIconsProtoResponse)value, dest); return;
                case 32: Write((global::Ixnovio.Communication.Protobuf.DeployedBattleUnit)value, dest); return;
                case 33: Write((global::Ixnovio.Communication.Protobuf.GenerateJwtFromFbProtoRequest)value, dest); return;
                case 34: Write((global::Ixnovio.Communication.Protobuf.GenerateJwtFromFbProtoResponse)value, dest); return;
                case 35: Write((global::Ixnovio.Communication.Protobuf.GetDealerProtoResponse)value, dest); return;
                case 36: Write((global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest)value, dest); return;
                case 37: Write((global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoResponse)value, dest); return;
                case 38: Write((global::Ixnovio.Communication.Protobuf.LogProtoRequest)value, dest); return;
                case 39: Write((global::Ixnovio.Communication.Protobuf.LogProtoResponse)value, dest); return;
                case 40: Write((global::Ixnovio.Communication.Protobuf.MatchmakingOpponentResponse)value, dest); return;
                case 41: Write((global::Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto)value, dest); return;
                case 42: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingCreateProtoRequest)value, dest); return;
                case 43: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingCreateProtoResponse)value, dest); return;
                case 44: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingListItemProto)value, dest); return;
                case 45: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingListProtoResponse)value, dest); return;
                case 46: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingProto)value, dest); return;
                case 47: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingUpdateProtoRequest)value, dest); return;
                case 48: Write((global::Ixnovio.Communication.Protobuf.ParcelBuildingUpdateProtoResponse)value, dest); return;
                case 49: Write((global::Ixnovio.Communication.Protobuf.ParcelRetrieveProtoResponse)value, dest); return;
                case 50: Write((global::Ixnovio.Communication.Protobuf.PlayerAchievementProto)value, dest); return;
                case 51: Write((global::Ixnovio.Communication.Protobuf.PlayerBuildingProtoResponse)value, dest); return;
                case 52: Write((global::Ixnovio.Communication.Protobuf.PlayerInventoryProtoResponse)value, dest); return;
                case 53: Write((global::Ixnovio.Communication.Protobuf.PlayerProfileProtoResponse)value, dest); return;
                case 54: Write((global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse)value, dest); return;
                case 55: Write((global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest)value, dest); return;
                case 56: Write((global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse)value, dest); return;
                case 57: Write((global::Ixnovio.Communication.Protobuf.PlayerUpdateProtoResponse)value, dest); return;
                case 58: Write((global::Ixnovio.Communication.Protobuf.PlayerVacancyProtoResponse)value, dest); return;
                case 59: Write((global::Ixnovio.Communication.Protobuf.ProtoResponseBase)value, dest); return;
                case 60: Write((global::Ixnovio.Communication.Protobuf.PurchaseDealerProtoResponse)value, dest); return;
                case 61: Write((global::Ixnovio.Communication.Protobuf.RemoveNotificationIdentifierProtoRequest)value, dest); return;
                case 62: Write((global::Ixnovio.Communication.Protobuf.RemoveNotificationIdentifierProtoResponse)value, dest); return;
                case 63: Write((global::Ixnovio.Communication.Protobuf.ResearchBonusProto)value, dest); return;
                case 64: Write((global::Ixnovio.Communication.Protobuf.ResearchItemProto)value, dest); return;
                // Key 65 is ResourceProto. The same overload is used for building resources,
                // outpost map values and list items.
                case 65: Write((global::Ixnovio.Communication.Protobuf.ResourceProto)value, dest); return;
                case 66: Write((global::Ixnovio.Communication.Protobuf.RetrieveAssetsVersionProtoResponse)value, dest); return;
                case 67: Write((global::Ixnovio.Communication.Protobuf.RetrievePendingPushNotificationsProtoResponse)value, dest); return;
                case 68: Write((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse)value, dest); return;
                case 69: Write((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse)value, dest); return;
                case 70: Write((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse)value, dest); return;
                case 71: Write((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse)value, dest); return;
                case 72: Write((global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest)value, dest); return;
                case 73: Write((global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest)value, dest); return;
                case 74: Write((global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest)value, dest); return;
                case 75: Write((global::Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse)value, dest); return;
                case 76: Write((global::Ixnovio.Communication.Protobuf.TrainingTroopRemoveProtoRequest)value, dest); return;
                case 77: Write((global::Ixnovio.Communication.Protobuf.TransactionProto)value, dest); return;
                case 78: Write((global::Ixnovio.Communication.Protobuf.TroopBuffProto)value, dest); return;
                case 79: Write((global::Ixnovio.Communication.Protobuf.TroopUnitProto)value, dest); return;
                case 80: Write((global::Ixnovio.Communication.Protobuf.UpdateTroopInBarracksProtoResponse)value, dest); return;
                case 81: Write((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto)value, dest); return;
                // Only keys 0 to 81 exist. Any other value, including the -1 that GetKeyImpl
                // returns for unknown types, ends here.
                default: throw new global::System.ArgumentOutOfRangeException("key");
            }
        }

        /// <summary>
        /// Reads one message of the type identified by key from source. When value is an existing
        /// instance of that type, the Read overload merges the incoming fields into it. When value
        /// is null, a new instance is created. The result is returned as object for the base model.
        /// </summary>
        protected override object Deserialize(int key, object value, global::ProtoBuf.ProtoReader source)
        {
            // Same key-to-type order as Serialize. A mismatch between the two switches would write
            // a message as one type and read it back as another.
            switch (key)
            {
                case 0: return Read((global::Ixnovio.Communication.Protobuf.AddNotificationIdentifierProtoRequest)value, source);
                case 1: return Read((global::Ixnovio.Communication.Protobuf.AddNotificationIdentifierProtoResponse)value, source);
                case 2: return Read((global::Ixnovio.Communication.Protobuf.AddTroopsProtoRequest)value, source);
                case 3: return Read((global::Ixnovio.Communication.Protobuf.Ads.AppLovinAdCallbackProto)value, source);
                case 4: return Read((global::Ixnovio.Communication.Protobuf.Ads.InitiateOutpostCollectionAdWatchProtoResponse)value, source);
                case 5: return Read((global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxBoostAdWatchProtoResponse)value, source);
                case 6: return Read((global::Ixnovio.Communication.Protobuf.Ads.InitiateTaxCollectionAdWatchProtoResponse)value, source);
                case 7: return Read((global::Ixnovio.Communication.Protobuf.AlertIconProto)value, source);
                case 8: return Read((global::Ixnovio.Communication.Protobuf.BarrackUnitProto)value, source);
                case 9: return Read((global::Ixnovio.Communication.Protobuf.BattleBuffProto)value, source);
                case 10: return Read((global::Ixnovio.Communication.Protobuf.BattleCreateProtoResponse)value, source);
                case 11: return Read((global::Ixnovio.Communication.Protobuf.BattleScoutProtoResponse)value, source);
                case 12: return Read((global::Ixnovio.Communication.Protobuf.BattleValidateProtoRequest)value, source);
                case 13: return Read((global::Ixnovio.Communication.Protobuf.BattleValidateProtoResponse)value, source);
                case 14: return Read((global::Ixnovio.Communication.Protobuf.BuildingCreateProtoResponse)value, source);
                case 15: return Read((global::Ixnovio.Communication.Protobuf.BuildingDeleteProtoResponse)value, source);
                case 16: return Read((global::Ixnovio.Communication.Protobuf.BuildingListItemProto)value, source);
                case 17: return Read((global::Ixnovio.Communication.Protobuf.BuildingListProtoResponse)value, source);
                case 18: return Read((global::Ixnovio.Communication.Protobuf.BuildingPatchProtoResponse)value, source);
                // For BuildingProto the returned object is never null: the Read overload creates
                // an instance even when the message has no fields.
                case 19: return Read((global::Ixnovio.Communication.Protobuf.BuildingProto)value, source);
                case 20: return Read((global::Ixnovio.Communication.Protobuf.BuildingUpdateProtoRequest)value, source);
                case 21: return Read((global::Ixnovio.Communication.Protobuf.BuildingUpdateProtoResponse)value, source);
                case 22: return Read((global::Ixnovio.Communication.Protobuf.CardProto)value, source);
                case 23: return Read((global::Ixnovio.Communication.Protobuf.CollectFromAllOutpostsProtoResponse)value, source);
                case 24: return Read((global::Ixnovio.Communication.Protobuf.CollectResourceProtoRequest)value, source);
                case 25: return Read((global::Ixnovio.Communication.Protobuf.CollectResourceProtoResponse)value, source);
                case 26: return Read((global::Ixnovio.Communication.Protobuf.CollectTaxProtoResponse)value, source);
                case 27: return Read((global::Ixnovio.Communication.Protobuf.CollectTierRewardProtoResponse)value, source);
                case 28: return Read((global::Ixnovio.Communication.Protobuf.CollectedDailyCrateProtoResponse)value, source);
                case 29: return Read((global::Ixnovio.Communication.Protobuf.CreateAdInstanceProtoResponse)value, source);
                case 30: return Read((global::Ixnovio.Communication.Protobuf.DeactivateAlertIconsProtoRequest)value, source);
                case 31: return Read((global::Ixnovio.Communication.Protobuf.DeactivateAlertIconsProtoResponse)value, source);
                case 32: return Read((global::Ixnovio.Communication.Protobuf.DeployedBattleUnit)value, source);
                case 33: return Read((global::Ixnovio.Communication.Protobuf.GenerateJwtFromFbProtoRequest)value, source);
                case 34: return Read((global::Ixnovio.Communication.Protobuf.GenerateJwtFromFbProtoResponse)value, source);
                case 35: return Read((global::Ixnovio.Communication.Protobuf.GetDealerProtoResponse)value, source);
                case 36: return Read((global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoRequest)value, source);
                case 37: return Read((global::Ixnovio.Communication.Protobuf.InAppPurchaseCreateProtoResponse)value, source);
                case 38: return Read((global::Ixnovio.Communication.Protobuf.LogProtoRequest)value, source);
                case 39: return Read((global::Ixnovio.Communication.Protobuf.LogProtoResponse)value, source);
                case 40: return Read((global::Ixnovio.Communication.Protobuf.MatchmakingOpponentResponse)value, source);
                case 41: return Read((global::Ixnovio.Communication.Protobuf.NotificationData.NotificationDataProto)value, source);
                case 42: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingCreateProtoRequest)value, source);
                case 43: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingCreateProtoResponse)value, source);
                case 44: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingListItemProto)value, source);
                case 45: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingListProtoResponse)value, source);
                case 46: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingProto)value, source);
                case 47: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingUpdateProtoRequest)value, source);
                case 48: return Read((global::Ixnovio.Communication.Protobuf.ParcelBuildingUpdateProtoResponse)value, source);
                case 49: return Read((global::Ixnovio.Communication.Protobuf.ParcelRetrieveProtoResponse)value, source);
                case 50: return Read((global::Ixnovio.Communication.Protobuf.PlayerAchievementProto)value, source);
                case 51: return Read((global::Ixnovio.Communication.Protobuf.PlayerBuildingProtoResponse)value, source);
                case 52: return Read((global::Ixnovio.Communication.Protobuf.PlayerInventoryProtoResponse)value, source);
                case 53: return Read((global::Ixnovio.Communication.Protobuf.PlayerProfileProtoResponse)value, source);
                case 54: return Read((global::Ixnovio.Communication.Protobuf.PlayerRetrieveProtoResponse)value, source);
                case 55: return Read((global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest)value, source);
                case 56: return Read((global::Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoResponse)value, source);
                case 57: return Read((global::Ixnovio.Communication.Protobuf.PlayerUpdateProtoResponse)value, source);
                case 58: return Read((global::Ixnovio.Communication.Protobuf.PlayerVacancyProtoResponse)value, source);
                case 59: return Read((global::Ixnovio.Communication.Protobuf.ProtoResponseBase)value, source);
                case 60: return Read((global::Ixnovio.Communication.Protobuf.PurchaseDealerProtoResponse)value, source);
                case 61: return Read((global::Ixnovio.Communication.Protobuf.RemoveNotificationIdentifierProtoRequest)value, source);
                case 62: return Read((global::Ixnovio.Communication.Protobuf.RemoveNotificationIdentifierProtoResponse)value, source);
                case 63: return Read((global::Ixnovio.Communication.Protobuf.ResearchBonusProto)value, source);
                case 64: return Read((global::Ixnovio.Communication.Protobuf.ResearchItemProto)value, source);
                case 65: return Read((global::Ixnovio.Communication.Protobuf.ResourceProto)value, source);
                case 66: return Read((global::Ixnovio.Communication.Protobuf.RetrieveAssetsVersionProtoResponse)value, source);
                case 67: return Read((global::Ixnovio.Communication.Protobuf.RetrievePendingPushNotificationsProtoResponse)value, source);
                case 68: return Read((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesCardDealerProtoResponse)value, source);
                case 69: return Read((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesParcelBulidingProtoResponse)value, source);
                case 70: return Read((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse)value, source);
                case 71: return Read((global::Ixnovio.Communication.Protobuf.Rune.AppliedRunesTroopUnitProtoResponse)value, source);
                case 72: return Read((global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesParcelBuildingProtoRequest)value, source);
                case 73: return Read((global::Ixnovio.Communication.Protobuf.Rune.ApplyRunesTroopUnitProtoRequest)value, source);
                case 74: return Read((global::Ixnovio.Communication.Protobuf.TileBuildingProtoRequest)value, source);
                case 75: return Read((global::Ixnovio.Communication.Protobuf.TileRetrieveProtoResponse)value, source);
                case 76: return Read((global::Ixnovio.Communication.Protobuf.TrainingTroopRemoveProtoRequest)value, source);
                case 77: return Read((global::Ixnovio.Communication.Protobuf.TransactionProto)value, source);
                case 78: return Read((global::Ixnovio.Communication.Protobuf.TroopBuffProto)value, source);
                case 79: return Read((global::Ixnovio.Communication.Protobuf.TroopUnitProto)value, source);
                case 80: return Read((global::Ixnovio.Communication.Protobuf.UpdateTroopInBarracksProtoResponse)value, source);
                case 81: return Read((global::Ixnovio.Communication.Protobuf.UpdatedAchievementProto)value, source);
                // Keys outside 0 to 81 throw, matching the behaviour of Serialize.
                default: throw new global::System.ArgumentOutOfRangeException("key");
            }
        }
        /// <summary>
        /// Emits a BuildingProto as protobuf fields 1 to 25 in ascending order. Scalars equal to
        /// their default, false booleans and null references are left out. The six DateTime fields
        /// (7, 8, 9, 10, 20, 23) are always written. The five dictionary properties become repeated
        /// entry sub-messages with the key in field 1 and the value in field 2.
        /// </summary>
        static void Write(global::Ixnovio.Communication.Protobuf.BuildingProto value, global::ProtoBuf.ProtoWriter writer)
        {
            // Only the exact type is accepted. A subclass instance is rejected through
            // ThrowUnexpectedSubtype, because its extra members would otherwise be silently
            // dropped from the output.
            if ((object)value.GetType() != (object?)typeof(global::Ixnovio.Communication.Protobuf.BuildingProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.BuildingProto), value.GetType());
            uint buildingType = value.BuildingType;
            // Zero is not written, so a reader sees the same value as the default. For example,
            // BuildingType 3 becomes the header byte 0x08 (field 1 shifted left by three, wire
            // type 0) followed by the varint 0x03.
            if (buildingType != default(uint))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(buildingType, writer);
            }
            string? location = value.Location;
            // Only null suppresses the field. An empty string is still written as a header plus a
            // zero length.
            if (location != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(location, writer);
            }
            uint parcelId = value.ParcelId;
            if (parcelId != default(uint))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(parcelId, writer);
            }
            bool playerBuilding = value.PlayerBuilding;
            // False is the default and is not written. True is written as header 0x20 followed by
            // 0x01.
            if (playerBuilding)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(playerBuilding, writer);
            }
            global::System.Nullable<uint> rotation = value.Rotation;
            // The nullable is tested for presence, not for zero. Rotation 0 is written as 0x28
            // 0x00, while a null Rotation writes nothing. This keeps "unset" distinct from "zero"
            // on the wire.
            if (rotation != null)
            {
                uint rotationValue = rotation.GetValueOrDefault();
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(rotationValue, writer);
            }
            int buildingLevel = value.BuildingLevel;
            // Written as a plain varint. Under the standard protobuf int32 encoding, a negative
            // level is sign-extended and takes ten bytes.
            if (buildingLevel != default(int))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteInt32(buildingLevel, writer);
            }
            global::System.DateTime levelStartAt = value.LevelStartAt;
            // Unlike the other scalars, DateTime fields are written without a default check, so
            // even DateTime.MinValue produces a field 7 entry. BclHelpers encodes the value as a
            // length-delimited block, which is why the wire type is String.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(levelStartAt, writer);
            global::System.DateTime levelAvailableAt = value.LevelAvailableAt;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(levelAvailableAt, writer);
            global::System.DateTime lastInteraction = value.LastInteraction;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(lastInteraction, writer);
            global::System.DateTime nextAvailableInteraction = value.NextAvailableInteraction;
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(nextAvailableInteraction, writer);
            string? userNickName = value.UserNickName;
            // Same null-only rule as Location: an empty nickname is still sent.
            if (userNickName != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(userNickName, writer);
            }
            int avatar = value.Avatar;
            // Zero avatar is omitted. Negative values take the ten-byte varint form, as with
            // BuildingLevel.
            if (avatar != default(int))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteInt32(avatar, writer);
            }
            string? buildingName = value.BuildingName;
            if (buildingName != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(buildingName, writer);
            }
            // One token variable is reused for the resource sub-message and for each map entry
            // below. Each use is closed by EndSubItem before the token is overwritten, which keeps
            // the nesting balanced.
            global::Ixnovio.Communication.Protobuf.ResourceProto? buildingResource = value.BuildingResource;
            global::ProtoBuf.SubItemToken token;
            if (buildingResource != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, writer);
                // The resource is passed to StartSubItem and then written by the ResourceProto
                // overload. EndSubItem closes the block so the writer can finish its length
                // prefix.
                token = global::ProtoBuf.ProtoWriter.StartSubItem(buildingResource, writer);
                Write(buildingResource, writer);
                global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
            }
            // Map properties are encoded in the standard protobuf form, with one field-15 entry
            // message per dictionary pair. A null dictionary writes nothing, and an empty
            // dictionary also writes nothing because the loop never runs. A reader therefore
            // cannot tell the two apart.
            global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.ResourceProto>? outpostProduction = value.OutpostProduction;
            if (outpostProduction != null)
            {
                global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.ResourceProto> outpostItems = outpostProduction;
                // The enumerator is taken explicitly and disposed in the finally block below, so
                // an exception thrown while writing an entry still releases it.
                global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.ResourceProto>.Enumerator outpostEnumerator = outpostItems.GetEnumerator();
                try
                {
                    while (outpostEnumerator.MoveNext())
                    {
                        global::System.Collections.Generic.KeyValuePair<uint, global::Ixnovio.Communication.Protobuf.ResourceProto> outpostEntry = outpostEnumerator.Current;
                        // The header is repeated for every pair. Field 15 with wire type 2 gives
                        // the single byte 0x7A.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, writer);
                        // Map entries pass null rather than an instance, because the entry pair is
                        // not a message object of its own.
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                        uint outpostKey = outpostEntry.Key;
                        // An entry with key 0 writes no key field. The reader defaults a missing
                        // key to 0, so key 0 survives the round trip.
                        if (outpostKey != default(uint))
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                            global::ProtoBuf.ProtoWriter.WriteUInt32(outpostKey, writer);
                        }
                        global::Ixnovio.Communication.Protobuf.ResourceProto? outpostResource = outpostEntry.Value;
                        // A null resource leaves the entry without field 2. On reading, that entry
                        // comes back with a null value.
                        if (outpostResource != null)
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                            global::ProtoBuf.SubItemToken outpostResourceToken = global::ProtoBuf.ProtoWriter.StartSubItem(outpostResource, writer);
                            Write(outpostResource, writer);
                            global::ProtoBuf.ProtoWriter.EndSubItem(outpostResourceToken, writer);
                        }
                        // Closes the entry sub-message opened for this pair, so every pair becomes
                        // one self-contained length-delimited block.
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    // Dictionary enumerators are structs that implement IDisposable. The cast
                    // boxes the enumerator and disposes that copy, and the null check covers the
                    // general pattern.
                    global::System.IDisposable? outpostDisposable = outpostEnumerator as global::System.IDisposable;
                    if (outpostDisposable != null) outpostDisposable.Dispose();
                }
            }
            // Each dictionary value is itself a list of resources. The pair is delegated whole to
            // the Write overload for key/value pairs of this shape instead of being encoded inline
            // like the other maps.
            global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>? buildCost = value.BuildCost;
            if (buildCost != null)
            {
                global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>> buildCostItems = buildCost;
                global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>.Enumerator buildCostEnumerator = buildCostItems.GetEnumerator();
                try
                {
                    while (buildCostEnumerator.MoveNext())
                    {
                        global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>> buildCostEntry = buildCostEnumerator.Current;
                        // From field 16 onward, headers no longer fit in one byte: 16 shifted left
                        // by three plus 2 is 130, which is encoded as 0x82 0x01.
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                        // The entire key/value pair is written inside the entry block opened just
                        // above, so the overload must not open its own outer block.
                        Write(buildCostEntry, writer);
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    global::System.IDisposable? buildCostDisposable = buildCostEnumerator as global::System.IDisposable;
                    if (buildCostDisposable != null) buildCostDisposable.Dispose();
                }
            }
            // Wait times use the same entry layout as the outpost map, with a TimeSpan value in
            // field 2.
            global::System.Collections.Generic.Dictionary<uint, global::System.TimeSpan>? buildWaitTime = value.BuildWaitTime;
            if (buildWaitTime != null)
            {
                global::System.Collections.Generic.Dictionary<uint, global::System.TimeSpan> waitTimeItems = buildWaitTime;
                global::System.Collections.Generic.Dictionary<uint, global::System.TimeSpan>.Enumerator waitTimeEnumerator = waitTimeItems.GetEnumerator();
                try
                {
                    while (waitTimeEnumerator.MoveNext())
                    {
                        global::System.Collections.Generic.KeyValuePair<uint, global::System.TimeSpan> waitTimeEntry = waitTimeEnumerator.Current;
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                        uint waitTimeKey = waitTimeEntry.Key;
                        if (waitTimeKey != default(uint))
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                            global::ProtoBuf.ProtoWriter.WriteUInt32(waitTimeKey, writer);
                        }
                        global::System.TimeSpan waitTimeValue = waitTimeEntry.Value;
                        // A zero duration is omitted, just as a zero key is. The reader defaults a
                        // missing value to TimeSpan.Zero, so such entries still round-trip.
                        if (waitTimeValue != global::System.TimeSpan.Zero)
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
                            // BclHelpers writes the TimeSpan as its own length-delimited block,
                            // hence the String wire type in the header.
                            global::ProtoBuf.BclHelpers.WriteTimeSpan(waitTimeValue, writer);
                        }
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    global::System.IDisposable? waitTimeDisposable = waitTimeEnumerator as global::System.IDisposable;
                    if (waitTimeDisposable != null) waitTimeDisposable.Dispose();
                }
            }
            // A uint-to-uint map. Both key and value follow the omit-zero rule inside each
            // field-18 entry.
            global::System.Collections.Generic.Dictionary<uint, uint>? greatHallLevelRequired = value.GreatHallLevelRequired;
            if (greatHallLevelRequired != null)
            {
                global::System.Collections.Generic.Dictionary<uint, uint> greatHallItems = greatHallLevelRequired;
                global::System.Collections.Generic.Dictionary<uint, uint>.Enumerator greatHallEnumerator = greatHallItems.GetEnumerator();
                try
                {
                    while (greatHallEnumerator.MoveNext())
                    {
                        global::System.Collections.Generic.KeyValuePair<uint, uint> greatHallEntry = greatHallEnumerator.Current;
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                        uint greatHallKey = greatHallEntry.Key;
                        if (greatHallKey != default(uint))
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                            global::ProtoBuf.ProtoWriter.WriteUInt32(greatHallKey, writer);
                        }
                        uint greatHallValue = greatHallEntry.Value;
                        // An entry such as key 5 with value 0 writes only the key. The reader
                        // restores the value 0 by default.
                        if (greatHallValue != default(uint))
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
                            global::ProtoBuf.ProtoWriter.WriteUInt32(greatHallValue, writer);
                        }
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    global::System.IDisposable? greatHallDisposable = greatHallEnumerator as global::System.IDisposable;
                    if (greatHallDisposable != null) greatHallDisposable.Dispose();
                }
            }
            bool isNpc = value.IsNpc;
            // Field 19 is written only when true, like PlayerBuilding.
            if (isNpc)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteBoolean(isNpc, writer);
            }
            global::System.DateTime nextAvailableRaid = value.NextAvailableRaid;
            // Always written, including the default DateTime, as with the earlier DateTime fields.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(nextAvailableRaid, writer);
            string? itemId = value.ItemId;
            // Null item ids are omitted. Empty strings are still written.
            if (itemId != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(21, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(itemId, writer);
            }
            string? cityName = value.CityName;
            // Same null-only rule as the other strings.
            if (cityName != null)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(22, global::ProtoBuf.WireType.String, writer);
                global::ProtoBuf.ProtoWriter.WriteString(cityName, writer);
            }
            global::System.DateTime createdAt = value.CreatedAt;
            // CreatedAt is field 23 but is written after field 22. Keeping ascending order matches
            // how the rest of the message is laid out.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(23, global::ProtoBuf.WireType.String, writer);
            global::ProtoBuf.BclHelpers.WriteDateTime(createdAt, writer);
            global::System.Collections.Generic.Dictionary<uint, uint>? raidableLevelRequired = value.RaidableLevelRequired;
            // Same entry encoding as the great hall map, under field 24 (header bytes 0xC2 0x01).
            if (raidableLevelRequired != null)
            {
                global::System.Collections.Generic.Dictionary<uint, uint> raidableItems = raidableLevelRequired;
                global::System.Collections.Generic.Dictionary<uint, uint>.Enumerator raidableEnumerator = raidableItems.GetEnumerator();
                try
                {
                    while (raidableEnumerator.MoveNext())
                    {
                        global::System.Collections.Generic.KeyValuePair<uint, uint> raidableEntry = raidableEnumerator.Current;
                        global::ProtoBuf.ProtoWriter.WriteFieldHeader(24, global::ProtoBuf.WireType.String, writer);
                        token = global::ProtoBuf.ProtoWriter.StartSubItem(null, writer);
                        uint raidableKey = raidableEntry.Key;
                        if (raidableKey != default(uint))
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                            global::ProtoBuf.ProtoWriter.WriteUInt32(raidableKey, writer);
                        }
                        uint raidableValue = raidableEntry.Value;
                        if (raidableValue != default(uint))
                        {
                            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
                            global::ProtoBuf.ProtoWriter.WriteUInt32(raidableValue, writer);
                        }
                        global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                    }
                }
                finally
                {
                    global::System.IDisposable? raidableDisposable = raidableEnumerator as global::System.IDisposable;
                    if (raidableDisposable != null) raidableDisposable.Dispose();
                }
            }
            uint buildingSkin = value.BuildingSkin;
            // Field 25 is the highest number in the message. Its header is 200 as a varint,
            // written as 0xC8 0x01.
            if (buildingSkin != default(uint))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(25, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(buildingSkin, writer);
            }
        }
        /// <summary>
        /// Parses BuildingProto fields until the current message or sub-message ends. Fields go
        /// into value when one is supplied, so absent fields keep their old contents and map
        /// entries are added to existing dictionaries. The object is created on the first field
        /// when value is null, and an instance is always returned, even for an empty message.
        /// </summary>
        static global::Ixnovio.Communication.Protobuf.BuildingProto Read(global::Ixnovio.Communication.Protobuf.BuildingProto? value, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            // ReadFieldHeader returns 0 at the end of the current block, which ends the loop.
            // Inside a sub-item that is the end of the sub-item, not of the whole stream.
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                // Each case ends with continue, which moves straight on to the next header. The
                // default case uses break, which only leaves the switch and also lands back at the
                // loop test.
                switch (fieldNumber)
                {
                    case 1:
                    {
                        // Every case repeats this lazy creation, so the first field of any kind
                        // allocates the object and registers it with the reader through NoteObject
                        // before any property is set.
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        uint buildingType = reader.ReadUInt32();
                        value.BuildingType = buildingType;
                        continue;
                    }
                    case 2:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        string? location = reader.ReadString();
                        // The null check keeps an existing Location when the reader returns null.
                        // A non-null string, including an empty one, replaces it.
                        if (location != null) value.Location = location;
                        continue;
                    }
                    case 3:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        uint parcelId = reader.ReadUInt32();
                        value.ParcelId = parcelId;
                        continue;
                    }
                    case 4:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        bool playerBuilding = reader.ReadBoolean();
                        value.PlayerBuilding = playerBuilding;
                        continue;
                    }
                    case 5:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // The read value is wrapped so that Rotation gains a value even when the
                        // wire holds 0. Bytes 0x28 0x00 therefore give Rotation 0, not null,
                        // mirroring how the writer handles presence.
                        global::System.Nullable<uint> rotation = new global::System.Nullable<uint>(reader.ReadUInt32());
                        value.Rotation = rotation;
                        continue;
                    }
                    case 6:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        int buildingLevel = reader.ReadInt32();
                        value.BuildingLevel = buildingLevel;
                        continue;
                    }
                    case 7:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // Decodes the length-delimited block written by BclHelpers.WriteDateTime.
                        // A repeated field 7 simply overwrites the earlier value.
                        global::System.DateTime levelStartAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        value.LevelStartAt = levelStartAt;
                        continue;
                    }
                    case 8:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        global::System.DateTime levelAvailableAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        value.LevelAvailableAt = levelAvailableAt;
                        continue;
                    }
                    case 9:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        global::System.DateTime lastInteraction = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        value.LastInteraction = lastInteraction;
                        continue;
                    }
                    case 10:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        global::System.DateTime nextAvailableInteraction = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        value.NextAvailableInteraction = nextAvailableInteraction;
                        continue;
                    }
                    case 11:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        string? userNickName = reader.ReadString();
                        if (userNickName != null) value.UserNickName = userNickName;
                        continue;
                    }
                    case 12:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        int avatar = reader.ReadInt32();
                        value.Avatar = avatar;
                        continue;
                    }
                    case 13:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        string? buildingName = reader.ReadString();
                        if (buildingName != null) value.BuildingName = buildingName;
                        continue;
                    }
                    case 14:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // The current BuildingResource is passed in as the target, so a second
                        // field 14, or a merge into an existing building, updates the same
                        // ResourceProto instead of replacing it.
                        global::Ixnovio.Communication.Protobuf.ResourceProto? existingResource = value.BuildingResource;
                        // StartSubItem limits the reader to the resource's length-prefixed bytes,
                        // so the nested Read stops at its end. EndSubItem restores the outer
                        // limit.
                        global::ProtoBuf.SubItemToken resourceToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                        global::Ixnovio.Communication.Protobuf.ResourceProto? buildingResource = Read(existingResource, reader);
                        global::ProtoBuf.ProtoReader.EndSubItem(resourceToken, reader);
                        // The nested Read never returns null, so this assignment always happens.
                        // When it merged into the existing object, it sets the same reference
                        // back.
                        if (buildingResource != null) value.BuildingResource = buildingResource;
                        continue;
                    }
                    case 15:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // An existing dictionary is filled in place, so entries already present
                        // are kept unless the wire repeats their keys.
                        global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.ResourceProto>? outpostProduction = value.OutpostProduction ?? new global::System.Collections.Generic.Dictionary<uint, global::Ixnovio.Communication.Protobuf.ResourceProto>();
                        // The header for the first entry has already been consumed by the outer
                        // loop. That is why this is a do-while: it reads the first entry
                        // unconditionally, then continues only while the next header is also field
                        // 15.
                        do
                        {
                            // Key and value restart at their defaults for each entry, so an entry
                            // missing field 1 maps to key 0 and one missing field 2 stores a null
                            // resource.
                            uint outpostKey = default(uint);
                            global::Ixnovio.Communication.Protobuf.ResourceProto? outpostResource = default(global::Ixnovio.Communication.Protobuf.ResourceProto);
                            global::ProtoBuf.SubItemToken outpostToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            // The inner loop reuses the outer fieldNumber variable and leaves it
                            // at 0. This is harmless because the outer while loop reads a fresh
                            // header before its switch runs again.
                            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                            switch (fieldNumber)
                            {
                                case 1:
                                {
                                    outpostKey = reader.ReadUInt32();
                                    break;
                                }
                                case 2:
                                {
                                    global::ProtoBuf.SubItemToken outpostResourceToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                                    // On the first field 2 the seed is null and a new resource is
                                    // built. A repeated field 2 within one entry merges into that
                                    // same resource.
                                    outpostResource = Read(outpostResource, reader);
                                    global::ProtoBuf.ProtoReader.EndSubItem(outpostResourceToken, reader);
                                    break;
                                }
                                default:
                                {
                                    // Unknown fields inside an entry are consumed and discarded,
                                    // so the next header is read from the right position.
                                    reader.SkipField();
                                    break;
                                }
                            }
                            // Returns the reader to the enclosing BuildingProto bounds before the
                            // entry is stored and the next field-15 header is tried.
                            global::ProtoBuf.ProtoReader.EndSubItem(outpostToken, reader);
                            // The indexer overwrites an existing key, so for duplicate keys on the
                            // wire the last entry wins. A null value is stored as is.
                            outpostProduction[outpostKey] = outpostResource;
                        } while (reader.TryReadFieldHeader(15));
                        // The local is never null here, so the dictionary is always assigned,
                        // which is a no-op when it was already the object's own dictionary.
                        if (outpostProduction != null) value.OutpostProduction = outpostProduction;
                        continue;
                    }
                    case 16:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // The original reference is kept so that, after reading, the code can tell
                        // whether a new dictionary was created and needs assigning.
                        global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>? buildCost = value.BuildCost, originalBuildCost = buildCost;
                        buildCost ??= new global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>();
                        // The field number is captured from the reader (16 here) rather than
                        // written as a literal, and reused to test for further entries.
                        int buildCostFieldNumber = reader.FieldNumber;
                        do
                        {
                            // Each entry starts from a default pair, key 0 with a null list, which
                            // the KeyValuePair Read overload uses as its starting point.
                            global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>> emptyEntry = default(global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>);
                            global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>> currentEntry = emptyEntry;
                            global::ProtoBuf.SubItemToken entryToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            // The whole entry is parsed by the overload that reads a key/value
                            // pair of this shape, inside the sub-item bounds set just above.
                            global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>> buildCostEntry = Read(currentEntry, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(entryToken, reader);
                            ((global::System.Collections.Generic.ICollection<global::System.Collections.Generic.KeyValuePair<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>>)buildCost).Add(buildCostEntry);
                        } while (reader.TryReadFieldHeader(buildCostFieldNumber));
                        // A new dictionary is assigned only when one was created. An existing
                        // dictionary has already received the entries in place. Entries are added
                        // through ICollection.Add, which is Dictionary.Add, so a key that appears
                        // twice in field 16, or one already present during a merge, throws instead
                        // of overwriting.
                        global::System.Collections.Generic.Dictionary<uint, global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>>? newBuildCost = (object?)originalBuildCost == (object)buildCost ? null : buildCost;
                        if (newBuildCost != null) value.BuildCost = newBuildCost;
                        continue;
                    }
                    case 17:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // Same reuse-or-create rule as field 15. Entries are added to any existing
                        // wait-time map.
                        global::System.Collections.Generic.Dictionary<uint, global::System.TimeSpan>? buildWaitTime = value.BuildWaitTime ?? new global::System.Collections.Generic.Dictionary<uint, global::System.TimeSpan>();
                        do
                        {
                            uint waitTimeKey = default(uint);
                            global::System.TimeSpan waitTimeValue = default(global::System.TimeSpan);
                            global::ProtoBuf.SubItemToken waitTimeToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                            switch (fieldNumber)
                            {
                                case 1:
                                {
                                    waitTimeKey = reader.ReadUInt32();
                                    break;
                                }
                                case 2:
                                {
                                    // Decodes the block written by BclHelpers.WriteTimeSpan. A
                                    // missing field 2 leaves the value at TimeSpan.Zero.
                                    waitTimeValue = global::ProtoBuf.BclHelpers.ReadTimeSpan(reader);
                                    break;
                                }
                                default:
                                {
                                    reader.SkipField();
                                    break;
                                }
                            }
                            global::ProtoBuf.ProtoReader.EndSubItem(waitTimeToken, reader);
                            // Indexer assignment, so a repeated key keeps the last duration read.
                            buildWaitTime[waitTimeKey] = waitTimeValue;
                        } while (reader.TryReadFieldHeader(17));
                        if (buildWaitTime != null) value.BuildWaitTime = buildWaitTime;
                        continue;
                    }
                    case 18:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // Reuse-or-create as in the other maps, so merging keeps unrelated
                        // existing keys.
                        global::System.Collections.Generic.Dictionary<uint, uint>? greatHallLevelRequired = value.GreatHallLevelRequired ?? new global::System.Collections.Generic.Dictionary<uint, uint>();
                        do
                        {
                            uint greatHallKey = default(uint);
                            uint greatHallValue = default(uint);
                            global::ProtoBuf.SubItemToken greatHallToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                            switch (fieldNumber)
                            {
                                case 1:
                                {
                                    greatHallKey = reader.ReadUInt32();
                                    break;
                                }
                                case 2:
                                {
                                    greatHallValue = reader.ReadUInt32();
                                    break;
                                }
                                default:
                                {
                                    reader.SkipField();
                                    break;
                                }
                            }
                            global::ProtoBuf.ProtoReader.EndSubItem(greatHallToken, reader);
                            // The last value wins for duplicate keys. An entry with neither field
                            // stores 0 → 0.
                            greatHallLevelRequired[greatHallKey] = greatHallValue;
                        } while (reader.TryReadFieldHeader(18));
                        if (greatHallLevelRequired != null) value.GreatHallLevelRequired = greatHallLevelRequired;
                        continue;
                    }
                    case 19:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        bool isNpc = reader.ReadBoolean();
                        value.IsNpc = isNpc;
                        continue;
                    }
                    case 20:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        global::System.DateTime nextAvailableRaid = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        value.NextAvailableRaid = nextAvailableRaid;
                        continue;
                    }
                    case 21:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        string? itemId = reader.ReadString();
                        if (itemId != null) value.ItemId = itemId;
                        continue;
                    }
                    case 22:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        string? cityName = reader.ReadString();
                        if (cityName != null) value.CityName = cityName;
                        continue;
                    }
                    case 23:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        global::System.DateTime createdAt = global::ProtoBuf.BclHelpers.ReadDateTime(reader);
                        value.CreatedAt = createdAt;
                        continue;
                    }
                    case 24:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // The raidable map follows exactly the same pattern as the great hall map,
                        // under field 24.
                        global::System.Collections.Generic.Dictionary<uint, uint>? raidableLevelRequired = value.RaidableLevelRequired ?? new global::System.Collections.Generic.Dictionary<uint, uint>();
                        do
                        {
                            uint raidableKey = default(uint);
                            uint raidableValue = default(uint);
                            global::ProtoBuf.SubItemToken raidableToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
                            switch (fieldNumber)
                            {
                                case 1:
                                {
                                    raidableKey = reader.ReadUInt32();
                                    break;
                                }
                                case 2:
                                {
                                    raidableValue = reader.ReadUInt32();
                                    break;
                                }
                                default:
                                {
                                    reader.SkipField();
                                    break;
                                }
                            }
                            global::ProtoBuf.ProtoReader.EndSubItem(raidableToken, reader);
                            // Duplicate keys overwrite, matching the other uint maps.
                            raidableLevelRequired[raidableKey] = raidableValue;
                        } while (reader.TryReadFieldHeader(24));
                        if (raidableLevelRequired != null) value.RaidableLevelRequired = raidableLevelRequired;
                        continue;
                    }
                    case 25:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        uint buildingSkin = reader.ReadUInt32();
                        value.BuildingSkin = buildingSkin;
                        continue;
                    }
                    // The object is still created for an unknown field, so a message made only of
                    // unknown fields yields an empty BuildingProto rather than null.
                    default:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
                        // SkipField consumes the field whatever its wire type, which keeps the
                        // reader aligned for the next header.
                        reader.SkipField();
                        break;
                    }
                }
            }
            // Covers a message with no fields at all: the caller still receives a fresh,
            // registered BuildingProto.
            if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.BuildingProto(), reader);
            return value;
        }
        /// <summary>
        /// Writes a ResourceProto as up to three varint fields in ascending order. Each field is
        /// left out when it is zero.
        /// </summary>
        static void Write(global::Ixnovio.Communication.Protobuf.ResourceProto value, global::ProtoBuf.ProtoWriter writer)
        {
            // As with BuildingProto, only the exact type is accepted. Subclasses are rejected
            // instead of being written partially.
            if ((object)value.GetType() != (object?)typeof(global::Ixnovio.Communication.Protobuf.ResourceProto)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Ixnovio.Communication.Protobuf.ResourceProto), value.GetType());
            uint resourceType = value.ResourceType;
            // For example, ResourceType 2, ResourceValue 0 and MaxCapacityValue 500 produce only
            // fields 1 and 3: bytes 0x08 0x02 followed by 0x18 and the two-byte varint 0xF4 0x03.
            if (resourceType != default(uint))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteUInt32(resourceType, writer);
            }
            int resourceValue = value.ResourceValue;
            // Zero is skipped. Negative values are valid but take ten bytes as sign-extended
            // varints.
            if (resourceValue != default(int))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteInt32(resourceValue, writer);
            }
            int maxCapacityValue = value.MaxCapacityValue;
            if (maxCapacityValue != default(int))
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
                global::ProtoBuf.ProtoWriter.WriteInt32(maxCapacityValue, writer);
            }
        }
        /// <summary>
        /// Reads a ResourceProto, merging into value when it is given and creating it on the first
        /// field otherwise. An empty block still returns a new instance with all three properties
        /// at zero.
        /// </summary>
        static global::Ixnovio.Communication.Protobuf.ResourceProto Read(global::Ixnovio.Communication.Protobuf.ResourceProto? value, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                    {
                        // Lazy creation plus NoteObject registration, repeated in each case so
                        // that the order of incoming fields does not matter.
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.ResourceProto(), reader);
                        uint resourceType = reader.ReadUInt32();
                        // A repeated field 1 overwrites the earlier value. There is no
                        // accumulation.
                        value.ResourceType = resourceType;
                        continue;
                    }
                    case 2:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.ResourceProto(), reader);
                        int resourceValue = reader.ReadInt32();
                        value.ResourceValue = resourceValue;
                        continue;
                    }
                    case 3:
                    {
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.ResourceProto(), reader);
                        int maxCapacityValue = reader.ReadInt32();
                        value.MaxCapacityValue = maxCapacityValue;
                        continue;
                    }
                    default:
                    {
                        // An unknown field still triggers creation, then is skipped so that newer
                        // senders with extra fields remain readable.
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.ResourceProto(), reader);
                        reader.SkipField();
                        break;
                    }
                }
            }
            // Guarantees a non-null result, which the BuildingProto reader relies on when it
            // assigns BuildingResource.
            if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::Ixnovio.Communication.Protobuf.ResourceProto(), reader);
            return value;
        }
        /// <summary>
        /// Writes every list element, in list order, as a field-1 sub-message. An empty list writes
        /// nothing, which the reader turns back into an empty list.
        /// </summary>
        static void Write(global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto> value, global::ProtoBuf.ProtoWriter writer)
        {
            // The exact-type check applies to the list too, so a subclass of List<ResourceProto>
            // is rejected.
            if ((object)value.GetType() != (object?)typeof(global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>), value.GetType());
            global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto> items = value;
            global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>.Enumerator enumerator = items.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    global::Ixnovio.Communication.Protobuf.ResourceProto item = enumerator.Current;
                    // Each element gets its own header, so three resources produce three field-1
                    // blocks (header 0x0A each), not one packed block.
                    global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
                    // Each element is passed as the sub-item instance, unlike map entries, which
                    // pass null.
                    global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
                    Write(item, writer);
                    global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
                }
            }
            finally
            {
                global::System.IDisposable? disposable = enumerator as global::System.IDisposable;
                if (disposable != null) disposable.Dispose();
            }
        }
        /// <summary>
        /// Rebuilds a list from consecutive field-1 sub-messages, appending to value when a list is
        /// supplied. Every element is read into a fresh ResourceProto. The result is never null: a
        /// block with no fields produces an empty list.
        /// </summary>
        static global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto> Read(global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>? value, global::ProtoBuf.ProtoReader reader)
        {
            int fieldNumber;
            while ((fieldNumber = reader.ReadFieldHeader()) > 0)
            {
                switch (fieldNumber)
                {
                    case 1:
                    {
                        // Creates and registers the list on the first element. The following
                        // null-coalescing assignment finds it already set.
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>(), reader);
                        value ??= new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>();
                        // The current field number (1) is captured to test whether the next header
                        // continues the same run of elements.
                        int itemFieldNumber = reader.FieldNumber;
                        // The do-while consumes the element whose header the outer loop already
                        // read, then keeps going while headers repeat field 1. A run broken by
                        // another field resumes through the outer loop and keeps appending.
                        do
                        {
                            global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto> list = value;
                            global::ProtoBuf.SubItemToken token = global::ProtoBuf.ProtoReader.StartSubItem(reader);
                            // A null seed means elements are never merged into earlier ones: each
                            // wire block becomes a separate new ResourceProto.
                            global::Ixnovio.Communication.Protobuf.ResourceProto item = Read((global::Ixnovio.Communication.Protobuf.ResourceProto?)null, reader);
                            global::ProtoBuf.ProtoReader.EndSubItem(token, reader);
                            // Elements are appended, so reading into a non-empty list keeps its
                            // existing items and adds the new ones after them.
                            list.Add(item);
                        } while (reader.TryReadFieldHeader(itemFieldNumber));
                        continue;
                    }
                    default:
                    {
                        // Unknown fields are skipped, but the list is still created, so the method
                        // never returns null.
                        if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>(), reader);
                        reader.SkipField();
                        break;
                    }
                }
            }
            // With no fields at all, for example an empty list written by the Write overload
            // above, the caller receives a new empty list.
            if (value == null) global::ProtoBuf.ProtoReader.NoteObject(value = new global::System.Collections.Generic.List<global::Ixnovio.Communication.Protobuf.ResourceProto>(), reader);
            return value;
        }
    }
}
