using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Example;
using Ixnovio.Battle;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Battle;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.CardDealer;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Tutorial;
using UnityEngine;
using Xunit;
using Zenject;

namespace Ixnovio.Tests
{
    /// <summary>
    /// The tutorial, every stage of it, and its checkpoint, the card dealer, attacking a scouted base and being attacked,
    /// then the battle rules of 002/src/Battle that the attack rests on.
    /// </summary>
    public class BattleTests : GameTest
    {
        [Fact]
        public void NewPlayerGoesThroughEveryTutorialStageToTheMap()
        {
            SignIn("6000000000000001");
            PlayTutorialToTheCity();
            Call("TutorialViewModel OnContinuePressed");

            // The crate the tutorial puts up beside the player (the server has no id for it),
            // opened item by item as its view would: each item leaves, its bar counts up and goes.
            Until(() => Stage() == 6, 30);
            var crate = Walk<LootCrate>(cc => cc.Entity.EntityId == "" && !(cc is DailyLootCrate));
            var bars = Game.Resolve<ResourceBarsViewModel>();
            var gold = bars.Gold;
            Tap(crate);
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.LootCrate, 5));
            while (Mapping() == MappingState.LootCrate)
            {
                foreach (var view in new[] { "OnNextTap", "ResourceRemoved", "BarHidden" })
                {
                    Game.Wait(1);
                    Call("LootCrateViewModel " + view);
                }
            }
            Assert.Equal(gold + 100, bars.Gold);
            Until(() => Mapping() == MappingState.TutorialDynamic, 10);
            ReadTheLootCratePage();

            PlayTutorialFromTheBase();

