// Stand-in for the game's server: answers the client of parts 002/001 over HTTP on 127.0.0.1,
// with protobuf bodies read and written by part 004's Serializer, keeps each player in memory
// (taking what things cost, filling taxes and outposts over time; see Api.cs), sends a push to a
// player's push ids when it records a notification for them (base attacked, outpost raided), as
// the push service would hold it for the phone, and runs a small NTP responder for the client's
// NtpClient.
//
//   dotnet run --project stubs/GameServer -- PORT [NTP_PORT] [--data FILE] [--verbose]
//
// It prints "listening on http://127.0.0.1:PORT/" once it answers. URL layout (Configuration of
// part 002 points here):
//   CurBaseAPIUrl     = http://127.0.0.1:PORT/            (or leave it empty: the version manifest gives it)
//   CurApiManifestUrl = http://127.0.0.1:PORT/manifest/
//   CurBaseAssetUrl   = http://127.0.0.1:PORT/assets/
//   GET  manifest/{clientVersion}.json   the version manifest: ApiRoute JSON {Route, UpgradeRequired, ...}
//   HEAD manifest/ping                   200 while the server is up (GET too)
//   GET  manifest/credits.json           the credits list (JSON)
//   GET  assets/manifest.json            the bundle manifest: {AssetBundleManifests: [{Name, VersionMaps, LatestAssetBundleVersion}]}
//   GET  assets/{platform}/{version}/{name}   a bundle's bytes (see Assets.cs); platform is
//                                        Android, iOS or Windows (any case), version as in the manifest
//   api/...                              every route the client calls (see Api.cs)
//   GET  push/{pushId}                   not the game's: the push service's side, the pushes sent to a
//                                        push id (World.Notify) as a JSON list of their additional data,
//                                        each handed out once (the start's phone fetches its own)
// API calls but the login carry "Authorization: Bearer JWT" (HS256, claim "nameid" = player id);
// a missing, forged, expired or unknown one is answered 401. Refused requests that reach a
// handler are answered 200 with Success = false and the ErrorType the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Ixnovio.Communication.Protobuf;

namespace GameServer
{
    public class ApiError : Exception
    {
        public readonly ErrorTypeEnum Type;

        public ApiError(ErrorTypeEnum type, string details = null) : base(details ?? type.ToString())
        {
            Type = type;
        }
    }

    /// <summary>A refusal answered with an HTTP status and no body (401 for a bad login token).</summary>
    public class HttpError : Exception
    {
        public readonly int Status;

