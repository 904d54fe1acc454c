/*
 * Defines integer code sets for server error types, rune purchases, inventory items, log entries,
 * parcel buildings and their list groups, troop targeting, research and troop types. Every member
 * has an explicit value, so the number, not the declaration order, identifies a case. Renumbering
 * a member changes what any value already stored elsewhere means. Zero is None in every enum here,
 * the value an unset field of these types holds.
 */
namespace Ixnovio.Communication.Protobuf
{
    #region

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Text;

    #endregion

    /// <summary>
    /// Apart from None and Fatal, error codes lie between 5302 and 5391 with gaps, so a number in
    /// that range need not have a member, and casting it still yields an ErrorTypeEnum that matches
    /// no name. IProtoResponseBase exposes ErrorType as a plain uint, so a value read there becomes
    /// one of these only through an explicit cast.
    /// </summary>
    public enum ErrorTypeEnum
    {
        None = 0,
        // The client reports an error type it does not know as Fatal.
        Fatal = 1,
        BuildOnUnavailableParcelException = 5302,
        StoneNotDiscoveredException = 5304,
        UpgradeTileBuildingCurrentlyUpgradingException = 5309,
        GreatHallNotAtRequiredLevelForTileBuildingUpgradeException = 5310,
        RaidingShieldedOutpostException = 5312,
        CollectingFromUnavailableOutpostException = 5313,
        GreatHallNotAtRequiredLevelForOutpostRaidingException = 5314,
        NoResourcesToCollectFromOutpostException = 5315,
        CollectFromOutpostWhileAtCapacityException = 5316,
        NoResourcesToRaidFromOutpostException = 5317,
        ClaimingCitizenCurrentlyGeneratingException = 5319,
        ClaimingCitizenBeyondMaxCitizenCountException = 5320,
        ClaimingCitizenWhileAtCitizenCapacityException = 5321,
        CollectingUnavailableDailyLootCrateException = 5322,
        CollectingAlreadyCollectedLootCrateException = 5323,
        UpgradingTroopWhileTrainingGroundCurrentlyUpgradingException = 5324,
        TrainingGroundNotAtRequiredLevelForTroopUpgradeException = 5325,
        InsufficientCardCountForTroopUpgradeException = 5326,
        ResearchingResearchAlreadyAppliedException = 5327,
        ResearchingWhileCurrentlyResearchingException = 5328,
        ResearchingWhileRequiredResearchesNotResearchedException = 5329,
        ResearchingWhileUniversityCurrentlyUpgradingException = 5330,
        UniversityNotAtRequiredLevelForResearchException = 5331,
        RuneCompleteNonUpgradingTileBuildingException = 5334,
        RuneCompleteNonUpgradingLotBuildingException = 5336,
        RuneCompleteNonTrainingTroopsException = 5338,
        TrainingTroopWhileNoActiveBarracksException = 5339,
        TrainingTroopWithoutTroopCardException = 5340,
        InsufficientArmySpaceException = 5341,
        TrainingTroopToRemoveNotFoundException = 5342,
        AvailableTroopToRemoveNotFoundException = 5343,
        ClaimLandWhileAtLandCapacityException = 5345,
        /// <summary>
        /// 5346 to 5353 are the insufficient-resource and insufficient-rune errors, one code for
        /// each kind of spending: construction, training, upgrading, matchmaking, research and
        /// obstacle removal.
        /// </summary>
        InsufficientResoucesForTileBuildingConstructionException = 5346,
        InsufficientResoucesForLotBuildingConstructionException = 5347,
        InsufficientRunesException = 5348,
        InsufficientResoucesForTroopTrainingException = 5349,
        InsufficientResoucesForTroopUpgradingException = 5350,
        InsufficientResoucesForMatchMakingException = 5351,
        InsufficientResoucesForResearchException = 5352,
        InsufficientResourcesForObstacleRemovalException = 5353,
        AttackingBaseCurrentlyInBattleException = 5362,
        AttackingNpcBaseStillUnderBattleCooldownException = 5367,
        ConstructLotBuildingWhileAnotherBuildingCurrentlyConstructingException = 5370,
        GreatHallNotAtRequiredLevelForLotBuildingCreateException = 5373,
        CreateLotBuildingWhileAtMaxBuildingCountException = 5374,
        CitizenNotAtRequiredCountForGreatHallUpgradeException = 5380,
        GreatHallNotAtRequiredLevelForLotBuildingUpgradeException = 5381,
        CreateLotBuildingOnUnavailableLotException = 5382,
        CollectTaxesWithNoTaxGeneratedException = 5384,
        AttackingPlayerBaseStillUnderBattleCooldownException = 5386,
        CollectingLootCrateThatHasMovedException = 5387,
        UserNameTooLongException = 5389,