            var baseProvider = Host.Find<BaseViewStateMachine>().GetComponent<GameObjectContext>().Container.Resolve<IBaseProvider>();
            Assert.Contains(baseProvider.LoadedBase.ParcelBuildings.Values, bb => bb.ParcelBuildingType == ParcelBuildingTypeEnum.Turret);
            Assert.False(Game.Resolve<ITutorialService>().IsInTutorial);
            // The player's base stands on the map.
            Until(() => MapBuildings<BaseBuilding>().Any(bb => bb.Entity.IsPlayers), 60);
        }

        [Fact]
        public void TutorialResumesAtTheCheckpointSavedBeforeAReload()
        {
            SignIn("6000000000000006");
            PlayTutorialToTheCity();
            Call("TutorialViewModel OnContinuePressed");
            ReadTheLootCratePage();
            // The build menu's turret stage, a checkpoint, is saved on entering it; the wait for the
            // purchase after it is not. Time for the checkpoint to reach the server.
            Assert.True(Game.WaitUntil(() => Stage() == 8, 30));
            Game.Wait(1);

            Game.Execute("reload");

            Assert.True(Game.WaitUntil(() => Stage() == 7 && BaseView() == BaseViewState.TutorialBuildMenuTurret, 60));
        }

        [Fact]
        public void CardDealerOnTheMapSellsATroopCardThatJoinsThePlayersCards()
        {
            BootToMap("6000000000000002");
            var dealer = Walk<MapCardDealer>(dd => true);
            Tap(dealer);
            Assert.True(Game.WaitUntil(() => CardDealer() == CardDealerState.BuyCard, 20));

            var before = Cards();

            Call(Id(Game.Resolve<MainUIViewModel>().ActiveViews.OfType<BuyCardViewModel>().Single()) + " OnDrawCardButtonClicked");

            Assert.True(Game.WaitUntil(() => CardDealer() == CardDealerState.PurchasedCard, 20));
            var purchased = (PurchasedCardViewModel)Game.Screen.Find("PurchasedCardViewModel");
            var after = Cards();
            Assert.True(after[purchased.CardType] > before.GetValueOrDefault(purchased.CardType));
            Assert.Equal(!before.ContainsKey(purchased.CardType), purchased.IsCardNew);
            Assert.True(Game.WaitUntil(() => purchased.CurrentCount == after[purchased.CardType], 5));
        }

        [Fact]
        public void ScoutedCampGivenUpBeforeAnythingFallsIsADefeatWithoutLoot()
        {
            BootToMap("6000000000000003");
            // On the tile of a barbarian camp, which is then the nearest base to scout.
            Walk<BaseBuilding>(bb => bb.Entity.BuildingSkin == BuildingSkinEnum.Barbarian);
            Call("NearbyButtonViewModel OnNearbyButtonPressed");
            Call("MatchmakingViewModel OnScoutButtonClicked");
            Assert.True(Game.WaitUntil(() => BaseView() == BaseViewState.EnemyBaseView, 20));
            var gold = Bars().Gold;

            // The white flag goes up before the troops, on the corners, reach a building.
            Attack(surrender: true);
            Assert.True(Game.WaitUntil(() => BaseView() == BaseViewState.Victory, 20));

            var result = (VictoryViewModel)Game.Screen.Find("VictoryViewModel");
            Game.Wait(4);
            Assert.Equal(BattleOutcome.Defeat, result.BattleOutcome);
            Assert.False(result.FirstStarIsLit);
            Assert.Empty(result.WonResources);
            // Only the battle's cost at great hall level 1 (the data file's 50 gold) is gone.
            Assert.Equal(gold - 50, Bars().Gold);
        }

        [Fact]
        public void AttackOnThePlayersBaseWhileAwayShowsTheBattleResultWhenTheyComeHome()
        {
            const string attacker = "6000000000000004", defender = "6000000000000005";

            BootToMap(attacker);
            // The defender lives far away, where the attacker's scout then finds no other base.
            LocationService.SetPosition(-33.8688f, 151.2093f);
            SwitchTo(defender);
            PlayTutorial();
            var defendersGold = Bars().Gold;
            SwitchTo(attacker);
            OnTheMap();
            Call("NearbyButtonViewModel OnNearbyButtonPressed");
            Call("MatchmakingViewModel OnScoutButtonClicked");
            Assert.True(Game.WaitUntil(() => BaseView() == BaseViewState.EnemyBaseView, 20));
            // After the scout's cost, before the battle's (50 gold at great hall level 1).
            var attackersGold = Bars().Gold - 50;

            // The tutorial's turret, built in real time, holds the troops off neither while built nor
            // after: they bring buildings down, and the replay gives stars and gold.
            Attack();
            UntilTheResult();
            var victory = (VictoryViewModel)Game.Screen.Find("VictoryViewModel");
            Assert.True(Game.WaitUntil(() => victory.WonResources.Count > 0, 5));
            var won = victory.WonResources.Single(rr => rr.ResourceType == ItemTypeEnum.Gold).Quantity;
            Assert.True(victory.IsVictory && victory.FirstStarIsLit);
            Assert.InRange(won, 1, defendersGold);
            Assert.Equal(attackersGold + won, Bars().Gold);

            SwitchTo(defender);
            OnTheMap();
            Assert.Equal(defendersGold - won, Bars().Gold);
            Call("BaseViewButtonViewModel OnBaseButtonPressed");

            var popup = Game.Resolve<NotificationPopupMainViewModel>();
            var result = Game.Resolve<BattleResultViewModel>();
            Assert.True(Game.WaitUntil(() => popup.ActiveViews.Contains(result), 30));
            var entry = Assert.Single(result.BattleRaidEntrys);
            Assert.Equal("Chief" + attacker, entry.UserName);
            Assert.Equal("Defeat", entry.OutcomeText);
        }

        [Fact]
        public void StarsComeForTheTowerHalfAndAllBuildingsButWallsAndTheLastOneEndsTheBattle()
        {
            var battle = new SimpleBattle(120f);
            var hall = Building(BattleBuildingTargetType.GreatHall, 10, ItemTypeEnum.Gold);
            var house = Building(BattleBuildingTargetType.Resource, 2, ItemTypeEnum.None);
            var storage = Building(BattleBuildingTargetType.Resource, 20, ItemTypeEnum.Gold);
            var wall = Building(BattleBuildingTargetType.Wall, 5, ItemTypeEnum.None);
            battle.Initialize(new Dictionary<ItemTypeEnum, int> { [ItemTypeEnum.Gold] = 1000 }, 1, new List<IBattleUnit>(), new[] { hall, house, storage, wall });
            var stars = new List<(int Star, BattleOutcome Outcome)>();
            battle.OnStarEarnedEvent += (star, outcome) => stars.Add((star, outcome));

            foreach (var building in new[] { hall, house, storage })
            {
                building.Damage(building.MaxHealth);
                battle.Tick(0.1f);
            }
            battle.Tick(0.1f);

            Assert.Equal(new[] { (Reward.Tower, BattleOutcome.OneStarVictory), (Reward.FiftyPercent, BattleOutcome.TwoStarVictory), (Reward.HundredPercent, BattleOutcome.ThreeStarVictory) }, stars);
            Assert.True(wall.IsAlive);
            Assert.Equal(BattleState.Finished, battle.BattleState);
            Assert.Equal(BattleOutcome.ThreeStarVictory, battle.BattleOutcome);
        }

        [Fact]
        public void PlunderIsHalfTheTowersDamageAndHalfTheAverageDamageOfTheBuildingsHoldingTheResource()
        {
            var battle = new SimpleBattle(120f);
            var hall = Building(BattleBuildingTargetType.GreatHall, 10, ItemTypeEnum.Gold);
            var treasury = Building(BattleBuildingTargetType.Resource, 2, ItemTypeEnum.Gold);
            var lumberYard = Building(BattleBuildingTargetType.Resource, 20, ItemTypeEnum.Wood);
            battle.Initialize(new Dictionary<ItemTypeEnum, int> { [ItemTypeEnum.Gold] = 1000, [ItemTypeEnum.Wood] = 400, [ItemTypeEnum.Stone] = 100 }, 1, new List<IBattleUnit>(), new[] { hall, treasury, lumberYard });

            hall.Damage(150f);
            treasury.Damage(60f);
            battle.Tick(0.1f);

            // Gold: 500 x 50 % + 500 x (50 % + 20 %) / 2; wood: 200 x 50 % + 200 x 0 %; stone, in
            // no building, by the tower alone: 100 x 50 %.
            Assert.Equal(new Dictionary<ItemTypeEnum, int> { [ItemTypeEnum.Gold] = 425, [ItemTypeEnum.Wood] = 100, [ItemTypeEnum.Stone] = 50 }, battle.ResourcesPlundered);
        }

        [Fact]
        public async Task DefenceHitsAnAttackerInRangeOnceASecondTillItDiesAndTheBattleIsLost()
        {
            var battle = new SimpleBattle(120f);
            var turret = new SimpleBattleBuilding(battle, new GridPosition(10, 10), BattleBuildingTargetType.Defense, 2, 400f, 7f, 1f, 15f, 0f, new[] { AttackTypeEnum.Ground });
            battle.Initialize(new Dictionary<ItemTypeEnum, int>(), 1, new List<IBattleUnit>(), new IBattleBuilding[] { turret, Building(BattleBuildingTargetType.GreatHall, 25, ItemTypeEnum.Gold) });
            // An axeman that does no harm, placed as SimpleBattleHandler places one.
            var axeman = new AsyncPathfindingAttackUnit(battle, new GridPosition(13, 13), 30f, 1f, 1.5f, 0f, 1f, PreferredTargetEnum.Defense, 0f, AttackTypeEnum.Ground);
            battle.AddAttackingUnit(axeman);

            // Off the test's thread, as the game runs its battles (SimpleBattleHandler).
            await Task.Run(() => battle.QuickRun(1f / 60f));

            Assert.False(axeman.IsAlive);
            Assert.Equal(0f, axeman.CurHealth);
            Assert.InRange(battle.CurBattleTime, 1f, 2f);
            Assert.Equal(BattleOutcome.Defeat, battle.BattleOutcome);
        }

        /// <summary>Nodes far apart on the edges of the base, away from its buildings.</summary>
        private static readonly string[] Corners = { "node 1 1", "node 30 30", "node 1 30", "node 30 1", "node 1 15", "node 15 1", "node 30 15", "node 15 30" };

        /// <summary>A building that does not fight back, as SimpleBattleHandler makes one: 300 hit points.</summary>
        private static PassiveBattleBuilding Building(BattleBuildingTargetType type, int at, ItemTypeEnum loot)
        {
            return new PassiveBattleBuilding(type, new GridPosition(at, at), 2, 300f, loot);
        }

        /// <summary>
        /// From the scouted base: the attack button, every ready troop selected in turn and placed
        /// on an empty node, and, if asked, the white flag.
        /// </summary>
        private void Attack(bool surrender = false)
        {
            Call("EnemyBaseViewModel OnAttackButtonPressed");
            var battle = (BattleViewModel)Game.Screen.Find("BattleViewModel");
            Assert.True(Game.WaitUntil(() => BaseView() == BaseViewState.Battle && battle.Battle != null, 10));
            var placed = 0;
            foreach (var type in battle.PreparedTroops.Select(troop => troop.TroopType).ToList())
            {
                // The troops on screen are read anew: the battle may set them up again.
                PreparedTroopViewModel Troop() => battle.PreparedTroops.First(troop => troop.TroopType == type);
                Call(Id(Troop()) + " OnTroopPressed");
                while (Troop().Count > 0)
                {
                    // A node of its own for each troop, on the corner of the grid away from the buildings.
                    var count = Troop().Count;
                    Assert.StartsWith("touched", Game.Execute(Corners[placed++])[0]);
                    Assert.True(Game.WaitUntil(() => Troop().Count < count, 5));
                    // A moment between taps: the camera takes taps in a row for a finger dragged.
                    Game.Wait(0.2f);
                }
            }
            if (surrender)
            {
                Call("BattleViewModel SurrenderFromBattle");
            }
        }

        /// <summary>
        /// Runs the battle to its result screen; each star banner ends as its animation's events
        /// would (the start plays no animations).
        /// </summary>
        private void UntilTheResult()
        {
            var battle = (BattleViewModel)Game.Screen.Find("BattleViewModel");
            Assert.True(Game.WaitUntil(() =>
            {
                if (!battle.CanShowNextBanner)
                {
                    Call("BattleViewModel SetCanShowNextBanner");
                    Call("BattleViewModel LightNextStar");
                    Call("BattleViewModel SetStarFinishedMoving");
                }
                return BaseView() == BaseViewState.Victory;
            }, 130));
        }

        /// <summary>Another phone: a player signs in afresh, from the user agreement.</summary>
        private void SwitchTo(string facebookUserId)
        {
            PlayerPrefs.DeleteAll();
            SignIn(facebookUserId);
        }

        /// <summary>The player walks (the phone's GPS) to a building on the map.</summary>
        private T Walk<T>(Func<T, bool> which) where T : MapBuilding
        {
            T building = null;
            Until(() => (building = MapBuildings<T>().FirstOrDefault(which)) != null, 20);
            WalkTo(building.transform.position);
            return building;
        }

        /// <summary>The player's troop cards by type, and how many of each.</summary>
        private Dictionary<ItemTypeEnum, uint> Cards()
        {
            Dictionary<ItemTypeEnum, uint> cards = null;
            Game.Run(() => Game.Resolve<IPlayerInventory>().GetCardItems().Done(items => cards = items.ToDictionary(cc => cc.MercenaryType, cc => cc.Count)));
            Assert.True(Game.WaitUntil(() => cards != null, 5));
            return cards;
        }

        private static CardDealerState? CardDealer()
        {
            return Host.Find<CardDealerStateMachine>()?.StateMachine?.State;
        }
    }
}
