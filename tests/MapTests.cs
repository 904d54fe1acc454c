using System.Globalization;
using System.Linq;
using Example;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Time;
using Mapbox.Unity.Utilities;
using UnityEngine;
using Xunit;

namespace Ixnovio.Tests
{
    /// <summary>
    /// The world map: claiming land, outposts, moving with the phone, loot crates, the daily chest,
    /// the player's tasks and profile.
    /// </summary>
    public class MapTests : GameTest
    {
        // Land claims and outposts.

        [Fact]
        public void ClaimedLandGetsTheOutpostChosenOnTheParcelTapped()
        {
            BootToMap("5000000000000001");

            ClaimLand(BuildingTypeEnum.LumberMillOutpost);

            Assert.True(Game.WaitUntil(() => OwnOutposts().Any(oo => oo.IsUnderConstruction), 10));
            // The new player's first outpost and this one.
            Assert.Equal(2, ((LandClaimButtonViewModel)Game.Screen.Find("LandClaimButtonViewModel")).CurVacancyCount);
        }

        [Fact]
        public void OutpostUnderConstructionIsFinishedWithRunesFromItsPanel()
        {
            BootToMap("5000000000000002");
            var outpost = BuildOutpost();
            var due = outpost.Entity.LevelAvailableAt;

            OpenOutpost(outpost);
            FinishWithRunes();
            NextSession();

            // Beside the new player's first outpost; the land and the lumber mill cost 100 gold
            // each, its minute a rune (none if the real minute ran out before the rune finish).
            Assert.True(Game.WaitUntil(() => OwnOutposts().Length == 2, 10));
            Assert.DoesNotContain(OwnOutposts(), oo => oo.IsUnderConstruction);
            Assert.Equal(300, Bars().Gold);
            Assert.True(Bars().Runes == 49 || Bars().Runes == 50 && IxnovioTime.UtcNow >= due);
        }

        [Fact]
        public void OutpostUpgradeWaitsForTheGreatHallLevelItsNextLevelNeeds()
        {
            // The new player's first outpost, built.
            BootToMap("5000000000000008");
            var outpost = OwnOutposts().Single();
            WalkTo(outpost.transform.position);
            OpenOutpost(outpost);

            Call("PlayerOutpostViewModel ShowUpgrade");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.OutpostUpgrade, 5));
            var upgrade = (OutpostUpgradeViewModel)Game.Screen.Find("OutpostUpgradeViewModel");
            Assert.True(upgrade.GHUpgradeRequired);
            Assert.Equal(2, upgrade.GHLevelRequired);
            Assert.False(upgrade.EnableUpgradeButton);
            Call("OutpostUpgradeViewModel OnUpgradePressed");
            Game.Wait(1);

