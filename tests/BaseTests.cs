using System;
using System.Linq;
using Example;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using UnityEngine;
using Xunit;

namespace Ixnovio.Tests
{
    /// <summary>
    /// The player's own base: seeing it, building, moving and upgrading buildings, the town hall
    /// (name, citizens, taxes), the barracks, the training ground and the university; then the
    /// rules these rest on.
    /// </summary>
    public class BaseTests : GameTest
    {
        // The jobs.

        [Fact]
        public void BaseButtonShowsTheOwnBaseWithItsBuildings()
        {
            EnterBase("4000000000000001");

            Assert.Equal(new[] { ParcelBuildingTypeEnum.CenterTower, ParcelBuildingTypeEnum.LumberYard, ParcelBuildingTypeEnum.House, ParcelBuildingTypeEnum.Barrack, ParcelBuildingTypeEnum.Turret },
                Buildings().Select(bb => bb.ParcelBuildingType).OrderBy(tt => tt));
        }

        [Fact]
        public void SecondBuildingBoughtIsOnTheBaseWithTheFirstAfterAReload()
        {
            EnterBase("4000000000000030");
            var house = Build(ParcelBuildingTypeEnum.House).LotId;
            // The camera glides to the new house; the second is placed from where it then looks.
            Game.Wait(2);
            var trainingGround = Build(ParcelBuildingTypeEnum.TrainingGround).LotId;
            Reload();

            Assert.Contains(Buildings(), bb => bb.ParcelBuildingType == ParcelBuildingTypeEnum.House && bb.LotId == house);
            Assert.Contains(Buildings(), bb => bb.ParcelBuildingType == ParcelBuildingTypeEnum.TrainingGround && bb.LotId == trainingGround);
            // The house cost 100 wood, the training ground 250 gold.
            Assert.Equal((400, 250), (Bars().Wood, Bars().Gold));
        }

        [Fact]
        public void MovedAndTurnedBuildingKeepsItsPlaceAfterAReload()
        {
            EnterBase("4000000000000003");

            Select(Building(ParcelBuildingTypeEnum.House));
            Call("EditBuildingViewModel OnRotateButtonPressed");
            Drag(new GridPosition(18, 14), new GridPosition(22, 22));
            // A tap on an empty node ends the edit, which saves it.
            Game.Execute("node 2 2");
            Until(() => BaseView() == BaseViewState.PlayerBaseView, 5);
            Game.Wait(2);
            Reload();

            var house = Building(ParcelBuildingTypeEnum.House);
            Assert.Equal((new Vector2(22, 22), 90), (house.GridPos, house.Rotation));
        }

        [Fact]
        public void GreatHallUpgradeFinishedWithRunesIsAtTheNextLevelAfterAReload()
        {
            EnterBase("4000000000000004");
            Open(GreatHall(), BaseViewState.TownHall);
            ClaimCitizen();
            Call("TownHallViewModel OnExitButtonPressed");

            OpenUpgrade(GreatHall());
            Until(() => View<UpgradeViewModel>().EnableUpgradeButton, 5);
            Call("UpgradeViewModel OnUpgradePressed");
            Until(() => GreatHall().BuildingLevel == 2, 10);
            var runes = Bars().Runes;
            FinishWithRunes(GreatHall());
            Reload();

            // Level 2 costs 100 gold and 300 wood; its five minutes cost five runes.
            Assert.Equal((2u, true, 400, 200, runes - 5), (GreatHall().BuildingLevel, GreatHall().IsDoneBuilding, Bars().Gold, Bars().Wood, Bars().Runes));
        }

        [Fact]
        public void RenamedBaseKeepsItsNameAfterAReload()
        {
            EnterBase("4000000000000005");

            Open(GreatHall(), BaseViewState.TownHall);
            Call("TownHallViewModel OnBaseNameEditPressed");
            Game.Execute("set TownHallViewModel NewBaseName Stonehold");
            Game.Wait(2);
            Reload();
            Open(GreatHall(), BaseViewState.TownHall);

            Assert.Equal("Stonehold", View<TownHallViewModel>().BaseName);
        }

