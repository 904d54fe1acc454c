/*
 * Numbers alert kinds from 0 to 0x17 (23) without gaps, the initial list first and the unlock and
 * first-time alerts after it.
 */
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf
{
    public enum AlertTypeEnum
    {
        //Initial list
        AchievementUnlocked = 0x0,
        DailyLootCrateAvailable = 0x1,
        CardDealerNearby = 0x2,
        NewTroopDiscovered = 0x3,
        CitizenAvailable = 0x4,
        BuildingConstructionComplete = 0x5,
        OutpostConstructionComplete = 0x6,
        OutpostAtMaximumCapacity = 0x7,
        TaxAtMaximumCapacity = 0x8,

        //Additional alerts
        TreasuryUnlocked = 0x9,
        LumberYardUnlocked = 0xA,
        StoneStorageUnlocked = 0xB,
        HouseUnlocked = 0xC,
        BarracksUnlocked = 0xD,
        UniversityUnlocked = 0xE,
        TrainingGroundUnlocked = 0xF,
        WallUnlocked = 0x10,
        TurretUnlocked = 0x11,
        MortarUnlocked = 0x12,
        BarrelRocketUnlocked = 0x13,
        SentryPostUnlocked = 0x14,
        FirstOutpostBuilt = 0x15,
        LandClaimUnlocked = 0x16,
        FirstCitizenAvailable = 0x17,
    }
}
