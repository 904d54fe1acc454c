using System.Linq;
using Example;
using Facebook.Unity;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Signals;
using UnityEngine;
using Xunit;

namespace Ixnovio.Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void PlayerWhoFinishedTheTutorialReachesTheMapWithTheirBase()
        {
            BootToMap("2000000000000002");

            Assert.True(Game.WaitUntil(() => Resources.FindObjectsOfTypeAll(typeof(BaseBuilding)).OfType<BaseBuilding>().Any(bb => bb.Entity.IsPlayers), 60));
        }

        [Fact]
        public void SceneReloadLogsInWithTheKeptToken()
        {
            SignIn("2000000000000003");
            Assert.True(Game.WaitUntil(() => Stage() == 1, 60));

            // A second Facebook sign-in would now be refused and end logged out.
            FacebookHost.CancelLogin = true;
            Game.Run(() => Game.Resolve<ResetSignal>().Fire());

            Assert.True(Game.WaitUntil(() => Stage() == 1, 60));
            Assert.Equal(AuthenticationState.TutorialDynamic, Auth());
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
    }
}
