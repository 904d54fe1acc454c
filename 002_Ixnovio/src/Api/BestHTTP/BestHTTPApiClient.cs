/*
 * Implements IApiClient as a tree of nested endpoint groups, each turning a typed method call into
 * one BestHTTP request on an "api/..." route. The root constructor builds the whole tree at once
 * and hands every node the same IJwtProvider and IRequestInfoService, so nothing is created lazily
 * or per call. Nearly every method has the same shape: create an RSG promise, build a Get, Post,
 * Put, Patch or Delete request, attach a retry policy, call Send with the proto response type (and
 * a body type when there is one), forward progress, convert the reply into a domain type inside
 * try/catch, then settle the promise. Callers get the promise back at once, and results arrive
 * through its callbacks.
 */
using BestHTTP;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Internal;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Rune;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using Zenject;
using AppliedRunesTileBuildingProtoResponse = Ixnovio.Communication.Protobuf.Rune.AppliedRunesTileBuildingProtoResponse;
using InAppPurchase = Ixnovio.Communication.Protobuf.InAppPurchase;

namespace Ixnovio.Api.BestHTTP
{
    /// <summary>
    /// Root client exposing four endpoint groups. Each property holds one object made in the
    /// constructor, and because the setters are private none of them can be swapped afterwards.
    /// Consumers navigate by property, for example Player.Inventory.Troop.InBarracks.Put(...), and
    /// each leaf call sends at most one request chain.
    /// </summary>
    public class BestHTTPApiClient : IApiClient
    {
        /// <summary>
        /// Token source shared by every nested client. Each method reads PlayerJwt when it runs
        /// rather than caching it here, so whatever the provider returns at that moment is what
        /// goes with the request.
        /// </summary>
        private readonly IJwtProvider _jwtProvider;
        /// <summary>
        /// Passed to every request constructor alongside the token. This class never reads it; it
        /// only hands the same instance down the tree.
        /// </summary>
        private readonly IRequestInfoService _requestInfoService;

