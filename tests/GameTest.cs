// The base of the job tests: each test boots the game from the project's own installers in the
// example's scene (Example.Scene through Example.Host) against the server stand-in, started once in
// this process. Players are told apart by their Facebook user id. The engine is one per process, so
// the tests run one after another.
using System;
using System.IO;
using System.Linq;
using Example;
using Facebook.Unity;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.CardDealer;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI.LoadingScreen;
using Ixnovio.Mobile.UI.DialogService.ViewModels;
using Ixnovio.Tutorial;
using Ixnovio.Tutorial.UI;
using UnityEngine;
using Xunit;
using Zenject;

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
        private readonly DateTime _start = DateTime.UtcNow;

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

        /// <summary>Boots a new player (loads the scene anew) through the user agreement to the Facebook sign-in button.</summary>
        protected void SignIn(string facebookUserId)
        {
            FacebookHost.UserId = facebookUserId;
            Game.Execute("reload");
            Until(() => Auth() == AuthenticationState.UserAgreement, 60);
            Call("UserAgreementViewModel OnAgreeButtonPressed");
            Until(() => Auth() == AuthenticationState.LoggedOut, 5);
            Call("LoggedOutViewModel OnFacebookLoginButtonClicked");
        }

        /// <summary>
        /// The data file's stages up to the city's tap: two pages of story, then a nickname of the
        /// player's own (the server refuses one another player has, and the tutorial asks again),
        /// then the avatar.
        /// </summary>
        protected void PlayTutorialToTheCity()
        {
            Until(() => Page() == "Welcome, chieftain!", 60);
            Call("CharacterTextViewModel OnButtonPressed");
            Until(() => Page() == "First, tell me your name.", 10);
            Call("CharacterTextViewModel OnButtonPressed");
            Until(() => Stage() == 2 && Game.Screen.Find("AlertViewModel") != null, 10);
            Game.Execute("set AlertViewModel InputText Chief" + FacebookHost.UserId);
            Call("AlertViewModel OnAcceptButtonPressed");
            Until(() => Auth() == AuthenticationState.TutorialUserAvatarSelection, 10);
            Call("AvatarSelectionViewModel Continue");
            Until(() => Stage() == 4 && Game.Resolve<TutorialViewModel>().CenterText == "Your city awaits. Tap to begin.", 10);
        }

        /// <summary>The map's page on the loot crate the tutorial puts up, read.</summary>
        protected void ReadTheLootCratePage()
        {
            Until(() => Stage() == 6 && Page() == "A loot crate! Tap it to see what is inside.", 30);
            Call("CharacterTextViewModel OnButtonPressed");
        }

        /// <summary>
        /// The stages from the base on: the turret in the build menu placed
        /// where the game puts it, the barbarians' attack, which the defence ends, and the heal, then
        /// the card dealer's free card, to the map.
        /// </summary>
        protected void PlayTutorialFromTheBase()
        {
            Until(() => Stage() == 8 && Host.Find<BaseViewStateMachine>().StateMachine.State == BaseViewState.TutorialStandby
                && !Game.Resolve<ILoadingScreenService>().IsActive, 30);
            var menu = (BuildMenuViewModel)Game.Screen.Find("BuildMenuViewModel");
            Game.Run(() => menu.ListEntries.Single(ee => ee.BuildingType.ParcelBuildingType == ParcelBuildingTypeEnum.Turret).OnPurchaseButtonPressed());
            Until(() => Stage() == 9 && Host.Find<BaseViewStateMachine>().StateMachine.State == BaseViewState.TutorialEditingBase && Host.Find<EditCancelConfirmViewModel>().IsShowing, 10);
            Call("EditCancelConfirmViewModel OnConfirmButtonPressed");
            Until(() => Stage() == 13 && Host.Find<CardDealerStateMachine>()?.StateMachine?.State == CardDealerState.TutorialDrawFreeCard, 150);
            Call("BuyCardViewModel OnDrawCardButtonClicked");
            Until(() => Host.Find<CardDealerStateMachine>().StateMachine.State == CardDealerState.TutorialReceivedFirstAxeman, 10);
            Call("PurchasedCardViewModel OnContinueClicked");
            OnTheMap();
        }

        /// <summary>The whole tutorial (its loot crate left closed), to the map.</summary>
        protected void PlayTutorial()
        {
            PlayTutorialToTheCity();
            Call("TutorialViewModel OnContinuePressed");
            ReadTheLootCratePage();
            PlayTutorialFromTheBase();
        }

        /// <summary>A new player signed in, through the tutorial, on the map.</summary>
        protected void BootToMap(string facebookUserId)
        {
            SignIn(facebookUserId);
            PlayTutorial();
        }

        /// <summary>
        /// The map in its default state, out from under its loading screen: the tile under the
        /// player stands (a new player's base is placed there), and the buttons can be pressed.
        /// The alert to collect from all outposts (a new player's first outpost is full) is closed.
        /// </summary>
        protected void OnTheMap()
        {
            Until(() => Host.Find<MainStateMachine>().MainGameStateMachine.State == GameState.MappingView
                && (Mapping() == MappingState.Default || Mapping() == MappingState.ShowOutpostCollectAlert) && !Game.Resolve<ILoadingScreenService>().IsActive, 60);
            if (Game.WaitUntil(() => Mapping() == MappingState.ShowOutpostCollectAlert, 2))
            {
                Call("OutpostCollectionAlertViewModel OnExitButtonClicked");
                Until(() => Mapping() == MappingState.Default, 5);
                // The map's buildings take no taps for a moment after a state change.
                Game.Wait(0.5f);
            }
        }

        /// <summary>
        /// The next session, as a player who comes back: the base offers its taxes once a session,
        /// and a new player's first session spent that offer on the tutorial's visit to the base.
        /// </summary>
        protected void NextSession()
        {
            Game.Execute("reload");
            OnTheMap();
        }

        /// <summary>A new player on the map goes to their base in the next session, where the tax alert offers the reserve.</summary>
        protected void OpenTaxAlert(string facebookUserId)
        {
            BootToMap(facebookUserId);
            NextSession();
            Call("BaseViewButtonViewModel OnBaseButtonPressed");
            Until(() => BaseView() == BaseViewState.ShowTaxCollectionAlert, 30);
        }

        /// <summary>The base button pressed; the tax alert, if it comes up, closed.</summary>
        protected void OpenBase()
        {
            Call("BaseViewButtonViewModel OnBaseButtonPressed");
            Until(() => BaseView() == BaseViewState.ShowTaxCollectionAlert || BaseView() == BaseViewState.PlayerBaseView && !Game.Resolve<LoadingScreenViewModel>().IsActive, 30);
            if (Game.WaitUntil(() => BaseView() == BaseViewState.ShowTaxCollectionAlert, 2))
            {
                Call("TaxCollectionAlertViewModel OnExitButtonPressed");
                Until(() => BaseView() == BaseViewState.PlayerBaseView, 5);
            }
        }

        /// <summary>The most gold the great hall's taxes can have built up in the real time this test has run: a tenth of a coin a second.</summary>
        protected int TaxesSoFar()
        {
            return (int)(DateTime.UtcNow - _start).TotalSeconds / 10;
        }

        /// <summary>Runs frames until the condition holds; fails with the states and the views shown.</summary>
        protected void Until(Func<bool> condition, float seconds)
        {
            Assert.True(Game.WaitUntil(condition, seconds), string.Join("\n", Game.Execute("state").Concat(Game.Execute("list shown"))));
        }

        /// <summary>Presses a bound method's button.</summary>
        protected void Call(string command)
        {
            var answer = Game.Execute("call " + command)[0];
            Assert.StartsWith("called", answer);
        }

        /// <summary>The phone loses its network (or gets it back), as the start's command turns it.</summary>
        protected void Offline(bool offline)
        {
            Game.Execute(offline ? "net off" : "net on");
        }

        /// <summary>Waits for the alert with this title and presses its accept button.</summary>
        protected void Accept(string title)
        {
            Until(() => View<AlertViewModel>()?.Title == title, 5);
            Call("AlertViewModel OnAcceptButtonPressed");
        }

        /// <summary>The view model of a type on the bound screen (the shown one if several).</summary>
        protected T View<T>() where T : class
        {
            return Game.Screen.Find(typeof(T).Name) as T;
        }

        protected ResourceBarsViewModel Bars()
        {
            return View<ResourceBarsViewModel>();
        }

        /// <summary>The bound screen's "#N" of a view model, for a command on one of several of a type.</summary>
        protected string Id(object viewModel)
        {
            return Game.Screen.List().Select(line => line.Split(' ')[0]).First(id => Game.Screen.Find(id) == viewModel);
        }

        /// <summary>The map buildings of a type placed from the server's entities.</summary>
        protected static T[] MapBuildings<T>() where T : MapBuilding
        {
            return Resources.FindObjectsOfTypeAll(typeof(T)).OfType<T>().Where(bb => bb.Entity != null).ToArray();
        }

        /// <summary>The phone carried to a point of the map (the GPS fix there), the player walked there.</summary>
        protected void WalkTo(Vector3 point)
        {
            var location = Host.Find<Mapper>().GetComponent<GameObjectContext>().Container.Resolve<ILocationService>();
            var fix = location.ConvertVectorToCoordinates(point);
            Game.Execute(FormattableString.Invariant($"gps {fix.x} {fix.y}"));
            Until(() => Vector3.Distance(Host.Find<MapPlayer>().transform.position, new Vector3(point.x, 0f, point.z)) < 5f, 10);
        }

        /// <summary>A finger on the map building where the map camera shows it, once the camera has settled.</summary>
        protected void Tap(Component building)
        {
            Game.Wait(3);
            var screen = Camera.main.WorldToScreenPoint(building.transform.position);
            Assert.Contains($"on '{building.name}'", Game.Execute(FormattableString.Invariant($"touch {screen.x} {screen.y}"))[0]);
        }

        protected static BaseViewState? BaseView()
        {
            return Host.Find<BaseViewStateMachine>()?.StateMachine?.State;
        }

        protected static MappingState? Mapping()
        {
            return Host.Find<MappingStateMachine>()?.StateMachine?.State;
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