            Assert.Equal(MappingState.OutpostUpgrade, Mapping());
            Assert.Equal(1, outpost.Entity.BuildingLevel);
        }

        [Fact]
        public void FullOutpostIsCollectedFromTheAlertOnTheFirstMap()
        {
            // The alert, closed at the tutorial's end, comes up again at the next sign-in.
            BootToMap("5000000000000011");
            Game.Execute("reload");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.ShowOutpostCollectAlert, 60));
            Assert.Equal(500, ((OutpostCollectionAlertViewModel)Game.Screen.Find("OutpostCollectionAlertViewModel")).WoodAmount);

            Call("OutpostCollectionAlertViewModel CollectAllOutposts");

            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.Default && Bars().Wood == 1000, 10));
        }

        [Fact]
        public void BaseOutpostListPadsTheOutpostsWithOpenThenLockedPlotsToTwelveRows()
        {
            BootToMap("5000000000000009");
            // The first outpost collected on the map stays one row.
            Call("ResourceCollectionBubbleViewModel OnBubblePressed");
            Assert.True(Game.WaitUntil(() => Bars().Wood == 1000, 5));
            OpenBase();

            Call("OutpostsButtonViewModel OnOutpostsButtonPressed");

            Assert.True(Game.WaitUntil(() => BaseView() == BaseViewState.Outposts, 5));
            var list = View<OutpostsViewModel>().OutpostEntryList;
            Assert.True(Game.WaitUntil(() => list.Count == 12, 5));
            // Three land claims, one of them the base's: the first outpost, one open plot, then locked ones.
            Assert.Equal(BuildingTypeEnum.LumberMillOutpost, list[0].BuildingTypeEnum);
            Assert.True(list[1].IsVacancy && !list[1].IsLocked);
            Assert.All(list.Skip(2), ee => Assert.True(ee.IsVacancy && ee.IsLocked));
        }

        [Fact]
        public void DeletedOutpostsParcelIsClaimedAgainAtOnce()
        {
            // The second lumber mill, the most the player may have, deleted from the base's list.
            BootToMap("5000000000000013");
            var outpost = BuildOutpost();
            OpenBase();
            Call("OutpostsButtonViewModel OnOutpostsButtonPressed");
            Assert.True(Game.WaitUntil(() => BaseView() == BaseViewState.Outposts, 5));
            var list = View<OutpostsViewModel>().OutpostEntryList;
            Assert.True(Game.WaitUntil(() => list.Count == 12 && list[1].BuildingTypeEnum == BuildingTypeEnum.LumberMillOutpost, 5));

            Game.Run(() => list[1].OnDeleteButtonPressed());
            Accept("Question?");
            // The freed plot is the last open row, before the locked ones.
            Assert.True(Game.WaitUntil(() => list.Count == 12 && list[1].IsVacancy && !list[1].IsLocked && list[2].IsLocked, 5));
            Call("OutpostsViewModel OnExitButtonPressed");
            Call("WorldButtonViewModel OnWorldButtonPressed");
            OnTheMap();
            ClaimLand(BuildingTypeEnum.LumberMillOutpost);

            Assert.True(Game.WaitUntil(() => OwnOutposts().Any(oo => oo != outpost && oo.Entity.ParcelId == outpost.Entity.ParcelId), 10));
        }

        [Fact]
        public void RaidedOutpostOfAnotherPlayerGivesItsStoreAndIsShieldedFromTheNextRaid()
        {
            BootToMap("5000000000000012");
            Outpost outpost = null;
            Assert.True(Game.WaitUntil(() => (outpost = MapBuildings<Outpost>().FirstOrDefault(oo => !oo.Entity.IsPlayers)) != null, 10));
            WalkTo(outpost.transform.position);
            Tap(outpost);
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.Outposts, 5));
            var panel = (EnemyOutpostViewModel)Game.Screen.Find("EnemyOutpostViewModel");
            Assert.True(Game.WaitUntil(() => panel.CanRaid, 5));
            var wood = Bars().Wood + (int)panel.ResourceAmount;

            Call("EnemyOutpostViewModel Raid");

            Assert.True(Game.WaitUntil(() => Bars().Wood == wood && panel.HasShield && !panel.CanRaid, 10));
        }

        // Moving on the map.

        [Fact]
        public void MovingThePhoneWalksThePlayerOntoTheNewTileWithItsNeighbours()
        {
            BootToMap("5000000000000003");
            var player = Host.Find<MapPlayer>().transform;
            var start = player.position;

            // Two tiles east (a tile at zoom 16 spans 360 / 2^16 degrees of longitude).
            Game.Execute("gps 52.5212 13.4171");

            Assert.True(Game.WaitUntil(() => Vector3.Distance(player.position, start + East(13.4061, 13.4171)) < 1f, 15));
            var tile = Conversions.MetersToTile(Conversions.LatLonToMeters(52.5212, 13.4171), 16);
            Assert.True(Shown(tile) && Shown(tile + new Vector2(1, 0)) && Shown(tile + new Vector2(0, 1)));
            Assert.False(Shown(tile - new Vector2(3, 0)));
            Call("NearbyButtonViewModel OnNearbyButtonPressed");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.Nearby && Shows<MatchmakingViewModel>(), 5));
        }

        [Fact]
        public void MapStopsFollowingThePhoneWhileItTravelsFast()
        {
            BootToMap("5000000000000010");
            var player = Host.Find<MapPlayer>().transform;
            var start = player.position;

            // A fix where the player stands (the speed is measured from the fix before), then fixes
            // 20 m apart a few milliseconds from each other: far faster than on foot.
            for (var step = 0; step <= 4; step++)
            {
                Game.Execute($"gps 52.5212 {(13.4061 + step * 0.0003).ToString(CultureInfo.InvariantCulture)}");
                Game.Step();
            }
            Game.Wait(3);
            Assert.True(Vector3.Distance(player.position, start + East(13.4061, 13.4073)) < 1f);
            Game.Execute("gps 52.5212 13.4091");
            Game.Wait(5);

            Assert.True(Vector3.Distance(player.position, start + East(13.4061, 13.4073)) < 1f);
        }

        // Loot.

        [Fact]
        public void TappedLootCrateOpensWithItsLootInTheInventory()
        {
            BootToMap("5000000000000004");
            Assert.True(Game.WaitUntil(() => Crates().Any(), 10));
            var crate = Crates().First();
            WalkTo(crate.transform.position);
            // A crate that could not be opened opens on the next tap.
            Offline(true);
            Tap(crate);
            Game.Wait(3);
            Offline(false);

            Tap(crate);

            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.LootCrate && Bars().Gold == 550 && Bars().Wood == 550, 10));
        }

        [Fact]
        public void DailyChestOpenedFromTheProfileFillsTheInventory()
        {
            BootToMap("5000000000000005");
            var profile = OpenProfile();
            Assert.True(Game.WaitUntil(() => profile.DailyChestList.Any(cc => cc.CanClaim), 5));
            // A claim that fails opens the pressed chest again, and no other.
            var claimable = profile.DailyChestList.Where(cc => cc.CanClaim).ToList();
            Offline(true);
            Game.Run(() => claimable[0].OnChestPressed());
            Game.Wait(3);
            Offline(false);
            Assert.Equal(claimable, profile.DailyChestList.Where(cc => cc.CanClaim));

            Game.Run(() => profile.DailyChestList.First(cc => cc.CanClaim).OnChestPressed());

            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.LootCrate && Bars().Gold == 600 && Bars().Runes == 51, 10));
            Assert.True(Game.WaitUntil(() => profile.DailyChestList.First().Claimed, 5));
            Assert.DoesNotContain(profile.DailyChestList, cc => cc.CanClaim);
        }

        [Fact]
        public void TapOnThePlayersOwnSpotLeavesTheDailyChestShut()
        {
            BootToMap("5000000000000030");
            Game.Wait(3);

            var spot = Camera.main.WorldToScreenPoint(Host.Find<MapPlayer>().transform.position);
            Game.Execute($"touch {spot.x} {spot.y}");
            Game.Wait(2);

            Assert.NotEqual(MappingState.LootCrate, Mapping());
        }

        // The profile.

        [Fact]
        public void ReachedTaskPaysItsTierRewardAndMovesToTheNextTier()
        {
            BootToMap("5000000000000006");
            var profile = OpenProfile();
            Assert.True(Game.WaitUntil(() => profile.TaskList.Any(), 5));
            var task = profile.TaskList.Single(tt => tt.AchievementType == AchievementTypeEnum.EmpireBuilder);
            Assert.True(task.CanCollect);

            Game.Run(() => task.OnCollectButtonPressed());

            Assert.True(Game.WaitUntil(() => Bars().Gold == 600 && task.Tier == 2 && !task.CanCollect, 5));
        }

        [Fact]
        public void AvatarChosenInTheProfileIsThePlayersAfterAReload()
        {
            BootToMap("5000000000000007");
            OpenProfile();
            Call("UserProfileViewModel OnAvatarButtonPressed");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.UserAvatarSelection, 5));
            var avatars = (AvatarSelectionViewModel)Game.Screen.Find("AvatarSelectionViewModel");
            Assert.True(Game.WaitUntil(() => avatars.PortraitList.Any(pp => pp.IsSelected), 5));

            Call("AvatarSelectionViewModel OnRightArrowPressed");
            Assert.True(Game.WaitUntil(() => avatars.PortraitList.Single(pp => pp.IsSelected).PortraitID == 2, 5));
            Call("AvatarSelectionViewModel Continue");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.UserProfile, 5));
            NextSession();

            var profile = OpenProfile();
            Assert.True(Game.WaitUntil(() => profile.ProfilePicture?.name == "avatar2", 5));
        }

        /// <summary>
        /// The land claim button, its alert accepted, the outpost chosen in the build menu, a
        /// parcel around the player touched and the claim confirmed.
        /// </summary>
        private void ClaimLand(BuildingTypeEnum outpost)
        {
            Assert.True(Game.WaitUntil(() => ((LandClaimButtonViewModel)Game.Screen.Find("LandClaimButtonViewModel")).LandClaimButtonActive, 10));
            Call("LandClaimButtonViewModel OnLandClaimButtonPressed");
            Accept("Claim Land");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.MapBuildMenu, 5));
            var menu = (OutpostBuildMenuViewModel)Game.Screen.Find("OutpostBuildMenuViewModel");
            Game.Run(() => menu.BuildListEntries.First(ee => ee.EntryType == outpost).OnPurchaseButtonPressed());
            // The parcels' price tags come up one ring after the other.
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.LandClaim && Parcels().Any(), 5));
            Game.Wait(2);
            // A parcel no building on the map (other players' too) stands in front of.
            var parcel = Parcels().Select(pp => Camera.main.WorldToScreenPoint(pp.transform.position))
                .First(ss => Physics.Raycast(Camera.main.ScreenPointToRay(ss), out var hit, 5000f, ~(1 << LayerMask.NameToLayer("UI"))) && hit.collider.name == "Button");
            Assert.Contains("on 'Button'", Game.Execute($"touch {parcel.x} {parcel.y}")[0]);
            Assert.True(((LandClaimViewModel)Game.Screen.Find("LandClaimViewModel")).ConfirmButtonActive);
            Call("LandClaimViewModel OnConfirmButtonPressed");
        }

        private static ParcelPriceViewModel[] Parcels()
        {
            return Resources.FindObjectsOfTypeAll(typeof(ParcelPriceViewModel)).OfType<ParcelPriceViewModel>()
                .Where(pp => pp.gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>A lumber mill on land claimed next to the player, as it stands on the map.</summary>
        private Outpost BuildOutpost()
        {
            ClaimLand(BuildingTypeEnum.LumberMillOutpost);
            Assert.True(Game.WaitUntil(() => OwnOutposts().Any(oo => oo.IsUnderConstruction), 10));
            return OwnOutposts().Single(oo => oo.IsUnderConstruction);
        }

        private void OpenOutpost(Outpost outpost)
        {
            Tap(outpost);
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.PlayerOutpost, 5));
        }

        /// <summary>The outpost panel's speed-up, its alert accepted; the map is back to its default state.</summary>
        private void FinishWithRunes()
        {
            Call("PlayerOutpostViewModel OnSpeedUpButtonPressed");
            Accept("Complete Construction?");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.Default, 5));
        }

        private UserProfileViewModel OpenProfile()
        {
            Call("UserProfileButtonViewModel OnUserProfileButtonPressed");
            Assert.True(Game.WaitUntil(() => Mapping() == MappingState.UserProfile, 5));
            return (UserProfileViewModel)Game.Screen.Find("UserProfileViewModel");
        }

        /// <summary>How far east on the map a move from one longitude to another is, at the start's latitude.</summary>
        private static Vector3 East(double fromLongitude, double toLongitude)
        {
            return new Vector3((float)(Conversions.LatLonToMeters(52.5212, toLongitude).x - Conversions.LatLonToMeters(52.5212, fromLongitude).x), 0f, 0f);
        }

        private static bool Shown(Vector2 tile)
        {
            return Host.Find<Mapper>().TryGetTile(tile, out var mapTile) && mapTile.GameObject.activeInHierarchy;
        }

        /// <summary>Whether the main UI shows a view of this type.</summary>
        private bool Shows<T>()
        {
            return ((MainUIViewModel)Game.Screen.Find("MainUIViewModel")).ActiveViews.OfType<T>().Any();
        }

        private static Outpost[] OwnOutposts()
        {
            return MapBuildings<Outpost>().Where(oo => oo.Entity.IsPlayers).ToArray();
        }

        /// <summary>The loot crates on the map (the daily one is the profile's).</summary>
        private static LootCrate[] Crates()
        {
            return MapBuildings<LootCrate>().Where(cc => !(cc is DailyLootCrate) && cc.gameObject.activeInHierarchy).ToArray();
        }
    }
}
