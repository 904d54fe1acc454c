/*
 * Keeps the signed-in player's profile and tutorial state in memory and loads it from the API
 * client. PlayerRetrieveBridge runs on start-up and on every login signal: it waits until a JWT is
 * available, fetches the whole player record in one call, and hands each part to its provider,
 * including the profile and tutorial services. PlayerProfileBridge answers reads through promises;
 * before its Setup has run, a read polls with a PromiseTimer and resolves once setup is done. Its
 * profile edits change the local value first, which raises change events, then call the API and
 * restore the old value if the call fails. A logout signal clears the profile's setup flag, so
 * later reads wait for the next retrieval. TutorialInfoServiceBridge holds the tutorial id and
 * checkpoint, and holds checkpoint reads back while an update is still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Bridge {
    public class PlayerProfileBridge : IPlayerProfile {
        #region Events

        public event DisplayNameEventHandler OnDisplayNameChanged;
        public event ProfilePicEventHandler OnProfilePicChanged;
        public event ThemeEventHandler OnThemeChanged;

        #endregion Events

        /// <summary>
        /// The backing fields are written only by the private properties below, so every change
        /// made through those properties raises the matching change event. The initial values here
        /// are what the getters and rollbacks see before Setup runs.
        /// </summary>
        private string __displayName = "Unknown";
        private int __profilePicKey;
        private uint __themeKey = 1;
        /// <summary>
        /// Set true at the end of Setup(PlayerInfo) and set false by a logout; every public getter
        /// checks it to choose between answering at once and polling.
        /// </summary>
        private bool _isSetup;
        private Ixnovio.Api.IApiClient _apiClient;
        private IJwtProvider _jwtProvider;
        private Ixnovio.Mobile.UI.IProfilePicSpriteProvider _profilePicSpriteProvider;
        private Ixnovio.Mobile.Signals.LogoutSignal _logoutSignal;

        /// <summary>
        /// The setter raises OnDisplayNameChanged on every assignment, even when the value is
        /// unchanged. Handler exceptions are logged and swallowed, so a failing subscriber cannot
        /// stop Setup before it sets _isSetup, or stop SetNickname before it sends the request.
        /// </summary>
        private string _displayName {
            get {
                return __displayName;
            }

            set {
                __displayName = value;

                try {
                    if (OnDisplayNameChanged != null) {
                        OnDisplayNameChanged.Invoke(value);
                    }
                } catch(Exception ex) {
                    Log.Exception(string.Format("OnDisplayNameChanged Event Failed: {0} \n Stack trace: {1}", ex.Message, ex.StackTrace), "PlayerProfileBridge.OnDisplayNameChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// The setter stores the key and, if anyone is subscribed, passes the key and sprite pair
        /// to subscribers asynchronously through GetProfilePic. When Setup assigns the key,
        /// _isSetup is still false, so GetProfilePic polls and the event fires only after Setup
        /// finishes.
        /// </summary>
        private int _profilePicKey {
            get {
                return __profilePicKey;
            }

            set {
                __profilePicKey = value;

                if (OnProfilePicChanged != null) {
                    GetProfilePic().Done(profilePic => {
                        try {
                            // The subscriber list is checked again because handlers may detach
                            // while the sprite is loading.
                            if (OnProfilePicChanged != null) {
                                OnProfilePicChanged.Invoke(profilePic);
                            }
                        } catch(Exception ex) {
                            Log.Exception(string.Format("OnProfilePicChanged Event Failed: {0} \n Stack trace: {1}", ex.Message, ex.StackTrace), "PlayerProfileBridge.OnProfilePicChanged Invoke Failed");
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same pattern as _displayName: the event fires on each assignment, and handler exceptions
        /// are logged rather than propagated.
        /// </summary>
        private uint _themeKey {
            get {
                return __themeKey;
            }

            set {
                __themeKey = value;

                try {
                    if (OnThemeChanged != null) {
                        OnThemeChanged.Invoke(value);
                    }
                } catch(Exception ex) {
                    Log.Exception(string.Format("OnThemeChanged Event Failed: {0} \n Stack trace: {1}", ex.Message, ex.StackTrace), "PlayerProfileBridge.OnThemeChanged Invoke Failed");
                }
            }
        }

        /// <summary>
        /// A plain property with no event; Setup(PlayerInfo) is the only place that writes it.
        /// </summary>
        private double _playableRadius { get; set; }

        [Inject]
        public PlayerProfileBridge(Ixnovio.Api.IApiClient apiClient, IJwtProvider jwtProvider, Ixnovio.Mobile.UI.IProfilePicSpriteProvider profilePicSpriteProvider, Ixnovio.Mobile.Signals.LogoutSignal logoutSignal) {
            _apiClient = apiClient;
            _jwtProvider = jwtProvider;
            _profilePicSpriteProvider = profilePicSpriteProvider;
            _logoutSignal = logoutSignal;
            // Subscribing here lets a logout reset _isSetup, so reads after a logout wait for
            // fresh data.
            _logoutSignal += OnLogoutSignal;
        }

        /// <summary>
        /// Once the profile is set up, this resolves at once with progress 1. Otherwise a timer
        /// polls until _isSetup is true, stops, and calls this method again, which now takes the
        /// immediate branch; its value is then forwarded to the returned promise. If Setup never
        /// runs, the returned promise stays pending.
        /// </summary>
        public IPromise<string> GetDisplayName() {
            Promise<string> displayNamePromise = new Promise<string>();

            if (_isSetup) {
                displayNamePromise.ReportProgress(1);
                displayNamePromise.Resolve(_displayName);
            } else {
                // Each waiting call creates its own timer, and stopping it in the next step ends
                // that call's polling.
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => {
                        promiseTimer.Stop();
                    })
                    .Then(() => GetDisplayName())
                    .Finally(() => {
                        displayNamePromise.ReportProgress(1);
                    })
                    .Done(displayName => {
                        displayNamePromise.Resolve(displayName);
                    });
            }

            return displayNamePromise;
        }

        /// <summary>
        /// Same wait-then-retry scheme as GetDisplayName, applied to the radius that Setup stores.
        /// </summary>
        public IPromise<double> GetPlayableRadius() {
            Promise<double> playableRadiusPromise = new Promise<double>();

            if (_isSetup) {
                playableRadiusPromise.ReportProgress(1);
                playableRadiusPromise.Resolve(_playableRadius);
            } else {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => {
                        promiseTimer.Stop();
                    })
                    .Then(() => GetPlayableRadius())
                    .Finally(() => {
                        playableRadiusPromise.ReportProgress(1);
                    })
                    .Done(playableRadius => {
                        playableRadiusPromise.Resolve(playableRadius);
                    });
            }

            return playableRadiusPromise;
        }

        /// <summary>
        /// Looks up the sprite for the stored key. If that lookup fails, it falls back to the
        /// smallest id from GetProfilePicIds and returns that id with its sprite, so the returned
        /// key can differ from _profilePicKey, which is left unchanged. Progress moves through 0.25
        /// and 0.66 to 1 on the fallback path.
        /// </summary>
        public IPromise<KeyValuePair<int, UnityEngine.Sprite>> GetProfilePic() {
            Promise<KeyValuePair<int, UnityEngine.Sprite>> profilePicPromise = new Promise<KeyValuePair<int, Sprite>>();

            if (_isSetup) {
                _profilePicSpriteProvider.GetProfilePicSprite(_profilePicKey)
                    .Done(pic => {
                        profilePicPromise.ReportProgress(1);
                        profilePicPromise.Resolve(new KeyValuePair<int, Sprite>(_profilePicKey, pic));
                    }, ex => {
                        profilePicPromise.ReportProgress(0.25f);

                        _profilePicSpriteProvider.GetProfilePicIds()
                            .Done(profilePicIds => {
                                profilePicPromise.ReportProgress(0.66f);

                                // Min throws InvalidOperationException on an empty list. For
                                // example, ids {7, 3, 12} select 3.
                                int profileId = profilePicIds.Min();

                                _profilePicSpriteProvider.GetProfilePicSprite(profileId)
                                    .Finally(() => {
                                        profilePicPromise.ReportProgress(1);
                                    })
                                    .Done(profileSprite => {
                                        profilePicPromise.Resolve(new KeyValuePair<int, Sprite>(profileId, profileSprite));
                                    },
                                        ex2 => {
                                            // The fallback sprite load and the id lookup both fail
                                            // with the same "No profile ids!" message, followed by
                                            // the inner error text.
                                            profilePicPromise.Reject(new Exception(string.Format("No profile ids!: {0}", ex2.Message)));
                                        });
                            }, ex2 => {
                                profilePicPromise.ReportProgress(1);

                                profilePicPromise.Reject(new Exception(string.Format("No profile ids!: {0}", ex2.Message)));
                            });
                    });
            } else {
                // Unlike the other getters, this waiting branch also forwards progress and
                // rejection from the retried call to the returned promise.
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => {
                        promiseTimer.Stop();
                    })
                    .Then(() => GetProfilePic())
                    .Progress(newProgress => {
                        profilePicPromise.ReportProgress(newProgress);
                    })
                    .Finally(() => {
                        profilePicPromise.ReportProgress(1);
                    })
                    .Done(pic => {
                        profilePicPromise.Resolve(pic);
                    }, ex => {
                        profilePicPromise.Reject(ex);
                    });
            }

            return profilePicPromise;
        }

        public IPromise<uint> GetTheme() {
            Promise<uint> themePromise = new Promise<uint>();

            if (_isSetup) {
                themePromise.ReportProgress(1);
                themePromise.Resolve(_themeKey);
            } else {
                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => {
                        promiseTimer.Stop();
                    })
                    .Then(() => GetTheme())
                    .Finally(() => {
                        themePromise.ReportProgress(1);
                    })
                    .Done(newThemeKey => {
                        themePromise.Resolve(newThemeKey);
                    });
            }

            return themePromise;
        }

        /// <summary>
        /// Changes the local key before the request, so OnProfilePicChanged fires right away. If
        /// the PUT fails, the returned promise is rejected and the previous key is written back,
        /// which fires the event again with the old picture.
        /// </summary>
        public IPromise SetProfilePic(int id) {
            Promise setProfilePicPromise = new Promise();

            // The previous key is captured before the property assignment so the failure handler
            // can restore it.
            int oldProfilePic = _profilePicKey;
            _profilePicKey = id;

            _apiClient.Player.Profile.Avatar.Put(id)
                .Progress(newProgress => {
                    setProfilePicPromise.ReportProgress(newProgress);
                })
                .Finally(() => {
                    setProfilePicPromise.ReportProgress(1);
                })
                .Done(() => {
                    setProfilePicPromise.Resolve();
                }, ex => {
                    setProfilePicPromise.Reject(ex);
                    _profilePicKey = oldProfilePic;
                });

            return setProfilePicPromise;
        }

        /// <summary>
        /// Follows the same optimistic pattern as SetProfilePic. For example, with theme 1,
        /// SetTheme(4) fires OnThemeChanged(4) at once; if the PUT fails, OnThemeChanged(1)
        /// follows.
        /// </summary>
        public IPromise SetTheme(uint id) {
            Promise setThemePromise = new Promise();

            uint oldThemeKey = _themeKey;
            _themeKey = id;

            _apiClient.Player.Profile.Theme.Put(id)
                .Progress(newProgress => {
                    setThemePromise.ReportProgress(newProgress);
                })
                .Finally(() => {
                    setThemePromise.ReportProgress(1);
                })
                .Done(() => {
                    setThemePromise.Resolve();
                }, ex => {
                    setThemePromise.Reject(ex);
                    _themeKey = oldThemeKey;
                });

            return setThemePromise;
        }

        /// <summary>
        /// The local name keeps any '%' characters, but the server receives the name with every '%'
        /// removed. For example, "50%Off" is shown locally and "50Off" is sent. If the PUT fails,
        /// the old name is restored and the change event fires again.
        /// </summary>
        public IPromise SetNickname(string newName) {
            Promise setNicknamePromise = new Promise();

            string oldName = _displayName;
            _displayName = newName;

            string modifiedName = newName.Replace("%", "");
            _apiClient.Player.Profile.Nickname.Put(modifiedName)
                .Progress(newProgress => {
                    setNicknamePromise.ReportProgress(newProgress);
                })
                .Finally(() => {
                    setNicknamePromise.ReportProgress(1);
                })
                .Done(() => {
                    setNicknamePromise.Resolve();
                }, ex => {
                    setNicknamePromise.Reject(ex);
                    _displayName = oldName;
                });

            return setNicknamePromise;
        }

        /// <summary>
        /// Assigns through the properties so each change event fires, and sets _isSetup last, so
        /// waiting getters continue only after all four values are in place.
        /// </summary>
        public void Setup(Ixnovio.Api.Poco.PlayerInfo playerInfo) {
            _displayName = playerInfo.Nickname;
            _profilePicKey = playerInfo.Avatar;
            _themeKey = playerInfo.Theme;
            _playableRadius = playerInfo.PlayableRadius;
            _isSetup = true;
        }

        /// <summary>
        /// Fetches only the profile and applies it through the overload above. On failure the
        /// promise is rejected and _isSetup is left as it was.
        /// </summary>
        public IPromise Setup() {
            Promise promise = new Promise();
            _apiClient.Player.Profile.Get()
                .Progress(newProgress => {
                    promise.ReportProgress(newProgress);
                })
                .Finally(() => {
                    promise.ReportProgress(1);
                })
                .Done(playerInfo => {
                    Setup(playerInfo);
                    promise.Resolve();
                }, ex => {
                    promise.Reject(ex);
                });

            return promise;
        }

        /// <summary>
        /// Only the flag is cleared; the old values stay in the fields until the next Setup
        /// overwrites them.
        /// </summary>
        private void OnLogoutSignal() {
            _isSetup = false;
        }
    }

    public class PlayerRetrieveBridge : IInitializable {
        private Ixnovio.Mobile.Signals.LoginSignal _loginSignal;
        private Ixnovio.Mobile.Signals.LogoutSignal _logoutSignal;
        private Ixnovio.Mobile.Signals.BaseInfoSignal _baseInfoSignal;
        private Ixnovio.Mobile.Signals.NoInternetConnectionSignal _noInternetConnectionSignal;
        private Ixnovio.Api.IApiClient _apiClient;
        private IJwtProvider _jwtProvider;
        private IPlayerProfile _playerProfile;
        private IPlayerInventory _playerInventory;
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        private IArmyProvider _armyProvider;
        private IGreatHallProvider _greatHallProvider;
        private IUniversityProvider _universityProvider;
        private IDailyLootCrateProvider _dailyLootCrateProvider;
        private IAchievementsProvider _achievementsProvider;
        private ITutorialInfoService _tutorialInfoService;
        private IAlertIconService _alertIconService;
        private Ixnovio.Mobile.UI.InternetConnectivity.IInternetConnectivityService _internetConnectivityService;
        /// <summary>
        /// Guards against overlapping fetches: a login that arrives while a fetch is pending is
        /// dropped rather than queued.
        /// </summary>
        private bool _isRunning;

        [Inject]
        public PlayerRetrieveBridge(
            Ixnovio.Api.IApiClient apiClient,
            IJwtProvider jwtProvider,
            Ixnovio.Mobile.Signals.LoginSignal loginSignal,
            Ixnovio.Mobile.Signals.LogoutSignal logoutSignal,
            Ixnovio.Mobile.Signals.BaseInfoSignal baseInfoSignal,
            Ixnovio.Mobile.Signals.NoInternetConnectionSignal noInternetConnectionSignal,
            IPlayerProfile playerProfile,
            IPlayerInventory playerInventory,
            IPlayerBuildingsProvider playerBuildingsProvider,
            IArmyProvider armyProvider,
            IGreatHallProvider greatHallProvider,
            IUniversityProvider universityProvider,
            IDailyLootCrateProvider dailyLootCrateProvider,
            IAchievementsProvider achievementsProvider,
            ITutorialInfoService tutorialInfoService,
            IAlertIconService alertIconService,
            Ixnovio.Mobile.UI.InternetConnectivity.IInternetConnectivityService internetConnectivityService) {
            _apiClient = apiClient;
            _jwtProvider = jwtProvider;
            _loginSignal = loginSignal;
            _logoutSignal = logoutSignal;
            _baseInfoSignal = baseInfoSignal;
            _noInternetConnectionSignal = noInternetConnectionSignal;
            _playerProfile = playerProfile;
            _playerInventory = playerInventory;
            _playerBuildingsProvider = playerBuildingsProvider;
            _armyProvider = armyProvider;
            _universityProvider = universityProvider;
            _greatHallProvider = greatHallProvider;
            _dailyLootCrateProvider = dailyLootCrateProvider;
            _achievementsProvider = achievementsProvider;
            _tutorialInfoService = tutorialInfoService;
            _alertIconService = alertIconService;
            _internetConnectivityService = internetConnectivityService;
        }

        /// <summary>
        /// Zenject calls this once; it subscribes to the login signal and also runs Setup
        /// immediately, so a session that already has a JWT at start-up is loaded without waiting
        /// for a login signal.
        /// </summary>
        public void Initialize() {
            _loginSignal += Setup;

            Setup();
        }

        /// <summary>
        /// A single GET returns the whole player, and each section is passed to its provider in the
        /// order shown. The buildings provider is set up before GetPlayerBase is called, so the
        /// base lookup works on the data just retrieved.
        /// </summary>
        private void RetrievePlayer() {
            if (!_isRunning) {
                _isRunning = true;

                _apiClient.Player.Get()
                    .Done(playerRetrieve => {
                        _playerProfile.Setup(playerRetrieve.PlayerInfo);
                        _playerInventory.Setup(playerRetrieve.Inventory);
                        _armyProvider.Setup(playerRetrieve.Army);
                        _greatHallProvider.Setup(playerRetrieve.GreatHallInfo);
                        _universityProvider.Setup(playerRetrieve.UniversityInfo);
                        _dailyLootCrateProvider.Setup(playerRetrieve.DailyLootCrate);
                        _playerBuildingsProvider.Setup(playerRetrieve.PlayerBuildings, playerRetrieve.PlayerVacancy, playerRetrieve.MapBuildingList);
                        _achievementsProvider.Setup(playerRetrieve.PlayerAchievements);
                        _tutorialInfoService.Setup(playerRetrieve.TutorialInfo);
                        _alertIconService.Setup(playerRetrieve.AlertIcons);

                        _playerBuildingsProvider.GetPlayerBase()
                            .Done(playerBase => {
                                // Location coordinates are cast to int, which truncates toward
                                // zero; for example, (12.7, -3.2) becomes 12 and -3.
                                _baseInfoSignal.Fire(new Ixnovio.Api.Poco.BaseInfo((int)playerBase.Location.x, (int)playerBase.Location.y, (int)playerBase.ParcelId, true, playerBase.BuildingName, playerBase.EntityId));
                            });

                        // _isRunning is cleared as soon as the providers are set up, without
                        // waiting for the base lookup. Clearing it on both paths lets the next
                        // login fetch again.
                        if (_isRunning) {
                            _isRunning = false;
                        }
                    }, ex => {
                        // On failure, a connectivity check chooses the signal: the logout signal
                        // if a connection is reported, otherwise the no-internet signal. The
                        // running flag below is cleared without waiting for this check.
                        _internetConnectivityService.CheckConnection()
                            .Done(isConnected => {
                                if (isConnected) {
                                    _logoutSignal.Fire();
                                } else {
                                    _noInternetConnectionSignal.Fire();
                                }
                            });

                        if (_isRunning) {
                            _isRunning = false;
                        }
                    });
            }
        }

        /// <summary>
        /// Waits 0.25 s, then polls until a JWT is present, then waits another 0.25 s, so retrieval
        /// starts at least 0.5 s after the call. Every login starts its own timer; a second login
        /// reaches RetrievePlayer as well, and is ignored there only if the first fetch is still in
        /// flight.
        /// </summary>
        private void Setup() {
            IPromiseTimer setupPromiseTimer = new PromiseTimer().Run();
            setupPromiseTimer.WaitFor(0.25f)
                .Then(() => setupPromiseTimer.WaitUntil(timeData => _jwtProvider.HasJwt))
                .Then(() => setupPromiseTimer.WaitFor(0.25f))
                .Then(() => {
                    setupPromiseTimer.Stop();
                })
                .Done(() => {
                    RetrievePlayer();
                });
        }
    }

    public class TutorialInfoServiceBridge : ITutorialInfoService {
        private readonly Ixnovio.Api.IApiClient _apiClient;
        private bool _isSetup;
        /// <summary>
        /// True while a checkpoint PUT is pending, so that checkpoint reads wait for the outcome
        /// instead of returning the value from before the update.
        /// </summary>
        private bool _isUpdatingCheckpoint;
        /// <summary>
        /// Replaced only when the incoming id parses as a Guid; otherwise the previous id is kept.
        /// </summary>
        private Guid _tutorialId;
        private uint _tutorialCheckpoint;

        [Inject]
        public TutorialInfoServiceBridge(Ixnovio.Api.IApiClient apiClient) {
            _apiClient = apiClient;
        }

        /// <summary>
        /// Reads _tutorialId when the wait ends, so it returns the id from the Setup that released
        /// it, not the id held when the call was made.
        /// </summary>
        public IPromise<Guid> GetAssignedTutorialId() {
            if (_isSetup) {
                return Promise<Guid>.Resolved(_tutorialId);
            } else {
                Promise<Guid> promise = new Promise<Guid>();

                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup)
                    .Then(() => {
                        promiseTimer.Stop();
                    })
                    .Done(() => {
                        promise.Resolve(_tutorialId);
                    }, ex => {
                        promise.Reject(ex);
                    });

                return promise;
            }
        }

        /// <summary>
        /// Waits for both setup and the end of any pending update. For example, with checkpoint 3
        /// and UpdateCheckpoint(4) in flight, a read resolves with 4 if the update succeeds and 3
        /// if it fails.
        /// </summary>
        public IPromise<uint> GetTutorialCheckpoint() {
            if (_isSetup && !_isUpdatingCheckpoint) {
                return Promise<uint>.Resolved(_tutorialCheckpoint);
            } else {
                Promise<uint> promise = new Promise<uint>();

                IPromiseTimer promiseTimer = new PromiseTimer().Run();
                promiseTimer.WaitUntil(timeData => _isSetup && !_isUpdatingCheckpoint)
                    .Then(() => {
                        promiseTimer.Stop();
                    })
                    .Done(() => {
                        promise.Resolve(_tutorialCheckpoint);
                    }, ex => {
                        promise.Reject(ex);
                    });

                return promise;
            }
        }

        /// <summary>
        /// Unlike the profile edits, the stored checkpoint changes only after the server accepts
        /// it. The request carries whatever tutorial id is held at call time, formatted as a
        /// string.
        /// </summary>
        public IPromise UpdateCheckpoint(uint newCheckpoint) {
            Promise promise = new Promise();

            Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest request = new Ixnovio.Communication.Protobuf.PlayerTutorialUpdateProtoRequest();
            request.TutorialId = _tutorialId.ToString();
            request.TutorialCheckpoint = newCheckpoint;

            _isUpdatingCheckpoint = true;

            _apiClient.Player.Tutorial.Put(request)
                .Done(() => {
                    _tutorialCheckpoint = newCheckpoint;
                    _isUpdatingCheckpoint = false;
                    promise.Resolve();
                }, ex => {
                    // The flag is cleared on failure as well, so that waiting checkpoint reads are
                    // released with the unchanged value.
                    _isUpdatingCheckpoint = false;
                    promise.Reject(ex);
                });

            return promise;
        }

        /// <summary>
        /// Clears the flag, copies the checkpoint, keeps the id only if it parses, then sets the
        /// flag again. All of this runs synchronously.
        /// </summary>
        public void Setup(Ixnovio.Api.Poco.TutorialInfo tutorialInfo) {
            _isSetup = false;

            _tutorialCheckpoint = tutorialInfo.TutorialCheckpoint;

            Guid tryParseGuid;
            if (Guid.TryParse(tutorialInfo.TutorialId, out tryParseGuid)) {
                _tutorialId = tryParseGuid;
            }

            _isSetup = true;
        }

        /// <summary>
        /// Fetches the whole player record but uses only its tutorial section. _isSetup stays false
        /// for the whole request, so reads wait for the fresh data; if the request fails it stays
        /// false, and those reads remain pending until a later setup succeeds.
        /// </summary>
        public IPromise Setup() {
            Promise promise = new Promise();

            _isSetup = false;

            _apiClient.Player.Get()
                .Done(playerRetreive => {
                    Setup(playerRetreive.TutorialInfo);
                    _isSetup = true;
                    promise.Resolve();
                }, ex => {
                    promise.Reject(ex);
                });

            return promise;
        }
    }
}