        [Fact]
        public void TaxesAreCollectedAndACitizenIsClaimedAtTheTownHall()
        {
            OpenTaxAlert("4000000000000006");
            Call("TaxCollectionAlertViewModel CollectTaxes");
            // The stored 50, and a tenth of a coin a second since the player's start.
            Until(() => BaseView() == BaseViewState.PlayerBaseView && Bars().Gold >= 550, 10);
            Assert.InRange(Bars().Gold, 550, 550 + TaxesSoFar());

            Open(GreatHall(), BaseViewState.TownHall);
            ClaimCitizen();

            // The next citizen comes after the data file's wait, which the town hall counts down.
            Assert.Equal(1, View<TownHallViewModel>().CitizenCount);
            Assert.NotEqual("Claim!", View<TownHallViewModel>().TimeUntilNextCitizenText);
        }

        [Fact]
        public void TroopRecruitedInTheBarracksIsKeptAfterAReload()
        {
            EnterBase("4000000000000007");

            OpenBarracks();
            var axeman = View<BarracksViewModel>().RecruitListEntries.Single(ee => ee.MercenaryType == TroopTypeEnum.Axeman);
            Call(Id(axeman) + " OnRecruitIconPressed");
            // The minus buttons come back once the barracks has sent the recruits.
            Until(() => View<BarracksViewModel>().CanClickMinus, 5);
            Reload();
            OpenBarracks();

            // In training, or, once its 20 real seconds ran out, in the army beside the two axemen there.
            var barracks = View<BarracksViewModel>();
            Until(() => barracks.CurrentlyRecruiting.SoldierAmount + barracks.ArmyListEntries.Where(ee => ee.MercenaryType == TroopTypeEnum.Axeman).Sum(ee => ee.SoldierAmount) == 3, 5);
            Assert.Equal((4f, 475), (barracks.ArmySize, Bars().Gold));
        }

        [Fact]
        public void TroopUpgradedAtTheTrainingGroundIsAtTheNextLevelAfterAReload()
        {
            EnterBase("4000000000000008");
            var trainingGround = Build(ParcelBuildingTypeEnum.TrainingGround);
            FinishWithRunes(trainingGround);

            Open(trainingGround, BaseViewState.TrainingGround);
            var axeman = View<TrainingGroundViewModel>().ListEntries.Single(ee => ee.TroopType == TroopTypeEnum.Axeman);
            Call(Id(axeman) + " OnCardPressed");
            Call(Id(axeman) + " OnUpgradeButtonPressed");
            Until(() => BaseView() == BaseViewState.TroopUpgrade && View<SoldierInfoViewModel>().CanUpgrade, 5);
            Call("SoldierInfoViewModel OnUpgradeButtonPressed");
            Until(() => BaseView() == BaseViewState.TroopUpgrading, 5);
            Reload();

            // The five cards and 200 gold are spent; level 2 asks for ten cards and 500 gold.
            Card axemen = null;
            Game.Resolve<IPlayerInventory>().GetCard(ItemTypeEnum.Axeman).Done(card => axemen = card);
            Assert.Equal((2u, 0u, 10u, 500, 500 - 250 - 200), (axemen.CurrentLevel, axemen.Count, axemen.NextLevelCount, axemen.UpgradeCost.Single().ResourceValue, Bars().Gold));
        }

        [Fact]
        public void ScholarBoughtAndResearchStartedAtTheUniversityAreKeptAfterAReload()
        {
            EnterBase("4000000000000009");
            var university = Build(ParcelBuildingTypeEnum.University);
            FinishWithRunes(university);

            Open(university, BaseViewState.University);
            Call(Id(View<UniversityViewModel>().ScholarEntries[1]) + " OnScholarIconPressed");
            Until(() => View<UniversityViewModel>().ScholarCount == 2, 5);
            Research(ResearchTypeEnum.DiscoverStone);
            Reload();
            Open(Building(ParcelBuildingTypeEnum.University), BaseViewState.University);

            // The scholar at 200 gold and the research at 100 (researching, or done once its real minute ran out); the third scholar's 400 is next.
            var universityView = View<UniversityViewModel>();
            Assert.Equal((2, false, 200), (universityView.ScholarCount, Node(ResearchTypeEnum.DiscoverStone).IsUnresearched, Bars().Gold));
            Assert.Equal(new[] { (true, 0), (true, 0), (false, 400) }, universityView.ScholarEntries.Select(ee => (ee.Unlocked, ee.Cost)));
        }

