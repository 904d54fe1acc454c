// The base of the job tests: each test boots the game from the project's own installers in the
// example's scene (Example.Scene through Example.Host) against the server stand-in, started once in
// this process. Players are told apart by their Facebook user id. The engine is one per process, so
// the tests run one after another.
using System;
using System.IO;
using Example;
using Facebook.Unity;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using Ixnovio.Tutorial;
using Ixnovio.Tutorial.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixnovio.Tests
{
    public class Server
    {
        public Server()
        {
            // The game's and the server's log are not kept: nothing reads the test host's output,
            // which would fill up and hold the writers.
            EngineHost.LogSink = (type, message) => { };
            Console.SetOut(TextWriter.Null);
            Console.SetError(TextWriter.Null);
            Host.StartServer();
        }
    }

    public abstract class GameTest : IClassFixture<Server>, IDisposable
    {
        protected readonly Host Game = new Host(paced: false);

        protected GameTest()
        {
            PlayerPrefs.DeleteAll();
            FacebookHost.CancelLogin = false;
            LocationService.SetPosition(52.5212f, 13.4061f);
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        /// <summary>Boots a new player through the user agreement to the Facebook sign-in button.</summary>
        protected void SignIn(string facebookUserId)
        {
            FacebookHost.UserId = facebookUserId;
            Game.Load();
            Assert.True(Game.WaitUntil(() => Auth() == AuthenticationState.UserAgreement, 60));
            Call("UserAgreementViewModel OnAgreeButtonPressed");
            Assert.True(Game.WaitUntil(() => Auth() == AuthenticationState.LoggedOut, 5));
            Call("LoggedOutViewModel OnFacebookLoginButtonClicked");
        }

        /// <summary>The data file's three stages: two pages of story, the nickname, a tap.</summary>
        protected void PlayTutorial()
        {
            Assert.True(Game.WaitUntil(() => Page() == "Welcome, chieftain!", 60));
            Call("CharacterTextViewModel OnButtonPressed");
            Assert.True(Game.WaitUntil(() => Page() == "First, tell me your name.", 10));
            Call("CharacterTextViewModel OnButtonPressed");
            Assert.True(Game.WaitUntil(() => Stage() == 2 && Game.Screen.Find("AlertViewModel") != null, 10));
            Game.Execute("set AlertViewModel InputText Chief");
            Call("AlertViewModel OnAcceptButtonPressed");
            Assert.True(Game.WaitUntil(() => Game.Resolve<TutorialViewModel>().CenterText == "Your city awaits. Tap to begin.", 10));
            Call("TutorialViewModel OnContinuePressed");
        }

        /// <summary>A new player signed in, through the tutorial, on the map.</summary>
        protected void BootToMap(string facebookUserId)
        {
            SignIn(facebookUserId);
            PlayTutorial();
            Assert.True(Game.WaitUntil(() => Host.Find<MainStateMachine>().MainGameStateMachine.State == GameState.MappingView
                && Host.Find<MappingStateMachine>().StateMachine.State == MappingState.Default, 60));
        }

        /// <summary>Presses a bound method's button.</summary>
        protected void Call(string command)
        {
            var answer = Game.Execute("call " + command)[0];
            Assert.StartsWith("called", answer);
        }

        protected static AuthenticationState? Auth()
        {
            return Host.Find<AuthenticationStateMachine>()?.StateMachine?.State;
        }

        /// <summary>The story page on screen.</summary>
        protected string Page()
        {
            return (Game.Screen.Find("CharacterTextViewModel") as CharacterTextViewModel)?.Text;
        }

        protected uint? Stage()
        {
            return Game.Resolve<ITutorialService>().CurrentStage?.TutorialStage;
        }
    }
}
