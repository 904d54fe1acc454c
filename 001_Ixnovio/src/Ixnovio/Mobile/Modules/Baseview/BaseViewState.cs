/*
 * Lists the base view's screens and steps: player and enemy base views, battle, building, troop
 * and outpost menus, shop, and a long series of tutorial steps. Values are implicit and count up
 * from 0 in declaration order, so inserting a member anywhere but the end renumbers every later
 * one, which matters wherever a value is stored or compared as a number.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    public enum BaseViewState
    {
        /// <summary>
        /// Init is 0, the value a field of this type holds before it is assigned.
        /// </summary>
        Init,

        PlayerBaseView,

        EditingBase,

        EnemyBaseView,

        Battle,

        BuildMenu,

        Barracks,

        University,

        ResearchInfo,

        BuildingInfo,

        SoldierInfo,

        TroopUpgrade,

        Outposts,

        OutpostsBuildMenu,

        OutpostUpgrade,

        OutpostInfo,

		TownHall,

        GreatHallAlert,

        CitizenCollection,

        TroopUpgrading,

        TrainingGround,

        Upgrade,

        Victory,

        InAppPurchaseShop,

        /// <summary>
        /// None is 24, between the ordinary screens and the tutorial block, not the zero default.
        /// </summary>
        None,

        TutorialWorldButtonAppears,

        TutorialBuildButtonAppears,

        TutorialBarracksButtonAppears,

        TutorialOutpostsButtonAppears,

        TutorialWorldButtonAlert,

        TutorialBuildButtonAlert,

        TutorialOutpostsButtonAlert,

        TutorialBarracksButtonAlert,

        TutorialBuildMenuTurret,

        TutorialBuildMenuBarracks,

        TutorialBarbariansIncoming,

        TutorialEmptyBarracksRecruit,

        TutorialEmptyBarracksDismiss,

        TutorialBarracksRecruitUnits,

        TutorialBarracksWaitForRecruiting,

        TutorialBarbarianAttackScene,

        TutorialBaseHeal,

        /// <summary>
        /// TutorialDynamic is 42 here; enums in other modules have a member of the same name with
        /// different numbers.
        /// </summary>
        TutorialDynamic,

        TutorialPromptRuneFinish,

        TutorialWaitForRuneCompletion,

        TutorialBarracksAvailableAxeman,

        TutorialBarbarianRetaliationScout,

        TutorialBarbarianRetaliationBattle,

        TutorialBattleVictory,

        TutorialEditingBase,

        TutorialStandby,

        TutorialResourceBarsAppear,

        TutorialBlank,

        /// <summary>
        /// These last four, 53 to 56, follow the tutorial block, so a numeric range test covering
        /// the block (25 to 52) would miss the two tutorial-named ones.
        /// </summary>
        ShowTaxCollectionAlert,
        AskToRateGame,
        TutorialBuildBarracksStandby,
        TutorialEditingBaseBarracks
    }
}