        /// <summary>
        /// 5389 to 5391 are the user name rejections: too long, already taken, and invalid.
        /// </summary>
        UserNameAlreadyTakenException = 5390,
        InvalidUserNameException = 5391
    }

    /// <summary>
    /// Rune packs are numbered 1 to 6 in order from handful to bank. The number only identifies a
    /// pack and carries no rune amount itself.
    /// </summary>
    public enum InAppPurchaseTypeEnum
    {
        None = 0,
        HandfulOfRunes = 1,
        BagOfRunes = 2,
        BucketOfRunes = 3,
        BoxOfRunes = 4,
        ChestOfRunes = 5,
        BankOfRunes = 6
    }

    /// <summary>
    /// Items are grouped in numeric bands: 1 to 6 for Gold through Citizen, 10 to 27 for troops,
    /// troop cards and the hit-point reward, and 100 upward for land claims and runes. No members
    /// sit at 7 to 9 or at 28 to 99.
    /// </summary>
    public enum ItemTypeEnum
    {
        None = 0,
        Gold = 1,
        Wood = 2,
        Stone = 3,
        Food = 4,
        Scholar = 5,
        Citizen = 6,
        /// <summary>
        /// Troop at 10 sits just below the individual troops. Axeman through Dragon at 11 to 19
        /// share their numbers and names with TroopTypeEnum, so a cast between the two enums keeps
        /// those troops.
        /// </summary>
        Troop = 10,
        Axeman = 11,
        Archer = 12,
        Raider = 13,
        WarElephant = 14,
        BatteringRam = 15,
        Catapult = 16,
        Sorceress = 17,
        Healer = 18,
        Dragon = 19,
        // Troop cards the client logs analytics events for.
        BERSERKER = 20,
        ELEMENTALIST = 21,
        GRIFFINRIDER = 22,
        MUSKETEER = 23,
        THIEF = 24,
        VENDOR = 25,
        BASILISK = 26,
        // Hit points as an upgrade's reward, labelled by the upgrade screen.
        IT_HITPOINTS = 27,
        /// <summary>
        /// Land claims and runes sit at 100 and 101, clear of the troop band.
        /// </summary>
        LandClaim = 100,
        Rune = 101
    }

    /// <summary>
    /// Log entry kinds run from 1 to 4 after None.
    /// </summary>
    public enum LogTypeEnum
    {
        None = 0,
        Event = 1,
        Metric = 2,
        Exception = 3,
        Trace = 4
    }

    /// <summary>
    /// Buildings are grouped as Base 1, Defense 2 and Resource 3. This is the reverse of
    /// ResearchCategoryEnum, where Resource is 1 and Base is 3, so a value cast from one enum to
    /// the other loses its meaning.
    /// </summary>
    public enum ParcelBuildingListEntryEnum
    {
        None = 0,
        Base = 1,
        Defense = 2,
        Resource = 3
    }

    /// <summary>
    /// Building kinds are numbered 1 to 16 with 4 left unused, so a stored 4 matches no member.
    /// </summary>
    public enum ParcelBuildingTypeEnum
    {
        None = 0,
        CenterTower = 1,
        LumberYard = 2,
        House = 3,
        Barrack = 5,
        Turret = 6,
        University = 7,
        TrainingGround = 8,
        SentryPost = 9,
        StoneStorage = 10,
        Treasury = 11,
        Wall = 12,
        Mortar = 13,
        BarrelRocket = 14,
        BarbarianHouse = 15,
        BarbarianHut = 16
    }