        /// <summary>
        /// Zenject calls this constructor with the bound IJwtProvider and IRequestInfoService. The
        /// proxy is set before any sub-client is built, so it is already in place for the first
        /// request any of them makes.
        /// </summary>
        [Inject]
        public BestHTTPApiClient(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
        {
            _jwtProvider = jwtProvider;
            _requestInfoService = requestInfoService;

            // A null or empty Configuration.CurProxy leaves HTTPManager.Proxy as it was; nothing
            // here ever clears it.
            if (!string.IsNullOrEmpty(Configuration.CurProxy)) {
                // HTTPManager.Proxy is a static BestHTTP setting, so it affects every BestHTTP
                // request in the process, not only the ones made here. new Uri throws
                // UriFormatException if CurProxy is not a valid absolute URI, and then the
                // constructor fails and its Zenject resolution fails with it.
                HTTPManager.Proxy = new HTTPProxy(new Uri(Configuration.CurProxy));
            }

            // All four groups receive the same two service instances. Building them here means
            // every property is non-null as soon as the constructor returns.
            Player = new BestHTTPApiClientPlayer(_jwtProvider, _requestInfoService);
            Tile = new BestHTTPApiClientTile(_jwtProvider, _requestInfoService);
            Dealer = new BestHTTPApiClientDealer(_jwtProvider, _requestInfoService);
            Battle = new BestHTTPApiClientBattle(_jwtProvider, _requestInfoService);
        }

        public IApiClientPlayer Player { get; private set; }

        public IApiClientTile Tile { get; private set; }

        public IApiClientDealer Dealer { get; private set; }

        public IApiClientBattle Battle { get; private set; }

        /// <summary>
        /// Player endpoint group. It holds fourteen child groups and has its own Get on
        /// "api/player". Every child except Login receives both shared services.
        /// </summary>
        private class BestHTTPApiClientPlayer : IApiClientPlayer
        {
            /// <summary>
            /// Same provider instance the root holds. Get uses it directly, and so does every child
            /// built below except Login.
            /// </summary>
            private IJwtProvider _jwtProvider;
            private IRequestInfoService _requestInfoService;

            /// <summary>
            /// Builds all fourteen children eagerly, in the same order as the properties are
            /// declared. None of them depends on another, so the order has no effect.
            /// </summary>
            public BestHTTPApiClientPlayer(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
            {
                _jwtProvider = jwtProvider;
                _requestInfoService = requestInfoService;

                // Login is the only child built without the token provider, because its single
                // request is sent without a player JWT.
                Login = new BestHTTPApiClientPlayerLogin(_requestInfoService);
                Log = new BestHTTPApiClientPlayerLog(_jwtProvider, _requestInfoService);
                Building = new BestHTTPApiClientPlayerBuilding(_jwtProvider, _requestInfoService);
                Profile = new BestHTTPApiClientPlayerProfile(_jwtProvider, _requestInfoService);
                Vacancy = new BestHTTPApiClientPlayerVacancy(_jwtProvider, _requestInfoService);
                Troop = new BestHTTPApiClientPlayerTroop(_jwtProvider, _requestInfoService);
                Inventory = new BestHTTPApiClientPlayerInventory(_jwtProvider, _requestInfoService);
                Rune = new BestHTTPApiClientPlayerRune(_jwtProvider, _requestInfoService);
                Achievement = new BestHTTPApiClientPlayerAchievement(_jwtProvider, _requestInfoService);
                Tutorial = new BestHTTPApiClientPlayerTutorial(_jwtProvider, _requestInfoService);
                NotificationIdentifier = new BestHTTPApiClientPlayerNotificationIdentifier(_jwtProvider, _requestInfoService);
                AlertIcons = new BestHTTPApiClientPlayerAlertIcons(_jwtProvider, _requestInfoService);
                Ad = new BestHTTPApiClientPlayerAd(_jwtProvider, _requestInfoService);
                Purchase = new BestHTTPApiClientPlayerPurchase(_jwtProvider, _requestInfoService);
            }

            public IApiClientPlayerLogin Login { get; private set; }

            public IApiClientPlayerLog Log { get; private set; }

            public IApiClientPlayerBuilding Building { get; private set; }

            public IApiClientPlayerProfile Profile { get; private set; }

            public IApiClientPlayerVacancy Vacancy { get; private set; }

            public IApiClientPlayerTroop Troop { get; private set; }

            public IApiClientPlayerInventory Inventory { get; private set; }

            public IApiClientPlayerRune Rune { get; private set; }

            public IApiClientPlayerAchievement Achievement { get; private set; }

            public IApiClientPlayerTutorial Tutorial { get; private set; }

            /// <summary>
            /// Unlike its siblings, this property has a public setter, so the
            /// NotificationIdentifier child can be replaced after construction while the others
            /// cannot.
            /// </summary>
            public IApiClientPlayerNotificationIdentifier NotificationIdentifier { get; set; }

            public IApiClientPlayerAlertIcons AlertIcons { get; private set; }

            public IApiClientPlayerAd Ad { get; private set; }

            public IApiClientPlayerPurchase Purchase { get; private set; }

            /// <summary>
            /// Fetches the full player record. The chain below is the template most methods here
            /// repeat: a retry policy, Send typed by PlayerRetrieveProtoResponse, Progress
            /// forwarded unchanged, then Done with a success handler that converts and resolves and
            /// a failure handler that rejects with the original exception.
            /// </summary>
            public IPromise<PlayerRetrieve> Get()
            {
                // The returned promise is separate from the request's own promise. Callers
                // therefore see the converted PlayerRetrieve rather than the proto reply, and a
                // failed conversion becomes a rejection instead of an exception inside a callback.
                Promise<PlayerRetrieve> promise = new Promise<PlayerRetrieve>();

                // WaitAndRetry takes a count of 5 and a function of the retry count. Here n maps
                // to n * 0.5, so a count of 1 yields 0.5 and a count of 4 yields 2.0. The request
                // is built, configured and sent in one expression and no reference to it is kept.
                new BestHTTPGetRequest("api/player", _jwtProvider.PlayerJwt, _requestInfoService)
                    .WaitAndRetry(5, retryCount => retryCount * 0.5f)
                    .Send<PlayerRetrieveProtoResponse>()
                    .Progress(newProgress =>
                    {
                        // Intermediate progress is passed through unchanged; completion is
                        // reported separately as 1 in the Done handlers.
                        promise.ReportProgress(newProgress);
                    })
                    .Done(response =>
                    {
                        // Progress is forced to 1 before Resolve, while the promise is still
                        // pending, so listeners see a final value even if the request never
                        // reported one.
                        promise.ReportProgress(1f);

                        try
                        {
                            // This assignment turns the proto reply into PlayerRetrieve. It sits
                            // inside the try so that an exception thrown during conversion rejects
                            // the promise instead of escaping the Done callback.
                            PlayerRetrieve playerRetrieve = response;
                            promise.Resolve(playerRetrieve);
                        }
                        catch (Exception e)
                        {
                            // The wrapper keeps only e.Message, prefixed with a route label such
                            // as "Player/Get: ". The original exception object and its stack trace
                            // are not attached as an inner exception.
                            promise.Reject(new Exception($"Player/Get: {e.Message}"));
                        }
                    },
                    ex =>
                    {
                        // Request or retry failure: progress is completed and the exception from
                        // the request chain is passed on unchanged, without the route prefix that
                        // the conversion path adds.
                        promise.ReportProgress(1f);
                        promise.Reject(ex);
                    });

                // Returned before the request completes; all settling happens in the callbacks
                // above.
                return promise;
            }

            /// <summary>
            /// Login group. Its only child is the Facebook endpoint, and neither class holds an
            /// IJwtProvider.
            /// </summary>
            private class BestHTTPApiClientPlayerLogin : IApiClientPlayerLogin
            {
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerLogin(IRequestInfoService requestInfoService)
                {
                    _requestInfoService = requestInfoService;

                    // The Facebook child receives only the request info service, matching the
                    // token-free constructor overload it uses.
                    Facebook = new BestHTTPApiClientPlayerLoginFacebook(_requestInfoService);
                }

                public IApiClientPlayerLoginFacebook Facebook { get; private set; }

                private class BestHTTPApiClientPlayerLoginFacebook : IApiClientPlayerLoginFacebook
                {
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerLoginFacebook(IRequestInfoService requestInfoService)
                    {
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Exchanges a GenerateJwtFromFbProtoRequest for an IxnovioJwt. This is the one
                    /// request in this client built without a player JWT: the BestHTTPPostRequest
                    /// overload used here takes only the route and IRequestInfoService.
                    /// </summary>
                    public IPromise<IxnovioJwt> Post(GenerateJwtFromFbProtoRequest requestDto)
                    {
                        Promise<IxnovioJwt> promise = new Promise<IxnovioJwt>();

                        // Mathf.Max puts a floor of 1 under the retry function: counts 1 and 2
                        // both give 1, and count 3 gives 1.5. Three retries are allowed, against
                        // five in Player.Get.
                        new BestHTTPPostRequest("api/player/login/facebook", _requestInfoService)
                            .WaitAndRetry(3, retryCount => Mathf.Max(1, retryCount * 0.5f))
                            .Send<GenerateJwtFromFbProtoResponse, GenerateJwtFromFbProtoRequest>(requestDto)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    // The reply is turned into IxnovioJwt here. Nothing in this
                                    // method stores the token, so handing it to an IJwtProvider is
                                    // left to whoever consumes the promise.
                                    IxnovioJwt ixnovioJwt = response;
                                    promise.Resolve(ixnovioJwt);
                                }
                                catch (Exception e)
                                {
                                    // The prefix "player/login/facebook/post: " marks conversion
                                    // failures. Failures from the request itself arrive in the
                                    // second handler without it.
                                    promise.Reject(new Exception($"player/login/facebook/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }

            /// <summary>
            /// Log group with a single Post on "api/player/log".
            /// </summary>
            private class BestHTTPApiClientPlayerLog : IApiClientPlayerLog
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerLog(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Posts a log entry. Unlike every other request here, no Retry or WaitAndRetry
                /// call is chained. The LogProtoResponse is ignored and the non-generic promise
                /// resolves with no value, so there is no conversion step and no try/catch.
                /// </summary>
                public IPromise Post(LogProtoRequest reqestDto)
                {
                    Promise promise = new Promise();

                    new BestHTTPPostRequest("api/player/log", _jwtProvider.PlayerJwt, _requestInfoService)
                        .Send<LogProtoResponse, LogProtoRequest>(reqestDto)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }

            /// <summary>
            /// Building group: two Get overloads for the player's buildings and the TileBuildMenu
            /// child.
            /// </summary>
            private class BestHTTPApiClientPlayerBuilding : IApiClientPlayerBuilding
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerBuilding(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    TileBuildMenu = new BestHTTPApiClientPlayerBuildingTileBuildMenu(_jwtProvider, _requestInfoService);
                }

                public IApiClientPlayerBuildingTileBuildMenu TileBuildMenu { get; private set; }

                /// <summary>
                /// Fetches all player buildings. Retry() is called with no arguments, so the count
                /// comes from that overload, and no wait function is given, unlike the WaitAndRetry
                /// calls elsewhere.
                /// </summary>
                public IPromise<PlayerBuildings> Get()
                {
                    Promise<PlayerBuildings> promise = new Promise<PlayerBuildings>();

                    new BestHTTPGetRequest("api/player/building", _jwtProvider.PlayerJwt, _requestInfoService)
                        .Retry()
                        .Send<PlayerBuildingProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                // PlayerBuildingProtoResponse is converted to PlayerBuildings. The
                                // Get(BuildingTypeEnum) overload below uses the same types.
                                PlayerBuildings playerBuilding = response;
                                promise.Resolve(playerBuilding);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"player/building/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Same as Get() but for one building type. The enum is cast to int in the route,
                /// for example 3 gives "api/player/building/3", while the error text uses the
                /// enum's name because interpolating an enum calls its ToString.
                /// </summary>
                public IPromise<PlayerBuildings> Get(BuildingTypeEnum buildingType)
                {
                    Promise<PlayerBuildings> promise = new Promise<PlayerBuildings>();

                    new BestHTTPGetRequest($"api/player/building/{(int)buildingType}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .Retry()
                        .Send<PlayerBuildingProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                PlayerBuildings playerBuilding = response;
                                promise.Resolve(playerBuilding);
                            }
                            catch (Exception e)
                            {
                                // The message reads "player/building/<name>/get: ..." with the
                                // enum's name, even though the route held its number; keep this in
                                // mind when matching logs to requests.
                                promise.Reject(new Exception($"player/building/{buildingType}/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// TileBuildMenu child with one Get on "api/player/building/TileBuildMenu",
                /// returning a MapBuildingList.
                /// </summary>
                private class BestHTTPApiClientPlayerBuildingTileBuildMenu : IApiClientPlayerBuildingTileBuildMenu
                {

                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerBuildingTileBuildMenu(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    public IPromise<MapBuildingList> Get()
                    {
                        Promise<MapBuildingList> promise = new Promise<MapBuildingList>();

                        // Four retries with retryCount / 5f: count 1 gives 0.2 and count 4 gives
                        // 0.8, a shallower curve than the n * 0.5 used by the player fetches.
                        new BestHTTPGetRequest("api/player/building/TileBuildMenu", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(4, retryCount => retryCount / 5f)
                            .Send<BuildingListProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    // BuildingListProtoResponse is converted to MapBuildingList;
                                    // any failure there rejects with the TileBuildMenu route
                                    // label.
                                    MapBuildingList listBuilding = response;
                                    promise.Resolve(listBuilding);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/building/TileBuildMenu/get: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }

            /// <summary>
            /// Profile group: a Get for the profile plus three children, each of which PUTs one
            /// value through the route rather than in a body.
            /// </summary>
            private class BestHTTPApiClientPlayerProfile : IApiClientPlayerProfile
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerProfile(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    Nickname = new BestHTTPApiClientPlayerProfileNickname(_jwtProvider, _requestInfoService);
                    Avatar = new BestHTTPApiClientPlayerProfileAvatar(_jwtProvider, _requestInfoService);
                    Theme = new BestHTTPApiClientPlayerProfileTheme(_jwtProvider, _requestInfoService);
                }

                public IApiClientPlayerProfileNickname Nickname { get; private set; }

                public IApiClientPlayerProfileAvatar Avatar { get; private set; }

                public IApiClientPlayerProfileTheme Theme { get; private set; }

                /// <summary>
                /// Reads the profile into PlayerInfo. It expects the same
                /// PlayerRetrieveProtoResponse that Player.Get uses, but converts it to a different
                /// domain type.
                /// </summary>
                public IPromise<PlayerInfo> Get()
                {
                    Promise<PlayerInfo> promise = new Promise<PlayerInfo>();

                    new BestHTTPGetRequest("api/player/profile", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                        .Send<PlayerRetrieveProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                PlayerInfo playerInfo = response;
                                promise.Resolve(playerInfo);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"player/profile/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Nickname child; its only method is a bodiless Put.
                /// </summary>
                private class BestHTTPApiClientPlayerProfileNickname : IApiClientPlayerProfileNickname
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerProfileNickname(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Sets the nickname by placing newNickname directly in the path, so "abc"
                    /// becomes "api/player/profile/nickname/abc". No body is sent, the
                    /// PlayerUpdateProtoResponse is discarded, and the promise resolves with no
                    /// value.
                    /// </summary>
                    public IPromise Put(string newNickname)
                    {
                        var promise = new Promise();

                        // Retry(2) allows two retries with no wait function. Send is typed only by
                        // the response, which is why no body goes out.
                        new BestHTTPPutRequest($"api/player/profile/nickname/{newNickname}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(2).Send<PlayerUpdateProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                promise.Resolve();
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });
                        return promise;
                    }
                }

                /// <summary>
                /// Avatar child; its only method is a bodiless Put keyed by number.
                /// </summary>
                private class BestHTTPApiClientPlayerProfileAvatar : IApiClientPlayerProfileAvatar
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerProfileAvatar(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }


                    /// <summary>
                    /// Sets the avatar by number: newAvatar is formatted into the route, so 7 gives
                    /// "api/player/profile/avatar/7". Like the nickname call, it sends no body and
                    /// resolves without a value.
                    /// </summary>
                    public IPromise Put(int newAvatar)
                    {
                        var promise = new Promise();

                        new BestHTTPPutRequest($"api/player/profile/avatar/{newAvatar}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(2).Send<PlayerUpdateProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                promise.Resolve();
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });
                        return promise;
                    }
                }

                /// <summary>
                /// Theme child; its only method is a bodiless Put keyed by a uint.
                /// </summary>
                private class BestHTTPApiClientPlayerProfileTheme : IApiClientPlayerProfileTheme
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerProfileTheme(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }


                    /// <summary>
                    /// Sets the theme, written into the route the same way. Because the parameter
                    /// is a uint, the route segment is never negative. The Retry(2) policy and the
                    /// empty resolve match the avatar call.
                    /// </summary>
                    public IPromise Put(uint theme)
                    {
                        var promise = new Promise();

                        new BestHTTPPutRequest($"api/player/profile/theme/{theme}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(2)
                            .Send<PlayerUpdateProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                promise.Resolve();
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });
                        return promise;
                    }
                }

            }

            /// <summary>
            /// Vacancy group with a single Get.
            /// </summary>
            private class BestHTTPApiClientPlayerVacancy : IApiClientPlayerVacancy
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerVacancy(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Fetches PlayerVacancy from its own PlayerVacancyProtoResponse type, using the
                /// no-argument Retry() like Building.Get.
                /// </summary>
                public IPromise<PlayerVacancy> Get()
                {
                    Promise<PlayerVacancy> promise = new Promise<PlayerVacancy>();

                    new BestHTTPGetRequest("api/player/vacancy", _jwtProvider.PlayerJwt, _requestInfoService)
                        .Retry()
                        .Send<PlayerVacancyProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                PlayerVacancy playerVacancy = response;
                                promise.Resolve(playerVacancy);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"player/vacancy/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }

            /// <summary>
            /// Player-level troop group; its Get returns Army.
            /// </summary>
            private class BestHTTPApiClientPlayerTroop : IApiClientPlayerTroop
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerTroop(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Reads the player's army from "api/player/troop". Player.Inventory.Troop.Get
                /// returns the same Army type from "api/player/inventory/troop", and both convert
                /// from PlayerRetrieveProtoResponse.
                /// </summary>
                public IPromise<Army> Get()
                {
                    Promise<Army> promise = new Promise<Army>();

                    new BestHTTPGetRequest("api/player/troop", _jwtProvider.PlayerJwt, _requestInfoService)
                        .Retry()
                        .Send<PlayerRetrieveProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                Army army = response;
                                promise.Resolve(army);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"player/troop/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }

            /// <summary>
            /// Inventory group: Get, Post and Put keyed by item type, plus four children for
            /// citizens, research, troops and collecting.
            /// </summary>
            private class BestHTTPApiClientPlayerInventory : IApiClientPlayerInventory
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerInventory(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    // The four children are built here with the same shared services. Troop in
                    // turn builds InBarracks, and Collect builds DailyLootCrate.
                    Citizen = new BestHTTPApiClientPlayerInventoryCitizen(_jwtProvider, _requestInfoService);
                    Research = new BestHTTPApiClientPlayerInventoryResearch(_jwtProvider, _requestInfoService);
                    Troop = new BestHTTPApiClientPlayerInventoryTroop(_jwtProvider, _requestInfoService);
                    Collect = new BestHTTPApiClientPlayerInventoryCollect(_jwtProvider, _requestInfoService);
                }

                public IApiClientPlayerInventoryCitizen Citizen { get; private set; }

                public IApiClientPlayerInventoryResearch Research { get; private set; }

                public IApiClientPlayerInventoryTroop Troop { get; private set; }

                public IApiClientPlayerInventoryCollect Collect { get; private set; }

                /// <summary>
                /// Reads the inventory. Inventory is again converted from
                /// PlayerRetrieveProtoResponse, with three retries at n * 0.5.
                /// </summary>
                public IPromise<Inventory> Get()
                {
                    Promise<Inventory> promise = new Promise<Inventory>();

                    new BestHTTPGetRequest("api/player/inventory", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                        .Send<PlayerRetrieveProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                Inventory inventory = response;
                                promise.Resolve(inventory);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"player/inventory/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Posts an item type, cast to int in the route. The PlayerRetrieveProtoResponse
                /// that Send expects is ignored, so callers learn only whether the call succeeded;
                /// reading the new state takes another call such as Get.
                /// </summary>
                public IPromise Post(ItemTypeEnum itemType)
                {
                    Promise promise = new Promise();

                    new BestHTTPPostRequest($"api/player/inventory/{(int)itemType}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                        .Send<PlayerRetrieveProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// PUT on the same route as Post. The chain differs only in the verb and in the
                /// retry function retryCount / 3f, where count 3 gives 1.0.
                /// </summary>
                public IPromise Put(ItemTypeEnum itemType)
                {
                    Promise promise = new Promise();

                    new BestHTTPPutRequest($"api/player/inventory/{(int)itemType}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(3, retryCount => retryCount / 3f)
                        .Send<PlayerRetrieveProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Collect group. It is declared public, unlike its siblings, but it is nested in a
                /// private class. Post collects one item by id, and DailyLootCrate handles the
                /// daily crate.
                /// </summary>
                public class BestHTTPApiClientPlayerInventoryCollect : IApiClientPlayerInventoryCollect
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerInventoryCollect(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;

                        DailyLootCrate = new BestHTTPApiClientPlayerInventoryCollectDailyLootCrate(_jwtProvider, _requestInfoService);
                    }

                    public IApiClientPlayerInventoryCollectDailyLootCrate DailyLootCrate { get; private set; }

                    /// <summary>
                    /// Collects resources for itemId, which goes into the path, while requestDto
                    /// supplies the body. The CollectResourceProtoResponse becomes a
                    /// LootcrateResourceCollection, and the error text repeats itemId so a failure
                    /// can be traced to one item.
                    /// </summary>
                    public IPromise<LootcrateResourceCollection> Post(string itemId, CollectResourceProtoRequest requestDto)
                    {
                        Promise<LootcrateResourceCollection> promise = new Promise<LootcrateResourceCollection>();

                        new BestHTTPPostRequest($"api/player/inventory/collect/{itemId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                            .Send<CollectResourceProtoResponse, CollectResourceProtoRequest>(requestDto)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    LootcrateResourceCollection resources = response;
                                    promise.Resolve(resources);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/collect/{itemId}/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Daily crate child; its Post takes no arguments and sends no body.
                    /// </summary>
                    private class BestHTTPApiClientPlayerInventoryCollectDailyLootCrate : IApiClientPlayerInventoryCollectDailyLootCrate
                    {
                        private IJwtProvider _jwtProvider;
                        private IRequestInfoService _requestInfoService;

                        public BestHTTPApiClientPlayerInventoryCollectDailyLootCrate(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                        {
                            _jwtProvider = jwtProvider;
                            _requestInfoService = requestInfoService;
                        }

                        /// <summary>
                        /// Claims the daily loot crate. Send is typed only by the response, so the
                        /// POST carries no body, and Retry(3) allows three retries without a wait
                        /// function. The CollectedDailyCrateProtoResponse becomes a
                        /// DailyLootCrateCollection.
                        /// </summary>
                        public IPromise<DailyLootCrateCollection> Post()
                        {
                            Promise<DailyLootCrateCollection> promise = new Promise<DailyLootCrateCollection>();

                            new BestHTTPPostRequest("api/player/inventory/collect/dailyLootCrate", _jwtProvider.PlayerJwt, _requestInfoService)
                                .Retry(3)
                                .Send<CollectedDailyCrateProtoResponse>()
                                .Progress(newProgress =>
                                {
                                    promise.ReportProgress(newProgress);
                                })
                                .Done(response =>
                                {
                                    promise.ReportProgress(1f);

                                    try
                                    {
                                        DailyLootCrateCollection resources = response;
                                        promise.Resolve(resources);
                                    }
                                    catch (Exception e)
                                    {
                                        promise.Reject(new Exception($"player/inventory/collect/dailyLootCrate/post: {e.Message}"));
                                    }
                                },
                                ex =>
                                {
                                    promise.ReportProgress(1f);
                                    promise.Reject(ex);
                                });

                            return promise;
                        }
                    }
                }

                /// <summary>
                /// Citizen group: Get, Patch and Post all target "api/player/inventory/citizen" and
                /// differ only by verb, retry policy and result type.
                /// </summary>
                private class BestHTTPApiClientPlayerInventoryCitizen : IApiClientPlayerInventoryCitizen
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerInventoryCitizen(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Reads GreatHallInfo using the no-argument Retry().
                    /// </summary>
                    public IPromise<GreatHallInfo> Get()
                    {
                        Promise<GreatHallInfo> promise = new Promise<GreatHallInfo>();

                        new BestHTTPGetRequest("api/player/inventory/citizen", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry()
                            .Send<PlayerRetrieveProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    GreatHallInfo greatHallInfo = response;
                                    promise.Resolve(greatHallInfo);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/citizen/get: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// PATCH on the citizen route. It returns CollectedTax from a
                    /// CollectTaxProtoResponse, the only method here that produces that type; it
                    /// uses three retries at n * 0.5.
                    /// </summary>
                    public IPromise<CollectedTax> Patch()
                    {
                        Promise<CollectedTax> promise = new Promise<CollectedTax>();

                        new BestHTTPPatchRequest("api/player/inventory/citizen", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                            .Send<CollectTaxProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    CollectedTax collectedTax = response;
                                    promise.Resolve(collectedTax);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/citizen/patch: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// POST on the same route. It returns the same GreatHallInfo shape as Get, so a
                    /// caller can update its view from this reply without a follow-up read.
                    /// </summary>
                    public IPromise<GreatHallInfo> Post()
                    {
                        Promise<GreatHallInfo> promise = new Promise<GreatHallInfo>();

                        new BestHTTPPostRequest("api/player/inventory/citizen", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                            .Send<PlayerRetrieveProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    GreatHallInfo greatHallInfo = response;
                                    promise.Resolve(greatHallInfo);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/citizen/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }

                /// <summary>
                /// Research group: a Get and a Post keyed by ResearchTypeEnum, both yielding
                /// UniversityInfo.
                /// </summary>
                private class BestHTTPApiClientPlayerInventoryResearch : IApiClientPlayerInventoryResearch
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerInventoryResearch(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Reads UniversityInfo with Retry(3) and no wait function.
                    /// </summary>
                    public IPromise<UniversityInfo> Get()
                    {
                        Promise<UniversityInfo> promise = new Promise<UniversityInfo>();

                        new BestHTTPGetRequest("api/player/inventory/research", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(3)
                            .Send<PlayerRetrieveProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    UniversityInfo universityInfo = response;
                                    promise.Resolve(universityInfo);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/research/get: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// The research type goes into the route as an int. The error message uses the
                    /// enum's name instead, so a failure log shows the name where the request path
                    /// held the number.
                    /// </summary>
                    public IPromise<UniversityInfo> Post(ResearchTypeEnum itemType)
                    {
                        Promise<UniversityInfo> promise = new Promise<UniversityInfo>();

                        new BestHTTPPostRequest($"api/player/inventory/research/{(int)itemType}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                            .Send<PlayerRetrieveProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    UniversityInfo universityInfo = response;
                                    promise.Resolve(universityInfo);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/research/{itemType}/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }

                /// <summary>
                /// Inventory troop group with two Delete overloads, Get, Post and the InBarracks
                /// child.
                /// </summary>
                private class BestHTTPApiClientPlayerInventoryTroop : IApiClientPlayerInventoryTroop
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerInventoryTroop(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;

                        InBarracks = new BestHTTPApiClientPlayerInventoryTroopInBarracks(_jwtProvider, _requestInfoService);
                    }

                    public IApiClientPlayerInventoryTroopInBarracks InBarracks { get; private set; }

                    /// <summary>
                    /// Removes one training entry by id. The id travels in a
                    /// TrainingTroopRemoveProtoRequest body on a DELETE rather than in the route,
                    /// so the route is the same as Get's. The reply is converted to Army.
                    /// </summary>
                    public IPromise<Army> Delete(string trainingTroopId)
                    {
                        Promise<Army> promise = new Promise<Army>();

                        // The request object is built locally from trainingTroopId; callers pass
                        // only the id string.
                        var requestObj = new TrainingTroopRemoveProtoRequest()
                        {
                            Id = trainingTroopId
                        };

                        new BestHTTPDeleteRequest("api/player/inventory/troop", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(3)
                            .Send<PlayerRetrieveProtoResponse, TrainingTroopRemoveProtoRequest>(requestObj)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    Army army = response;
                                    promise.Resolve(army);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/troop/delete: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Removes by troop type instead: the type is cast to int in the route and no
                    /// body is sent. Both Delete overloads allow three retries and resolve with
                    /// Army.
                    /// </summary>
                    public IPromise<Army> Delete(TroopTypeEnum troopType)
                    {
                        Promise<Army> promise = new Promise<Army>();

                        new BestHTTPDeleteRequest($"api/player/inventory/troop/{(int)troopType}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(3)
                            .Send<PlayerRetrieveProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    Army army = response;
                                    promise.Resolve(army);
                                }
                                catch (Exception e)
                                {
                                    // As elsewhere, the route used the numeric type but this
                                    // message uses the enum's name.
                                    promise.Reject(new Exception($"player/inventory/troop/{troopType}/delete: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Reads the troops on "api/player/inventory/troop" using the no-argument
                    /// Retry().
                    /// </summary>
                    public IPromise<Army> Get()
                    {
                        Promise<Army> promise = new Promise<Army>();

                        new BestHTTPGetRequest("api/player/inventory/troop", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry()
                            .Send<PlayerRetrieveProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    Army army = response;
                                    promise.Resolve(army);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/troop/get: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Adds troops described by requestDto. Its route ends with a slash, unlike the
                    /// Get and Delete routes of the same group.
                    /// </summary>
                    public IPromise<Army> Post(AddTroopsProtoRequest requestDto)
                    {
                        Promise<Army> promise = new Promise<Army>();

                        new BestHTTPPostRequest("api/player/inventory/troop/", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                            .Send<PlayerRetrieveProtoResponse, AddTroopsProtoRequest>(requestDto)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    Army army = response;
                                    promise.Resolve(army);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/troop/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// InBarracks child with a single Put.
                    /// </summary>
                    private class BestHTTPApiClientPlayerInventoryTroopInBarracks : IApiClientPlayerInventoryTroopInBarracks
                    {
                        private IJwtProvider _jwtProvider;
                        private IRequestInfoService _requestInfoService;

                        public BestHTTPApiClientPlayerInventoryTroopInBarracks(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                        {
                            _jwtProvider = jwtProvider;
                            _requestInfoService = requestInfoService;
                        }

                        /// <summary>
                        /// Sends a bodiless PUT for a troop type, which is cast to uint in the
                        /// route rather than int. Completion progress is reported in Finally
                        /// instead of in the Done handlers, and the reply is ignored.
                        /// </summary>
                        public IPromise Put(TroopTypeEnum troopType)
                        {
                            Promise promise = new Promise();

                            new BestHTTPPutRequest($"api/player/inventory/troop/{(uint)troopType}/InBarracks", _jwtProvider.PlayerJwt, _requestInfoService)
                                .WaitAndRetry(3, retryCount => retryCount / 5f)
                                .Send<PlayerRetrieveProtoResponse>()
                                .Progress(newProgress =>
                                {
                                    promise.ReportProgress(newProgress);
                                })
                                .Finally(() =>
                                {
                                    // Finally is chained before Done, so this runs on both success
                                    // and failure and completes progress before the handlers below
                                    // settle the promise.
                                    promise.ReportProgress(1f);
                                })
                                .Done(response =>
                                {
                                    promise.Resolve();
                                },
                                ex =>
                                {
                                    promise.Reject(ex);
                                });
                            return promise;
                        }
                    }
                }
            }

            /// <summary>
            /// Rune group with Troop and Tile children; it sends no request of its own.
            /// </summary>
            private class BestHTTPApiClientPlayerRune : IApiClientPlayerRune
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerRune(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    // Both children share the services, and Tile goes on to build Parcel and then
                    // Lot.
                    Troop = new BestHTTPApiClientPlayerRuneTroop(_jwtProvider, _requestInfoService);
                    Tile = new BestHTTPApiClientPlayerRuneTile(_jwtProvider, _requestInfoService);
                }

                public IApiClientPlayerRuneTroop Troop { get; private set; }

                public IApiClientPlayerRuneTile Tile { get; private set; }

                private class BestHTTPApiClientPlayerRuneTroop : IApiClientPlayerRuneTroop
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerRuneTroop(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Posts to "api/player/rune/troop" with no body and converts the
                    /// AppliedRunesTroopUnitProtoResponse to Army, using three retries at n / 5.
                    /// </summary>
                    public IPromise<Army> Post()
                    {
                        Promise<Army> promise = new Promise<Army>();

                        new BestHTTPPostRequest("api/player/rune/troop", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(3, retryCount => retryCount / 5f)
                            .Send<AppliedRunesTroopUnitProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    Army army = response;
                                    promise.Resolve(army);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"player/inventory/troop/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }

                /// <summary>
                /// Rune tile group; it only holds the Parcel child.
                /// </summary>
                private class BestHTTPApiClientPlayerRuneTile : IApiClientPlayerRuneTile
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerRuneTile(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;

                        Parcel = new BestHTTPApiClientPlayerRuneTileParcel(_jwtProvider, _requestInfoService);
                    }

                    public IApiClientPlayerRuneTileParcel Parcel { get; private set; }

                    /// <summary>
                    /// Parcel-level rune endpoint with a Post of its own and the Lot child.
                    /// </summary>
                    private class BestHTTPApiClientPlayerRuneTileParcel : IApiClientPlayerRuneTileParcel
                    {
                        private IJwtProvider _jwtProvider;
                        private IRequestInfoService _requestInfoService;

                        public BestHTTPApiClientPlayerRuneTileParcel(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                        {
                            _jwtProvider = jwtProvider;
                            _requestInfoService = requestInfoService;

                            Lot = new BestHTTPApiClientPlayerRuneTileParcelLot(_jwtProvider, _requestInfoService);
                        }

                        public IApiClientPlayerRuneTileParcelLot Lot { get; private set; }

                        /// <summary>
                        /// Applies runes on a tile parcel. The coordinates are joined with a comma
                        /// in the route, so x "4" and y "9" give
                        /// "api/player/rune/tile/4,9/parcel/{parcelId}". Only
                        /// response.UpdatedBuilding is converted, not the whole reply.
                        /// </summary>
                        public IPromise<MapEntity> Post(string tileIdX, string tileIdY, string parcelId, TileBuildingProtoRequest applyRunesTileBuildingProtoRequest)
                        {
                            Promise<MapEntity> promise = new Promise<MapEntity>();

                            new BestHTTPPostRequest($"api/player/rune/tile/{tileIdX},{tileIdY}/parcel/{parcelId}", _jwtProvider.PlayerJwt, _requestInfoService)
                                .WaitAndRetry(3, retryCount => retryCount / 5f)
                                .Send<AppliedRunesTileBuildingProtoResponse, TileBuildingProtoRequest>(applyRunesTileBuildingProtoRequest)
                                .Progress(newProgress =>
                                {
                                    promise.ReportProgress(newProgress);
                                })
                                .Done(response =>
                                {
                                    promise.ReportProgress(1f);

                                    try
                                    {
                                        // A reply without UpdatedBuilding is rejected with a
                                        // message that names the missing field, rather than being
                                        // passed on to the conversion.
                                        if (response.UpdatedBuilding == null)
                                        {
                                            promise.Reject(new Exception($"player/rune/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/post: AppliedRunesTileBuildingProtoResponse.UpdatedBuilding is null"));
                                        }
                                        else
                                        {
                                            MapEntity mapBuilding = response.UpdatedBuilding;
                                            promise.Resolve(mapBuilding);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        promise.Reject(new Exception($"player/rune/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/post: {e.Message}"));
                                    }
                                },
                                ex =>
                                {
                                    promise.ReportProgress(1f);
                                    promise.Reject(ex);
                                });

                            return promise;
                        }

                        /// <summary>
                        /// Lot-level rune endpoint under a parcel.
                        /// </summary>
                        private class BestHTTPApiClientPlayerRuneTileParcelLot : IApiClientPlayerRuneTileParcelLot
                        {
                            private IJwtProvider _jwtProvider;
                            private IRequestInfoService _requestInfoService;

                            public BestHTTPApiClientPlayerRuneTileParcelLot(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                            {
                                _jwtProvider = jwtProvider;
                                _requestInfoService = requestInfoService;
                            }

                            /// <summary>
                            /// Same as the parcel Post one level deeper: lotId is added to the
                            /// route and the body is an ApplyRunesParcelBuildingProtoRequest.
                            /// </summary>
                            public IPromise<ParcelBuildingUpdateInfo> Post(string tileIdX, string tileIdY, string parcelId, string lotId, ApplyRunesParcelBuildingProtoRequest applyRunesParcelBuildingProtoRequest)
                            {
                                Promise<ParcelBuildingUpdateInfo> promise = new Promise<ParcelBuildingUpdateInfo>();

                                new BestHTTPPostRequest($"api/player/rune/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}", _jwtProvider.PlayerJwt, _requestInfoService)
                                    .WaitAndRetry(3, retryCount => retryCount / 5f)
                                    .Send<AppliedRunesParcelBulidingProtoResponse, ApplyRunesParcelBuildingProtoRequest>(applyRunesParcelBuildingProtoRequest)
                                    .Progress(newProgress =>
                                    {
                                        promise.ReportProgress(newProgress);
                                    })
                                    .Done(response =>
                                    {
                                        promise.ReportProgress(1f);

                                        try
                                        {
                                            // Only the presence of UpdatedParcelBuilding is
                                            // checked here. The conversion below then receives the
                                            // whole reply, not just that field, unlike the
                                            // parcel-level method.
                                            if (response.UpdatedParcelBuilding == null)
                                            {
                                                promise.Reject(new Exception($"player/rune/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}/post: AppliedRunesParcelBulidingProtoResponse.UpdatedParcelBuilding is null"));
                                            }
                                            else
                                            {
                                                ParcelBuildingUpdateInfo mapBuilding = response;
                                                promise.Resolve(mapBuilding);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            promise.Reject(new Exception($"player/rune/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}/post: {e.Message}"));
                                        }
                                    },
                                    ex =>
                                    {
                                        promise.ReportProgress(1f);
                                        promise.Reject(ex);
                                    });

                                return promise;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Achievement group with one Post.
            /// </summary>
            private class BestHTTPApiClientPlayerAchievement : IApiClientPlayerAchievement
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerAchievement(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Posts an achievement type, cast to int in the route. It allows two retries at n
                /// / 5, so count 2 gives 0.4. The CollectTierRewardProtoResponse is discarded and
                /// the promise resolves with no value.
                /// </summary>
                public IPromise Post(AchievementTypeEnum achievementType)
                {
                    var promise = new Promise();

                    new BestHTTPPostRequest($"api/player/achievement/{(int)achievementType}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(2, retryCount => retryCount / 5f)
                        .Send<CollectTierRewardProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);

                            promise.Reject(ex);
                        });

                    return promise;
                }
            }

            /// <summary>
            /// Tutorial group with one Put.
            /// </summary>
            private class BestHTTPApiClientPlayerTutorial : IApiClientPlayerTutorial
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerTutorial(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }


                /// <summary>
                /// Sends requestDto to "api/player/tutorial" with four retries at n / 4, so count 4
                /// gives 1.0. Completion progress is reported in Finally, once for either outcome,
                /// and the PlayerTutorialUpdateProtoResponse is ignored.
                /// </summary>
                public IPromise Put(PlayerTutorialUpdateProtoRequest requestDto)
                {
                    Promise promise = new Promise();

                    new BestHTTPPutRequest("api/player/tutorial", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(4, retryCount => retryCount / 4f)
                        .Send<PlayerTutorialUpdateProtoResponse, PlayerTutorialUpdateProtoRequest>(requestDto)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Finally(() =>
                        {
                            promise.ReportProgress(1f);
                        })
                        .Done(response =>
                        {
                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }

            /// <summary>
            /// Notification identifier group: Get, Delete and Put on one route, plus the MarkAsRead
            /// child.
            /// </summary>
            private class BestHTTPApiClientPlayerNotificationIdentifier : IApiClientPlayerNotificationIdentifier
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerNotificationIdentifier(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    MarkAsRead = new BestHTTPApiClientPlayerNotificationIdentifierMarkAsRead(_jwtProvider, _requestInfoService);
                }

                /// <summary>
                /// Has a public setter, like this group's own property on the player client, so the
                /// child can be swapped after construction.
                /// </summary>
                public IApiClientPlayerNotificationIdentifierMarkAsRead MarkAsRead { get; set; }

                /// <summary>
                /// Reads pending notifications into RetreiveNotifications. Because progress
                /// completes in Finally, the Done handlers only convert and settle, and a
                /// conversion failure still rejects with the route prefix.
                /// </summary>
                public IPromise<RetreiveNotifications> Get()
                {
                    var promise = new Promise<RetreiveNotifications>();

                    new BestHTTPGetRequest($"api/player/notificationIdentifier", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(4, retryCount => retryCount / 5f)
                        .Send<RetrievePendingPushNotificationsProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Finally(() =>
                        {
                            promise.ReportProgress(1f);
                        })
                        .Done(response =>
                        {
                            try
                            {
                                RetreiveNotifications pendingNotifications = response;
                                promise.Resolve(pendingNotifications);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"player/notificationIdentifier/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.Reject(ex);
                        });
                    return promise;
                }

                /// <summary>
                /// Removes an identifier. notificationId goes in a
                /// RemoveNotificationIdentifierProtoRequest body on a DELETE, so Delete and Put
                /// share the route and differ only by verb and body type.
                /// </summary>
                public IPromise Delete(string notificationId)
                {
                    var promise = new Promise();

                    // The body field is NotificationId here, while the Put body names its field
                    // NotificationIdentifier.
                    var requestObj = new RemoveNotificationIdentifierProtoRequest()
                    {
                        NotificationId = notificationId
                    };

                    new BestHTTPDeleteRequest("api/player/notificationIdentifier", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(4, retryCount => retryCount / 5f)
                        .Send<RemoveNotificationIdentifierProtoResponse, RemoveNotificationIdentifierProtoRequest>(requestObj)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Finally(() =>
                        {
                            promise.ReportProgress(1f);
                        })
                        .Done(response =>
                        {
                            promise.Resolve();
                        }, exception =>
                        {
                            promise.Reject(exception);
                        });
                    return promise;
                }

                /// <summary>
                /// Adds an identifier, carried in
                /// AddNotificationIdentifierProtoRequest.NotificationIdentifier. It allows four
                /// retries at n / 5, and the reply is discarded.
                /// </summary>
                public IPromise Put(string notificationId)
                {
                    var promise = new Promise();

                    var requestObj = new AddNotificationIdentifierProtoRequest()
                    {
                        NotificationIdentifier = notificationId
                    };

                    new BestHTTPPutRequest("api/player/notificationIdentifier", _jwtProvider.PlayerJwt, _requestInfoService)
                    .WaitAndRetry(4, retryCount => retryCount / 5f)
                    .Send<AddNotificationIdentifierProtoResponse, AddNotificationIdentifierProtoRequest>(requestObj)
                    .Progress(newProgress =>
                    {
                        promise.ReportProgress(newProgress);
                    })
                    .Finally(() =>
                    {
                        promise.ReportProgress(1f);
                    })
                    .Done(response =>
                    {
                        promise.Resolve();
                    },
                    ex =>
                    {
                        promise.Reject(ex);
                    });

                    return promise;
                }

                /// <summary>
                /// MarkAsRead child with one Put.
                /// </summary>
                private class BestHTTPApiClientPlayerNotificationIdentifierMarkAsRead : IApiClientPlayerNotificationIdentifierMarkAsRead
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerNotificationIdentifierMarkAsRead(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Marks one notification by placing its identifier in the route, with no body.
                    /// Send is typed by the base ProtoResponseBase because nothing from the reply
                    /// is used. The retry function n / 10 gives 0.4 at count 4, the smallest value
                    /// per count in this client.
                    /// </summary>
                    public IPromise Put(string notificationIdentifier)
                    {
                        var promise = new Promise();

                        new BestHTTPPutRequest($"api/player/notificationIdentifier/markAsRead/{notificationIdentifier}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(4, retryCount => retryCount / 10f)
                            .Send<ProtoResponseBase>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Finally(() =>
                            {
                                promise.ReportProgress(1f);
                            })
                            .Done(response =>
                            {
                                promise.Resolve();
                            },
                            ex =>
                            {
                                promise.Reject(ex);
                            });
                        return promise;
                    }
                }
            }

            /// <summary>
            /// Alert icons group; its Deactivate child is get-only and set in the constructor.
            /// </summary>
            private class BestHTTPApiClientPlayerAlertIcons : IApiClientPlayerAlertIcons
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerAlertIcons(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    Deactivate = new BestHTTPApiClientPlayerAlertIconsDeactivate(_jwtProvider, _requestInfoService);
                }

                /// <summary>
                /// Get-only auto-property, so unlike MarkAsRead it can be assigned only in the
                /// constructor.
                /// </summary>
                public IApiClientPlayerAlertIconsDeactivate Deactivate { get; }

                private class BestHTTPApiClientPlayerAlertIconsDeactivate : IApiClientPlayerAlertIconsDeactivate
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientPlayerAlertIconsDeactivate(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Deactivates the given alert types in a single request whose body lists them
                    /// all.
                    /// </summary>
                    public IPromise Put(IEnumerable<AlertTypeEnum> alertTypes)
                    {
                        // A null or empty sequence is rejected at once with Promise.Rejected and
                        // no request is made, so callers can attach handlers the same way in every
                        // case.
                        if (alertTypes == null || !alertTypes.Any())
                        {
                            return Promise.Rejected(new Exception("Given AlertTypeEnum list is null or empty."));
                        }

                        Promise promise = new Promise();

                        // Each enum value is cast to uint and collected in the order given, with
                        // duplicates kept; two alert types produce a two-element list.
                        var requestObj = new DeactivateAlertIconsProtoRequest()
                        {
                            AlertTypes = alertTypes?.Select(at => (uint)at).ToList() ?? new List<uint>()
                        };

                        new BestHTTPPutRequest($"api/player/alertIcons/deactivate", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(4, retryCount => retryCount / 5f)
                            .Send<DeactivateAlertIconsProtoResponse, DeactivateAlertIconsProtoRequest>(requestObj)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Finally(() =>
                            {
                                promise.ReportProgress(1f);
                            })
                            .Done(response =>
                            {
                                promise.Resolve();
                            },
                            ex =>
                            {
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }

            /// <summary>
            /// Ad group with one Post.
            /// </summary>
            private class BestHTTPApiClientPlayerAd : IApiClientPlayerAd
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerAd(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Creates an ad instance for a type, cast to int in the route, and converts the
                /// CreateAdInstanceProtoResponse to AdInstance. Unlike most messages here, its
                /// error text keeps the "api/" prefix and the numeric type.
                /// </summary>
                public IPromise<AdInstance> Post(AdTypeEnum adType)
                {
                    var promise = new Promise<AdInstance>();

                    new BestHTTPPostRequest($"api/player/ad/{(int)adType}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(2, retryCount => retryCount / 5f)
                        .Send<CreateAdInstanceProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Finally(() =>
                        {
                            promise.ReportProgress(1f);
                        })
                        .Done(response =>
                        {
                            try
                            {
                                AdInstance item = response;
                                promise.Resolve(item);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"api/player/ad/{(int)adType}/post: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }

            /// <summary>
            /// Purchase group with one Post.
            /// </summary>
            private class BestHTTPApiClientPlayerPurchase : IApiClientPlayerPurchase
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientPlayerPurchase(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Sends a store receipt together with the purchase type, cast to uint, in the
                /// body. The reply is ignored.
                /// </summary>
                public IPromise Post(InAppPurchaseTypeEnum inAppPurchaseTypeEnum, string receipt)
                {
                    var promise = new Promise();

                    var requestDto = new InAppPurchaseCreateProtoRequest()
                    {
                        PurchaseType = (uint)inAppPurchaseTypeEnum,
                        Receipt = receipt,
                    };

                    // Only Android maps to PlatformStoreTypeEnum.Android; every other runtime
                    // platform, the editor included, maps to Ios.
                    InAppPurchase.PlatformStoreTypeEnum platform = (Application.platform == RuntimePlatform.Android) ? InAppPurchase.PlatformStoreTypeEnum.Android : InAppPurchase.PlatformStoreTypeEnum.Ios;

                    // The platform is interpolated as an enum, so the route holds its name, for
                    // example "api/player/purchase/Android", not a number as in the other typed
                    // routes.
                    new BestHTTPPostRequest($"api/player/purchase/{platform}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(2, retryCount => retryCount / 5f)
                        .Send<InAppPurchaseCreateProtoResponse, InAppPurchaseCreateProtoRequest>(requestDto)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Finally(() =>
                        {
                            promise.ReportProgress(1f);
                        })
                        .Done(response =>
                        {
                            promise.Resolve();
                        },
                        ex =>
                        {
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }
        }

        /// <summary>
        /// Tile group: a Get for a whole tile plus the Parcel and CollectFromAllOutposts children.
        /// </summary>
        private class BestHTTPApiClientTile : IApiClientTile
        {
            private IJwtProvider _jwtProvider;
            private IRequestInfoService _requestInfoService;

            public BestHTTPApiClientTile(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
            {
                _jwtProvider = jwtProvider;
                _requestInfoService = requestInfoService;

                Parcel = new BestHTTPApiClientTileParcel(_jwtProvider, _requestInfoService);
                CollectFromAllOutposts = new BestHTTPApiClientTileCollectFromAllOutposts(_jwtProvider, _requestInfoService);
            }

            /// <summary>
            /// Both children have public setters, so either one can be replaced after construction.
            /// </summary>
            public IApiClientTileParcel Parcel { get; set; }

            public IApiClientTileCollectFromAllOutposts CollectFromAllOutposts { get; set; }

            /// <summary>
            /// Fetches one tile by coordinates. tileIdX and tileIdY are strings joined with a
            /// comma, so "3" and "7" give "api/tile/3,7". Five retries at n / 2.5 give 2.0 at count
            /// 5.
            /// </summary>
            public IPromise<TileRetrieve> Get(string tileIdX, string tileIdY)
            {
                Promise<TileRetrieve> promise = new Promise<TileRetrieve>();

                new BestHTTPGetRequest($"api/tile/{tileIdX},{tileIdY}", _jwtProvider.PlayerJwt, _requestInfoService)
                    .WaitAndRetry(5, retryCount => retryCount / 2.5f)
                    .Send<TileRetrieveProtoResponse>()
                    .Progress(newProgress =>
                    {
                        promise.ReportProgress(newProgress);
                    })
                    .Done(response =>
                    {
                        promise.ReportProgress(1f);

                        try
                        {
                            TileRetrieve tile = response;
                            promise.Resolve(tile);
                        }
                        catch (Exception e)
                        {
                            promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/get: {e.Message}"));
                        }
                    },
                    ex =>
                    {
                        promise.ReportProgress(1f);
                        promise.Reject(ex);
                    });

                return promise;
            }

            /// <summary>
            /// Parcel group on a tile: Delete, Get, Patch, Post and Put on building data, plus the
            /// Lot child.
            /// </summary>
            private class BestHTTPApiClientTileParcel : IApiClientTileParcel
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientTileParcel(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    Lot = new BestHTTPApiClientTileParcelLot(_jwtProvider, _requestInfoService);
                }

                public IApiClientTileParcelLot Lot { get; private set; }

                /// <summary>
                /// Deletes a building. buildingId goes in a TileBuildingProtoRequest body on a
                /// DELETE, while the coordinates and parcelId form the route. The reply becomes
                /// DeletedMapEntity.
                /// </summary>
                public IPromise<DeletedMapEntity> Delete(string tileIdX, string tileIdY, string parcelId, string buildingId)
                {
                    Promise<DeletedMapEntity> promise = new Promise<DeletedMapEntity>();

                    var requestObj = new TileBuildingProtoRequest()
                    {
                        BuildingId = buildingId,
                    };

                    new BestHTTPDeleteRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(3, retryCount => retryCount / 4f)
                        .Send<BuildingDeleteProtoResponse, TileBuildingProtoRequest>(requestObj)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                DeletedMapEntity mapBuilding = response;
                                promise.Resolve(mapBuilding);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/delete: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Reads a parcel's base. baseId is appended as given as a query string, for
                /// example "?baseId=abc", and the reply becomes ParcelBase.
                /// </summary>
                public IPromise<ParcelBase> Get(string tileIdX, string tileIdY, string parcelId, string baseId)
                {
                    Promise<ParcelBase> promise = new Promise<ParcelBase>();

                    new BestHTTPGetRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}?baseId={baseId}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(5, retryCount => retryCount / 2.5f)
                        .Send<ParcelRetrieveProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                ParcelBase buildings = response;
                                promise.Resolve(buildings);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/get: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// PATCH on the parcel route with the same TileBuildingProtoRequest shape that
                /// Delete builds. The reply becomes OutpostResourceCollection, the same result type
                /// CollectFromAllOutposts returns.
                /// </summary>
                public IPromise<OutpostResourceCollection> Patch(string tileIdX, string tileIdY, string parcelId, TileBuildingProtoRequest tileBuildingProtoRequest)
                {
                    Promise<OutpostResourceCollection> promise = new Promise<OutpostResourceCollection>();

                    new BestHTTPPatchRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(3, retryCount => retryCount * 0.5f)
                        .Send<BuildingPatchProtoResponse, TileBuildingProtoRequest>(tileBuildingProtoRequest)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                OutpostResourceCollection collectedResources = response;

                                promise.Resolve(collectedResources);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/patch: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Creates a building of a type on a parcel. The type is cast to uint as the last
                /// route segment and no body is sent. The result is CreatedMapEntity, and the error
                /// text uses the enum's name instead of the number.
                /// </summary>
                public IPromise<CreatedMapEntity> Post(string tileIdX, string tileIdY, string parcelId, BuildingTypeEnum buildingType)
                {
                    Promise<CreatedMapEntity> promise = new Promise<CreatedMapEntity>();

                    new BestHTTPPostRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/{(uint)buildingType}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(5, retryCount => retryCount / 3f)
                        .Send<BuildingCreateProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                CreatedMapEntity createdBuilding = response;
                                promise.Resolve(createdBuilding);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/{buildingType}: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }

                /// <summary>
                /// Updates a building with buildingUpdateProtoRequest on the same route as Delete
                /// and Patch. As in the rune parcel Post, only UpdatedBuilding is converted, after
                /// a null check.
                /// </summary>
                public IPromise<MapEntity> Put(string tileIdX, string tileIdY, string parcelId, BuildingUpdateProtoRequest buildingUpdateProtoRequest)
                {
                    Promise<MapEntity> promise = new Promise<MapEntity>();

                    new BestHTTPPutRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(5, retryCount => retryCount / 3f)
                        .Send<BuildingUpdateProtoResponse, BuildingUpdateProtoRequest>(buildingUpdateProtoRequest)
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                if (response.UpdatedBuilding == null)
                                {
                                    promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/Put: BuildingUpdateProtoResponse.UpdatedBuilding is null"));
                                }
                                else
                                {
                                    MapEntity buildings = response.UpdatedBuilding;
                                    promise.Resolve(buildings);
                                }
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/Put: {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }
                
                /// <summary>
                /// Lot group under a parcel; Post and Put both yield ParcelBuildingUpdateInfo.
                /// </summary>
                private class BestHTTPApiClientTileParcelLot : IApiClientTileParcelLot
                {
                    private IJwtProvider  _jwtProvider;
                    private IRequestInfoService _requestInfoService;
                    
                    public BestHTTPApiClientTileParcelLot(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Creates a lot building from requestDto with five retries at n * 0.5, which
                    /// gives 2.5 at count 5.
                    /// </summary>
                    public IPromise<ParcelBuildingUpdateInfo> Post(string tileIdX, string tileIdY, string parcelId, string lotId, ParcelBuildingCreateProtoRequest requestDto)
                    {
                        Promise<ParcelBuildingUpdateInfo> promise = new Promise<ParcelBuildingUpdateInfo>();

                        new BestHTTPPostRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(5, retryCount => retryCount * 0.5f)
                            .Send<ParcelBuildingCreateProtoResponse, ParcelBuildingCreateProtoRequest>(requestDto)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    ParcelBuildingUpdateInfo parcelBuilding = response;
                                    promise.Resolve(parcelBuilding);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Updates a lot building on the same route as Post, differing only by verb and
                    /// by request and response types.
                    /// </summary>
                    public IPromise<ParcelBuildingUpdateInfo> Put(string tileIdX, string tileIdY, string parcelId, string lotId, ParcelBuildingUpdateProtoRequest requestDto)
                    {
                        Promise<ParcelBuildingUpdateInfo> promise = new Promise<ParcelBuildingUpdateInfo>();

                        new BestHTTPPutRequest($"api/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(5, retryCount => retryCount * 0.5f)
                            .Send<ParcelBuildingUpdateProtoResponse, ParcelBuildingUpdateProtoRequest>(requestDto)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    ParcelBuildingUpdateInfo parcelBuilding = response;
                                    promise.Resolve(parcelBuilding);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"tile/{tileIdX},{tileIdY}/parcel/{parcelId}/lot/{lotId}/put: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }

            /// <summary>
            /// Outpost collection child. Its fields are readonly, unlike those of the other nested
            /// clients.
            /// </summary>
            private class BestHTTPApiClientTileCollectFromAllOutposts : IApiClientTileCollectFromAllOutposts
            {
                private readonly IJwtProvider _jwtProvider;
                private readonly IRequestInfoService _requestInfoService;

                public BestHTTPApiClientTileCollectFromAllOutposts(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;
                }

                /// <summary>
                /// Collects from all outposts with one bodiless PUT whose route has no coordinates.
                /// Five retries at n / 3 give about 1.67 at count 5.
                /// </summary>
                public IPromise<OutpostResourceCollection> Put() 
                {
                    Promise<OutpostResourceCollection> promise = new Promise<OutpostResourceCollection>();

                    new BestHTTPPutRequest($"api/tile/collectFromAllOutposts", _jwtProvider.PlayerJwt, _requestInfoService)
                        .WaitAndRetry(5, retryCount => retryCount / 3f)
                        .Send<CollectFromAllOutpostsProtoResponse>()
                        .Progress(newProgress =>
                        {
                            promise.ReportProgress(newProgress);
                        })
                        .Done(response =>
                        {
                            promise.ReportProgress(1f);

                            try
                            {
                                OutpostResourceCollection collectedResources = response;
                                promise.Resolve(collectedResources);
                            }
                            catch (Exception e)
                            {
                                promise.Reject(new Exception($"tile/collectFromAllOutposts : {e.Message}"));
                            }
                        },
                        ex =>
                        {
                            promise.ReportProgress(1f);
                            promise.Reject(ex);
                        });

                    return promise;
                }
            }
        }
        /// <summary>
        /// Dealer group. Its only child is Tile, which in turn holds Parcel.
        /// </summary>
        private class BestHTTPApiClientDealer : IApiClientDealer
        {
            private IJwtProvider _jwtProvider;
            private IRequestInfoService _requestInfoService;

            public BestHTTPApiClientDealer(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
            {
                _jwtProvider = jwtProvider;
                _requestInfoService = requestInfoService;

                Tile = new BestHTTPApiClientDealerTile(_jwtProvider, _requestInfoService);
            }

            public IApiClientDealerTile Tile { get; private set; }

            private class BestHTTPApiClientDealerTile : IApiClientDealerTile
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientDealerTile(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    Parcel = new BestHTTPApiClientDealerTileParcel(_jwtProvider, _requestInfoService);
                }

                public IApiClientDealerTileParcel Parcel { get; private set; }

                private class BestHTTPApiClientDealerTileParcel : IApiClientDealerTileParcel
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientDealerTileParcel(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Reads a card dealer on a parcel. dealerId is sent as a query string, and the
                    /// result is CardDealerRetrieve.
                    /// </summary>
                    public IPromise<CardDealerRetrieve> Get(string tileIdX, string tileIdY, string parcelId, string dealerId)
                    {
                        Promise<CardDealerRetrieve> promise = new Promise<CardDealerRetrieve>();

                        new BestHTTPGetRequest($"api/dealer/tile/{tileIdX},{tileIdY}/parcel/{parcelId}?dealerId={dealerId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(5, retryCount => retryCount / 3f)
                            .Send<GetDealerProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    CardDealerRetrieve cardDealer = response;
                                    promise.Resolve(cardDealer);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"dealer/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/get: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Buys from a dealer with a TileBuildingProtoRequest body and returns
                    /// CardDealerPurchase. Retry(5) has no wait function, unlike the five-retry
                    /// read next to it.
                    /// </summary>
                    public IPromise<CardDealerPurchase> Post(string tileIdX, string tileIdY, string parcelId, TileBuildingProtoRequest tileBuildingProtoRequest)
                    {
                        Promise<CardDealerPurchase> promise = new Promise<CardDealerPurchase>();

                        new BestHTTPPostRequest($"api/dealer/tile/{tileIdX},{tileIdY}/parcel/{parcelId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .Retry(5)
                            .Send<PurchaseDealerProtoResponse, TileBuildingProtoRequest>(tileBuildingProtoRequest)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    CardDealerPurchase cardDealer = response;
                                    promise.Resolve(cardDealer);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"dealer/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }
        }

        /// <summary>
        /// Battle group: Put validates a battle by id, and the Tile and Matchmaking children handle
        /// scouting, creation and opponent lookup.
        /// </summary>
        private class BestHTTPApiClientBattle : IApiClientBattle
        {
            private IJwtProvider _jwtProvider;
            private IRequestInfoService _requestInfoService;

            public BestHTTPApiClientBattle(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
            {
                _jwtProvider = jwtProvider;
                _requestInfoService = requestInfoService;

                Tile = new BestHTTPApiClientBattleTile(_jwtProvider, _requestInfoService);
                Matchmaking = new BestHTTPApiClientBattleMatchmaking(_jwtProvider, _requestInfoService);
            }

            public IApiClientBattleTile Tile { get; private set; }

            public IApiClientBattleMatchmaking Matchmaking { get; private set; }

            /// <summary>
            /// Sends a BattleValidateProtoRequest for battleId and returns BattleValidation. Its
            /// error text keeps the "api/" prefix.
            /// </summary>
            public IPromise<BattleValidation> Put(string battleId, BattleValidateProtoRequest requestDto)
            {
                Promise<BattleValidation> promise = new Promise<BattleValidation>();

                new BestHTTPPutRequest($"api/battle/{battleId}", _jwtProvider.PlayerJwt, _requestInfoService)
                    .WaitAndRetry(5, retryCount => retryCount / 3f)
                    .Send<BattleValidateProtoResponse, BattleValidateProtoRequest>(requestDto)
                    .Progress(newProgress =>
                    {
                        promise.ReportProgress(newProgress);
                    })
                    .Done(response =>
                    {
                        promise.ReportProgress(1f);

                        try
                        {
                            BattleValidation validation = response;
                            promise.Resolve(validation);
                        }
                        catch (Exception e)
                        {
                            promise.Reject(new Exception($"api/battle/{battleId}/put: {e.Message}"));
                        }
                    },
                    ex =>
                    {
                        promise.ReportProgress(1f);
                        promise.Reject(ex);
                    });

                return promise;
            }

            /// <summary>
            /// Battle tile group; it holds only Parcel.
            /// </summary>
            private class BestHTTPApiClientBattleTile : IApiClientBattleTile
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientBattleTile(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    Parcel = new BestHTTPApiClientBattleTileParcel(_jwtProvider, _requestInfoService);
                }

                public IApiClientBattleTileParcel Parcel { get; private set; }

                private class BestHTTPApiClientBattleTileParcel : IApiClientBattleTileParcel
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientBattleTileParcel(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Scouts a base on a parcel. baseId is a query string as in Tile.Parcel.Get,
                    /// but the route is the battle route and the result is ScoutRetrieve.
                    /// </summary>
                    public IPromise<ScoutRetrieve> Get(string tileIdX, string tileIdY, string parcelId, string baseId)
                    {
                        Promise<ScoutRetrieve> promise = new Promise<ScoutRetrieve>();

                        new BestHTTPGetRequest($"api/battle/tile/{tileIdX},{tileIdY}/parcel/{parcelId}?baseId={baseId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(5, retryCount => retryCount / 3f)
                            .Send<BattleScoutProtoResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    ScoutRetrieve scout = response;
                                    promise.Resolve(scout);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"battle/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/get: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }

                    /// <summary>
                    /// Creates a battle for a parcel from a TileBuildingProtoRequest body; the
                    /// result is BattleCreation.
                    /// </summary>
                    public IPromise<BattleCreation> Post(string tileIdX, string tileIdY, string parcelId, TileBuildingProtoRequest tileBuildingProtoRequest)
                    {
                        Promise<BattleCreation> promise = new Promise<BattleCreation>();

                        new BestHTTPPostRequest($"api/battle/tile/{tileIdX},{tileIdY}/parcel/{parcelId}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(5, retryCount => retryCount / 3f)
                            .Send<BattleCreateProtoResponse, TileBuildingProtoRequest>(tileBuildingProtoRequest)
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    BattleCreation result = response;
                                    promise.Resolve(result);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"battle/tile/{tileIdX},{tileIdY}/parcel/{parcelId}/post: {e.Message}"));
                                }
                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }

            /// <summary>
            /// Matchmaking group; it holds only Tile.
            /// </summary>
            private class BestHTTPApiClientBattleMatchmaking : IApiClientBattleMatchmaking
            {
                private IJwtProvider _jwtProvider;
                private IRequestInfoService _requestInfoService;

                public BestHTTPApiClientBattleMatchmaking(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                {
                    _jwtProvider = jwtProvider;
                    _requestInfoService = requestInfoService;

                    Tile = new BestHTTPApiClientBattleMatchmakingTile(_jwtProvider, _requestInfoService);
                }

                public IApiClientBattleMatchmakingTile Tile { get; private set; }

                private class BestHTTPApiClientBattleMatchmakingTile : IApiClientBattleMatchmakingTile
                {
                    private IJwtProvider _jwtProvider;
                    private IRequestInfoService _requestInfoService;

                    public BestHTTPApiClientBattleMatchmakingTile(IJwtProvider jwtProvider, IRequestInfoService requestInfoService)
                    {
                        _jwtProvider = jwtProvider;
                        _requestInfoService = requestInfoService;
                    }

                    /// <summary>
                    /// Looks up an opponent for a tile and converts the MatchmakingOpponentResponse
                    /// to BaseInfo.
                    /// </summary>
                    public IPromise<BaseInfo> Get(string tileIdX, string tileIdY)
                    {
                        Promise<BaseInfo> promise = new Promise<BaseInfo>();

                        // The third WaitAndRetry argument receives the exception and the retry
                        // count and logs both through Debug.Log. No other retry here reports its
                        // attempts.
                        new BestHTTPGetRequest($"api/battle/matchmaking/tile/{tileIdX},{tileIdY}", _jwtProvider.PlayerJwt, _requestInfoService)
                            .WaitAndRetry(5, retryCount => retryCount / 3f, (ex, count) => { Debug.Log("Retrying again: " + count + " \n " + ex.Message); })
                            .Send<MatchmakingOpponentResponse>()
                            .Progress(newProgress =>
                            {
                                promise.ReportProgress(newProgress);
                            })
                            .Done(response =>
                            {
                                promise.ReportProgress(1f);

                                try
                                {
                                    BaseInfo baseInfo = response;
                                    promise.Resolve(baseInfo);
                                }
                                catch (Exception e)
                                {
                                    promise.Reject(new Exception($"battle/matchmaking/get: {e.Message}"));
                                }

                            },
                            ex =>
                            {
                                promise.ReportProgress(1f);
                                promise.Reject(ex);
                            });

                        return promise;
                    }
                }
            }
        }
    }
}