        // Building and editing: one construction at a time, the build limit, no overlaps.

        [Fact]
        public void SecondConstructionIsOfferedARuneFinishOfTheFirst()
        {
            EnterBase("4000000000000010");
            Build(ParcelBuildingTypeEnum.University);

            Purchase(ParcelBuildingTypeEnum.Wall);
            Until(() => View<AlertViewModel>()?.Message == "Only one building may be built or upgraded at a time! Spend 1 runes to finish current construction?", 5);
            Call("AlertViewModel OnAcceptButtonPressed");
            Until(() => BaseView() == BaseViewState.EditingBase, 5);

            Assert.Equal((true, ParcelBuildingTypeEnum.Wall), (Building(ParcelBuildingTypeEnum.University).IsDoneBuilding, View<EditBuildingViewModel>().ParcelBuildingType));
        }

        [Fact]
        public void BuildMenuEntryAtItsLimitIsUnavailable()
        {
            EnterBase("4000000000000011");

            // The tutorial's turret.
            var turret = MenuEntry(ParcelBuildingTypeEnum.Turret);

            Assert.Equal(("1/1", false, "Unavailable"), (turret.LimitText, turret.Unlocked, turret.PurchaseText));
        }

        [Fact]
        public void BuildingThePlayerCannotPayForIsUnavailable()
        {
            EnterBase("4000000000000017");
            Build(ParcelBuildingTypeEnum.House);
            Until(() => Bars().Wood == 400, 5);

            var university = MenuEntry(ParcelBuildingTypeEnum.University);
            Call(Id(university) + " OnPurchaseButtonPressed");

            Until(() => university.PurchaseText == "Unavailable", 5);
            Assert.Equal((450, BaseViewState.BuildMenu), (university.WoodCost, BaseView()));
        }

        [Fact]
        public void BuildingIsNotDraggedOntoAnother()
        {
            EnterBase("4000000000000012");

            Select(Building(ParcelBuildingTypeEnum.House));
            Drag(new GridPosition(18, 14), new GridPosition(16, 15));

            Assert.Equal(new Vector2(18, 14), Building(ParcelBuildingTypeEnum.House).GridPos);
        }

        // The barracks: army space.

        [Fact]
        public void RecruitBeyondTheArmysSpaceIsRefused()
        {
            EnterBase("4000000000000018");
            OpenBarracks();
            var axeman = Id(View<BarracksViewModel>().RecruitListEntries.Single(ee => ee.MercenaryType == TroopTypeEnum.Axeman));

            // Three of the ten places are taken.
            for (var ii = 0; ii < 8; ii++)
            {
                Call(axeman + " OnRecruitIconPressed");
                Game.Wait(0.2f);
            }

            Until(() => View<PopupTextViewModel>().PopupTextEntries.Any(ee => ee.Text.StartsWith("Not enough army space")), 5);
            Until(() => View<BarracksViewModel>().CanClickMinus && Bars().Gold == 500 - 7 * 25, 10);
        }

        // Upgrades: the great hall's citizens.

        [Fact]
        public void GreatHallUpgradeWaitsForItsCitizens()
        {
            EnterBase("4000000000000013");

            OpenUpgrade(GreatHall());

            var citizens = View<UpgradeViewModel>().UpgradeRequirementsList.Single(rr => rr.ResourceType == ItemTypeEnum.Citizen);
            Assert.Equal((false, false, 0u, 1u), (View<UpgradeViewModel>().EnableUpgradeButton, citizens.MeetsRequirement, citizens.CurrentAmount, citizens.RequiredAmount));
        }

        // Town hall: the name, the tax alert.

