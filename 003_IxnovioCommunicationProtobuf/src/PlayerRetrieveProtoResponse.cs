/*
 * Defines the protobuf-net reply carrying a player's broad state. It includes the profile,
 * resources and cards, tile buildings and their menu list, troop units and stats, citizens and tax
 * timing, research, daily crate status, achievements, tutorial progress and alert icons. The
 * status fields sit at tags 1 to 3 and 50 to 52, and the data fields fill 4 to 49 and 53 around
 * them. Many fields are DateTime or TimeSpan values in protobuf-net's own encoding, or
 * dictionaries sent as repeated key/value entries. Four interfaces let code that handles
 * resources, achievements or alert icons read this reply alongside the other responses.
 */
namespace Ixnovio.Communication.Protobuf
{
	using System;
    using System.Collections.Generic;
    using ProtoBuf;

    [ProtoContract()]
	public class PlayerRetrieveProtoResponse : IProtoResponseBase, IResourceResponse, IAchievementResponse, IAlertIconResponse
	{
        [ProtoMember(1)]
        public bool Success { get; set; }
        [ProtoMember(2)]
        public string ErrorDetails { get; set; }
        [ProtoMember(3)]
        public uint ErrorType { get; set; }
        [ProtoMember(50)]
        public double RequestUnitCharge { get; set; }
        [ProtoMember(51)]
        public string CorrelationId { get; set; }
        [ProtoMember(52)]
        public bool PendingPushNotifications { get; set; }
        /// <summary>
        /// NickName and Avatar use the same tags 4 and 5 as in PlayerProfileProtoResponse.
        /// </summary>
        [ProtoMember(4)]
        public string NickName { get; set; }
        [ProtoMember(5)]
        public Int32 Avatar { get; set; }
        [ProtoMember(6)]
        public IEnumerable<ResourceProto> UpdatedPlayerInventory { get; set; }
        [ProtoMember(7)]        
        public IEnumerable<BuildingProto> TileBuildings { get; set; }
        [ProtoMember(8)]
        public IEnumerable<BarrackUnitProto> AvailableTroopUnits { get; set; }
        [ProtoMember(9)]        
        public IEnumerable<BarrackUnitProto> TrainingTroopUnits { get; set; }
        /// <summary>
        /// This is a two-level lookup: an outer uint key selects an inner map from uint keys to
        /// TroopUnitProto.
        /// </summary>
        [ProtoMember(10)]
        public Dictionary<uint, Dictionary<uint, TroopUnitProto>> TroopStats { get; set; }
        [ProtoMember(11)]
        public DateTime NextCitizenAvailableAt { get; set; }
        [ProtoMember(12)]
        public uint CitizenCount { get; set; }
        [ProtoMember(13)]
        public List<ResearchItemProto> ResearchItems { get; set; }
        [ProtoMember(14)]
        public ResearchItemProto CurrentResearchItem { get; set; }
        [ProtoMember(15)]
        public List<ResourceProto> ScholarCostList { get; set; }
        [ProtoMember(16)]
        public UInt32 ScholarCount { get; set; }
        /// <summary>
        /// Tags jump from 16 to 18 and from 18 to 20, so no field in this class uses tags 17 or 19.
        /// Protobuf decoders skip any tag they do not know.
        /// </summary>
        [ProtoMember(18)]
        public List<ResourceProto> VacantCost { get; set; }
        [ProtoMember(20)]
        public uint GreatHallLevel { get; set; }
        [ProtoMember(21)]
        public IEnumerable<CardProto> UpdatedCardInventory { get; set; }
        /// <summary>
        /// TaxBoostStartAt, TaxBoostEndAt and TaxBoostDuration are sent as separate values, so
        /// nothing in this class keeps the end equal to the start plus the duration.
        /// </summary>
        [ProtoMember(22)]
        public DateTime TaxBoostStartAt { get; set; }
        [ProtoMember(23)]
        public DateTime TaxBoostEndAt { get; set; }
        [ProtoMember(24)]
        public TimeSpan TaxBoostDuration { get; set; }
        [ProtoMember(25)]
        public DateTime TaxLastCollectedAt { get; set; }
        [ProtoMember(26)]
        public uint CitizenTaxProductionRate { get; set; }
        [ProtoMember(27)]
        public Dictionary<uint, ResourceProto> BattleCost { get; set; }
        [ProtoMember(28)]
        public DateTime GhLevelEndAt { get; set; }
		/// <summary>
		/// InventoryQueue sits at tag 29, between the DateTime fields at 28 and the tax fields from
		/// 30 on.
		/// </summary>
		[ProtoMember(29)]
		public IEnumerable<TransactionProto> InventoryQueue{ get; set; }
        [ProtoMember(30)]
        public uint TaxBoostMultiplier { get; set; }
        /// <summary>
        /// TaxMaxDuration is a float with no unit in its type, unlike the TimeSpan in
        /// TaxBoostDuration.
        /// </summary>
        [ProtoMember(31)]
        public float TaxMaxDuration { get; set; }
        /// <summary>
        /// TaxReserve is signed, so a negative value is written as a ten-byte varint by default.
        /// </summary>
        [ProtoMember(32)]
        public Int32 TaxReserve { get; set; }
		[ProtoMember(33)]
		public uint Theme { get; set; }
		[ProtoMember(34)]
		public List<ResourceProto> MatchMakingCost { get; set; }
	    [ProtoMember(35)]
	    public DateTime DailyCrateAvailableAt { get; set; }
        [ProtoMember(36)]
        public uint DailyCrateBonusStack { get; set; }
	    /// <summary>
	    /// A uint-to-uint map, sent as repeated key/value entries, and it decodes as empty or null
	    /// when it is absent.
	    /// </summary>
	    [ProtoMember(37)]
	    public Dictionary<uint, uint> DailyCrateBonusTypes { get; set; }
        [ProtoMember(38)]
        public List<BuildingListItemProto> TileBuildingList { get; set; }
        [ProtoMember(39)]
        public double TaxBonusLevel1 { get; set; }
        [ProtoMember(40)]
        public double TaxBonusLevel2 { get; set; }
        [ProtoMember(41)]
        public Dictionary<uint, PlayerAchievementProto> PlayerAchievements { get; set; }
        [ProtoMember(42)]
        public List<UpdatedAchievementProto> UpdatedAchievements { get; set; }
        [ProtoMember(43)]
        public double LumberMillResearchBonus { get; set; }
        [ProtoMember(44)]
        public double StoneQuarryResearchBonus { get; set; }
        [ProtoMember(45)]
        public ResourceProto CardDealerSummonCost { get; set; }
        [ProtoMember(46)]
        public List<ResearchBonusProto> ResearchBonuses { get; set; }
	    /// <summary>
	    /// TutorialId is a string, and TutorialCheckpoint at tag 48 is a separate uint.
	    /// </summary>
	    [ProtoMember(47)]
	    public string TutorialId { get; set; }
        [ProtoMember(48)]
        public uint TutorialCheckpoint { get; set; }
        /// <summary>
        /// PlayableRadius is the last data tag before 53, because tags 50 to 52 hold the shared
        /// status fields declared at the top.
        /// </summary>
        [ProtoMember(49)]
        public double PlayableRadius { get; set; }
        [ProtoMember(53)]
        public IEnumerable<AlertIconProto> AlertIcons { get; set; }
	}
}
