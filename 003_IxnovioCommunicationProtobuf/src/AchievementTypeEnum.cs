/*
 * Names achievement kinds as fixed numbers from 0x1 to 0x19 (1 to 25), with no gaps.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    /// <summary>
    /// No member is 0, so default(AchievementTypeEnum) holds a value with no name here, and
    /// changing any number changes which achievement a stored or sent value means.
    /// </summary>
    public enum AchievementTypeEnum
    {
        TreasureHunter = 0x1,
        EpicDefender = 0x2,
        Vanquisher = 0x3,
        TroopFinder = 0x4,
        VillageLeader = 0x5,
        TaxCollector = 0x6,
        LumberBandit = 0x7,
        CoinRobber = 0x8,
        StoneSwindler = 0x9,
        AxeGrinder = 0xA,
        EmpireBuilder = 0xB,
        Steamroller = 0xC,
        Rockstar = 0xD,
        ArmyCommander = 0xE,
        // Achievements the client logs analytics events for.
        CPPPowerCollector = 0xF,
        GatheringGodzilla = 0x10,
        CPCollector = 0x11,
        SoldierRecruit = 0x12,
        SpellBinder = 0x13,
        PowerCollector = 0x14,
        TowerSlayer = 0x15,
        Slayer = 0x16,
        FirstTenTowers = 0x17,
        FirstTower = 0x18,
        TheDragonsBlade = 0x19,
    }
}
