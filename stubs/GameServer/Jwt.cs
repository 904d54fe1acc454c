// Stand-in for the game's server: issues and checks the player's JWT (HS256, HMAC-SHA256 over
// "header.payload", base64url without padding). The payload carries "nameid" (the player id),
// "iat" and "exp" in seconds since 1970, as the client's JWT decoder reads them.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public static class Jwt
    {
        // Fixed so that a client that verifies the signature can be given the same key.
        public const string Secret = "GameServer stand-in secret: not for production";

        public static readonly TimeSpan Lifetime = TimeSpan.FromDays(7);

        public static string Issue(string playerId, DateTime now)
        {
            var header = new Dictionary<string, object> { ["alg"] = "HS256", ["typ"] = "JWT" };
            var iat = new DateTimeOffset(now).ToUnixTimeSeconds();
            var payload = new Dictionary<string, object>
            {
                ["nameid"] = playerId,
                ["iat"] = iat,
                ["exp"] = iat + (long)Lifetime.TotalSeconds
            };
            var unsigned = Encode(JsonSerializer.SerializeToUtf8Bytes(header)) + "." + Encode(JsonSerializer.SerializeToUtf8Bytes(payload));
            return unsigned + "." + Encode(Sign(unsigned));
        }

        /// <summary>
        /// The player id of a well-formed, correctly signed, unexpired HS256 token; otherwise null.
        /// </summary>
        public static string Validate(string token, DateTime now)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return null;
            }
            try
            {
                var expected = Sign(parts[0] + "." + parts[1]);
                if (!CryptographicOperations.FixedTimeEquals(expected, Decode(parts[2])))
                {
                    return null;
                }
                using var header = JsonDocument.Parse(Decode(parts[0]));
                if (!header.RootElement.TryGetProperty("alg", out var alg) || alg.GetString() != "HS256")
                {
                    return null;
                }
                using var payload = JsonDocument.Parse(Decode(parts[1]));
                var root = payload.RootElement;
                if (!root.TryGetProperty("exp", out var exp) || exp.GetInt64() <= new DateTimeOffset(now).ToUnixTimeSeconds())
                {
                    return null;
                }
                return root.TryGetProperty("nameid", out var id) && id.ValueKind == JsonValueKind.String ? id.GetString() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] Sign(string unsigned)
        {
            return HMACSHA256.HashData(Encoding.UTF8.GetBytes(Secret), Encoding.ASCII.GetBytes(unsigned));
        }

        private static string Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] Decode(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }
}
