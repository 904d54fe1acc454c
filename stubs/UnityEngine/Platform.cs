// Stand-in for the Unity engine (UnityEngine): the device as the game sees it - Application,
// Screen, SystemInfo, PlayerPrefs (in memory), Debug (to EngineHost.LogSink), Input (touches,
// mouse, axes and the GPS, all set by the host) and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    /// <summary>The values a phone would report; the host may set them.</summary>
    public static class Application
    {
        private static string _persistentDataPath;

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.ixnovio.client";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>A folder under the system temp folder, made on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", identifier);
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
        }

        public static event Action quitting;

        /// <summary>Only logged (and kept in OpenedUrls); nothing is opened.</summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log($"[Application.OpenURL] {url}");
        }

        /// <summary>Every URL the game asked to open (ours, for the host).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        internal static void RaiseQuitting() => quitting?.Invoke();
    }

    public static class Screen
    {
        private static Rect? _safeArea;

        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        /// <summary>The whole screen unless the host sets one.</summary>
        public static Rect safeArea
        {
            get => _safeArea ?? new Rect(0f, 0f, width, height);
            set => _safeArea = value;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0000000000000001";
        public static string operatingSystem { get; set; } = "Android OS 10 / API-29 (stand-in)";
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void LogFormat(LogType logType, string format, params object[] args);
    }

    public static class Debug
    {
        private sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;

            public void LogFormat(LogType logType, string format, params object[] args) =>
                Write(logType, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, format, args);
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.ToString() ?? "Null");

        private static void Write(LogType type, string message)
        {
            if (unityLogger.logEnabled)
            {
                EngineHost.LogSink?.Invoke(type, message);
            }
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>What the screen and sensors report; the host sets it (SetTouches, SetMousePosition, SetAxis).</summary>
    public static class Input
    {
        private static Touch[] _touches = new Touch[0];
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static Vector3 mousePosition { get; private set; }
        public static LocationService location { get; } = new LocationService();

        public static Touch GetTouch(int index) => _touches[index];
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>
        /// The touches of the current frame (ours, for the host); none lifts every finger. As on a
        /// phone, the mouse position follows the first touch.
        /// </summary>
        public static void SetTouches(params Touch[] current)
        {
            _touches = current ?? new Touch[0];
            if (_touches.Length > 0)
            {
                mousePosition = _touches[0].position;
            }
        }

        /// <summary>Ours, for the host.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Ours, for the host.</summary>
        public static void SetAxis(string axisName, float value) => Axes[axisName] = value;
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3
    }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
        public float altitude { get; internal set; }
        public float horizontalAccuracy { get; internal set; }
        public float verticalAccuracy { get; internal set; }

        /// <summary>Seconds since 1970.</summary>
        public double timestamp { get; internal set; }
    }

    /// <summary>The phone's GPS: runs as soon as started (if the user allows it) at the position the host set.</summary>
    public sealed class LocationService
    {
        private static LocationInfo _last = new LocationInfo { horizontalAccuracy = 5f, verticalAccuracy = 5f };

        internal LocationService()
        {
        }

        /// <summary>Whether the user allows location (ours to set: SetEnabledByUser).</summary>
        public bool isEnabledByUser { get; private set; } = true;
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData => _last;

        public void Start() => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;

        public void Stop() => status = LocationServiceStatus.Stopped;

        /// <summary>Moves the phone (ours, for the host and tests).</summary>
        public static void SetPosition(float latitude, float longitude)
        {
            _last.latitude = latitude;
            _last.longitude = longitude;
            _last.timestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>Ours, for the host and tests.</summary>
        public static void SetEnabledByUser(bool enabled) => Input.location.isEnabledByUser = enabled;
    }

    /// <summary>
    /// The Java side of an Android plugin. Calls go to Handler (ours, for the host:
    /// className, methodName, args -> result); with none set they return the default value.
    /// </summary>
    public class AndroidJavaObject
    {
        protected readonly string className;

        public static Func<string, string, object[], object> Handler { get; set; }

        protected AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args) => Handler?.Invoke(className, methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = Handler?.Invoke(className, methodName, args);
            return result is T t ? t : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
