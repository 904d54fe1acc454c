/*
 * States of the map screen: normal views, menus, loot crates, land claiming, credits and a
 * tutorial series. Values are implicit, counting from Init at 0 in declaration order, so inserting
 * a member renumbers those after it.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
	/// <summary>
	/// State of the mapping
	/// </summary>
	public enum MappingState
	{
		Init,
		Default,
		LandClaim,
        Nearby,
		Outposts,
        PlayerOutpost,
		OutpostUpgrade,
		OutpostInfo,
		UserProfile,
        UserSettings,
        UserAvatarSelection,
        LootCrate,
        MapBuildMenu,
        BuildConfirmation,
		LootLeague,
        InAppPurchaseShop,
        CardDealerSelection,
		/// <summary>
		/// None is 17, not 0; Init is the zero default.
		/// </summary>
		None,
		TutorialDynamic,
        TutorialLandClaimUIAppears,
        TutorialNearbyButtonUIAppears,
        TutorialBaseButtonUIAppears,
        TutorialUserProfileButtonUIAppears,
        TutorialLootCrateDiscover,
        TutorialBarbarianBaseDiscover,
        TutorialCardDealerDiscover,
		TutorialBarbarianBaseDissapear,
        TutorialCardDealerDissapear,
        TutorialLootCrateDissapear,
        TutorialResourceBarsAppear,
		TutorialWaitForBarbarianClick,
		TutorialStandby,
		TutorialBlank,
        /// <summary>
        /// BeforeLandClaim is 33, inside the tutorial block though its name lacks the prefix.
        /// </summary>
        BeforeLandClaim,
		TutorialEndTutorial,
        TutorialLandClaimUIAppearsClickedLandClaimButton,
		TutorialLandClaim,
		TutorialLandClaimWantsToClaimLand,
		TutorialLandClaimFailedBuffer,
        /// <summary>
        /// The last three, 39 to 41, follow the tutorial block.
        /// </summary>
        ShowOutpostCollectAlert,
        Credits,
        NewLandClaim
	}
}
