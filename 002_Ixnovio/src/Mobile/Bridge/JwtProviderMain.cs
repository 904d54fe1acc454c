/*
 * Stores the player's token in Unity PlayerPrefs under a fixed key and derives the player id from
 * it. PlayerId decodes the token's payload on first read and caches the nameid claim. Assigning
 * PlayerJwt writes the new token and drops the cache, so the next read decodes again.
 */
using System.Collections.Generic;
using UnityEngine;
using JWT;
using JWT.Serializers;

namespace Ixnovio.Mobile.Bridge
{
    public class JwtProviderMain : IJwtProvider
    {
        #region IJwtProvider

        public bool HasJwt => !string.IsNullOrEmpty(PlayerJwt);

        public string PlayerJwt
        {
            // Returns an empty string when nothing is stored, which HasJwt treats as no token.
            get { return PlayerPrefs.GetString("towarplayerjwt", string.Empty); }
            set
            {
                PlayerPrefs.SetString("towarplayerjwt", value);
                // Clearing the cached id keeps PlayerId in step with the newly stored token.
                _playerId = null;
            }
        }

        public string PlayerId
        {
            get
            {
                // An empty token also clears the cache, so no stale id survives a removed token.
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
                    IJwtDecoder jwtDecoder = new JwtDecoder(serializer, validator, urlEncoder, new JWT.Algorithms.HMACSHAAlgorithmFactory());
                    
                    // The payload is read as a dictionary of claims; the id is taken from nameid
                    // and must be a string.
                    var jwtPayload = (IDictionary<string, object>)jwtDecoder.DecodeToObject(PlayerJwt);
                    object idReturnObject;

                    if (jwtPayload.TryGetValue("nameid", out idReturnObject) == false)
                    {
                        return null;
                    }
                    var playerId = idReturnObject as string;
                    if (playerId == null)
                    {
                        return null;
                    }
                    
                    // The id is cached only after a string is found, so a failed lookup is retried
                    // on the next read.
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
