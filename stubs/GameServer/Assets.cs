// Stand-in for the game's server: the asset side the client fetches before login (URL layout at
// the top of Program.cs): the version manifest, ping, credits, the bundle manifest and the bundles.
// A bundle is in the engine stand-in's format (stubs/UnityEngine/Assets.cs, AssetBundle.LoadFromMemory):
// UTF-8 JSON {"name": "ui", "assets": {"assetName": "text", ...}}; the engine hands out a blank
// asset for any other name. The texts come from the data file ("Bundles": name -> {asset: text}).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public static class Assets
    {
        public static bool TryServe(World world, string path, HttpListenerRequest request, HttpListenerResponse response)
        {
            var segments = path.Split('/');
            if (segments[0] == "manifest" && segments.Length == 2)
            {
                var file = segments[1];
                if (file == "ping")
                {
                    Program.Reply(response, 200);
                }
                else if (file == "credits.json")
                {
                    Json(response, world.Data.Credits ?? new List<JsonElement>());
                }
                else if (file.EndsWith(".json"))
                {
                    // A client older than the data file's MinClientVersion is asked to upgrade.
                    var outdated = Version.TryParse(file.Substring(0, file.Length - 5), out var client)
                        && Version.TryParse(world.Data.MinClientVersion ?? "", out var min) && client < min;
                    Json(response, new Dictionary<string, object>
                    {
                        ["Route"] = $"http://127.0.0.1:{Program.Port}/",
                        ["UpgradeRequired"] = outdated,
                        ["AdjustProduction"] = false
                    });
                }
                else
                {
                    Program.Reply(response, 404);
                }
                return true;
            }
            if (segments[0] != "assets")
            {
                return false;
            }
            var bundles = world.Data.Bundles ?? new Dictionary<string, Dictionary<string, string>>();
            if (segments.Length == 2 && segments[1] == "manifest.json")
            {
                var version = world.Data.AssetVersion;
                Json(response, new
                {
                    AssetBundleManifests = bundles.Keys.Select(name => new
                    {
                        Name = name,
                        LatestAssetBundleVersion = version,
                        VersionMaps = new[] { new { MinClientVersion = "0.0.0", MaxClientVersion = "999.999.999", AssetBundleVersion = version } }
                    })
                });
                return true;
            }
            var platforms = new[] { "android", "ios", "windows" };
            if (segments.Length == 4 && platforms.Contains(segments[1].ToLowerInvariant()) && segments[2] == world.Data.AssetVersion && bundles.TryGetValue(segments[3], out var assets))
            {
                response.ContentType = "application/octet-stream";
                Program.Reply(response, 200, Bundle(segments[3], assets));
                return true;
            }
            Program.Reply(response, 404);
            return true;
        }

        private static void Json(HttpListenerResponse response, object value)
        {
            response.ContentType = "application/json";
            Program.Reply(response, 200, JsonSerializer.SerializeToUtf8Bytes(value));
        }

        public static byte[] Bundle(string name, Dictionary<string, string> texts)
        {
            return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["name"] = name, ["assets"] = texts });
        }
    }
}
