// The boot, from the project's own installers in the example's scene (Example.Scene through
// Example.Host) against the server stand-in started once in this process. Players are told apart
// by their Facebook user id.
using System;
using System.IO;
using System.Linq;
using Example;
using Facebook.Unity;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using Ixnovio.Tutorial;
using Ixnovio.Tutorial.UI;
using UnityEngine;
using Xunit;

namespace Ixnovio.Tests
{
    public class BootTests : IClassFixture<BootTests.Server>, IDisposable
    {
        public class Server
        {
            public Server()
            {
                // The game's and the server's log are not kept: nothing reads the test host's
                // output, which would fill up and hold the writers.
                EngineHost.LogSink = (type, message) => { };
                Console.SetOut(TextWriter.Null);
                Console.SetError(TextWriter.Null);
                Host.StartServer();
            }
        }

        private readonly Host _host = new Host(paced: false);

        public BootTests()
        {
            PlayerPrefs.DeleteAll();
            FacebookHost.CancelLogin = false;
            LocationService.SetPosition(52.5212f, 13.4061f);
        }

        public void Dispose()
        {
            _host.Dispose();
        }

        [Fact]
        public void FirstTimePlayerReachesTheTutorialsFirstStage()
        {
            SignIn("2000000000000001");

            Assert.True(_host.WaitUntil(() => Stage() == 1 && Page() == "Welcome, chieftain!", 60));
        }

        [Fact]
        public void PlayerWhoFinishedTheTutorialReachesTheMapWithTheirBase()
        {
            SignIn("2000000000000002");
            PlayTutorial();

            Assert.True(_host.WaitUntil(() => Host.Find<MainStateMachine>().MainGameStateMachine.State == GameState.MappingView
                && Host.Find<MappingStateMachine>().StateMachine.State == MappingState.Default
                && Resources.FindObjectsOfTypeAll(typeof(BaseBuilding)).OfType<BaseBuilding>().Any(bb => bb.Entity.IsPlayers), 60));
        }

        [Fact]
        public void SceneReloadLogsInWithTheKeptToken()
        {
            SignIn("2000000000000003");
            Assert.True(_host.WaitUntil(() => Stage() == 1, 60));

            // A second Facebook sign-in would now be refused and end logged out.
            FacebookHost.CancelLogin = true;
            _host.Run(() => _host.Resolve<ResetSignal>().Fire());

            Assert.True(_host.WaitUntil(() => Stage() == 1, 60));
            Assert.Equal(AuthenticationState.TutorialDynamic, Auth());
        }

        [Fact]
        public void RefusedSignInEndsLoggedOut()
        {
            FacebookHost.CancelLogin = true;
            SignIn("2000000000000004");

            _host.Wait(3);
            Assert.Equal(AuthenticationState.LoggedOut, Auth());
            Assert.Contains("LoggedOutViewModel", _host.Execute("get AuthenticationUIViewModel ActiveViews")[0]);
            Assert.False(_host.Resolve<IJwtProvider>().HasJwt);
        }

        /// <summary>Boots a new player through the user agreement to the Facebook sign-in button.</summary>
        private void SignIn(string facebookUserId)
        {
            FacebookHost.UserId = facebookUserId;
            _host.Load();
            Assert.True(_host.WaitUntil(() => Auth() == AuthenticationState.UserAgreement, 60));
            Call("UserAgreementViewModel OnAgreeButtonPressed");
            Assert.True(_host.WaitUntil(() => Auth() == AuthenticationState.LoggedOut, 5));
            Call("LoggedOutViewModel OnFacebookLoginButtonClicked");
        }

        /// <summary>The data file's three stages: two pages of story, the nickname, a tap.</summary>
        private void PlayTutorial()
        {
            Assert.True(_host.WaitUntil(() => Page() == "Welcome, chieftain!", 60));
            Call("CharacterTextViewModel OnButtonPressed");
            Assert.True(_host.WaitUntil(() => Page() == "First, tell me your name.", 10));
            Call("CharacterTextViewModel OnButtonPressed");
            Assert.True(_host.WaitUntil(() => Stage() == 2 && _host.Screen.Find("AlertViewModel") != null, 10));
            _host.Execute("set AlertViewModel InputText Chief");
            Call("AlertViewModel OnAcceptButtonPressed");
            Assert.True(_host.WaitUntil(() => _host.Resolve<TutorialViewModel>().CenterText == "Your city awaits. Tap to begin.", 10));
            Call("TutorialViewModel OnContinuePressed");
        }

        private void Call(string command)
        {
            var answer = _host.Execute("call " + command)[0];
            Assert.StartsWith("called", answer);
        }

        private static AuthenticationState? Auth()
        {
            return Host.Find<AuthenticationStateMachine>()?.StateMachine?.State;
        }

        /// <summary>The story page on screen.</summary>
        private string Page()
        {
            return (_host.Screen.Find("CharacterTextViewModel") as CharacterTextViewModel)?.Text;
        }

        private uint? Stage()
        {
            return _host.Resolve<ITutorialService>().CurrentStage?.TutorialStage;
        }
    }
}
