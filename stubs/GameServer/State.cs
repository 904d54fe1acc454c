// Stand-in for the game's server: what it keeps in memory. The data file (newplayer.json beside
// the program) gives a new player's start and the world's reference tables; everything a player
// does is stored here, as the protobuf messages of part 003 themselves, and answered from here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.NotificationData;

namespace GameServer
{
    /// <summary>The data file. Its JSON uses the names of the 003 messages and their members.</summary>
    public class GameData
    {
        public string AssetVersion { get; set; }
        // The version manifest asks clients older than this to upgrade.
        public string MinClientVersion { get; set; }
        public List<JsonElement> Credits { get; set; }
        // Bundle name -> the texts of its text assets by asset name (see Assets.cs).
        public Dictionary<string, Dictionary<string, string>> Bundles { get; set; }
        // Player-level fields of a new player: profile, inventory, cards, troops and their stats,
        // research, citizens, tax, costs, achievements, alert icons, tutorial (not finished).
        public PlayerRetrieveProtoResponse NewPlayer { get; set; }
        // The new player's base (a tile building) and its first buildings on lots.
        public BuildingProto NewBase { get; set; }
        public List<ParcelBuildingProto> NewBaseLots { get; set; }
        // Parcel a new base takes on the tile where it is placed (the next free one if taken), and
        // the tile reported for a base not placed yet.
        public uint BaseParcel { get; set; }
        public string StartTile { get; set; }
        // Reference tables by type, copied into the buildings sent (levels, costs, hit points...).
        public Dictionary<uint, BuildingProto> TileBuildingTypes { get; set; }
        public Dictionary<uint, ParcelBuildingProto> ParcelBuildingTypes { get; set; }
        public List<BuildingListItemProto> TileBuildMenu { get; set; }
        public List<ParcelBuildingListItemProto> LotBuildMenu { get; set; }
        // Other bases, loot crates and card dealers, placed around the first base placed in a run.
        public List<WorldEntry> World { get; set; }
        public List<ResourceProto> DailyCrate { get; set; }
        public TimeSpan DailyCrateInterval { get; set; }
        public TimeSpan BattleCooldown { get; set; }
        // How long a raided outpost is shielded from the next raid.
        public TimeSpan OutpostRaidShield { get; set; }
        // How long after a citizen is claimed the next one comes.
        public TimeSpan CitizenWait { get; set; }
        // InAppPurchaseTypeEnum value -> what the purchase adds.
        public Dictionary<uint, List<ResourceProto>> Purchases { get; set; }
        // Card level -> the cards and the cost its next level-up asks (NextLevelCount, UpgradeCost).
        public Dictionary<uint, CardProto> CardLevels { get; set; }
        // The new player's first outposts (tile offset from the base, what they hold), placed
        // beside the base when it is placed.
        public List<WorldEntry> NewOutposts { get; set; }