        public HttpError(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    /// <summary>One API call as a handler sees it.</summary>
    public class Call
    {
        public Player Player;
        public DateTime Now;
        public Dictionary<string, string> Args = new Dictionary<string, string>();
        public System.Collections.Specialized.NameValueCollection Query;
        public byte[] Body;

        public string this[string name] => Args[name];

        public int Int(string name)
        {
            return int.TryParse(Args[name], out var value) ? value : throw new ArgumentException($"{name} is not a number");
        }

        public uint UInt(string name)
        {
            return uint.TryParse(Args[name], out var value) ? value : throw new ArgumentException($"{name} is not a number");
        }

        public T Read<T>() where T : class, new()
        {
            if (Body == null || Body.Length == 0)
            {
                return new T();
            }
            using var stream = new MemoryStream(Body);
            return (T)new Serializer().Deserialize(stream, null, typeof(T));
        }
    }

    public class Route
    {
        public string Verb;
        public Regex Path;
        public bool Auth;
        public Func<Call, IProtoResponseBase> Handler;
        public Func<IProtoResponseBase> Failed;
    }

    public static class Program
    {
        private static readonly List<Route> Routes = new List<Route>();
        private static World _world;
        // The world of a server run in this process (the start's phone shows what it keeps).
        public static World World => _world;
        private static bool _verbose;
        public static int Port;

        public static void On<T>(string verb, string pattern, Func<Call, T> handler, bool auth = true) where T : IProtoResponseBase, new()
        {
            var regex = Regex.Replace(Regex.Escape(pattern.Trim('/')), @"\\\{(\w+)}", "(?<$1>[^/,]+)");
            Routes.Add(new Route { Verb = verb, Path = new Regex("^" + regex + "$"), Auth = auth, Handler = call => handler(call), Failed = () => new T() });
        }

        public static int Main(string[] args)
        {
            var dataIndex = Array.IndexOf(args, "--data");
            var dataFile = dataIndex >= 0 && dataIndex + 1 < args.Length ? args[dataIndex + 1] : Path.Combine(AppContext.BaseDirectory, "newplayer.json");
            var numbers = args.Where((aa, ii) => !aa.StartsWith("--") && (dataIndex < 0 || ii != dataIndex + 1)).ToList();
            if (numbers.Count < 1 || !int.TryParse(numbers[0], out Port))
            {
                Console.Error.WriteLine("usage: GameServer PORT [NTP_PORT] [--data FILE] [--verbose]");
                return 2;
            }
            _verbose = args.Contains("--verbose");
            _world = new World(GameData.Load(dataFile));
            Api.Register(_world);

            if (numbers.Count > 1 && int.TryParse(numbers[1], out var ntpPort))
            {
                Task.Run(() => Ntp.Serve(ntpPort)).ContinueWith(tt => Console.Error.WriteLine("ntp: " + tt.Exception?.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Prefixes.Add($"http://localhost:{Port}/");
            listener.Start();
            Console.WriteLine($"listening on http://127.0.0.1:{Port}/");
            Console.Out.Flush();
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var path = request.Url.AbsolutePath.Trim('/');
            try
            {
                if (Assets.TryServe(_world, path, request, response))
                {
                    return;
                }
                if (path.StartsWith("push/") && request.HttpMethod == "GET")
                {
                    List<Dictionary<string, string>> pushes;
                    lock (_world.Lock)
                    {
                        _world.Pushes.Remove(path.Substring(5), out pushes);
                    }
                    response.ContentType = "application/json";
                    Reply(response, 200, System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(pushes ?? new List<Dictionary<string, string>>()));
                    return;
                }
                var matches = Routes.Select(rr => (route: rr, match: rr.Path.Match(path))).Where(mm => mm.match.Success).ToList();
                // The most literal route wins: "inventory/citizen" before "inventory/{itemType}".
                var found = matches.Where(mm => mm.route.Verb == request.HttpMethod).OrderBy(mm => mm.match.Groups.Count).FirstOrDefault();
                if (found.route == null)
                {
                    Reply(response, matches.Count > 0 ? 405 : 404);
                    return;
                }
                var call = new Call { Now = DateTime.UtcNow, Query = request.QueryString };
                foreach (var name in found.route.Path.GetGroupNames().Where(nn => !char.IsDigit(nn[0])))
                {
                    call.Args[name] = Uri.UnescapeDataString(found.match.Groups[name].Value);
                }
                using (var body = new MemoryStream())
                {
                    request.InputStream.CopyTo(body);
                    call.Body = body.ToArray();
                }
                byte[] bytes;
                lock (_world.Lock)
                {
                    if (found.route.Auth)
                    {
                        var header = request.Headers["Authorization"] ?? "";
                        var id = header.StartsWith("Bearer ") ? Jwt.Validate(header.Substring(7).Trim(), call.Now) : null;
                        if (id == null || !_world.Players.TryGetValue(id, out call.Player))
                        {
                            response.AddHeader("WWW-Authenticate", "Bearer");
                            Reply(response, 401);
                            return;
                        }
                        _world.Settle(call.Player, call.Now);
                    }
                    IProtoResponseBase answer;
                    try
                    {
                        answer = found.route.Handler(call);
                        answer.Success = true;
                    }
                    catch (ApiError error)
                    {
                        answer = found.route.Failed();
                        answer.ErrorType = (uint)error.Type;
                        answer.ErrorDetails = error.Message;
                    }
                    answer.CorrelationId = World.NewId();
                    using var stream = new MemoryStream();
                    new Serializer().Serialize(stream, answer);
                    bytes = stream.ToArray();
                }
                response.ContentType = "application/x-protobuf";
                Reply(response, 200, bytes);
            }
            catch (HttpError error)
            {
                Console.Error.WriteLine($"{request.HttpMethod} {path}: {error.Status} {error.Message}");
                Reply(response, error.Status);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is ProtoBuf.ProtoException || ex is EndOfStreamException)
            {
                Console.Error.WriteLine($"{request.HttpMethod} {path}: bad request: {ex.Message}");
                Reply(response, 400);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"{request.HttpMethod} {path}: {ex}");
                Reply(response, 500);
            }
            finally
            {
                if (_verbose)
                {
                    Console.WriteLine($"{request.HttpMethod} /{path}{request.Url.Query} -> {response.StatusCode}");
                }
            }
        }

        public static void Reply(HttpListenerResponse response, int status, byte[] body = null)
        {
            try
            {
                response.StatusCode = status;
                body ??= Array.Empty<byte>();
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }
    }
}
