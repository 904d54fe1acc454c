/*
 * Assembles the whole player state from one PlayerRetrieveProtoResponse. Each section is produced
 * by its own type's conversion from the same response object, so a change to one section's mapping
 * lives in that type. Alert icons are converted item by item into a list, which is empty when the
 * response has none.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class PlayerRetrieve
    {
        public PlayerInfo PlayerInfo { get; set; }
        public Inventory Inventory { get; set; }
        public PlayerBuildings PlayerBuildings { get; set; }
        public PlayerVacancy PlayerVacancy { get; set; }
        public Army Army { get; set; }
        public GreatHallInfo GreatHallInfo { get; set; }
        public UniversityInfo UniversityInfo { get; set; }
        public DailyLootCrateCollection DailyLootCrate { get; set; }
        public MapBuildingList MapBuildingList { get; set; }
        public PlayerAchievements PlayerAchievements { get; set; }
        public TutorialInfo TutorialInfo { get; set; }
        public List<AlertIcon> AlertIcons { get; set; }

        /// <summary>
        /// The ?? after each cast supplies a new default section if a conversion returns null. The
        /// response itself must not be null: the conversions and AlertIcons all read its
        /// properties, so a null dto throws NullReferenceException.
        /// </summary>
        public static implicit operator PlayerRetrieve(PlayerRetrieveProtoResponse dto)
        {
            return new PlayerRetrieve
            {
                PlayerInfo = (PlayerInfo)dto ?? new PlayerInfo(),
                Inventory = (Inventory)dto ?? new Inventory(),
                PlayerBuildings = (PlayerBuildings)dto ?? new PlayerBuildings(),
                Army = (Army)dto ?? new Army(),
                GreatHallInfo = (GreatHallInfo)dto ?? new GreatHallInfo(),
                UniversityInfo = (UniversityInfo)dto ?? new UniversityInfo(),
                PlayerVacancy = (PlayerVacancy)dto ?? new PlayerVacancy(),
                DailyLootCrate = (DailyLootCrateCollection)dto ?? new DailyLootCrateCollection(),
                MapBuildingList = (MapBuildingList)dto ?? new MapBuildingList(),
                PlayerAchievements = (PlayerAchievements)dto ?? new PlayerAchievements(),
                TutorialInfo = (TutorialInfo)dto ?? new TutorialInfo(),
                AlertIcons = dto.AlertIcons != null ? dto.AlertIcons.Select(aip => { return (AlertIcon)aip; }).ToList() : new List<AlertIcon>(),
            };
        }
    }
}