    /// <summary>
    /// Unit target preferences run from 1 to 4 after None.
    /// </summary>
    public enum PreferredTargetEnum
    {
        None = 0,
        Nearest = 1,
        Resource = 2,
        Defense = 3,
        Walls = 4
    }

    /// <summary>
    /// The hundreds digit groups research. 1xx covers stone discovery, taxation, lumber, stone and
    /// outpost research; 2xx covers defensive buildings; 3xx covers base buildings and fertility.
    /// These digits line up with ResearchCategoryEnum's Resource 1, Defense 2 and Base 3. Within
    /// each band the values run consecutively from 01, and the levels of one research line are
    /// spread through the band rather than kept together. For example, TaxationLevel1 is 102 and
    /// TaxationLevel2 is 106.
    /// </summary>
    public enum ResearchTypeEnum
    {
        None = 0,
        DiscoverStone = 101,
        TaxationLevel1 = 102,
        LumberProductionLevel1 = 103,
        OutpostShieldLevel1 = 104,
        LandDiscountLevel1 = 105,
        TaxationLevel2 = 106,
        LumberProductionLevel2 = 107,
        LumberHoldingsLevel1 = 108,
        OutpostDefensesLevel1 = 109,
        TaxationLevel3 = 110,
        LumberProductionLevel3 = 111,
        OutpostShieldLevel2 = 112,
        LumberHoldingsLevel2 = 113,
        StoneProductionLevel1 = 114,
        TaxationLevel4 = 115,
        StoneHoldingsLevel1 = 116,
        OutpostDefensesLevel2 = 117,
        StoneProductionLevel2 = 118,
        TurretHealthLevel1 = 201,
        TurretAttackLevel1 = 202,
        TurretHealthLevel2 = 203,
        TurretAttackLevel2 = 204,
        MortarHealthLevel1 = 205,
        MortarAttackLevel1 = 206,
        SentryPostHealthLevel1 = 207,
        MortarHealthLevel2 = 208,
        BarrelRocketHealthLevel1 = 209,
        MortarAttackLevel2 = 210,
        MortarHealthLevel3 = 211,
        BarrelRocketHealthLevel2 = 212,
        BarrelRocketAttackLevel1 = 213,
        TurretAttackLevel3 = 214,
        MortarAttackLevel3 = 215,
        BarrelRocketHealthLevel3 = 216,
        BarrelRocketAttackLevel2 = 217,
        SentryPostHealthLevel2 = 218,
        TreasuryHealthLevel1 = 301,
        GreatHallHealthLevel1 = 302,
        HouseHealthLevel1 = 303,
        LumberYardHealthLevel1 = 304,
        FertilityLevel1 = 305,
        StoneStorageHealthLevel1 = 306,
        GreatHallHealthLevel2 = 307,
        TreasuryHealthLevel2 = 308,
        LumberYardHealthLevel2 = 309,
        StoneStorageHealthLevel2 = 310,
        FertilityLevel2 = 311,
        GreatHallHealthLevel3 = 312,
        TreasuryHealthLevel3 = 313,
        LumberYardHealthLevel3 = 314,
        StoneStorageHealthLevel3 = 315,
        HouseHealthLevel2 = 316,
        GreatHallHealthLevel4 = 317,
        TreasuryHealthLevel4 = 318
    }

    /// <summary>
    /// Troop values start at 11, and nothing lies between 1 and 10, so casting ItemTypeEnum.Troop
    /// (10) to this enum yields a number with no name.
    /// </summary>
    public enum TroopTypeEnum
    {
        None = 0,
        Axeman = 11,
        Archer = 12,
        Raider = 13,
        WarElephant = 14,
        BatteringRam = 15,
        Catapult = 16,
        Sorceress = 17,
        Healer = 18,
        Dragon = 19,
        /// <summary>
        /// 20 is SentryUnit here but BERSERKER in ItemTypeEnum, so a cast between the two enums
        /// does not carry this value's meaning over.
        /// </summary>
        SentryUnit = 20
    }
}
