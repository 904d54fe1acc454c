/*
 * Drives the authentication flow as a MonsterLove state machine whose states are entered by firing
 * AuthenticationStateSignal, which Awake binds to StateMachine.ChangeState. Starting from Init, it
 * downloads six asset bundles, asks the request info service whether the client must upgrade,
 * initializes FacebookHandler, and then routes to the logging-in, user agreement or logged-out
 * view. Once logged in, it reads the assigned tutorial and its checkpoint, and then either hands
 * over to the mapping game state or starts the tutorial. While a tutorial runs, the tutorial
 * service can request sub-states such as avatar selection, which are entered only after the
 * machine has settled in TutorialDynamic. A single loading screen keyed "Download_ALL_AssetBundle"
 * is shared across several states, and each of them pushes its progress further.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using MonsterLove.StateMachine;
using RSG;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Permissions;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.UI.LoadingScreen;
using Ixnovio.Tutorial;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Authentication
{
	/// <summary>
	/// State handlers follow MonsterLove's naming convention, State_Enter and State_Exit, and are
	/// found by name when StateMachine is initialized with this object, so renaming one detaches it
	/// from its state.
	/// </summary>
	public class AuthenticationStateMachine : MonoBehaviour, IStateMachine<AuthenticationState, AuthenticationStateSignal>
	{
		private IAuthenticator _authenticator;
		private ILoadingScreenService _loadingScreenService;
		private IDialogService _dialogService;
		private IApiClient _apiClient;
		private ITutorialService _tutorialService;
		private ITutorialProvider _tutorialProvider;
		private ITutorialInfoService _tutorialInfoService;
		private IPermissionService _permissionService;
		private IRequestInfoService _requestInfoService;
		private IUserAgreementProvider _userAgreementProvider;

        /// <summary>
        /// Stored when the tutorial service requests a sub-state; stays null until the first
        /// accepted request, and CompleteAvatarContinue finishes it once avatar selection is done.
        /// </summary>
        private TutorialWantSubStateWatcher _tutorialWantSubstateWatcher;

        private AuthenticationUIViewModel _authenticationUIViewModel;
		/// <summary>
		/// Becomes true only after the version check passes and FacebookHandler initializes, so a
		/// later Init skips the downloads and goes straight to login routing.
		/// </summary>
		private bool _hasLoadedAssetBundles;

        private LoggingInViewModel _loggingInViewModel;
        private LoggedOutViewModel _loggedOutViewModel;
        private ErrorViewModel _errorViewModel;
        private UpgradeRequiredViewModel _upgradeRequiredViewModel;
        private UserAgreementViewModel _userAgreementViewModel;

        private MainUIViewModel _mainUIViewModel;
        private AvatarSelectionViewModel _avatarSelectionViewModel;

        private GameStateSignal _gameStateSignal;
        private LogoutSignal _logoutSignal;

        /// <summary>
        /// Created in Awake; null before that.
        /// </summary>
        public StateMachine<AuthenticationState> StateMachine { get; set; }

        public AuthenticationStateSignal ChangeGameStateSignal { get; set; }

        [Inject]
        public void Inject(AuthenticationStateSignal changeGameStateSignal,
        IApiClient apiClient,
            IAuthenticator authenticator,
            GameStateSignal gameStateSignal,
            ILoadingScreenService loadingScreenService,
            IDialogService dialogService,
            LogoutSignal logoutSignal,
            ITutorialService tutorialService,
            IUserAgreementProvider userAgreementProvider,
            ITutorialProvider tutorialProvider,
            ITutorialInfoService tutorialInfoService,
            IPermissionService permissionService,
            IRequestInfoService requestInfoService)
        {
            InjectSignal(changeGameStateSignal);
            _authenticator = authenticator;
            _gameStateSignal = gameStateSignal;
            _loadingScreenService = loadingScreenService;
            _dialogService = dialogService;
            _logoutSignal = logoutSignal;
            _apiClient = apiClient;
            _tutorialService = tutorialService;
            _userAgreementProvider = userAgreementProvider;
            _tutorialProvider = tutorialProvider;
            _tutorialInfoService = tutorialInfoService;
            _permissionService = permissionService;
            _requestInfoService = requestInfoService;
			// Subscribed at injection time; every request is filtered by
			// TutorialService_OnTutorialWantsSubState before any state change.
			_tutorialService.OnTutorialWantsSubState += TutorialService_OnTutorialWantsSubState;
        }

        [Inject]
        public void InjectViewModels(MainUIViewModel mainUIViewModel,
            AvatarSelectionViewModel avatarSelectionViewModel,
            LoggingInViewModel loggingInViewModel,
            LoggedOutViewModel loggedOutViewModel,
            ErrorViewModel errorViewModel,
            UpgradeRequiredViewModel upgradeRequiredViewModel,
            UserAgreementViewModel userAgreementViewModel)
        {
            _mainUIViewModel = mainUIViewModel;
            _avatarSelectionViewModel = avatarSelectionViewModel;
            _loggingInViewModel = loggingInViewModel;
            _loggedOutViewModel = loggedOutViewModel;
            _errorViewModel = errorViewModel;
            _upgradeRequiredViewModel = upgradeRequiredViewModel;
            _userAgreementViewModel = userAgreementViewModel;
        }

        public void InjectSignal(AuthenticationStateSignal changeGameStateSignal)
        {
            ChangeGameStateSignal = changeGameStateSignal;
        }

        void Awake()
        {
            // Starts in None and wires the signal to ChangeState; every later transition in this
            // class goes through ChangeGameStateSignal.Fire rather than calling ChangeState
            // directly.
            StateMachine = StateMachine<AuthenticationState>.Initialize(this);
            StateMachine.ChangeState(AuthenticationState.None);

			BindSignals();

            // Reads _authenticator, so Inject must already have run; the cast gives null if the
            // authenticator's main view model is another type, and the handlers that set
            // ActiveViews depend on it.
            _authenticationUIViewModel = _authenticator.ModuleMainViewModel as AuthenticationUIViewModel;
        }

        public void BindSignals()
        {
            ChangeGameStateSignal += StateMachine.ChangeState;
        }

        /// <summary>
        /// Entry point of the flow: Init_Enter chooses the first real state from the current flags.
        /// </summary>
        public void SetToInit()
        {
            ChangeGameStateSignal.Fire(AuthenticationState.Init);
        }

        public void SetToNone()
        {
            ChangeGameStateSignal.Fire(AuthenticationState.None);
        }

        /// <summary>
        /// Accepts a request when no tutorial stage is current or when the current stage belongs to
        /// the authentication view; otherwise it returns and leaves the stored watcher unchanged.
        /// </summary>
        private void TutorialService_OnTutorialWantsSubState(TutorialWantSubStateWatcher tutorialWantSubStateWatcher)
        {
            var currentStage = _tutorialService.CurrentStage;
            if (currentStage != null && currentStage.MainGameState != GameState.AuthenticationView)
            {
                return;
            }

            _tutorialWantSubstateWatcher = tutorialWantSubStateWatcher;
            // The timer waits until the machine is in TutorialDynamic and no transition is in
            // progress, so a request made during another state or mid-transition is held rather
            // than dropped; the timer is stopped once that holds.
            var promiseTimer = new PromiseTimer().Run();
            promiseTimer.WaitUntil(timeData => StateMachine.State == AuthenticationState.TutorialDynamic && !StateMachine.IsInTransition)
                .Then(() => promiseTimer.Stop()).Then(() => Promise<uint>.Resolved(_tutorialService.WantedSubState()))
                .Done(wantedSubState =>
                {
                    // The wanted sub-state is a uint cast straight to AuthenticationState, so the
                    // numbers the tutorial service returns must match this enum; a value equal to
                    // (uint)AuthenticationState.TutorialUserAvatarSelection enters avatar
                    // selection.
                    ChangeGameStateSignal.Fire((AuthenticationState)wantedSubState);
                });
        }

        #region States

        private void Init_Enter()
        {
            Log.Trace("Init_Enter", "Authentication State Machine");

            // Order matters: the bundle flag is checked first, so even a logged-in user downloads
            // bundles on the first Init; after that, login wins over the agreement, and LoggedOut
            // is reached only when the user has agreed and is not logged in.
            if (!_hasLoadedAssetBundles)
            {
                ChangeGameStateSignal.Fire(AuthenticationState.DownloadAssetBundles);
            }
            else if (_authenticator.IsLoggedIn)
            {
                ChangeGameStateSignal.Fire(AuthenticationState.LoggingIn);
            }
            else if (!_userAgreementProvider.HasAgreed)
            {
                ChangeGameStateSignal.Fire(AuthenticationState.UserAgreement);
            }
            else
            {
                ChangeGameStateSignal.Fire(AuthenticationState.LoggedOut);
            }
        }

        private void Init_Exit()
        {
            Log.Trace("Init_Exit", "Authentication State Machine");
        }

        private void DownloadAssetBundles_Enter()
        {
            Log.Trace("DownloadAssetBundles_Enter", "Authentication State Machine");

            _loggingInViewModel.LoggingInText = "Loading Assets...";
            _authenticationUIViewModel.ActiveViews = new ViewModel[] { _loggingInViewModel };

            _loggingInViewModel.LoggingInText = "Initializing Atlas Empires..."; // base text

            // Creates the shared loading screen that ClientVersionCheck_Enter and
            // EnterIntoGame_Enter later drive to 1.
            _loadingScreenService.Create("Download_ALL_AssetBundle");

            // Share of the progress bar taken by the asset bundle downloads
            var assetBundleTotalPercentage = _authenticator.IsLoggedIn ? 0.5f : 0.98f;

            // All six bundle promises are combined and their progress is scaled into the share:
            // combined progress 0.5 shows 0.25 for a logged-in user and 0.49 otherwise, and the
            // rest of the bar is filled by later states.
            Promise<AssetBundle>.All(
                AssetBundleProvider.UI(),
                AssetBundleProvider.Mapping(),
                AssetBundleProvider.Models(),
                AssetBundleProvider.Sounds(),
                AssetBundleProvider.Text(),
                AssetBundleProvider.Tutorial())
                .Progress(newProgress =>
                {
                    _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", newProgress * assetBundleTotalPercentage);
                })
                .Done(assetBundles =>
                {
                    // Pins the bar at exactly the share before moving on to the version check.
                    _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", assetBundleTotalPercentage);
                    ChangeGameStateSignal.Fire(AuthenticationState.ClientVersionCheck);
                }, ex =>
                {
                    Log.Exception(ex.Message, "Issue Downloading asset bundles!");
                    // A bundle failure shows an alert, then fires the logout signal whatever the
                    // answer; this method makes no state change on that path.
                    _dialogService.DisplayAlert("Unable to obtain game assets", "Something went wrong, sorry!", false)
                        .Done(isYes => _logoutSignal.Fire());
                });
        }

        private IEnumerator DownloadAssetBundlesSwitchState(AuthenticationState newState)
        {
            yield return new WaitForSeconds(0.5f);
            ChangeGameStateSignal.Fire(newState);
        }


        private void DownloadAssetBundles_Exit()
        {
            Log.Trace("DownloadAssetBundles_Exit", "Authentication State Machine");

            // If an object named AssetBundleUISpriteSetup exists, it is told by message to set up
            // its UI sprites; nothing happens when it is absent.
            var uISpriteSetup = GameObject.Find("AssetBundleUISpriteSetup");
            if (uISpriteSetup)
            {
                uISpriteSetup.SendMessage("SetupUISprites");
            }

            // Puts back the text that was replaced on entry, ready for the LoggingIn view.
            _loggingInViewModel.LoggingInText = "Logging in...";
        }

        private void LoggedOut_Enter()
        {
            Log.Trace("LoggedOut_Enter", "Authentication State Machine");
            _authenticationUIViewModel.ActiveViews = new ViewModel[] { _loggedOutViewModel };
        }

        private void LoggedOut_Exit()
        {
            Log.Trace("LoggedOut_Exit", "Authentication State Machine");
        }

        private void LoggingIn_Enter()
        {
            Log.Trace("LoggingIn_Enter", "Authentication State Machine");
            _authenticationUIViewModel.ActiveViews = new ViewModel[] { _loggingInViewModel };

            // When not logged in, the machine stays here showing the logging-in view until another
            // signal moves it on.
            if (_authenticator.IsLoggedIn)
            {
                ChangeGameStateSignal.Fire(AuthenticationState.EnterIntoGame);
            }
        }

        private void LoggingIn_Exit()
        {
            // Clears the authentication views on leaving, so none remain once the game or tutorial
            // takes over.
            _authenticationUIViewModel.RemoveAllViews();
            Log.Trace("LoggingIn_Exit", "Authentication State Machine");
        }

        private void Error_Enter()
        {
            Log.Trace("Error_Enter", "Authentication State Machine");
            _authenticationUIViewModel.ActiveViews = new ViewModel[] { _errorViewModel };
        }

        private void Error_Exit()
        {
            Log.Trace("Error_Exit", "Authentication State Machine");
        }
        
        private void EnterIntoGame_Enter()
        {
            // The chain runs assigned tutorial id, then its flow, then the saved checkpoint; the
            // flow is kept in this variable because the last step receives only the checkpoint.
            ITutorialFlow chosenTutorialFlow = null;

            _tutorialInfoService.GetAssignedTutorialId()
                .Then(assignedTutorialId =>
                {
                    return _tutorialProvider.GetTutorialFlow(assignedTutorialId);
                })
                .Then(tutorialFlow =>
                {
                    return chosenTutorialFlow = tutorialFlow;
                })
                .Then(tutorialFlow =>
                {
                    return _tutorialInfoService.GetTutorialCheckpoint();
                })
                .Done(tutorialCheckpoint =>
                {
                    // A checkpoint equal to the flow's final stage means the tutorial is complete,
                    // so the game goes to the mapping view instead of starting it again.
                    if (tutorialCheckpoint == chosenTutorialFlow.FinalStage)
                    {
                        _gameStateSignal.Fire(GameState.MappingView);

                        // Fills the shared bar after a 2.5 second wait, and only while that screen
                        // still exists; the other two branches repeat the same pattern.
                        if (_loadingScreenService.HasLoadingScreen("Download_ALL_AssetBundle"))
                        {
                            // Delay progress bar so that it doesn't look so laggy
                            var promiseTimer = new PromiseTimer().Run();
                            promiseTimer.WaitFor(2.5f)
                                .Then(() => promiseTimer.Stop()).Done(() =>
                                {
                                    _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", 1f);
                                });
                        }
                    }
                    else
                    {
                        // Enters TutorialDynamic before the tutorial starts, so sub-state requests
                        // raised while it starts can be served once the transition settles.
                        ChangeGameStateSignal.Fire(AuthenticationState.TutorialDynamic);
                        // Starts at the saved checkpoint; if starting fails, the game falls back
                        // to the mapping view.
                        _tutorialService.StartTutorial(chosenTutorialFlow.Identifier, tutorialCheckpoint)
                            .Catch(ex =>
                            {
                                Log.Exception(ex.ToString(), "Failed To Start Tutorial");
                                _gameStateSignal.Fire(GameState.MappingView);
                            })
                            .Done();

                        if (_loadingScreenService.HasLoadingScreen("Download_ALL_AssetBundle"))
                        {
                            // Delay progress bar so that it doesn't look so laggy
                            var promiseTimer = new PromiseTimer().Run();
                            promiseTimer.WaitFor(2.5f)
                                .Then(() => promiseTimer.Stop()).Done(() =>
                                {
                                    _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", 1f);
                                });
                        }
                    }
                }, ex =>
                {
                    // Any failure in the id, flow or checkpoint lookup skips the tutorial and
                    // opens the mapping view, while still completing the shared bar.
                    Log.Exception(ex.ToString(), "RealAuthenticator.EnterIntoGame() Failed");
                    _gameStateSignal.Fire(GameState.MappingView);

                    if (_loadingScreenService.HasLoadingScreen("Download_ALL_AssetBundle"))
                    {
                        // Delay progress bar so that it doesn't look so laggy
                        var promiseTimer = new PromiseTimer().Run();
                        promiseTimer.WaitFor(2.5f)
                            .Then(() => promiseTimer.Stop()).Done(() =>
                            {
                                _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", 1f);
                            });
                    }
                });
        }

        private void ClientVersionCheck_Enter()
        {
            Log.Trace("ClientVersionCheck_Enter", "Authentication State Machine");

            // Uses its own loading screen key; Finally sets it to 1 whether the base API lookup
            // succeeds or fails.
            _loadingScreenService.Create("ClientVersionCheck");
            _requestInfoService.GetBaseApiUri()
                .Progress(newProgress => { _loadingScreenService.ReportProgress("ClientVersionCheck", newProgress); })
                .Finally(() => { _loadingScreenService.ReportProgress("ClientVersionCheck", 1f); })
                .Done(apiRoute =>
                {
                    // When an upgrade is required, the shared bar is filled and the flow ends at
                    // the upgrade view, which has no onward transition in this class.
                    if (apiRoute.UpgradeRequired)
                    {
                        _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", 1f);
                        ChangeGameStateSignal.Fire(AuthenticationState.ClientRequiresUpdate);
                    }
                    else
                    {
                        // The bundle flag is set only inside this callback, so an upgrade-required
                        // result leaves it false and the next Init downloads again.
                        FacebookHandler.Initialize().Done(() =>
                        {
                            _hasLoadedAssetBundles = true;

                            // Same routing as Init_Enter without the bundle check; the logged-in
                            // branch leaves the bar partial for EnterIntoGame_Enter to finish.
                            if (_authenticator.IsLoggedIn)
                            {
                                ChangeGameStateSignal.Fire(AuthenticationState.LoggingIn);
                            }
                            else if (!_userAgreementProvider.HasAgreed)
                            {
                                _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", 1f);
                                ChangeGameStateSignal.Fire(AuthenticationState.UserAgreement);
                            }
                            else
                            {
                                _loadingScreenService.ReportProgress("Download_ALL_AssetBundle", 1f);
                                ChangeGameStateSignal.Fire(AuthenticationState.LoggedOut);
                            }
                        });
                    }
                });
        }

        private void ClientRequiresUpdate_Enter()
        {
            Log.Trace("ClientRequiresUpdate_Enter", "Authentication State Machine");
            _authenticationUIViewModel.SetActiveViews(new ViewModel[] { _upgradeRequiredViewModel });
        }

        private void UserAgreement_Enter()
        {
            Log.Trace("UserAgreement_Enter", "Authentication State Machine");
            _authenticationUIViewModel.SetActiveViews(new ViewModel[] { _userAgreementViewModel });
        }

        /// <summary>
        /// Has no transition of its own; the machine waits here until a sub-state request or
        /// another signal moves it.
        /// </summary>
        private void TutorialDynamic_Enter()
        {
            Log.Trace("TutorialDynamic_Enter", "Mapping State Machine");
        }

        private void TutorialUserAvatarSelection_Enter()
        {
            Log.Trace("UserAvatarSelection_Enter", "Mapping State Machine");
            // Uses the main UI view model, not the authentication one.
            _mainUIViewModel.SetActiveViews(new ViewModel[] { _avatarSelectionViewModel });

            // Subscribed on each entry and removed in the exit handler, so the handler is attached
            // once per visit.
            _avatarSelectionViewModel.ContinueEvent += CompleteAvatarContinue;

            var setScrollPromiseTimer = new PromiseTimer().Run();
            // Sets the scroll position only after more than two updates have passed since entry,
            // not immediately.
            setScrollPromiseTimer.WaitUntil(timeData => timeData.elapsedUpdates > 2)
                .Then(() => setScrollPromiseTimer.Stop()).Done(() =>
                {
                    _avatarSelectionViewModel.SetScrollPosition();
                });
        }

        private void TutorialUserAvatarSelection_Exit()
        {
            Log.Trace("UserAvatarSelection_Exit", "Mapping State Machine");
            _mainUIViewModel.RemoveView(_avatarSelectionViewModel);
            _avatarSelectionViewModel.ContinueEvent -= CompleteAvatarContinue;
        }

        /// <summary>
        /// Leaves the sub-state for TutorialDynamic first, then tells the stored watcher its
        /// requested sub-state is finished; with no watcher stored, it only changes state.
        /// </summary>
        private void CompleteAvatarContinue()
        {
            ChangeGameStateSignal.Fire(AuthenticationState.TutorialDynamic);
            if (_tutorialWantSubstateWatcher == null)
                return;
            _tutorialWantSubstateWatcher.Finish();
        }

        #endregion
    }
}
