using System;
using System.Collections.Generic;
using System.Linq;
using Advertisements;
using Example;
using Facebook.Unity;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.NotificationData;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Ixnovio.Tests
{
    /// <summary>
    /// The session around the game: boot and the version gate, the user agreement, logging out,
    /// purchases, reward ads, pushes and the connectivity reset.
    /// </summary>
    public class SessionTests : GameTest
    {
        // Boot, asset download and version gate.

        [Fact]
        public void NewDeviceDownloadsTheAssetsAndAsksForTheUserAgreement()
        {
            FacebookHost.UserId = "3000000000000001";
            Game.Load();

            Until(() => Auth() == AuthenticationState.UserAgreement && !Game.Resolve<LoadingScreenViewModel>().IsActive, 60);
            Assert.Contains("UserAgreementViewModel", Game.Execute("get AuthenticationUIViewModel ActiveViews")[0]);
            string title = null;
            Game.Resolve<ITextProvider>().GetText("TutorialNameTitle").Done(text => title = text);
            Assert.Equal("Your name", title);
        }

        [Fact]
        public void OutdatedClientIsSentToTheStore()
        {
            // The version manifest decides, and the server wants 1.0.0.
            WithClient("0.9.0", Configuration.CurApiManifestUrl, () =>
            {
                FacebookHost.UserId = "3000000000000002";
                Game.Load();
                Until(() => Auth() == AuthenticationState.ClientRequiresUpdate, 60);
                Assert.Contains("UpgradeRequiredViewModel", Game.Execute("get AuthenticationUIViewModel ActiveViews")[0]);

                Call("UpgradeRequiredViewModel OnUpgradeButtonClicked");
                Until(() => Application.OpenedUrls.LastOrDefault() == "market://details?id=" + Application.identifier, 5);
            });
        }

        [Fact]
        public void UnreachableVersionManifestBlocksTheGame()
        {
            WithClient(Application.version, Configuration.CurApiManifestUrl + "missing/", () =>
            {
                FacebookHost.UserId = "3000000000000003";
                Game.Load();
                Until(() => Auth() == AuthenticationState.ClientRequiresUpdate, 60);
                Assert.Contains("UpgradeRequiredViewModel", Game.Execute("get AuthenticationUIViewModel ActiveViews")[0]);
            });
        }

        [Fact]
        public void RefusedSignInEndsLoggedOut()
        {
            FacebookHost.CancelLogin = true;
            SignIn("2000000000000004");

            Game.Wait(3);
            Assert.Equal(AuthenticationState.LoggedOut, Auth());
            Assert.Contains("LoggedOutViewModel", Game.Execute("get AuthenticationUIViewModel ActiveViews")[0]);
            Assert.False(Game.Resolve<IJwtProvider>().HasJwt);
        }

        // User agreement.

        [Fact]
        public void AgreementIsRememberedAfterReload()
        {
            FacebookHost.UserId = "3000000000000004";
            Game.Load();
            Until(() => Auth() == AuthenticationState.UserAgreement, 60);
            Call("UserAgreementViewModel OnAgreeButtonPressed");

            Game.Execute("reload");

            Until(() => Auth() == AuthenticationState.LoggedOut, 60);
            Assert.Contains("LoggedOutViewModel", Game.Execute("get AuthenticationUIViewModel ActiveViews")[0]);
        }

        [Fact]
        public void TermsOfServiceOpensItsAddress()
        {
            FacebookHost.UserId = "3000000000000014";
            Game.Load();
            Until(() => Auth() == AuthenticationState.UserAgreement, 60);

            Call("UserAgreementViewModel OnTermsOfServicePressed");

            Assert.Equal("https://ixnovio.example/terms-of-service", Application.OpenedUrls.LastOrDefault());
        }

        // Log out.

        [Fact]
        public void LogoutFromTheSettingsDropsTheTokenAndShowsTheLogin()
        {
            BootToMap("3000000000000005");
            Call("UserProfileButtonViewModel OnUserProfileButtonPressed");
            Until(() => Mapping() == MappingState.UserProfile, 10);
            Call("UserProfileViewModel OnSettingsButtonPressed");
            Call("UserSettingsViewModel OnLogoutButtonPressed");
            Accept("Log Out");

            Until(() => Auth() == AuthenticationState.LoggedOut, 30);
            Assert.Contains("LoggedOutViewModel", Game.Execute("get AuthenticationUIViewModel ActiveViews")[0]);
            Assert.False(Game.Resolve<IJwtProvider>().HasJwt);
        }

        [Fact]
        public void KeptTokenTheServerRefusesLogsOut()
        {
            SignIn("3000000000000006");
            Until(() => Stage() == 1, 60);
            Game.Resolve<IJwtProvider>().PlayerJwt = "a.token.the-server-never-issued";

            Game.Execute("reload");

            Until(() => Auth() == AuthenticationState.LoggedOut, 60);
            Assert.False(Game.Resolve<IJwtProvider>().HasJwt);
        }

        // In-app purchase.

        [Fact]
        public void PaidRunePurchaseIsKeptByTheServer()
        {
            BootToMap("3000000000000007");
            var runes = Bars().Runes;
            OpenShop();

            StandardPurchasingModule.NextPurchasePaid = true;
            Buy(InAppPurchaseTypeEnum.HandfulOfRunes);
            Until(() => Bars().Runes == runes + 80 && Game.Resolve<InAppPurchaseShopViewModel>().IsAllowedToPurchase, 10);

            NextSession();
            Until(() => Bars().Runes == runes + 80, 10);
        }

        [Fact]
        public void UnpaidPurchaseLeavesTheRunes()
        {
            BootToMap("3000000000000008");
            var runes = Bars().Runes;
            OpenShop();

            Buy(InAppPurchaseTypeEnum.BagOfRunes);

            Game.Wait(2);
            Assert.Equal(runes, Bars().Runes);
            Assert.True(Game.Resolve<InAppPurchaseShopViewModel>().IsAllowedToPurchase);
        }

        // Reward ads (the Great Hall's tax collection).

        [Fact]
        public void WatchedTaxAdCollectsTheTax()
        {
            OpenTaxAlert("3000000000000009");
            var gold = Bars().Gold;
            var tax = TaxAlert().GoldAmount;
            var shown = AdNetwork.Shown.Count;
            Assert.True(tax > 0);

            Call("TaxCollectionAlertViewModel WatchAd");

            // The data file's boost multiplier (2) times what the alert showed and what built up since.
            Until(() => BaseView() == BaseViewState.PlayerBaseView && Bars().Gold >= gold + 2 * tax, 10);
            Assert.InRange(Bars().Gold, gold + 2 * tax, gold + 2 * (tax + TaxesSoFar()));
            Assert.Equal(shown + 1, AdNetwork.Shown.Count);
        }

        [Fact]
        public void NoAdReadyCollectsNothing()
        {
            OpenTaxAlert("3000000000000010");
            var gold = Bars().Gold;
            AdNetwork.Ready = false;
            try
            {
                Call("TaxCollectionAlertViewModel WatchAd");
                Game.Wait(2);
            }
            finally
            {
                AdNetwork.Ready = true;
            }

            Assert.Equal(gold, Bars().Gold);
            Assert.Equal(BaseViewState.ShowTaxCollectionAlert, BaseView());
            Assert.False(TaxAlert().HasCollected);
        }

        // Notifications.

        [Fact]
        public void PushOfAnAttackOnTheBaseShowsTheBattleResult()
        {
            // A new phone: its push id reaches the server once the player signs in.
            OneSignal.SetUserId(null);
            BootToMap("3000000000000011");
            var attack = new NotificationDataProto
            {
                NotificationType = (uint)NotificationTypeEnum.PlayerBaseAttacked,
                Identifier = Guid.NewGuid().ToString(),
                RaiderUserName = "Raider",
                RaidedAt = DateTime.UtcNow,
                Outcome = (uint)Ixnovio.Communication.Protobuf.Battle.BattleOutcome.Defeat,
                UpdatedPlayerInventory = new List<ResourceProto> { new ResourceProto { ResourceType = (uint)ItemTypeEnum.Gold, ResourceValue = 32 } }
            };

            Push(attack);

            var popup = Game.Resolve<BattleResultViewModel>();
            Until(() => Game.Resolve<NotificationPopupMainViewModel>().ActiveViews.Contains(popup), 10);
            Assert.Equal("Raider", Assert.Single(popup.BattleRaidEntrys).UserName);
            Assert.Equal(32, Bars().Gold);
        }

        [Fact]
        public void NewDevicesPushIdReachesTheServerAfterSignIn()
        {
            // A device that has not subscribed yet: the game is told its id once it has one.
            OneSignal.SetUserId(null);
            SignIn("3000000000000015");

            Until(() => Game.Execute("phone").Any(line => line.StartsWith("push id: ") && line.Contains("the server keeps it")), 30);
        }

        [Fact]
        public void PushOfARaidOnAnOutpostShowsWhatWasLooted()
        {
            OneSignal.SetUserId(null);
            BootToMap("3000000000000020");
            var raid = new NotificationDataProto
            {
                NotificationType = (uint)NotificationTypeEnum.PlayerOutpostRaided,
                Identifier = Guid.NewGuid().ToString(),
                RaiderUserName = "Raider",
                RaidedAt = DateTime.UtcNow,
                ResourcesRaided = new List<ResourceProto> { new ResourceProto { ResourceType = (uint)ItemTypeEnum.Wood, ResourceValue = 200 } }
            };

            Push(raid);

            var popup = Game.Resolve<OutpostLootedViewModel>();
            Until(() => Game.Resolve<NotificationPopupMainViewModel>().ActiveViews.Contains(popup), 10);
            Assert.Equal(200, Assert.Single(popup.LootedEntrys).LootedAmount);
        }

        // Connectivity and reset.

        [Fact]
        public void RetryAfterTheNetworkReturnsSignsInWithTheKeptToken()
        {
            SignIn("3000000000000012");
            Until(() => Game.Resolve<IJwtProvider>().HasJwt, 30);
            var connectivity = Host.Find<InternetConnectivityViewModel>();
            Offline(true);
            try
            {
                Until(() => connectivity.ScreenIsActive, 30);
            }
            finally
            {
                Offline(false);
            }
            Until(() => connectivity.ButtonIsActive, 15);

            // A new Facebook sign-in would be refused: only the kept token can sign in.
            FacebookHost.CancelLogin = true;
            Call("InternetConnectivityViewModel OnRetryButtonPressed");

            Until(() => Stage() == 1 && Page() == "Welcome, chieftain!", 60);
            Assert.NotSame(connectivity, Host.Find<InternetConnectivityViewModel>());
            Assert.False(Host.Find<InternetConnectivityViewModel>().ScreenIsActive);
        }

        [Fact]
        public void NetworkLostInPlayShowsTheOverlayAfterTwoFailedChecksAndRetryOnlyHidesIt()
        {
            BootToMap("3000000000000013");
            var connectivity = Host.Find<InternetConnectivityViewModel>();
            Offline(true);
            try
            {
                // A check every 5 s: one failed check is not enough.
                Game.Wait(4.9f);
                Assert.False(connectivity.ScreenIsActive);
                Until(() => connectivity.ScreenIsActive, 6);
            }
            finally
            {
                Offline(false);
            }
            Until(() => connectivity.ButtonIsActive, 10);

            Call("InternetConnectivityViewModel OnRetryButtonPressed");

            Game.Wait(1);
            Assert.False(connectivity.ScreenIsActive);
            Assert.Same(connectivity, Host.Find<InternetConnectivityViewModel>());
            Assert.Equal(MappingState.Default, Mapping());
        }

        /// <summary>Runs the steps as another client version against another version manifest.</summary>
        private static void WithClient(string version, string manifestUrl, Action steps)
        {
            var (oldVersion, oldManifest) = (Application.version, Configuration.CurApiManifestUrl);
            Application.version = version;
            Configuration.CurApiManifestUrl = manifestUrl;
            try
            {
                steps();
            }
            finally
            {
                (Application.version, Configuration.CurApiManifestUrl) = (oldVersion, oldManifest);
            }
        }

        /// <summary>The server records a notification for the player, as an attack or a raid does, and pushes it to the phone.</summary>
        private static void Push(NotificationDataProto notification)
        {
            var world = GameServer.Program.World;
            lock (world.Lock)
            {
                world.Notify(world.PlayersByFb[FacebookHost.UserId], notification);
            }
        }

        private void OpenShop()
        {
            Call("ResourceBarsViewModel OnRuneIconPressed");
            Until(() => Mapping() == MappingState.InAppPurchaseShop && Game.Resolve<InAppPurchaseShopViewModel>().ShopEntries.Count == 6, 10);
        }

        /// <summary>Presses the purchase button of the shop's entry of that type.</summary>
        private void Buy(InAppPurchaseTypeEnum type)
        {
            Call(Id(Game.Resolve<InAppPurchaseShopViewModel>().ShopEntries.Single(ee => ee.InAppPurchaseType == type)) + " OnPurchaseButtonClicked");
        }

        private TaxCollectionAlertViewModel TaxAlert()
        {
            return (TaxCollectionAlertViewModel)Game.Screen.Find("TaxCollectionAlertViewModel");
        }
    }
}
