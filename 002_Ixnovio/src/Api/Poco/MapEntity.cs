 /*
  * Describes one building placed on the map, with its level, timers, owner details and per-level
  * costs, wait times and requirements. A BuildingProto converts through an implicit operator that
  * fills defaults for missing strings, maps and resources, and a TileItemProto converts through an
  * explicit operator that copies only the id, parcel and rotation. IsMaxLevel compares
  * BuildingLevel with the highest key of GreatHallLevelRequired and keeps the answer after the
  * first read.
  */
 using System;
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf;
 using Ixnovio.Extensions;
 using UnityEngine;

 namespace Ixnovio.Api.Poco
 {
     /// <summary>
     /// A type of building that is on the grid and
     /// can interacted with during gameplay.
     /// </summary>
     public class MapEntity
     {
         public BuildingTypeEnum      BuildingType     { get; set; }
         public Vector2               Location         { get; set; }
         public string                CityName         { get; set; }
         public uint                  ParcelId         { get; set; }
         public int                   Rotation         { get; set; }
         public bool                  IsPlayers        { get; set; }
         public int                   BuildingLevel    { get; set; }
         public BuildingSkinEnum      BuildingSkin     { get; set; }
         public DateTime              LevelStartAt     { get; set; }
         public DateTime              LevelAvailableAt { get; set; }
         public string                EntityId         { get; set; }

         public DateTime  LastInteractionDate              { get; set; }
         public DateTime  NextAvailableInteractionDate     { get; set; }
         public DateTime  NextAvailableRaid                { get; set; }
         public string    UserNickName                     { get; set; }
         public int       AvatarId                         { get; set; }
         public string    BuildingName                     { get; set; }
         public Dictionary<uint, Resource>               OutpostProduction           { get; set; }
         public Resource                                 BuildingResource            { get; set; }
         public Dictionary<uint, List<Resource>>         BuildCost                   { get; set; }
         public Dictionary<uint, TimeSpan>               BuildWaitTime               { get; set; }
         /// <summary>
         /// Keys are building levels: IsMaxLevel treats the largest key as the top level.
         /// </summary>
         public Dictionary<uint, uint>                   GreatHallLevelRequired      { get; set; }
         public DateTime                                 CreatedAt                   { get; set; }
         public Dictionary<uint, uint>                   RaidableLevelRequired       { get; set; }

         /// <summary>
         /// Cached result of IsMaxLevel, null until the first read; changing BuildingLevel or
         /// GreatHallLevelRequired afterwards does not refresh it.
         /// </summary>
         private bool? _isMaxLevel;
         public bool IsMaxLevel {
             // An empty GreatHallLevelRequired has no level to go to, so it counts as the maximum.
             // Example: keys 1 to 5 and level 5 give true.
             get { return (bool) (_isMaxLevel ?? (_isMaxLevel = (this.BuildingLevel >= GreatHallLevelRequired.Keys.DefaultIfEmpty().Max()))); }
            
         }

         /// <summary>
         /// Starts every dictionary empty and both strings as "", so a MapEntity made with new has
         /// no null collections; the TileItemProto cast keeps these defaults for each field it does
         /// not set.
         /// </summary>
         public MapEntity()
         {
             GreatHallLevelRequired = new Dictionary<uint, uint>();
             BuildWaitTime = new Dictionary<uint, TimeSpan>();
             BuildCost = new Dictionary<uint, List<Resource>>();
             OutpostProduction = new Dictionary<uint, Resource>();
             // A default Resource here, not the Gold 0 resource the BuildingProto cast uses when
             // its source is null.
             BuildingResource = new Resource();
             RaidableLevelRequired = new Dictionary<uint, uint>();
             EntityId = "";
             BuildingName = "";
         }
         
         /// <summary>
         /// Construct this POCO using a BuildingProto object that is recieved from the backend server.
         /// </summary>
         /// <param name="dto">BuildingProto object</param>
         public static implicit operator MapEntity(BuildingProto dto)
         {
             // Null or empty strings become "", "Anonymous" or "New Base", and a null Rotation
             // becomes 0. Null maps become empty ones; a null production value becomes Stone 0, a
             // null building resource Gold 0, and a null cost list or cost entry an empty list or
             // a Stone resource. When not null, BuildWaitTime, GreatHallLevelRequired and
             // RaidableLevelRequired reuse the dto's dictionaries rather than copies, so changes
             // to one show in the other.
             return new MapEntity{
                 EntityId          = string.IsNullOrEmpty(dto.ItemId) ? "" : dto.ItemId,
                 BuildingType      = (BuildingTypeEnum)dto.BuildingType,
                 Location          = dto.Location.LocationToVector2(),
                 CityName          = string.IsNullOrEmpty(dto.CityName) ? "" : dto.CityName,
                 ParcelId          = dto.ParcelId,
                 Rotation          = (int) (dto.Rotation ?? 0),
                 IsPlayers         = dto.PlayerBuilding,
                 BuildingLevel     = dto.BuildingLevel,
                 LevelStartAt      = dto.LevelStartAt,
                 LevelAvailableAt  = dto.LevelAvailableAt,
                 LastInteractionDate = dto.LastInteraction,
                 NextAvailableRaid = dto.NextAvailableRaid,
                 NextAvailableInteractionDate = dto.NextAvailableInteraction,
                 UserNickName      = String.IsNullOrEmpty(dto.UserNickName) ? "Anonymous" : dto.UserNickName,
                 AvatarId          = dto.Avatar,
                 BuildingName      = String.IsNullOrEmpty(dto.BuildingName) ? "New Base" : dto.BuildingName,
                 OutpostProduction = (dto.OutpostProduction != null) ? dto.OutpostProduction.ToDictionary(op => op.Key, op => op.Value == null ? new Resource{ResourceType = ItemTypeEnum.Stone, ResourceValue = 0} : (Resource) op.Value) : new Dictionary<uint, Resource>(),
                 BuildingResource  = dto.BuildingResource != null ? (Resource) dto.BuildingResource : new Resource{ResourceType = ItemTypeEnum.Gold, ResourceValue = 0},
                 BuildCost = (dto.BuildCost != null) ? dto.BuildCost.ToDictionary(bc => bc.Key, bc => bc.Value == null ? new List<Resource>() : bc.Value.Select(rp => rp == null ? new Resource{ResourceType = ItemTypeEnum.Stone} : (Resource) rp).ToList()) : new Dictionary<uint, List<Resource>>(),
                 BuildWaitTime = dto.BuildWaitTime ?? new Dictionary<uint, TimeSpan>(),
                 GreatHallLevelRequired = dto.GreatHallLevelRequired ?? new Dictionary<uint, uint>(),
                 BuildingSkin      = (BuildingSkinEnum)dto.BuildingSkin,
                 CreatedAt = dto.CreatedAt,   
                 RaidableLevelRequired = dto.RaidableLevelRequired ?? new Dictionary<uint, uint>()      
             };
         }
         
         /// <summary>
         /// Construct this POCO using a TileItemProto object recieved from the backend server.
         /// </summary>
         /// <param name="dto">TileItemProto object</param>
         public static explicit operator MapEntity(TileItemProto dto)
         {
             // Sets only EntityId, ParcelId and Rotation; EntityId is copied even when null,
             // unlike the BuildingProto path, and type, location, level and dates keep their
             // defaults.
             return new MapEntity{
                 EntityId     = dto.ItemId,
                 ParcelId     = dto.ParcelId,
                 Rotation     = (int) (dto.Rotation ?? 0),
             };
         }
     }
 }