        [Fact]
        public void EmptyBaseNameKeepsTheOldName()
        {
            EnterBase("4000000000000014");
            Open(GreatHall(), BaseViewState.TownHall);

            Call("TownHallViewModel OnBaseNameEditPressed");
            Game.Execute("set TownHallViewModel NewBaseName \"\"");

            Assert.Equal(("New Base", "New Base"), (View<TownHallViewModel>().BaseName, View<TownHallViewModel>().NewBaseName));
        }

        [Fact]
        public void TaxAlertIsOfferedOnceASession()
        {
            OpenTaxAlert("4000000000000015");
            Call("TaxCollectionAlertViewModel OnExitButtonPressed");

            Call("WorldButtonViewModel OnWorldButtonPressed");
            OnTheMap();
            Call("BaseViewButtonViewModel OnBaseButtonPressed");
            Until(() => BaseView() == BaseViewState.PlayerBaseView && !Game.Resolve<LoadingScreenViewModel>().IsActive, 30);
            Game.Wait(2);

            Assert.Equal(BaseViewState.PlayerBaseView, BaseView());
        }

        // University: scholars.

        [Fact]
        public void ScholarIsNotSoldWhileResearching()
        {
            EnterBase("4000000000000016");
            var university = Build(ParcelBuildingTypeEnum.University);
            FinishWithRunes(university);
            Open(university, BaseViewState.University);
            Research(ResearchTypeEnum.DiscoverStone);

            var scholar = View<UniversityViewModel>().ScholarEntries[1];
            Call(Id(scholar) + " OnScholarIconPressed");
            Until(() => View<PopupTextViewModel>().PopupTextEntries.Any(ee => ee.Text == "Cannot purchase scholar while researching"), 5);

            Assert.Equal((1, false), (View<UniversityViewModel>().ScholarCount, scholar.Unlocked));
        }

        // What the player sees.

        /// <summary>The buildings the base view shows.</summary>
        private static ParcelBuilding[] Buildings()
        {
            return Host.Find<BaseViewer>().BaseBuildingControllers.Select(bc => bc.ParcelBuilding).ToArray();
        }

        private static ParcelBuilding Building(ParcelBuildingTypeEnum type)
        {
            return Buildings().Single(bb => bb.ParcelBuildingType == type);
        }

        private static ParcelBuilding GreatHall()
        {
            return Building(ParcelBuildingTypeEnum.CenterTower);
        }

        // What the player does.

        /// <summary>
        /// A new player on the map goes to their base, then finishes the turret the tutorial had
        /// them build with runes (unless its real minute ran out first).
        /// </summary>
        private void EnterBase(string facebookUserId)
        {
            BootToMap(facebookUserId);
            OpenBase();
            FinishWithRunes(Building(ParcelBuildingTypeEnum.Turret));
        }

        /// <summary>The next session, at the base: the game reads the player from the server again.</summary>
        private void Reload()
        {
            NextSession();
            OpenBase();
        }

        /// <summary>Opens the build menu on the tab that lists the type.</summary>
        private BuildListEntryViewModel MenuEntry(ParcelBuildingTypeEnum type)
        {
            Call("BuildButtonViewModel OnBuildButtonPressed");
            Until(() => BaseView() == BaseViewState.BuildMenu, 5);
            foreach (var tab in new[] { "DefenseTabPressed", "ResourceTabPressed", "BaseTabPressed" })
            {
                Call("BuildMenuViewModel " + tab);
                var entry = View<BuildMenuViewModel>().ListEntries.FirstOrDefault(ee => ee.BuildingType.ParcelBuildingType == type);
                if (entry != null)
                {
                    return entry;
                }
            }
            throw new InvalidOperationException("The build menu lists no " + type);
        }

        private void Purchase(ParcelBuildingTypeEnum type)
        {
            Call(Id(MenuEntry(type)) + " OnPurchaseButtonPressed");
        }

