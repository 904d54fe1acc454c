/*
 * Forwards each log entry to in-process subscribers, a server endpoint and Unity's console. Log
 * raises the event matching the entry's type, then builds a LogProtoRequest from app and device
 * details plus a per-instance session id, posts it only once a JWT is available, and finally
 * writes the message to the Unity logger. The constructor ties console output to the configured
 * local-logs flag.
 */
using System;
using Ixnovio.Api;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Ixnovio.Mobile.Bridge
{
    public class LogHandlerBridge : ILoggingSystemHandler
    {
        private IApiClient _apiClient { get; set; }
        private ILogger _unityLogger { get; set; }
        private IJwtProvider _jwtProvider { get; set; }
        private Guid _sessionId { get; set; }

        public event LogInfoHandler OnEventLogged;
        public event LogInfoHandler OnMetricLogged;
        public event LogInfoHandler OnExceptionLogged;
        public event LogInfoHandler OnTraceLogged;

        [Inject]
        public LogHandlerBridge(IApiClient apiClient, IJwtProvider jwtProvider)
        {
            // One id per bridge instance, so every entry it posts shares the same SessionId.
            _sessionId = Guid.NewGuid();
            _apiClient = apiClient;
            _jwtProvider = jwtProvider;
            _unityLogger = Debug.unityLogger;
            // Debug.unityLogger is Unity's shared logger, so this flag switches console output for
            // the whole app, not just this bridge.
            _unityLogger.logEnabled = Configuration.CurLocalLogsEnabled;
        }

        private void UnityLog(string logString, string stackTrace, LogType type)
        {
            Ixnovio.Common.Log.Trace(stackTrace, logString);
        }

        public void Log(LogTypeEnum logType, string name, string message)
        {
            // Each invoke sits in its own try so a throwing subscriber cannot stop the post and
            // console write below; a type outside these four cases raises no event but is still
            // posted.
            switch (logType)
            {
                case LogTypeEnum.Event:
                    try
                    {
                        OnEventLogged?.Invoke(name, message);
                    }
                    catch (Exception e)
                    {
                    }

                    break;
                case LogTypeEnum.Exception:
                    try
                    {
                        OnExceptionLogged?.Invoke(name, message);
                    }
                    catch (Exception e)
                    {
                    }

                    break;
                case LogTypeEnum.Metric:
                    try
                    {
                        OnMetricLogged?.Invoke(name, message);
                    }
                    catch (Exception e)
                    {
                    }

                    break;
                case LogTypeEnum.Trace:
                    try
                    {
                        OnTraceLogged?.Invoke(name, message);
                    }
                    catch (Exception e)
                    {
                    }

                    break;
            }

            // Fallbacks keep the request filled if a Unity query throws; values read before the
            // failure are kept, e.g. if deviceUniqueIdentifier throws, version, model and type are
            // real while the id and OS keep their fallbacks.
            var appVersion = "0.1.0";
            var deviceModel = "Unknown";
            var deviceType = 3; // unknown
            var deviceUniqueIdentifier = "Unkown";
            var operatingSystem = "Unkown";
            try
            {
                appVersion = Application.version;
                deviceModel = SystemInfo.deviceModel;
                deviceType = (int) SystemInfo.deviceType;
                deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
                operatingSystem = SystemInfo.operatingSystem;
            }
            catch (Exception e)
            {
            }

            var request = new LogProtoRequest
            {
                AppVersion = appVersion,
                DeviceModel = deviceModel,
                DeviceType = deviceType,
                DeviceUniqueIdentifier = deviceUniqueIdentifier,
                OperatingSystem = operatingSystem,
                SessionId = _sessionId.ToString(),
                Message = message,
                Type = (int) logType,
                Name = name
            };
            // Without a JWT the entry is not queued for later; it only reaches the console.
            if (_jwtProvider.HasJwt)
                _apiClient.Player.Log.Post(request);
            // The "{0}" format keeps braces inside message from being read as format items; the
            // name is not printed.
            _unityLogger?.LogFormat(LogType.Log, "{0}", message);
        }
    }
}