        public static GameData Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            return JsonSerializer.Deserialize<GameData>(File.ReadAllText(path), options);
        }
    }

    public class WorldEntry
    {
        // Tile offset from the first base placed.
        public int Dx { get; set; }
        public int Dy { get; set; }
        public BuildingProto Building { get; set; }
        public List<ParcelBuildingProto> Lots { get; set; }
        // What a loot crate holds, what a base can be raided for, what a dealer sells and for how much.
        public List<ResourceProto> Loot { get; set; }
        public List<CardProto> Cards { get; set; }
        public List<ResourceProto> Cost { get; set; }
    }

    /// <summary>A tile building on the map: a base, an outpost, a vacancy, a loot crate, a dealer.</summary>
    public class Entity
    {
        public BuildingProto Building;
        public string OwnerId;
        public bool Placed;
        public int TileX, TileY;
        public List<ParcelBuildingProto> Lots = new List<ParcelBuildingProto>();
        public List<ResourceProto> Loot;
        public List<CardProto> Cards;
        public List<ResourceProto> Cost;
        public int NextCard;
        public DateTime CooldownUntil;

        public string Id => Building.ItemId;
        public BuildingTypeEnum Type => (BuildingTypeEnum)Building.BuildingType;
    }

    public class Player
    {
        public string Id;
        public string FbUserId;
        // The player's own fields, kept in the shape GET api/player answers with.
        public PlayerRetrieveProtoResponse Data;
        public Entity Base;
        public HashSet<string> NotificationIds = new HashSet<string>();
        public List<NotificationDataProto> Notifications = new List<NotificationDataProto>();
        public HashSet<string> CollectedCrates = new HashSet<string>();
        public Dictionary<string, string> Battles = new Dictionary<string, string>();
        public string LastOpponentId;
    }

    public class World
    {
        public readonly object Lock = new object();
        public readonly GameData Data;
        public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        public readonly Dictionary<string, Player> PlayersByFb = new Dictionary<string, Player>();
        public readonly Dictionary<string, Entity> Entities = new Dictionary<string, Entity>();
        // Pushes sent to each push id and not fetched yet (GET push/{id}, see Program.cs).
        public readonly Dictionary<string, List<Dictionary<string, string>>> Pushes = new Dictionary<string, List<Dictionary<string, string>>>();
        private bool _anchored;

        public World(GameData data)
        {
            Data = data;
            foreach (var entry in data.World ?? new List<WorldEntry>())
            {
                var entity = new Entity
                {
                    Building = Prepare(entry.Building),
                    Lots = (entry.Lots ?? new List<ParcelBuildingProto>()).Select(Prepare).ToList(),
                    Loot = entry.Loot,
                    Cards = entry.Cards,
                    Cost = entry.Cost,
                    TileX = entry.Dx,
                    TileY = entry.Dy
                };
                entity.Building.IsNpc = entity.Type == BuildingTypeEnum.Base;
                Entities[entity.Id] = entity;
            }
        }

        /// <summary>
        /// Records a notification for the player and sends a push of it to each push id the player
        /// has, in the form the client's push handler decodes: the notification type's number ->
        /// the base64 of the NotificationDataProto.
        /// </summary>
        public void Notify(Player player, NotificationDataProto notification)
        {
            player.Notifications.Add(notification);
            using var stream = new MemoryStream();
            new Serializer().Serialize(stream, notification);
            foreach (var id in player.NotificationIds)
            {
                Pushes.TryAdd(id, new List<Dictionary<string, string>>());
                Pushes[id].Add(new Dictionary<string, string> { [notification.NotificationType.ToString()] = Convert.ToBase64String(stream.ToArray()) });
            }
        }

        public static T Clone<T>(T value)
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value));
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>A tile building from data or from a request: an id, and its type's tables.</summary>
        public BuildingProto Prepare(BuildingProto building)
        {
            building = Clone(building);
            building.ItemId ??= NewId();
            if (Data.TileBuildingTypes != null && Data.TileBuildingTypes.TryGetValue(building.BuildingType, out var template))
            {
                FillFrom(building, template);
            }
            return building;
        }

        public ParcelBuildingProto Prepare(ParcelBuildingProto building)
        {
            building = Clone(building);
            building.BuildingId ??= NewId();
            if (Data.ParcelBuildingTypes != null && Data.ParcelBuildingTypes.TryGetValue(building.ParcelBuildingType, out var template))
            {
                FillFrom(building, template);
                building.BuildingSize = building.BuildingSize == 0 ? template.BuildingSize : building.BuildingSize;
            }
            return building;
        }

        // Copies the template's tables and texts into members the building leaves null.
        private static void FillFrom<T>(T target, T template)
        {
            foreach (var property in typeof(T).GetProperties().Where(pp => pp.CanWrite && !pp.PropertyType.IsValueType))
            {
                if (property.GetValue(target) == null)
                {
                    property.SetValue(target, property.GetValue(template));
                }
            }
        }

        public Player NewPlayer(string fbUserId)
        {
            var player = new Player { Id = NewId(), FbUserId = fbUserId, Data = Clone(Data.NewPlayer) };
            var data = player.Data;
            data.UpdatedPlayerInventory = (data.UpdatedPlayerInventory ?? Enumerable.Empty<ResourceProto>()).ToList();
            data.UpdatedCardInventory = (data.UpdatedCardInventory ?? Enumerable.Empty<CardProto>()).ToList();
            data.AvailableTroopUnits = (data.AvailableTroopUnits ?? Enumerable.Empty<BarrackUnitProto>()).Select(unit => { unit.Id ??= NewId(); return unit; }).ToList();
            data.TrainingTroopUnits = (data.TrainingTroopUnits ?? Enumerable.Empty<BarrackUnitProto>()).ToList();
            data.ResearchItems ??= new List<ResearchItemProto>();
            data.AlertIcons = (data.AlertIcons ?? Enumerable.Empty<AlertIconProto>()).ToList();
            data.PlayerAchievements ??= new Dictionary<uint, PlayerAchievementProto>();
            data.TaxLastCollectedAt = DateTime.UtcNow;
            data.NextCitizenAvailableAt = DateTime.UtcNow;
            data.DailyCrateAvailableAt = DateTime.UtcNow;
            player.Base = new Entity
            {
                Building = Prepare(Data.NewBase),
                OwnerId = player.Id,
                Lots = (Data.NewBaseLots ?? new List<ParcelBuildingProto>()).Select(Prepare).ToList()
            };
            player.Base.Building.CreatedAt = DateTime.UtcNow;
            player.Base.Building.ParcelId = Data.BaseParcel;
            Entities[player.Base.Id] = player.Base;
            foreach (var entry in Data.NewOutposts ?? new List<WorldEntry>())
            {
                var outpost = new Entity { Building = Prepare(entry.Building), OwnerId = player.Id, TileX = entry.Dx, TileY = entry.Dy };
                outpost.Building.CreatedAt = outpost.Building.LastInteraction = DateTime.UtcNow;
                Entities[outpost.Id] = outpost;
            }
            Players[player.Id] = player;
            PlayersByFb[fbUserId] = player;
            return player;
        }

        /// <summary>
        /// The first tile a player's request names places that player's base there (on
        /// BaseParcel, or the next free parcel); the first base placed in a run anchors the
        /// world entries of the data file around it.
        /// </summary>
        public void PlaceBase(Player player, int tileX, int tileY)
        {
            if (player.Base.Placed)
            {
                return;
            }
            if (!_anchored)
            {
                _anchored = true;
                foreach (var entity in Entities.Values.Where(ee => ee.OwnerId == null))
                {
                    Move(entity, tileX + entity.TileX, tileY + entity.TileY, entity.Building.ParcelId);
                }
            }
            // The player's first outposts go beside the base, each on a free parcel of its tile.
            foreach (var entity in Owned(player).Where(ee => !ee.Placed).OrderBy(ee => ee != player.Base))
            {
                int x = tileX + entity.TileX, y = tileY + entity.TileY;
                var parcel = entity == player.Base ? Data.BaseParcel : entity.Building.ParcelId;
                while (At(x, y, parcel) != null)
                {
                    parcel = (parcel + 1) % 6400;
                }
                Move(entity, x, y, parcel);
            }
        }

        public void Move(Entity entity, int tileX, int tileY, uint parcel)
        {
            entity.Placed = true;
            entity.TileX = tileX;
            entity.TileY = tileY;
            entity.Building.ParcelId = parcel;
            entity.Building.Location = $"{tileX},{tileY}";
        }

        public Entity At(int tileX, int tileY, uint parcel)
        {
            return Entities.Values.FirstOrDefault(ee => ee.Placed && ee.TileX == tileX && ee.TileY == tileY && ee.Building.ParcelId == parcel);
        }

        public IEnumerable<Entity> Owned(Player player)
        {
            return Entities.Values.Where(ee => ee.OwnerId == player.Id);
        }

        /// <summary>The building as one player sees it: whose it is, the owner's name and avatar.</summary>
        public BuildingProto View(Entity entity, Player viewer)
        {
            var building = entity.Building;
            var owner = entity.OwnerId != null && Players.TryGetValue(entity.OwnerId, out var pp) ? pp : null;
            building.PlayerBuilding = viewer != null && entity.OwnerId == viewer.Id;
            building.Location = entity.Placed ? $"{entity.TileX},{entity.TileY}" : Data.StartTile;
            if (owner != null)
            {
                building.UserNickName = owner.Data.NickName;
                building.Avatar = owner.Data.Avatar;
            }
            return building;
        }

        /// <summary>
        /// What time alone settles: trained troops join the army, research finishes, taxes and
        /// outposts fill.
        /// </summary>
        public void Settle(Player player, DateTime now)
        {
            var data = player.Data;
            var boost = data.TaxBoostStartAt <= now && now < data.TaxBoostEndAt ? data.TaxBoostMultiplier : 1;
            (data.TaxReserve, data.TaxLastCollectedAt) = Accrue(data.TaxReserve, data.TaxLastCollectedAt, data.CitizenTaxProductionRate * boost, (int)(data.CitizenTaxProductionRate * data.TaxMaxDuration), now);
            foreach (var outpost in Owned(player).Where(ee => ee.Building.BuildingResource != null && ee.Building.OutpostProduction != null))
            {
                var building = outpost.Building;
                if (building.OutpostProduction.TryGetValue((uint)building.BuildingLevel, out var rate))
                {
                    int stored;
                    (stored, building.LastInteraction) = Accrue(building.BuildingResource.ResourceValue, building.LastInteraction, rate.ResourceValue, rate.MaxCapacityValue, now);
                    building.BuildingResource = new ResourceProto { ResourceType = rate.ResourceType, ResourceValue = stored, MaxCapacityValue = rate.MaxCapacityValue };
                }
            }
            var done = data.TrainingTroopUnits.Where(unit => unit.AvailableAfter <= now).ToList();
            if (done.Count > 0)
            {
                data.TrainingTroopUnits = data.TrainingTroopUnits.Except(done).ToList();
                data.AvailableTroopUnits = data.AvailableTroopUnits.Concat(done).ToList();
            }
            if (data.CurrentResearchItem != null && data.CurrentResearchItem.AvailableAt <= now)
            {
                data.CurrentResearchItem = null;
            }
        }

        /// <summary>
        /// A store filling at a rate an hour since a time, up to a cap: the whole units made are
        /// stored and the time moves on by what they took (to now once full).
        /// </summary>
        public static (int, DateTime) Accrue(int stored, DateTime since, double perHour, int cap, DateTime now)
        {
            if (since >= now)
            {
                return (stored, since);
            }
            if (stored >= cap)
            {
                return (stored, now);
            }
            var made = (int)((now - since).TotalHours * perHour);
            if (made <= 0)
            {
                return (stored, since);
            }
            return stored + made >= cap ? (cap, now) : (stored + made, since + TimeSpan.FromHours(made / perHour));
        }

        /// <summary>The army space in use: what the available and training units take.</summary>
        public ResourceProto Army(Player player)
        {
            var data = player.Data;
            var army = Resource(player, ItemTypeEnum.Troop);
            army.ResourceValue = data.AvailableTroopUnits.Concat(data.TrainingTroopUnits).Sum(unit => Stats(player, unit.UnitType)?.ArmySpace ?? 1);
            return army;
        }

        /// <summary>A troop's stats at the level of the player's card of it.</summary>
        public TroopUnitProto Stats(Player player, uint type)
        {
            var card = player.Data.UpdatedCardInventory.FirstOrDefault(cc => cc.MercenaryType == type);
            return card != null ? Stats(player, type, card.CurrentLevel) : null;
        }

        /// <summary>A troop's stats at a level from the player's data.</summary>
        public TroopUnitProto Stats(Player player, uint type, uint level)
        {
            var stats = player.Data.TroopStats;
            return stats != null && stats.TryGetValue(type, out var byLevel) && byLevel.TryGetValue(level, out var unit) ? unit : null;
        }

        public ResourceProto Resource(Player player, ItemTypeEnum type)
        {
            var inventory = (List<ResourceProto>)player.Data.UpdatedPlayerInventory;
            var resource = inventory.FirstOrDefault(rr => rr.ResourceType == (uint)type);
            if (resource == null)
            {
                inventory.Add(resource = new ResourceProto { ResourceType = (uint)type });
            }
            return resource;
        }

        public void Add(Player player, IEnumerable<ResourceProto> resources)
        {
            foreach (var resource in resources ?? Enumerable.Empty<ResourceProto>())
            {
                Resource(player, (ItemTypeEnum)resource.ResourceType).ResourceValue += resource.ResourceValue;
            }
        }

        /// <summary>Takes a cost from the player's resources; refuses all of it when one falls short.</summary>
        public void Take(Player player, IEnumerable<ResourceProto> cost, ErrorTypeEnum refusal)
        {
            var needed = (cost ?? Enumerable.Empty<ResourceProto>()).Where(rr => rr != null).ToList();
            if (needed.GroupBy(rr => rr.ResourceType).Any(gg => Resource(player, (ItemTypeEnum)gg.Key).ResourceValue < gg.Sum(rr => rr.ResourceValue)))
            {
                throw new ApiError(refusal);
            }
            foreach (var resource in needed)
            {
                Resource(player, (ItemTypeEnum)resource.ResourceType).ResourceValue -= resource.ResourceValue;
            }
        }

        /// <summary>Adds a card to the player's; true when the player had none of that type.</summary>
        public bool AddCard(Player player, CardProto card, out CardProto stored)
        {
            var cards = (List<CardProto>)player.Data.UpdatedCardInventory;
            stored = cards.FirstOrDefault(cc => cc.MercenaryType == card.MercenaryType);
            if (stored != null)
            {
                stored.Count += Math.Max(1u, card.Count);
                return false;
            }
            cards.Add(stored = Clone(card));
            stored.Count = Math.Max(1u, card.Count);
            stored.CurrentLevel = Math.Max(1u, card.CurrentLevel);
            return true;
        }

        /// <summary>The great hall is the base's centre tower; the base's level follows it.</summary>
        public ParcelBuildingProto GreatHall(Player player)
        {
            return player.Base.Lots.FirstOrDefault(ll => ll.ParcelBuildingType == (uint)ParcelBuildingTypeEnum.CenterTower);
        }

        /// <summary>Land claims in use: the player's outposts and vacancies.</summary>
        public void CountClaims(Player player)
        {
            Resource(player, ItemTypeEnum.LandClaim).ResourceValue = Owned(player).Count(ee => ee != player.Base);
        }

        public static TimeSpan Wait(Dictionary<uint, TimeSpan> waits, uint level)
        {
            return waits != null && waits.TryGetValue(level, out var wait) ? wait : TimeSpan.Zero;
        }
    }
}