        /// <summary>
        /// Buys a building and confirms it where the game places it; with one still being built,
        /// first accepts to finish that one with runes (one construction at a time).
        /// </summary>
        private ParcelBuilding Build(ParcelBuildingTypeEnum type)
        {
            var lots = Buildings().Select(bb => bb.LotId).ToArray();
            Purchase(type);
            Until(() => View<AlertViewModel>() != null || BaseView() == BaseViewState.EditingBase, 5);
            if (View<AlertViewModel>() != null)
            {
                Call("AlertViewModel OnAcceptButtonPressed");
            }
            Until(() => BaseView() == BaseViewState.EditingBase && Host.Find<EditCancelConfirmViewModel>().IsShowing, 5);
            Call("EditCancelConfirmViewModel OnConfirmButtonPressed");
            ParcelBuilding built = null;
            Until(() => (built = Buildings().FirstOrDefault(bb => bb.ParcelBuildingType == type && bb.BuildingId != null && !lots.Contains(bb.LotId))) != null, 10);
            return built;
        }

        /// <summary>Taps a building's node: the base editor selects it and the camera glides to it.</summary>
        private void Select(ParcelBuilding building)
        {
            Game.Execute($"node {building.GridPos.x} {building.GridPos.y}");
            Until(() => BaseView() == BaseViewState.EditingBase && !Host.Find<BaseViewCamera>().IsPanning, 5);
        }

        /// <summary>A finger down on one node, over another, and up, as the base editor drags a building.</summary>
        private void Drag(GridPosition from, GridPosition to)
        {
            Game.Execute($"drag node {from.X} {from.Y} {to.X} {to.Y}");
        }

        /// <summary>Selects a building and presses its own button (the great hall's opens the town hall).</summary>
        private void Open(ParcelBuilding building, BaseViewState screen)
        {
            Select(building);
            Call("EditBuildingViewModel OnFunButtonPressed");
            Until(() => BaseView() == screen, 5);
        }

        private void OpenUpgrade(ParcelBuilding building)
        {
            Select(building);
            Call("EditBuildingViewModel OnUpgradeButtonPressed");
            Until(() => BaseView() == BaseViewState.Upgrade, 5);
        }

        /// <summary>Selects the building, if still under construction, and pays runes to finish it.</summary>
        private void FinishWithRunes(ParcelBuilding building)
        {
            if (building.IsDoneBuilding)
            {
                return;
            }
            Select(building);
            Call("EditBuildingViewModel OnRuneCompleteButtonPressed");
            Until(() => View<AlertViewModel>() != null, 5);
            Call("AlertViewModel OnAcceptButtonPressed");
            Until(() => Buildings().All(bb => bb.IsDoneBuilding) && View<AlertViewModel>() == null, 10);
        }

        /// <summary>Claims the citizen once the town hall says one is due.</summary>
        private void ClaimCitizen()
        {
            Until(() => View<TownHallViewModel>().TimeUntilNextCitizenText == "Claim!", 5);
            Call("TownHallViewModel OnClaimCitizenButtonPressed");
            Until(() => BaseView() == BaseViewState.CitizenCollection, 10);
            Call("CitizenCollectionViewModel OnScreenTapped");
            Until(() => BaseView() == BaseViewState.TownHall, 10);
        }

        private void OpenBarracks()
        {
            Call("BarracksButtonViewModel OnBarracksPressed");
            Until(() => BaseView() == BaseViewState.Barracks && View<BarracksViewModel>().RecruitListEntries.Count > 0, 5);
        }

        /// <summary>The university's node of a research.</summary>
        private ResearchNodeViewModel Node(ResearchTypeEnum type)
        {
            return new[] { View<UniversityViewModel>().DefenseResearchLevels, View<UniversityViewModel>().ResourceResearchLevels, View<UniversityViewModel>().BaseResearchLevels }
                .SelectMany(levels => levels).SelectMany(level => level.ResearchNodes).Single(nn => nn.NodeResearchTypeEnum == type);
        }

        /// <summary>At the university, starts a research from its node.</summary>
        private void Research(ResearchTypeEnum type)
        {
            Call(Id(Node(type)) + " OnResearchNodePressed");
            Until(() => BaseView() == BaseViewState.ResearchInfo, 5);
            Call("ResearchInfoViewModel OnResearchButtonPressed");
            Until(() => View<UniversityViewModel>().IsResearching, 5);
        }
    }
}
