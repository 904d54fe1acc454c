// Stand-in for the game's server: the API routes the client calls, answered from the state in
// State.cs. Costs come from the data file's tables (building, research, troop, card, scholar,
// claim, dealer, scouting and battle costs; runes a started minute left) and are taken, or the
// call is refused with part 003's ErrorTypeEnum when the player has too little, or lacks what the
// tables ask (a citizen's wait and capacity, the great hall's level and citizens an upgrade
// needs, a reached task tier). Taxes and outposts fill over time at their rates up to their caps;
// an ad's collection pays the boost multiplier times a plain one; achievements count what they track.
// Battles are replayed with part 002's battle code; what the client sends is stored, and times
// come from the data file's tables (zero where none is given).
// Tile buildings carry Location "x,y" (the tile); lots are ids x*32+y on the base's 32x32 grid.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Battle;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.NotificationData;
using Ixnovio.Communication.Protobuf.Rune;
using Ixnovio.Grid;

namespace GameServer
{
    public static class Api
    {
        private static World W;

        public static void Register(World world)
        {
            W = world;
            // Login: the Facebook stand-in's token is "fb-token-" + the user id; any other
            // non-empty token stands for a user of its own. The same user gets the same player.
            Program.On("POST", "api/player/login/facebook", call =>
            {
                var token = call.Read<GenerateJwtFromFbProtoRequest>().FbToken;
                if (string.IsNullOrWhiteSpace(token))
                {
                    throw new HttpError(401, "No Facebook token");
                }
                var fbUserId = token.StartsWith("fb-token-") ? token.Substring(9) : token;
                var player = W.PlayersByFb.TryGetValue(fbUserId, out var known) ? known : W.NewPlayer(fbUserId);
                return new GenerateJwtFromFbProtoResponse { Jwt = Jwt.Issue(player.Id, call.Now) };
            }, auth: false);

            foreach (var read in new[] { "", "/profile", "/troop", "/inventory", "/inventory/citizen", "/inventory/research", "/inventory/troop" })
            {
                Program.On("GET", "api/player" + read, Retrieve);
            }

            Program.On("POST", "api/player/log", call =>
            {
                var log = call.Read<LogProtoRequest>();
                Console.WriteLine($"client log {call.Player.Id.Substring(0, 8)} [{(LogTypeEnum)log.Type}] {log.Name}: {log.Message}");
                return new LogProtoResponse();
            });

            // Buildings and the build menu.
            Program.On("GET", "api/player/building/TileBuildMenu", call => new BuildingListProtoResponse { BuildingsList = BuildMenu(call.Player) });
            Program.On("GET", "api/player/building", call => Buildings(call.Player, ee => true));
            Program.On("GET", "api/player/building/{type}", call => Buildings(call.Player, ee => ee.Building.BuildingType == call.UInt("type")));

            // Profile.
            Program.On("PUT", "api/player/profile/nickname/{name}", call =>
            {
                var name = call["name"].Trim();
                if (name.Length == 0)
                {
                    throw new ApiError(ErrorTypeEnum.InvalidUserNameException);
                }
                if (W.Players.Values.Any(pp => pp != call.Player && string.Equals(pp.Data.NickName, name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new ApiError(ErrorTypeEnum.UserNameAlreadyTakenException);
                }
                call.Player.Data.NickName = name;
                return new PlayerUpdateProtoResponse();
            });
            Program.On("PUT", "api/player/profile/avatar/{avatar}", call =>
            {
                call.Player.Data.Avatar = call.Int("avatar");
                return new PlayerUpdateProtoResponse();
            });
            Program.On("PUT", "api/player/profile/theme/{theme}", call =>
            {
                call.Player.Data.Theme = call.UInt("theme");
                return new PlayerUpdateProtoResponse();
            });
            Program.On("PUT", "api/player/tutorial", call =>
            {
                var update = call.Read<PlayerTutorialUpdateProtoRequest>();
                call.Player.Data.TutorialId = update.TutorialId;
                call.Player.Data.TutorialCheckpoint = update.TutorialCheckpoint;
                return new PlayerTutorialUpdateProtoResponse();
            });

            Program.On("GET", "api/player/vacancy", call =>
            {
                W.CountClaims(call.Player);
                return new PlayerVacancyProtoResponse { UpdatedPlayerInventory = call.Player.Data.UpdatedPlayerInventory, VacantCost = call.Player.Data.VacantCost };
            });

            // Inventory: buying an item (a scholar, ...) adds one; PUT levels a card up.
            Program.On("POST", "api/player/inventory/{itemType}", call =>
            {
                var type = (ItemTypeEnum)call.Int("itemType");
                if (type == ItemTypeEnum.Scholar)
                {
                    W.Take(call.Player, call.Player.Data.ScholarCostList?.Take(1), ErrorTypeEnum.InsufficientResoucesForResearchException);
                }
                W.Resource(call.Player, type).ResourceValue += 1;
                if (type == ItemTypeEnum.Scholar)
                {
                    call.Player.Data.ScholarCount += 1;
                    call.Player.Data.ScholarCostList = (call.Player.Data.ScholarCostList ?? new List<ResourceProto>()).Skip(1).ToList();
                }
                return Retrieve(call);
            });
            Program.On("PUT", "api/player/inventory/{itemType}", call =>
            {
                var card = Card(call.Player, call.UInt("itemType"));
                if (card == null || card.Count < card.NextLevelCount)
                {
                    throw new ApiError(ErrorTypeEnum.InsufficientCardCountForTroopUpgradeException);
                }
                W.Take(call.Player, card.UpgradeCost, ErrorTypeEnum.InsufficientResoucesForTroopUpgradingException);
                card.Count -= card.NextLevelCount;
                card.CurrentLevel += 1;
                if (W.Data.CardLevels != null && W.Data.CardLevels.TryGetValue(card.CurrentLevel, out var next))
                {
                    card.NextLevelCount = next.NextLevelCount;
                    card.UpgradeCost = next.UpgradeCost;
                }
                return Retrieve(call);
            });
            Program.On("PUT", "api/player/inventory/troop/{troopType}/InBarracks", call =>
            {
                var card = Card(call.Player, call.UInt("troopType")) ?? throw new ApiError(ErrorTypeEnum.TrainingTroopWithoutTroopCardException);
                card.InBarracks = true;
                return Retrieve(call);
            });

            // Loot crates on the map: each player collects a crate once.
            Program.On("POST", "api/player/inventory/collect/dailyLootCrate", call =>
            {
                var data = call.Player.Data;
                if (data.DailyCrateAvailableAt > call.Now)
                {
                    throw new ApiError(ErrorTypeEnum.CollectingUnavailableDailyLootCrateException);
                }
                W.Add(call.Player, W.Data.DailyCrate);
                data.DailyCrateAvailableAt = call.Now + W.Data.DailyCrateInterval;
                // One more chest of the week's streak claimed (the client shows it claimed).
                data.DailyCrateBonusStack += 1;
                return Resources(call.Player, new CollectedDailyCrateProtoResponse { NextAvailableDailyCrateAt = data.DailyCrateAvailableAt, UpdatedBonusStack = data.DailyCrateBonusStack, ResourcesCollected = W.Data.DailyCrate, AlertIcons = data.AlertIcons, UpdatedAchievements = Achieve(call.Player, AchievementTypeEnum.TreasureHunter) });
            });
            Program.On("POST", "api/player/inventory/collect/{itemId}", call =>
            {
                var request = call.Read<CollectResourceProtoRequest>();
                var hasTile = TryTile(request.Location, out var x, out var y);
                if (hasTile)
                {
                    W.PlaceBase(call.Player, x, y);
                }
                var crates = new[] { BuildingTypeEnum.CommonLootCrate, BuildingTypeEnum.RareLootCrate, BuildingTypeEnum.EpicLootCrate, BuildingTypeEnum.LegendaryLootCrate };
                if (!W.Entities.TryGetValue(call["itemId"], out var crate) || !crate.Placed || !crates.Contains(crate.Type))
                {
                    throw new ApiError(ErrorTypeEnum.CollectingLootCrateThatHasMovedException);
                }
                if (crate.Building.ParcelId != request.ParcelId || hasTile && (crate.TileX != x || crate.TileY != y))
                {
                    throw new ApiError(ErrorTypeEnum.CollectingLootCrateThatHasMovedException);
                }
                if (!call.Player.CollectedCrates.Add(crate.Id))
                {
                    throw new ApiError(ErrorTypeEnum.CollectingAlreadyCollectedLootCrateException);
                }
                W.Add(call.Player, crate.Loot);
                var newCard = false;
                foreach (var card in crate.Cards ?? new List<CardProto>())
                {
                    newCard |= W.AddCard(call.Player, card, out _);
                }
                return Resources(call.Player, new CollectResourceProtoResponse { ResourcesFound = crate.Loot ?? new List<ResourceProto>(), CardsFound = crate.Cards, NewTroopCard = newCard, AlertIcons = call.Player.Data.AlertIcons, UpdatedAchievements = Achieve(call.Player, AchievementTypeEnum.TreasureHunter) });
            });

            // Great hall: citizens and tax.
            // A citizen comes once the last one's time (the data's CitizenWait) is up, within the houses' capacity.
            Program.On("POST", "api/player/inventory/citizen", call =>
            {
                var data = call.Player.Data;
                var citizens = W.Resource(call.Player, ItemTypeEnum.Citizen);
                if (data.NextCitizenAvailableAt > call.Now)
                {
                    throw new ApiError(ErrorTypeEnum.ClaimingCitizenCurrentlyGeneratingException);
                }
                if (data.CitizenCount >= citizens.MaxCapacityValue)
                {
                    throw new ApiError(data.CitizenCount > citizens.MaxCapacityValue ? ErrorTypeEnum.ClaimingCitizenBeyondMaxCitizenCountException : ErrorTypeEnum.ClaimingCitizenWhileAtCitizenCapacityException);
                }
                data.CitizenCount += 1;
                data.NextCitizenAvailableAt = call.Now + W.Data.CitizenWait;
                citizens.ResourceValue = (int)data.CitizenCount;
                return Retrieve(call);
            });
            Program.On("PATCH", "api/player/inventory/citizen", call =>
            {
                var tax = CollectTax(call.Player, call.Now);
                var data = call.Player.Data;
                return Resources(call.Player, new CollectTaxProtoResponse { CollectedTax = tax, TaxBoostStartAt = data.TaxBoostStartAt, TaxBoostEndAt = data.TaxBoostEndAt, TaxBoostDuration = data.TaxBoostDuration, TaxLastCollectedAt = data.TaxLastCollectedAt, TaxReserve = data.TaxReserve, AlertIcons = data.AlertIcons });
            });

            // University.
            Program.On("POST", "api/player/inventory/research/{researchType}", call =>
            {
                var data = call.Player.Data;
                var item = data.ResearchItems.FirstOrDefault(rr => rr.ItemType == call.UInt("researchType")) ?? throw new ApiError(ErrorTypeEnum.ResearchingWhileRequiredResearchesNotResearchedException);
                if (data.CurrentResearchItem != null)
                {
                    throw new ApiError(ErrorTypeEnum.ResearchingWhileCurrentlyResearchingException);
                }
                if (item.AvailableAt != default)
                {
                    throw new ApiError(ErrorTypeEnum.ResearchingResearchAlreadyAppliedException);
                }
                W.Take(call.Player, new[] { item.ResearchCost }, ErrorTypeEnum.InsufficientResoucesForResearchException);
                item.StartedAt = call.Now;
                item.AvailableAt = call.Now + item.WaitTime;
                data.CurrentResearchItem = item;
                W.Settle(call.Player, call.Now);
                return Retrieve(call);
            });

            // Army: training units join the available ones when their time is up (or runes are applied).
            Program.On("POST", "api/player/inventory/troop", call =>
            {
                var data = call.Player.Data;
                foreach (var type in call.Read<AddTroopsProtoRequest>().TroopTypes ?? new List<uint>())
                {
                    var card = Card(call.Player, type) ?? throw new ApiError(ErrorTypeEnum.TrainingTroopWithoutTroopCardException);
                    var stats = W.Stats(call.Player, type);
                    var army = W.Army(call.Player);
                    if (army.ResourceValue + (stats?.ArmySpace ?? 1) > army.MaxCapacityValue)
                    {
                        throw new ApiError(ErrorTypeEnum.InsufficientArmySpaceException);
                    }
                    W.Take(call.Player, stats?.InventoryCost, ErrorTypeEnum.InsufficientResoucesForTroopTrainingException);
                    var wait = stats?.WaitTime?.OrderBy(ww => ww.Key).Select(ww => ww.Value).FirstOrDefault() ?? TimeSpan.Zero;
                    // Units train one after another, as the barracks shows them.
                    var start = data.TrainingTroopUnits.Select(uu => uu.AvailableAfter).Append(call.Now).Max();
                    data.TrainingTroopUnits = data.TrainingTroopUnits.Append(new BarrackUnitProto { Id = World.NewId(), UnitType = type, CreatedAt = call.Now, AvailableAfter = start + wait }).ToList();
                }
                W.Settle(call.Player, call.Now);
                return Retrieve(call);
            });
            Program.On("DELETE", "api/player/inventory/troop", call =>
            {
                var id = call.Read<TrainingTroopRemoveProtoRequest>().Id;
                var data = call.Player.Data;
                var unit = data.TrainingTroopUnits.FirstOrDefault(uu => uu.Id == id) ?? throw new ApiError(ErrorTypeEnum.TrainingTroopToRemoveNotFoundException);
                data.TrainingTroopUnits = data.TrainingTroopUnits.Where(uu => uu != unit).ToList();
                return Retrieve(call);
            });
            Program.On("DELETE", "api/player/inventory/troop/{troopType}", call =>
            {
                var data = call.Player.Data;
                var unit = data.AvailableTroopUnits.FirstOrDefault(uu => uu.UnitType == call.UInt("troopType")) ?? throw new ApiError(ErrorTypeEnum.AvailableTroopToRemoveNotFoundException);
                data.AvailableTroopUnits = data.AvailableTroopUnits.Where(uu => uu != unit).ToList();
                return Retrieve(call);
            });

            // Runes finish what is under way at once.
            Program.On("POST", "api/player/rune/troop", call =>
            {
                var data = call.Player.Data;
                if (!data.TrainingTroopUnits.Any())
                {
                    throw new ApiError(ErrorTypeEnum.RuneCompleteNonTrainingTroopsException);
                }
                W.Take(call.Player, Runes(data.TrainingTroopUnits.Max(unit => unit.AvailableAfter), call.Now), ErrorTypeEnum.InsufficientRunesException);
                foreach (var unit in data.TrainingTroopUnits)
                {
                    unit.AvailableAfter = call.Now;
                }
                W.Settle(call.Player, call.Now);
                return Resources(call.Player, new AppliedRunesTroopUnitProtoResponse { AvailableTroopUnits = data.AvailableTroopUnits, TrainingTroopUnits = data.TrainingTroopUnits });
            });
            Program.On("POST", "api/player/rune/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var entity = Mine(call, call.Read<TileBuildingProtoRequest>().BuildingId);
                if (entity.Building.LevelAvailableAt <= call.Now)
                {
                    throw new ApiError(ErrorTypeEnum.RuneCompleteNonUpgradingTileBuildingException);
                }
                W.Take(call.Player, Runes(entity.Building.LevelAvailableAt, call.Now), ErrorTypeEnum.InsufficientRunesException);
                entity.Building.LevelAvailableAt = entity.Building.LastInteraction = call.Now;
                return Resources(call.Player, new Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse { UpdatedBuilding = W.View(entity, call.Player), AlertIcons = call.Player.Data.AlertIcons });
            });
            Program.On("POST", "api/player/rune/tile/{x},{y}/parcel/{parcel}/lot/{lot}", call =>
            {
                var request = call.Read<ApplyRunesParcelBuildingProtoRequest>();
                var lot = Lot(call, request.BaseId, request.ParcelBuildingId);
                if (lot.LevelAvailableAt <= call.Now)
                {
                    throw new ApiError(ErrorTypeEnum.RuneCompleteNonUpgradingLotBuildingException);
                }
                W.Take(call.Player, Runes(lot.LevelAvailableAt, call.Now), ErrorTypeEnum.InsufficientRunesException);
                lot.LevelAvailableAt = call.Now;
                return Resources(call.Player, new AppliedRunesParcelBulidingProtoResponse { UpdatedParcelBuilding = lot, UpdatedCitizenAvailableAt = call.Player.Data.NextCitizenAvailableAt, AlertIcons = call.Player.Data.AlertIcons });
            });

            // Achievements: collecting a tier adds its stored rewards and moves to the next tier.
            Program.On("POST", "api/player/achievement/{type}", call =>
            {
                var type = call.UInt("type");
                if (!call.Player.Data.PlayerAchievements.TryGetValue(type, out var achievement))
                {
                    throw new ApiError(ErrorTypeEnum.None, "No such achievement");
                }
                // Part 003 has no refusal of its own for a tier whose task is not reached.
                if (!achievement.CanCollect)
                {
                    throw new ApiError(ErrorTypeEnum.None, "Tier not reached");
                }
                if (achievement.TieredRewards != null && achievement.TieredRewards.TryGetValue(achievement.CurrentTier, out var rewards))
                {
                    W.Add(call.Player, rewards);
                }
                achievement.CurrentTier += 1;
                // The next tier may be reached already; its banner has not been shown.
                var reached = TierReached(achievement);
                var updated = new UpdatedAchievementProto { AchievementType = type, CurrentTier = achievement.CurrentTier, UpdatedValue = achievement.TierValue, CanCollect = reached, BannerShown = false };
                achievement.CanCollect = reached;
                achievement.BannerShown = reached;
                return Resources(call.Player, new CollectTierRewardProtoResponse { UpdatedAchievements = new List<UpdatedAchievementProto> { updated }, AlertIcons = call.Player.Data.AlertIcons });
            });

            // Push notification ids and the pending notifications (raids on the player's base).
            Program.On("GET", "api/player/notificationIdentifier", call => new RetrievePendingPushNotificationsProtoResponse
            {
                BaseNotifications = call.Player.Notifications.Where(nn => nn.NotificationType == (uint)NotificationTypeEnum.PlayerBaseAttacked).ToList(),
                OutpostNotifications = call.Player.Notifications.Where(nn => nn.NotificationType == (uint)NotificationTypeEnum.PlayerOutpostRaided).ToList()
            });
            Program.On("PUT", "api/player/notificationIdentifier", call =>
            {
                call.Player.NotificationIds.Add(call.Read<AddNotificationIdentifierProtoRequest>().NotificationIdentifier ?? "");
                return new AddNotificationIdentifierProtoResponse();
            });
            Program.On("DELETE", "api/player/notificationIdentifier", call =>
            {
                call.Player.NotificationIds.Remove(call.Read<RemoveNotificationIdentifierProtoRequest>().NotificationId ?? "");
                return new RemoveNotificationIdentifierProtoResponse();
            });
            Program.On("PUT", "api/player/notificationIdentifier/markAsRead/{id}", call =>
            {
                call.Player.Notifications.RemoveAll(nn => nn.Identifier == call["id"]);
                return new ProtoResponseBase();
            });
            Program.On("PUT", "api/player/alertIcons/deactivate", call =>
            {
                var types = call.Read<DeactivateAlertIconsProtoRequest>().AlertTypes ?? new List<uint>();
                var data = call.Player.Data;
                data.AlertIcons = data.AlertIcons.Where(ai => !types.Contains(ai.AlertType)).ToList();
                return new DeactivateAlertIconsProtoResponse { AlertIcons = data.AlertIcons };
            });

            // Ads (always watched to the end here) and purchases (the receipt is taken as paid).
            Program.On("POST", "api/player/ad/{adType}", call =>
            {
                var data = call.Player.Data;
                var answer = new CreateAdInstanceProtoResponse { AdInstanceId = World.NewId() };
                switch ((AdTypeEnum)call.Int("adType"))
                {
                    case AdTypeEnum.BoostTaxProduction:
                        data.TaxBoostStartAt = call.Now;
                        data.TaxBoostEndAt = call.Now + data.TaxBoostDuration;
                        break;
                    // The collections' ads pay the data's boost multiplier times a plain collection.
                    case AdTypeEnum.BoostTaxCollection:
                        answer.CollectedResources = new List<ResourceProto> { CollectTax(call.Player, call.Now, (int)data.TaxBoostMultiplier) };
                        break;
                    case AdTypeEnum.BoostOutpostCollection:
                        var outposts = W.Owned(call.Player).Where(IsOutpost).ToList();
                        answer.CollectedResources = outposts.Select(ee => CollectOutpost(call.Player, ee, call.Now, (int)data.TaxBoostMultiplier)).ToList();
                        answer.UpdatedOutposts = outposts.Select(ee => W.View(ee, call.Player)).ToList();
                        break;
                }
                answer.TaxLastCollectedAt = data.TaxLastCollectedAt;
                answer.TaxReserve = data.TaxReserve;
                answer.TaxBoostStartAt = data.TaxBoostStartAt;
                answer.TaxBoostEndAt = data.TaxBoostEndAt;
                answer.TaxBoostMultiplier = data.TaxBoostMultiplier;
                answer.TaxBoostDuration = data.TaxBoostDuration;
                answer.AlertIcons = data.AlertIcons;
                return Resources(call.Player, answer);
            });
            Program.On("POST", "api/player/purchase/{platform}", call =>
            {
                var purchase = call.Read<InAppPurchaseCreateProtoRequest>();
                if (string.IsNullOrEmpty(purchase.Receipt) || W.Data.Purchases == null || !W.Data.Purchases.TryGetValue(purchase.PurchaseType, out var adds))
                {
                    throw new ApiError(ErrorTypeEnum.None, "Unknown purchase or no receipt");
                }
                W.Add(call.Player, adds);
                return Resources(call.Player, new InAppPurchaseCreateProtoResponse());
            });

            // The map: tiles, their parcels, outposts and vacancies.
            Program.On("GET", "api/tile/{x},{y}", call =>
            {
                int x = call.Int("x"), y = call.Int("y");
                W.PlaceBase(call.Player, x, y);
                var buildings = W.Entities.Values.Where(ee => ee.Placed && ee.TileX == x && ee.TileY == y && !call.Player.CollectedCrates.Contains(ee.Id));
                return new TileRetrieveProtoResponse { Buildings = buildings.Select(ee => W.View(ee, call.Player)).ToList() };
            });
            Program.On("PUT", "api/tile/collectFromAllOutposts", call =>
            {
                var outposts = W.Owned(call.Player).Where(IsOutpost).ToList();
                var collected = outposts.Select(ee => CollectOutpost(call.Player, ee, call.Now)).ToList();
                return Resources(call.Player, new CollectFromAllOutpostsProtoResponse { UpdatedOutposts = outposts.Select(ee => W.View(ee, call.Player)).ToList(), CollectedResources = collected, AlertIcons = call.Player.Data.AlertIcons });
            });
            Program.On("GET", "api/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var entity = Target(call, call.Query["baseId"]);
                return new ParcelRetrieveProtoResponse { ParcelBuildings = entity.Lots, ParcelBuildingMenuItems = LotMenu(entity) };
            });
            Program.On("POST", "api/tile/{x},{y}/parcel/{parcel}/{buildingType}", call =>
            {
                int x = call.Int("x"), y = call.Int("y");
                var parcel = call.UInt("parcel");
                var type = call.UInt("buildingType");
                var player = call.Player;
                if (type != (uint)BuildingTypeEnum.Base)
                {
                    W.PlaceBase(player, x, y);
                }
                var there = W.At(x, y, parcel);
                if (there == player.Base)
                {
                    there = null;
                }
                if (there != null && !(there.OwnerId == player.Id && there.Type == BuildingTypeEnum.Vacancy))
                {
                    throw new ApiError(ErrorTypeEnum.BuildOnUnavailableParcelException);
                }
                Entity entity;
                if (type == (uint)BuildingTypeEnum.Base)
                {
                    entity = player.Base;
                }
                else
                {
                    entity = new Entity { OwnerId = player.Id, Building = W.Prepare(new BuildingProto { BuildingType = type, BuildingLevel = 1 }) };
                    // New land costs the vacancy price; an outpost costs its first level too.
                    var cost = (there == null ? player.Data.VacantCost : null) ?? new List<ResourceProto>();
                    W.Take(player, type == (uint)BuildingTypeEnum.Vacancy ? cost : cost.Concat(Cost(entity.Building.BuildCost, 1) ?? new List<ResourceProto>()), ErrorTypeEnum.InsufficientResoucesForTileBuildingConstructionException);
                    W.Entities[entity.Id] = entity;
                }
                if (there != null)
                {
                    W.Entities.Remove(there.Id);
                }
                entity.Building.CreatedAt = entity.Building.LevelStartAt = call.Now;
                entity.Building.LevelAvailableAt = entity.Building.LastInteraction = call.Now + World.Wait(entity.Building.BuildWaitTime, (uint)entity.Building.BuildingLevel);
                W.Move(entity, x, y, parcel);
                W.CountClaims(player);
                return Resources(player, new BuildingCreateProtoResponse { CreatedBuilding = W.View(entity, player), NextVacantCost = player.Data.VacantCost, AlertIcons = player.Data.AlertIcons });
            });
            Program.On("PUT", "api/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var request = call.Read<BuildingUpdateProtoRequest>();
                var entity = Mine(call, request.BuildingId);
                var building = entity.Building;
                if (request.BuildingType.HasValue && request.BuildingType.Value != building.BuildingType)
                {
                    var changed = W.Prepare(new BuildingProto { BuildingType = request.BuildingType.Value, ItemId = building.ItemId, BuildingLevel = 1, Rotation = building.Rotation, BuildingName = building.BuildingName });
                    W.Take(call.Player, Cost(changed.BuildCost, 1), ErrorTypeEnum.InsufficientResoucesForTileBuildingConstructionException);
                    changed.CreatedAt = changed.LevelStartAt = call.Now;
                    changed.LevelAvailableAt = changed.LastInteraction = call.Now + World.Wait(changed.BuildWaitTime, 1);
                    var parcel = building.ParcelId;
                    entity.Building = building = changed;
                    W.Move(entity, entity.TileX, entity.TileY, parcel);
                    W.CountClaims(call.Player);
                }
                if (request.Rotation.HasValue)
                {
                    building.Rotation = request.Rotation.Value;
                }
                if (!string.IsNullOrEmpty(request.BuildingName))
                {
                    building.BuildingName = request.BuildingName;
                }
                if (request.UpgradeLevel || request.DowngradeLevel)
                {
                    if (request.UpgradeLevel)
                    {
                        if (building.LevelAvailableAt > call.Now)
                        {
                            throw new ApiError(ErrorTypeEnum.UpgradeTileBuildingCurrentlyUpgradingException);
                        }
                        if (building.GreatHallLevelRequired != null && building.GreatHallLevelRequired.TryGetValue((uint)building.BuildingLevel + 1, out var level) && (W.GreatHall(call.Player)?.BuildingLevel ?? 0) < level)
                        {
                            throw new ApiError(ErrorTypeEnum.GreatHallNotAtRequiredLevelForTileBuildingUpgradeException);
                        }
                        W.Take(call.Player, Cost(building.BuildCost, (uint)building.BuildingLevel + 1), ErrorTypeEnum.InsufficientResoucesForTileBuildingConstructionException);
                    }
                    building.BuildingLevel = Math.Max(1, building.BuildingLevel + (request.UpgradeLevel ? 1 : -1));
                    building.LevelStartAt = call.Now;
                    building.LevelAvailableAt = building.LastInteraction = call.Now + World.Wait(building.BuildWaitTime, (uint)building.BuildingLevel);
                }
                return Resources(call.Player, new BuildingUpdateProtoResponse { UpdatedBuilding = W.View(entity, call.Player), AlertIcons = call.Player.Data.AlertIcons });
            });
            Program.On("PATCH", "api/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var entity = Target(call, call.Read<TileBuildingProtoRequest>().BuildingId);
                if (!IsOutpost(entity))
                {
                    throw new ApiError(ErrorTypeEnum.CollectingFromUnavailableOutpostException);
                }
                var collected = entity.OwnerId == call.Player.Id ? CollectOutpost(call.Player, entity, call.Now) : RaidOutpost(call, entity);
                return Resources(call.Player, new BuildingPatchProtoResponse { CollectedResources = new List<ResourceProto> { collected }, UpdatedBuilding = W.View(entity, call.Player), AlertIcons = call.Player.Data.AlertIcons });
            });
            Program.On("DELETE", "api/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var entity = Mine(call, call.Read<TileBuildingProtoRequest>().BuildingId);
                if (entity == call.Player.Base)
                {
                    throw new ApiError(ErrorTypeEnum.None, "The base cannot be deleted");
                }
                W.Entities.Remove(entity.Id);
                W.CountClaims(call.Player);
                return Resources(call.Player, new BuildingDeleteProtoResponse { UpdatedVacantCost = call.Player.Data.VacantCost });
            });

            // Buildings on the lots of the player's base.
            Program.On("POST", "api/tile/{x},{y}/parcel/{parcel}/lot/{lot}", call =>
            {
                var request = call.Read<ParcelBuildingCreateProtoRequest>();
                var baseEntity = MyBase(call, request.BaseId);
                var lotId = call.UInt("lot");
                if (baseEntity.Lots.Any(ll => ll.LotId == lotId))
                {
                    throw new ApiError(ErrorTypeEnum.CreateLotBuildingOnUnavailableLotException);
                }
                var lot = W.Prepare(new ParcelBuildingProto { ParcelBuildingType = request.ParcelBuildingType, Rotation = request.Rotation, LotId = lotId, BuildingLevel = 1, LevelStartAt = call.Now });
                W.Take(call.Player, Cost(lot.BuildCost, 1), ErrorTypeEnum.InsufficientResoucesForLotBuildingConstructionException);
                lot.LevelAvailableAt = call.Now + World.Wait(lot.BuildWaitTime, 1);
                baseEntity.Lots.Add(lot);
                return Resources(call.Player, new ParcelBuildingCreateProtoResponse { UpdatedParcelBuildingProto = lot, UpdatedNextCitizenStartAt = call.Now, UpdatedNextCitizenAvailableAt = call.Player.Data.NextCitizenAvailableAt, AlertIcons = call.Player.Data.AlertIcons });
            });
            Program.On("PUT", "api/tile/{x},{y}/parcel/{parcel}/lot/{lot}", call =>
            {
                var request = call.Read<ParcelBuildingUpdateProtoRequest>();
                var baseEntity = MyBase(call, request.BaseId);
                var lot = string.IsNullOrEmpty(request.BuildingId)
                    ? baseEntity.Lots.FirstOrDefault(ll => ll.LotId == call.UInt("lot"))
                    : baseEntity.Lots.FirstOrDefault(ll => ll.BuildingId == request.BuildingId);
                if (lot == null)
                {
                    throw new ApiError(ErrorTypeEnum.None, "No such building on this base");
                }
                if (request.LotId.HasValue && request.LotId.Value != lot.LotId)
                {
                    if (baseEntity.Lots.Any(ll => ll != lot && ll.LotId == request.LotId.Value))
                    {
                        throw new ApiError(ErrorTypeEnum.CreateLotBuildingOnUnavailableLotException);
                    }
                    lot.LotId = request.LotId.Value;
                }
                if (request.Rotation.HasValue)
                {
                    lot.Rotation = request.Rotation;
                }
                if (request.UpgradeLevel)
                {
                    // The next level asks the great hall's level and, of the great hall, the citizens its tables give.
                    if (lot.UpgradeGhLevelRequired != null && lot.UpgradeGhLevelRequired.TryGetValue(lot.BuildingLevel + 1, out var level) && (W.GreatHall(call.Player)?.BuildingLevel ?? 0) < level)
                    {
                        throw new ApiError(ErrorTypeEnum.GreatHallNotAtRequiredLevelForLotBuildingUpgradeException);
                    }
                    if (lot == W.GreatHall(call.Player) && lot.CitizenCountRequired != null && lot.CitizenCountRequired.TryGetValue(lot.BuildingLevel + 1, out var citizens) && call.Player.Data.CitizenCount < citizens)
                    {
                        throw new ApiError(ErrorTypeEnum.CitizenNotAtRequiredCountForGreatHallUpgradeException);
                    }
                    W.Take(call.Player, Cost(lot.BuildCost, lot.BuildingLevel + 1), ErrorTypeEnum.InsufficientResoucesForLotBuildingConstructionException);
                    lot.BuildingLevel += 1;
                    lot.LevelStartAt = call.Now;
                    lot.LevelAvailableAt = call.Now + World.Wait(lot.BuildWaitTime, lot.BuildingLevel);
                    if (lot == W.GreatHall(call.Player))
                    {
                        call.Player.Base.Building.BuildingLevel = (int)lot.BuildingLevel;
                    }
                }
                return Resources(call.Player, new ParcelBuildingUpdateProtoResponse { UpdatedParcelBuilding = lot, UpdatedNextCitizenStartAt = call.Now, UpdatedNextCitizenAvailableAt = call.Player.Data.NextCitizenAvailableAt, AlertIcons = call.Player.Data.AlertIcons });
            });

            // Card dealers on the map sell the cards the data file gives them, in turn.
            Program.On("GET", "api/dealer/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var dealer = Dealer(call, call.Query["dealerId"]);
                return new GetDealerProtoResponse { NextReset = call.Now.Date.AddDays(1), Cost = dealer.Cost };
            });
            Program.On("POST", "api/dealer/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var dealer = Dealer(call, call.Read<TileBuildingProtoRequest>().BuildingId);
                // Part 003 has no refusal of its own for a draw the player cannot pay.
                W.Take(call.Player, dealer.Cost, ErrorTypeEnum.None);
                var offered = dealer.Cards[dealer.NextCard++ % dealer.Cards.Count];
                var isNew = W.AddCard(call.Player, offered, out var card);
                return Resources(call.Player, new PurchaseDealerProtoResponse { NextReset = call.Now.Date.AddDays(1), Cost = dealer.Cost, Card = card, NewCard = isNew, AlertIcons = call.Player.Data.AlertIcons });
            });

            // Battles: scouting, starting and ending; the end replays the battle (see Validate).
            Program.On("GET", "api/battle/matchmaking/tile/{x},{y}", call =>
            {
                int x = call.Int("x"), y = call.Int("y");
                W.PlaceBase(call.Player, x, y);
                var bases = W.Entities.Values.Where(ee => ee.Placed && ee.Type == BuildingTypeEnum.Base && ee.OwnerId != call.Player.Id)
                    .OrderBy(ee => Math.Abs(ee.TileX - x) + Math.Abs(ee.TileY - y)).ToList();
                var opponent = bases.FirstOrDefault(ee => ee.Id != call.Player.LastOpponentId) ?? bases.FirstOrDefault() ?? throw new ApiError(ErrorTypeEnum.None, "No opponent found");
                W.Take(call.Player, call.Player.Data.MatchMakingCost, ErrorTypeEnum.InsufficientResoucesForMatchMakingException);
                call.Player.LastOpponentId = opponent.Id;
                var view = W.View(opponent, call.Player);
                return Resources(call.Player, new MatchmakingOpponentResponse { Location = view.Location, ParcelID = view.ParcelId, BaseName = view.BuildingName, BaseId = opponent.Id });
            });
            Program.On("GET", "api/battle/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var target = Target(call, call.Query["baseId"]);
                var view = W.View(target, call.Player);
                return new BattleScoutProtoResponse { AvailableResources = LootOf(target), DefendersNickName = view.UserNickName, BattleCost = BattleCost(call.Player), CooldownElapsedAt = target.CooldownUntil };
            });
            Program.On("POST", "api/battle/tile/{x},{y}/parcel/{parcel}", call =>
            {
                var target = Target(call, call.Read<TileBuildingProtoRequest>().BuildingId);
                if (target.OwnerId == call.Player.Id)
                {
                    throw new ApiError(ErrorTypeEnum.None, "The player's own base");
                }
                if (target.CooldownUntil > call.Now)
                {
                    throw new ApiError(target.OwnerId == null ? ErrorTypeEnum.AttackingNpcBaseStillUnderBattleCooldownException : ErrorTypeEnum.AttackingPlayerBaseStillUnderBattleCooldownException);
                }
                // Part 003 refuses a battle the player cannot pay as it refuses the matchmaking.
                W.Take(call.Player, BattleCost(call.Player), ErrorTypeEnum.InsufficientResoucesForMatchMakingException);
                var battleId = World.NewId();
                call.Player.Battles[battleId] = target.Id;
                return Resources(call.Player, new BattleCreateProtoResponse { BattleId = battleId });
            });
            Program.On("PUT", "api/battle/{battleId}", Validate);
        }

        /// <summary>
        /// Ends a battle the player started: replays it with part 002's battle code from what the
        /// client sends (each deployed unit's type, grid slot and time, and the surrender time) and
        /// answers the replay's outcome and plunder; the plunder leaves the target. Deployed units
        /// are spent; a unit the player does not hold is refused.
        /// </summary>
        private static BattleValidateProtoResponse Validate(Call call)
        {
            var player = call.Player;
            if (!player.Battles.Remove(call["battleId"], out var targetId) || !W.Entities.TryGetValue(targetId, out var target))
            {
                throw new ApiError(ErrorTypeEnum.None, "No such battle");
            }
            var request = call.Read<BattleValidateProtoRequest>();
            var deployed = request.DeployedBattleUnits ?? new List<DeployedBattleUnit>();
            var data = player.Data;
            var held = data.AvailableTroopUnits.ToList();
            foreach (var unit in deployed)
            {
                held.Remove(held.FirstOrDefault(uu => uu.UnitType == unit.UnitType) ?? throw new ApiError(ErrorTypeEnum.AvailableTroopToRemoveNotFoundException));
            }
            var battle = Replay(player, target, deployed, request.SurrenderAt);
            data.AvailableTroopUnits = held;
            var gained = battle.ResourcesPlundered.Where(rr => rr.Value > 0).Select(rr => new ResourceProto { ResourceType = (uint)rr.Key, ResourceValue = rr.Value }).ToList();
            var loot = LootOf(target);
            foreach (var resource in gained)
            {
                loot.First(rr => rr.ResourceType == resource.ResourceType).ResourceValue -= resource.ResourceValue;
            }
            W.Add(player, gained);
            target.CooldownUntil = call.Now + W.Data.BattleCooldown;
            var view = W.View(target, player);
            var outcome = battle.BattleOutcome;
            if (target.OwnerId != null && W.Players.TryGetValue(target.OwnerId, out var defender))
            {
                W.Notify(defender, new NotificationDataProto
                {
                    NotificationType = (uint)NotificationTypeEnum.PlayerBaseAttacked,
                    Identifier = World.NewId(),
                    PlayerId = player.Id,
                    RaiderUserName = data.NickName,
                    RaidedAt = call.Now,
                    Outcome = (uint)outcome,
                    ResourcesRaided = gained,
                    UpdatedPlayerInventory = World.Clone(defender.Data.UpdatedPlayerInventory)
                });
            }
            return Resources(player, new BattleValidateProtoResponse
            {
                BattleOutcome = (uint)outcome,
                ResourcesGained = gained,
                AvailableTroopUnits = data.AvailableTroopUnits,
                TrainingTroopUnits = data.TrainingTroopUnits,
                AttackerUsername = data.NickName,
                DefenderUsername = view.UserNickName,
                BattleStartAt = call.Now,
                BattleEndAt = call.Now,
                AttackerTileLocation = W.View(player.Base, player).Location,
                DefenderTileLocation = view.Location,
                AlertIcons = data.AlertIcons
            });
        }

        /// <summary>
        /// The battle as the client plays it (SimpleBattleHandler): the target's buildings, each
        /// deployed unit added at its time with the stats of the player's card level, the surrender
        /// at its time; then run to its end.
        /// </summary>
        private static SimpleBattle Replay(Player player, Entity target, IEnumerable<DeployedBattleUnit> deployed, float? surrenderAt)
        {
            var battle = new SimpleBattle(120f);
            var available = LootOf(target).ToDictionary(rr => (ItemTypeEnum)rr.ResourceType, rr => rr.ResourceValue);
            battle.Initialize(available, player.Data.AvailableTroopUnits.Count(), new List<IBattleUnit>(), BattleBuildings(battle, player, target));
            var size = battle.TileGrid.grid.GetLength(0);
            foreach (var unit in deployed)
            {
                // The client places no unit it has no stats for.
                if (W.Stats(player, unit.UnitType) is { } proto)
                {
                    var stats = (TroopUnit)proto;
                    battle.AddAttackingUnitAtTime(new AsyncPathfindingAttackUnit(battle, new GridPosition((int)unit.LotPlacement, size, size), stats.Hp, stats.Range, stats.Speed,
                        stats.Damage, stats.HitSpeed, stats.PreferredTarget, stats.DamageDelay, stats.AttackType), unit.DeployAt);
                }
            }
            if (surrenderAt.HasValue)
            {
                battle.SurrenderAtTime(surrenderAt.Value);
            }
            battle.QuickRun(1f / 60f);
            return battle;
        }

        /// <summary>
        /// The target's lot buildings as SimpleBattleHandler.GetBattleBuildings makes them from the
        /// same lots (no buffs: the battle start sends none).
        /// </summary>
        private static List<IBattleBuilding> BattleBuildings(SimpleBattle battle, Player player, Entity target)
        {
            var buildings = new List<IBattleBuilding>();
            foreach (var building in target.Lots.Select(ll => (ParcelBuilding)ll))
            {
                var level = building.BuildingLevel;
                var position = (GridPosition)building.GridPos;
                var size = (int)building.BuildingSize;
                building.DefenseTargetRange.TryGetValue(level, out var range);
                building.BuildingHp.TryGetValue(level, out var hitPoints);
                var damageFrequency = building.DefenseDamageFrequency.TryGetValue(level, out var frequency) ? (float)frequency.TotalSeconds : 1f;
                building.DefenseDamageValue.TryGetValue(level, out var damage);
                building.DefenseDamageDelay.TryGetValue(level, out var damageDelay);
                if (building.IsUpgrading || !building.IsDoneBuilding || range <= 0f)
                {
                    var entry = W.Data.LotBuildMenu?.FirstOrDefault(mm => mm.ParcelBuildingType == (uint)building.ParcelBuildingType);
                    var targetType = building.ParcelBuildingType == ParcelBuildingTypeEnum.CenterTower ? BattleBuildingTargetType.GreatHall
                        : building.ParcelBuildingType != ParcelBuildingTypeEnum.Barrack && entry?.BuildingListEntry == (uint)ParcelBuildingListEntryEnum.Resource ? BattleBuildingTargetType.Resource
                        : BattleBuildingTargetType.None;
                    building.StorageItems.TryGetValue(building.StorageItems.Keys.Count > 0 ? building.StorageItems.Keys.Min() : 1, out var resources);
                    buildings.Add(new PassiveBattleBuilding(targetType, position, size, hitPoints, resources?.FirstOrDefault()?.ResourceType ?? ItemTypeEnum.None));
                }
                else if (building.ParcelBuildingType == ParcelBuildingTypeEnum.SentryPost)
                {
                    var spawns = building.DefenseUnitsGenerationTimeSpans.TryGetValue(level, out var times) ? times : new List<TimeSpan> { TimeSpan.FromSeconds(30) };
                    var sentry = (TroopUnit)W.Stats(player, (uint)TroopTypeEnum.SentryUnit, 1);
                    buildings.Add(new SentryBattleBuilding(battle, position, size, hitPoints, range, 2, spawns, sentry));
                }
                else if (building.ParcelBuildingType == ParcelBuildingTypeEnum.Mortar)
                {
                    var splashRange = building.DefenseSplashRadius.TryGetValue(level, out var radius) ? radius : 1f;
                    buildings.Add(new SplashDamageBattleBuilding(battle, position, size, hitPoints, range, damageFrequency, damage, splashRange, damageDelay, 2.5f));
                }
                else
                {
                    var attacks = building.ParcelBuildingType == ParcelBuildingTypeEnum.BarrelRocket ? new List<AttackTypeEnum> { AttackTypeEnum.Air, AttackTypeEnum.Ground } : new List<AttackTypeEnum> { AttackTypeEnum.Ground };
                    buildings.Add(new SimpleBattleBuilding(battle, position, BattleBuildingTargetType.Defense, size, hitPoints, range, damageFrequency, damage, damageDelay, attacks));
                }
            }
            return buildings;
        }

        /// <summary>
        /// What a base can be plundered for, as the scout shows it: a camp's loot, or the owning
        /// player's gold, wood and stone.
        /// </summary>
        private static List<ResourceProto> LootOf(Entity target)
        {
            if (target.OwnerId == null || !W.Players.TryGetValue(target.OwnerId, out var owner))
            {
                return target.Loot ?? new List<ResourceProto>();
            }
            return new[] { ItemTypeEnum.Gold, ItemTypeEnum.Wood, ItemTypeEnum.Stone }.Select(type => W.Resource(owner, type)).ToList();
        }

        /// <summary>The whole player, as GET api/player and its sibling reads answer.</summary>
        private static PlayerRetrieveProtoResponse Retrieve(Call call)
        {
            var player = call.Player;
            var data = player.Data;
            W.CountClaims(player);
            W.Army(player);
            data.PendingPushNotifications = player.Notifications.Count > 0;
            data.TileBuildings = W.Owned(player).Select(ee => W.View(ee, player)).ToList();
            data.TileBuildingList = BuildMenu(player);
            var greatHall = W.GreatHall(player);
            data.GreatHallLevel = greatHall?.BuildingLevel ?? (uint)player.Base.Building.BuildingLevel;
            data.GhLevelEndAt = greatHall?.LevelAvailableAt ?? default;
            return data;
        }

        private static PlayerBuildingProtoResponse Buildings(Player player, Func<Entity, bool> which)
        {
            return new PlayerBuildingProtoResponse { BaseBuildings = W.Owned(player).Where(which).Select(ee => W.View(ee, player)).ToList(), AlertIcons = player.Data.AlertIcons };
        }

        /// <summary>Fills the inventory members that most replies carry (the client applies them).</summary>
        private static T Resources<T>(Player player, T answer) where T : IResourceResponse, IProtoResponseBase
        {
            W.Army(player);
            answer.PendingPushNotifications = player.Notifications.Count > 0;
            answer.UpdatedPlayerInventory = player.Data.UpdatedPlayerInventory;
            answer.UpdatedCardInventory = player.Data.UpdatedCardInventory;
            answer.InventoryQueue = new List<TransactionProto>();
            return answer;
        }

        private static List<BuildingListItemProto> BuildMenu(Player player)
        {
            var menu = W.Data.TileBuildMenu ?? new List<BuildingListItemProto>();
            foreach (var item in menu)
            {
                item.SampleBuilding ??= W.Prepare(new BuildingProto { BuildingType = item.BuildingType, BuildingLevel = 1 });
            }
            // Counts are the player's own, so each reply gets its own copy of the list.
            var copy = World.Clone(menu);
            foreach (var item in copy)
            {
                item.CurrentBuildingCount = W.Owned(player).Count(ee => ee.Building.BuildingType == item.BuildingType);
            }
            return copy;
        }

        private static List<ParcelBuildingListItemProto> LotMenu(Entity baseEntity)
        {
            var menu = W.Data.LotBuildMenu ?? new List<ParcelBuildingListItemProto>();
            foreach (var item in menu)
            {
                item.SampleBuilding ??= W.Prepare(new ParcelBuildingProto { ParcelBuildingType = item.ParcelBuildingType, BuildingLevel = 1 });
            }
            var copy = World.Clone(menu);
            foreach (var item in copy)
            {
                item.CurrentBuildingCount = (uint)baseEntity.Lots.Count(ll => ll.ParcelBuildingType == item.ParcelBuildingType);
            }
            return copy;
        }

        private static List<ResourceProto> BattleCost(Player player)
        {
            var costs = player.Data.BattleCost;
            var level = W.GreatHall(player)?.BuildingLevel ?? 1;
            return costs != null && costs.TryGetValue(level, out var cost) ? new List<ResourceProto> { cost } : new List<ResourceProto>();
        }

        /// <summary>A level's cost from a building's cost table (none when the table has no such level).</summary>
        private static List<ResourceProto> Cost(Dictionary<uint, List<ResourceProto>> costs, uint level)
        {
            return costs != null && costs.TryGetValue(level, out var cost) ? cost : null;
        }

        /// <summary>Finishing now costs a rune a started minute left, as the client's RuneConversion prices it.</summary>
        private static List<ResourceProto> Runes(DateTime until, DateTime now)
        {
            return new List<ResourceProto> { new ResourceProto { ResourceType = (uint)ItemTypeEnum.Rune, ResourceValue = (int)Math.Ceiling(Math.Max(0, (until - now).TotalSeconds) / 60) } };
        }

        /// <summary>
        /// One more of what an achievement counts; its tier can be collected once the count reaches
        /// the tier's task. The banner shows once: the answer that unlocks it says not shown yet.
        /// </summary>
        private static List<UpdatedAchievementProto> Achieve(Player player, AchievementTypeEnum type)
        {
            if (!player.Data.PlayerAchievements.TryGetValue((uint)type, out var achievement))
            {
                return new List<UpdatedAchievementProto>();
            }
            achievement.TierValue += 1;
            var reached = TierReached(achievement);
            var updated = new UpdatedAchievementProto { AchievementType = (uint)type, CurrentTier = achievement.CurrentTier, UpdatedValue = achievement.TierValue, CanCollect = reached, BannerShown = achievement.CanCollect && achievement.BannerShown };
            achievement.CanCollect = reached;
            achievement.BannerShown = reached;
            return new List<UpdatedAchievementProto> { updated };
        }

        private static bool TierReached(PlayerAchievementProto achievement)
        {
            return achievement.TieredTasks != null && achievement.TieredTasks.TryGetValue(achievement.CurrentTier, out var task) && achievement.TierValue >= task;
        }

        private static ResourceProto CollectTax(Player player, DateTime now, int boost = 1)
        {
            var data = player.Data;
            var tax = new ResourceProto { ResourceType = (uint)ItemTypeEnum.Gold, ResourceValue = data.TaxReserve * boost };
            W.Add(player, new[] { tax });
            data.TaxReserve = 0;
            data.TaxLastCollectedAt = now;
            return tax;
        }

        private static bool IsOutpost(Entity entity)
        {
            return entity.Type == BuildingTypeEnum.LumberMillOutpost || entity.Type == BuildingTypeEnum.StoneQuarryOutpost;
        }

        // Moves what an outpost has stored into the inventory.
        private static ResourceProto CollectOutpost(Player player, Entity outpost, DateTime now, int boost = 1)
        {
            var stored = outpost.Building.BuildingResource ?? new ResourceProto { ResourceType = (uint)ItemTypeEnum.Wood };
            var collected = new ResourceProto { ResourceType = stored.ResourceType, ResourceValue = stored.ResourceValue * boost };
            W.Add(player, new[] { collected });
            outpost.Building.BuildingResource = new ResourceProto { ResourceType = stored.ResourceType, MaxCapacityValue = stored.MaxCapacityValue };
            outpost.Building.LastInteraction = now;
            return collected;
        }

        /// <summary>
        /// Another player's outpost: unless it is shielded or the raider's great hall is below the
        /// level its level requires, its store goes to the raider, a shield goes up and its owner
        /// is told.
        /// </summary>
        private static ResourceProto RaidOutpost(Call call, Entity outpost)
        {
            var building = outpost.Building;
            if (building.NextAvailableRaid > call.Now)
            {
                throw new ApiError(ErrorTypeEnum.RaidingShieldedOutpostException);
            }
            if (building.RaidableLevelRequired != null && building.RaidableLevelRequired.TryGetValue((uint)building.BuildingLevel, out var level) && (W.GreatHall(call.Player)?.BuildingLevel ?? 0) < level)
            {
                throw new ApiError(ErrorTypeEnum.GreatHallNotAtRequiredLevelForOutpostRaidingException);
            }
            // The owner's side as time has left it, as each call settles the caller's.
            var owner = outpost.OwnerId != null && W.Players.TryGetValue(outpost.OwnerId, out var pp) ? pp : null;
            if (owner != null)
            {
                W.Settle(owner, call.Now);
            }
            var plunder = CollectOutpost(call.Player, outpost, call.Now);
            if (plunder.ResourceValue <= 0)
            {
                throw new ApiError(ErrorTypeEnum.NoResourcesToRaidFromOutpostException);
            }
            building.NextAvailableRaid = call.Now + W.Data.OutpostRaidShield;
            if (owner != null)
            {
                W.Notify(owner, new NotificationDataProto
                {
                    NotificationType = (uint)NotificationTypeEnum.PlayerOutpostRaided,
                    Identifier = World.NewId(),
                    PlayerId = call.Player.Id,
                    RaiderUserName = call.Player.Data.NickName,
                    RaidedAt = call.Now,
                    ResourcesRaided = new List<ResourceProto> { plunder },
                    OutpostCityName = building.CityName,
                    ResourceReserve = building.BuildingResource.ResourceValue,
                    OutpostId = outpost.Id
                });
            }
            return plunder;
        }

        private static CardProto Card(Player player, uint type)
        {
            return player.Data.UpdatedCardInventory.FirstOrDefault(cc => cc.MercenaryType == type);
        }

        /// <summary>
        /// The tile building a call names: by its id when the client sends one (the client may
        /// hold an old tile for a base placed after it asked), else by the tile and parcel of the path.
        /// </summary>
        private static Entity Target(Call call, string id)
        {
            if (!string.IsNullOrEmpty(id) && W.Entities.TryGetValue(id, out var byId))
            {
                return byId;
            }
            // A client that read its base before it was placed names it by the start tile.
            if (call["x"] + "," + call["y"] == W.Data.StartTile && call.Player.Base.Placed)
            {
                return call.Player.Base;
            }
            return W.At(call.Int("x"), call.Int("y"), call.UInt("parcel")) ?? throw new ApiError(ErrorTypeEnum.BuildOnUnavailableParcelException, "Nothing on that parcel");
        }

        private static Entity Mine(Call call, string id)
        {
            var entity = Target(call, id);
            return entity.OwnerId == call.Player.Id ? entity : throw new ApiError(ErrorTypeEnum.None, "Not the player's building");
        }

        private static Entity MyBase(Call call, string baseId)
        {
            var entity = string.IsNullOrEmpty(baseId) ? call.Player.Base : Mine(call, baseId);
            return entity.Type == BuildingTypeEnum.Base ? entity : throw new ApiError(ErrorTypeEnum.None, "Not a base");
        }

        private static ParcelBuildingProto Lot(Call call, string baseId, string buildingId)
        {
            return MyBase(call, baseId).Lots.FirstOrDefault(ll => ll.BuildingId == buildingId) ?? throw new ApiError(ErrorTypeEnum.None, "No such building on this base");
        }

        private static Entity Dealer(Call call, string id)
        {
            var dealer = Target(call, id);
            return dealer.Type == BuildingTypeEnum.CardDealer && dealer.Cards != null && dealer.Cards.Count > 0 ? dealer : throw new ApiError(ErrorTypeEnum.None, "Not a card dealer");
        }

        private static bool TryTile(string location, out int x, out int y)
        {
            var parts = (location ?? "").Split(',');
            x = y = 0;
            if (parts.Length != 2 || !double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var dx)
                || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var dy))
            {
                return false;
            }
            x = (int)dx;
            y = (int)dy;
            return true;
        }
    }
}
