// The host's part: what Unity and the phone do around the game. Starts the server stand-in in this
// process and points Configuration at it, loads the scene (Scene.Build, also on every reload), runs
// the player loop, and turns typed commands into what the screen, the GPS, the network and the clock
// would give the game: touches, pointer events on the touched object, fixes, time, the pushes sent to
// the phone's push id (fetched from the server stand-in as the push service would deliver them), and
// the bound screen (UnityWeld's stand-in, fed by Zenject's ObjectInjected hook and the live MonoBehaviours).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP;
using Facebook.Unity;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.NotificationData;
using Ixnovio.Grid;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

namespace Example
{
    public sealed class Host : IDisposable
    {
        public const float FrameTime = 1f / 30f;
        private static (int Port, int NtpPort)? _server;
        private static readonly HttpClient PushService = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        private readonly List<object> _injected = new List<object>();
        private readonly bool _paced;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private double _frameDue;
        private readonly List<string> _pushes = new List<string>();
        private Task<string> _fetch;
        private int _frames;

        /// <param name="paced">Frames in real time (interactive); otherwise as fast as the game lets.</param>
        public Host(bool paced)
        {
            _paced = paced;
            DiContainer.ObjectInjected += OnObjectInjected;
            Screen.AddSource(() => _injected);
            Screen.AddSource(() => Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)));
            EngineHost.SceneLoader = name => Load();
        }

        public BoundScreen Screen { get; } = new BoundScreen();

        public SceneContext SceneContext { get; private set; }

        /// <summary>
        /// Starts the server stand-in on a background thread of this process (once; free ports
        /// unless given), or with running uses the one already on those ports, waits until it
        /// answers, and points Configuration at it.
        /// </summary>
        public static (int Port, int NtpPort) StartServer(int port = 0, int ntpPort = 0, bool running = false)
        {
            if (_server.HasValue)
            {
                return _server.Value;
            }
            port = port > 0 ? port : FreePort(new TcpListener(IPAddress.Loopback, 0));
            ntpPort = ntpPort > 0 ? ntpPort : FreePort(null);
            var args = new[] { port.ToString(), ntpPort.ToString() };
            if (!running)
            {
                new Thread(() => GameServer.Program.Main(args)) { IsBackground = true, Name = "GameServer" }.Start();
            }
            using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(1) })
            {
                for (var tries = 0; ; tries++)
                {
                    try
                    {
                        if (http.GetAsync($"http://127.0.0.1:{port}/manifest/ping").Result.IsSuccessStatusCode)
                        {
                            break;
                        }
                    }
                    catch (AggregateException) when (tries < 100)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            Configuration.CurApiManifestUrl = $"http://127.0.0.1:{port}/manifest/";
            Configuration.CurBaseAssetUrl = $"http://127.0.0.1:{port}/assets/";
            Configuration.CurNtpHost = "127.0.0.1";
            Configuration.CurNtpPort = ntpPort;
            _server = (port, ntpPort);
            return _server.Value;
        }

        private static int FreePort(TcpListener listener)
        {
            if (listener == null)
            {
                using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            }
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Loads the scene, as Unity does at start and on SceneManager.LoadScene.</summary>
        public void Load()
        {
            _injected.Clear();
            Run(() => SceneContext = Scene.Build());
        }

        /// <summary>
        /// Runs the game's code between frames as on Unity's main thread, whose context an await
        /// in the game's code resumes on (EngineHost.Context).
        /// </summary>
        public void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(EngineHost.Context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public void Step()
        {
            EngineHost.Step(FrameTime);
            ReceivePushes();
            if (_paced)
            {
                _frameDue += FrameTime * 1000;
                var ahead = _frameDue - _clock.Elapsed.TotalMilliseconds;
                if (ahead > 0)
                {
                    Thread.Sleep((int)ahead);
                }
            }
            else
            {
                // Time for the server's answers and the NTP reply to come in.
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// The push service's delivery: every 3 s of game time (so a script's fast wait fetches too)
        /// the phone, while its network is on, fetches the pushes the server stand-in sent to its
        /// push id, and OneSignal hands each to the game's received handler.
        /// </summary>
        private void ReceivePushes()
        {
            if (_fetch != null && _fetch.IsCompleted)
            {
                var pushes = _fetch.Status == TaskStatus.RanToCompletion ? JsonSerializer.Deserialize<List<Dictionary<string, string>>>(_fetch.Result) : new List<Dictionary<string, string>>();
                _fetch = null;
                foreach (var push in pushes)
                {
                    foreach (var data in push.Values.Select(value => ProtobufSerializer.Deserialize<NotificationDataProto>(Convert.FromBase64String(value))))
                    {
                        _pushes.Add($"push received (game time {Time.time:0.0} s): {(NotificationTypeEnum)data.NotificationType} by '{data.RaiderUserName}'");
                    }
                    Run(() => OneSignal.Deliver(push.ToDictionary(pair => pair.Key, pair => (object)pair.Value)));
                }
            }
            if (++_frames % 90 != 0 || _fetch != null || !_server.HasValue || Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }
            var id = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
            if (id != null)
            {
                _fetch = PushService.GetStringAsync($"http://127.0.0.1:{_server.Value.Port}/push/{id}");
            }
        }

        public void Wait(float seconds)
        {
            for (var frames = Mathf.CeilToInt(seconds / FrameTime); frames > 0; frames--)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the condition holds or the seconds of game time pass.</summary>
        public bool WaitUntil(Func<bool> condition, float seconds)
        {
            for (var frames = Mathf.CeilToInt(seconds / FrameTime); frames > 0; frames--)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>A component of the running scene (inactive ones too), or null.</summary>
        public static T Find<T>() where T : UnityEngine.Object
        {
            return Resources.FindObjectsOfTypeAll(typeof(T)).OfType<T>().FirstOrDefault();
        }

        /// <summary>Resolves from the scene's container, as the game's code would be injected.</summary>
        public T Resolve<T>()
        {
            return SceneContext.Container.Resolve<T>();
        }

        /// <summary>Runs one typed command; the bound screen's commands go to BoundScreen.</summary>
        public IList<string> Execute(string line)
        {
            IList<string> answer = null;
            Run(() => answer = Command(line));
            return answer;
        }

        private IList<string> Command(string line)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return new string[0];
            }
            float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "touch" when words.Length == 3:
                        return Touch(new Vector2(Number(1), Number(2)), null);
                    case "node" when words.Length == 3:
                        return Node((int)Number(1), (int)Number(2));
                    case "drag" when words.Length == 5:
                        return Touch(new Vector2(Number(1), Number(2)), null, new Vector2(Number(3), Number(4)));
                    case "drag" when words.Length == 6 && words[1] == "node":
                        return Node((int)Number(2), (int)Number(3), (int)Number(4), (int)Number(5));
                    case "gps" when words.Length == 3:
                        LocationService.SetPosition(Number(1), Number(2));
                        return new[] { $"gps at {Number(1)}, {Number(2)}" };
                    case "wait" when words.Length == 2:
                        Wait(Number(1));
                        return new[] { $"waited {Number(1)} s (game time {Time.time:0.0} s)" };
                    case "state":
                        return State();
                    case "net" when words.Length == 2 && (words[1] == "on" || words[1] == "off"):
                        Network(words[1] == "on");
                        return new[] { "network " + words[1] };
                    case "phone":
                        return Phone();
                    case "reload":
                        SceneManager.LoadScene(Scene.Name);
                        return new[] { "scene loaded anew" };
                    case "list":
                    case "show":
                    case "get":
                    case "set":
                    case "call":
                        return Screen.Execute(line);
                }
            }
            catch (FormatException)
            {
                return new[] { "not a number: " + line };
            }
            return Screen.Execute("help").Concat(new[]
            {
                "touch X Y                  touch the screen at pixel X, Y (a Began then an Ended touch)",
                "node X Y                   touch grid node X, Y of the base view",
                "drag X Y TO_X TO_Y         a finger down at pixel X, Y, moved to TO_X, TO_Y and lifted",
                "drag node X Y TO_X TO_Y    the same from grid node X, Y to grid node TO_X, TO_Y",
                "gps LAT LON                move the phone to a GPS position",
                "wait SECONDS               let time pass",
                "state                      the main and module state machines' states",
                "net on|off                 turn the phone's network on or off",
                "phone                      the phone's network, push id, pushes received, reminders and opened addresses",
                "reload                     load the scene anew, as the game's reset does (PlayerPrefs stay)",
                "quit"
            }).ToList();
        }

        /// <summary>
        /// A finger down and up at a screen point, one frame each, then a frame with it off, as the
        /// game's input code reads them; as the EventSystem's physics raycaster would, the object
        /// under the finger (or the one given) gets its pointer events, and a button there its
        /// click. With a second point (a drag), the finger moves over it for a frame before it
        /// lifts: what lies there gets the pointer's entry, the pressed object its release, and no
        /// button is clicked.
        /// </summary>
        private IList<string> Touch(Vector2 position, EventTrigger target, Vector2? to = null, EventTrigger over = null)
        {
            var under = Under(position, ref target, out var button);
            var data = new PointerEventData(EventSystem.current) { position = position };
            Input.SetTouches(new Touch { position = position, phase = TouchPhase.Began, tapCount = 1 });
            target?.OnPointerEnter(data);
            target?.OnPointerDown(data);
            Step();
            var answer = $"touched {position.x:0}, {position.y:0}" + (under != null ? $" on '{under}'" : "");
            if (to.HasValue)
            {
                var moved = Under(to.Value, ref over, out _);
                data.position = to.Value;
                Input.SetTouches(new Touch { position = to.Value, deltaPosition = to.Value - position, phase = TouchPhase.Moved, tapCount = 1 });
                over?.OnPointerEnter(data);
                Step();
                answer += $", dragged to {to.Value.x:0}, {to.Value.y:0}" + (moved != null ? $" on '{moved}'" : "");
                button = null;
            }
            Input.SetTouches(new Touch { position = data.position, phase = TouchPhase.Ended, tapCount = 1 });
            target?.OnPointerUp(data);
            button?.onClick.Invoke();
            Step();
            // A frame with the finger off, as between two touches.
            Input.SetTouches();
            Step();
            return new[] { answer };
        }

        /// <summary>The name of what lies under a screen point (or of the target given), its event trigger and its button.</summary>
        private static string Under(Vector2 position, ref EventTrigger target, out Button button)
        {
            var camera = Camera.main;
            button = null;
            // Not the UI layer: the scene's cameras leave it to the UI's own (the daily crate waits there).
            if (target == null && camera != null && Physics.Raycast(camera.ScreenPointToRay(position), out var hit, 5000f, ~(1 << LayerMask.NameToLayer("UI"))))
            {
                target = hit.collider.GetComponentInParent<EventTrigger>();
                button = hit.collider.GetComponentInParent<Button>();
                return hit.collider.name;
            }
            return target?.name;
        }

        /// <summary>Touches a grid node of the base view, or drags from it to another.</summary>
        private IList<string> Node(int x, int y, int? toX = null, int? toY = null)
        {
            var baseViewer = Find<BaseViewer>();
            GameObject node = null, over = null;
            if (baseViewer == null || !baseViewer.gameObject.activeInHierarchy || baseViewer.GridOutlines == null || Camera.main == null
                || !baseViewer.GridOutlines.TryGetValue(new GridPosition(x, y), out node)
                || (toX.HasValue && !baseViewer.GridOutlines.TryGetValue(new GridPosition(toX.Value, toY.Value), out over)))
            {
                return new[] { $"no grid node {(node == null ? $"{x}, {y}" : $"{toX}, {toY}")} on screen (the base view shows none)" };
            }
            Vector2 Point(GameObject at)
            {
                var screen = Camera.main.WorldToScreenPoint(at.transform.position);
                return new Vector2(screen.x, screen.y);
            }
            return Touch(Point(node), node.GetComponentInChildren<EventTrigger>(), over != null ? Point(over) : (Vector2?)null, over?.GetComponentInChildren<EventTrigger>());
        }

        private IList<string> State()
        {
            var lines = new List<string>();
            var main = Find<MainStateMachine>();
            if (main?.MainGameStateMachine != null)
            {
                lines.Add("main: " + main.MainGameStateMachine.State);
            }
            foreach (var behaviour in Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)).OfType<MonoBehaviour>())
            {
                var machine = behaviour.GetType().GetProperty("StateMachine")?.GetValue(behaviour);
                var state = machine?.GetType().GetProperty("State")?.GetValue(machine);
                if (state != null)
                {
                    lines.Add($"{behaviour.name}: {state}" + (behaviour.gameObject.activeInHierarchy ? "" : " (inactive)"));
                }
            }
            var tutorial = SceneContext?.Container.Resolve<ITutorialService>();
            if (tutorial != null && tutorial.IsInTutorial)
            {
                lines.Add($"tutorial: stage {tutorial.CurrentStage?.TutorialStage} ({tutorial.CurrentStage?.GetType().Name})");
            }
            return lines;
        }

        /// <summary>The phone loses its network (or gets it back): it reports none, and nothing it sends arrives.</summary>
        private static void Network(bool on)
        {
            Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            // All traffic goes through a proxy on a port where nothing listens.
            HTTPManager.Proxy = on ? null : new HTTPProxy(new Uri("http://127.0.0.1:9/"));
        }

        /// <summary>
        /// What the phone shows: its network, its push id (and whether the server keeps it for the
        /// player, when the server stand-in runs in this process: no route lists the ids), the
        /// pushes received, the local reminders the game scheduled (received once due), and the
        /// addresses it opened.
        /// </summary>
        private IList<string> Phone()
        {
            var lines = new List<string> { "network: " + (Application.internetReachability == NetworkReachability.NotReachable ? "off" : "on") };
            var push = OneSignal.GetPermissionSubscriptionState();
            var world = GameServer.Program.World;
            var registered = false;
            if (world != null)
            {
                lock (world.Lock)
                {
                    registered = world.PlayersByFb.TryGetValue(FacebookHost.UserId, out var player) && player.NotificationIds.Contains(push.subscriptionStatus.userId ?? "");
                }
            }
            lines.Add($"push id: {push.subscriptionStatus.userId ?? "none"} ({push.permissionStatus.status}); "
                + (world == null ? "the server stand-in runs in another process: whether it keeps the id" : registered ? "the server keeps it" : "the server does not keep it")
                + $" for player {FacebookHost.UserId}" + (world == null ? " is not seen from here" : ""));
            lines.AddRange(_pushes.Count > 0 ? _pushes : new List<string> { "no pushes received" });
            foreach (var reminder in LocalNotification.Scheduled)
            {
                var due = reminder.Sent + reminder.Delay - DateTime.UtcNow;
                lines.Add($"reminder #{reminder.Id} '{reminder.Title}': '{reminder.Message}' ({reminder.Channel}), "
                    + (due > TimeSpan.Zero ? $"scheduled, due in {due:hh\\:mm\\:ss}" : "received"));
            }
            if (LocalNotification.Scheduled.Count == 0)
            {
                lines.Add("no reminders");
            }
            lines.AddRange(Application.OpenedUrls.Select(url => "opened: " + url));
            return lines;
        }

        private void OnObjectInjected(object injected)
        {
            _injected.Add(injected);
        }

        public void Dispose()
        {
            DiContainer.ObjectInjected -= OnObjectInjected;
            EngineHost.SceneLoader = null;
            EngineHost.ClearScene();
            Input.SetTouches();
        }
    }
}
