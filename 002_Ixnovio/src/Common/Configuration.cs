using System;
using System.IO;
using Newtonsoft.Json;

namespace Ixnovio.Common
{
    /// <summary>
    /// The client's settings, read from Configuration.json beside the program; Load points them at
    /// another file.
    /// </summary>
    public static class Configuration
    {
        public const string FileName = "Configuration.json";

        public static string CurBaseAPIUrl { get; set; }
        public static string CurApiManifestUrl { get; set; }
        public static string CurBaseAssetUrl { get; set; }
        public static string CurProxy { get; set; }
        public static string CurFakeJwt { get; set; }
        public static bool CurLocalLogsEnabled { get; set; }
        public static string CurNtpHost { get; set; }
        public static int CurNtpPort { get; set; } = 123;

        static Configuration()
        {
            var path = Path.Combine(AppContext.BaseDirectory, FileName);
            if (File.Exists(path))
                Load(path);
        }

        public static void Load(string path)
        {
            var settings = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(path));
            CurBaseAPIUrl = settings.BaseAPIUrl;
            CurApiManifestUrl = settings.ApiManifestUrl;
            CurBaseAssetUrl = settings.BaseAssetUrl;
            CurProxy = settings.Proxy;
            CurFakeJwt = settings.FakeJwt;
            CurLocalLogsEnabled = settings.LocalLogsEnabled;
            CurNtpHost = settings.NtpHost;
            CurNtpPort = settings.NtpPort;
        }

        private class Settings
        {
            public string BaseAPIUrl { get; set; }
            public string ApiManifestUrl { get; set; }
            public string BaseAssetUrl { get; set; }
            public string Proxy { get; set; }
            public string FakeJwt { get; set; }
            public bool LocalLogsEnabled { get; set; }
            public string NtpHost { get; set; }
            public int NtpPort { get; set; } = 123;
        }
    }
}
