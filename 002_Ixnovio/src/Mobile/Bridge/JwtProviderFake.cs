/*
 * Supplies a player token and id from configuration. PlayerJwt always reads
 * Configuration.CurFakeJwt and ignores writes, and PlayerId decodes that token's payload on first
 * use and caches its nameid claim.
 */
using System.Collections.Generic;
using JWT;
using JWT.Serializers;
using Ixnovio.Common;

namespace Ixnovio.Mobile.Bridge
{
    public class JwtProviderFake : IJwtProvider
    {
        #region IJwtProvider

        public bool HasJwt => !string.IsNullOrEmpty(PlayerJwt);

        public string PlayerJwt
        {
            get { return Configuration.CurFakeJwt; }
            // The setter discards the value, so reads keep returning the configured token whatever
            // is assigned.
            set { }
        }

        public string PlayerId
        {
            get
            {
                // With no token the cached id is cleared, so a later token is decoded fresh; this
                // is the only place the cache is cleared.
                if (!HasJwt)
                {
                    _playerId = null;
                    return null;
                }

                if (_playerId == null)
                {
                    IJsonSerializer serializer = new JsonNetSerializer();
                    IDateTimeProvider provider = new UtcDateTimeProvider();
                    IJwtValidator validator = new JwtValidator(serializer, provider);
                    IBase64UrlEncoder urlEncoder = new JwtBase64UrlEncoder();
                    // The decoder is built anew on each decode, from the JSON.NET serializer, a
                    // UTC clock for validation and the HMAC algorithm factory.
                    IJwtDecoder jwtDecoder = new JwtDecoder(serializer, validator, urlEncoder, new JWT.Algorithms.HMACSHAAlgorithmFactory());

                    var jwtPayload = (IDictionary<string, object>)jwtDecoder.DecodeToObject(PlayerJwt);
                    object idReturnObject;

                    // A missing or non-string claim returns null without caching anything, so the
                    // next read decodes the token again.
                    if (jwtPayload.TryGetValue("nameid", out idReturnObject) == false)
                    {
                        return null;
                    }
                    var playerId = idReturnObject as string;
                    if (playerId == null)
                    {
                        return null;
                    }
                    
                    _playerId = playerId;
                }

                return _playerId;
            }
        }

        #region private variables

        string _playerId;

        #endregion

        #endregion
    }
}
